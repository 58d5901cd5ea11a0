/*
 * Holds translated strings for six languages, read from an XML resource into one dictionary per
 * language code. init must run before any GetText call because it creates that dictionary and
 * fills it. It also picks the current code from an English language name. GetText returns an empty
 * string for an unknown language or ID.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using System;
using System.Xml.Serialization;

public class LocalizationManager
{
	public static LocalizationManager instance;

	private Dictionary<string, Dictionary<string, string>> localizedContent;
	/// <summary>
	/// Each code must equal a field name of XMLLocalizedStringNode, since initStrings reads
	/// translations by reflection on these names.
	/// </summary>
	private string[] languages = { "en", "de", "fr", "es", "pt", "it" };
	
	//Il2Cpp: need init in constructor
	Dictionary<string, string> unityLanguages = new Dictionary<string, string>();

	private string _currentLanguage = "en";

    public LocalizationManager()
    {
        // Keys are English language names as passed to init; values must appear in languages.
        unityLanguages.Add("English", "en");
		unityLanguages.Add("German", "de");
		unityLanguages.Add("French", "fr");
		unityLanguages.Add("Spanish", "es");
		unityLanguages.Add("Portuguese", "pt");
		unityLanguages.Add("Italian", "it");
	}

	public static LocalizationManager i
	{
		get
		{
			if (instance == null)
			{
				instance = new LocalizationManager();
			}

			return instance;
		}
	}

	public string GetText(string ID)
	{
		try
		{    
			return localizedContent[_currentLanguage][ID];
		}
		catch (KeyNotFoundException e)
		{
			return string.Empty;
		}
	}

	public string GetText(string language, string ID)
	{
		try
		{
			return localizedContent[language][ID];
		}
		catch (KeyNotFoundException e)
		{
			return string.Empty;
		}
	}

	public void initStrings()
	{
		var serializer = new XmlSerializer(typeof(XMLLocalizedStringContainer));

		TextAsset myxml = Resources.Load("localized_texts/text") as TextAsset;
		Stream stream = new MemoryStream(myxml.bytes);
		var container = serializer.Deserialize(stream) as XMLLocalizedStringContainer;

		stream.Close();

		for (int i = 0; i < languages.Length; i++)
		{
			Dictionary<string, string> localizedContent = new Dictionary<string, string>();
			string currentLanguage = languages[i];

			for (int k = 0; k < container.xmlLocalizedStringNodes.Count; k++)
			{
				Type tempType = container.xmlLocalizedStringNodes[k].GetType();
				// Reflection picks the node field named after the code, e.g. "de" reads node.de;
				// an id repeated in the XML makes Add throw.
				System.Reflection.FieldInfo myFieldInfo = tempType.GetField(currentLanguage);

				string val = (string)myFieldInfo.GetValue(container.xmlLocalizedStringNodes[k]);

				localizedContent.Add(container.xmlLocalizedStringNodes[k].id, val);
			}

			// A second call would add the same language keys again and throw, so init recreates
			// the dictionary before calling this.
			this.localizedContent.Add(currentLanguage, localizedContent);
		}
	}

	public static SystemLanguage GetApplicationSystemLanguage()
	{
		var language = "English";

        try
        {
			AndroidJavaClass javaLocale = new AndroidJavaClass("java/util/Locale");
			AndroidJavaObject javaLocaleDefault = javaLocale.CallStatic<AndroidJavaObject>("getDefault");
			AndroidJavaObject javaLocaleUS = javaLocale.GetStatic<AndroidJavaObject>("US");
			// Asking in the US locale yields an English name such as "German", which Enum.Parse
			// maps to SystemLanguage.German; if any Java call fails, Unity's own system language
			// is returned.
			language = javaLocaleDefault.Call<string>("getDisplayLanguage", javaLocaleUS);
		}
		catch
		{
			return Application.systemLanguage;
		}
        
		SystemLanguage result;

        try
        {
			result = (SystemLanguage)System.Enum.Parse(typeof(SystemLanguage), language);
		}
		catch
		{
			result = SystemLanguage.Unknown;
		}
        
		return result;
	}

	public void init(string currentLanguage)
	{
		localizedContent = new Dictionary<string, Dictionary<string, string>>();
		initStrings();

		string engLanguage = string.Empty;
		// Names not in the table, e.g. "Japanese", fall back to English.
		if (unityLanguages.TryGetValue(currentLanguage, out engLanguage))
		{
			_currentLanguage = engLanguage;
		}
		else
		{
			_currentLanguage = "en";
		}
	}
}
