/*
 * Gives UI code uppercased localized text and a language switch that re-runs
 * LocalizationManager.init, and declares the XML shape of the string file.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Xml.Serialization;

public class TextManager : MonoBehaviour
{
    public string GetText(string id)
    {
        return LocalizationManager.i.GetText(id).ToUpper();
    }

    public void ChangeLanguage(string lang)
    {
        LocalizationManager.i.init(lang);
        ReloadMenuTexts();
    }

    public void ReloadMenuTexts()
    {
	}
}

[XmlRoot("stringresources")]
public class XMLLocalizedStringContainer
{
	[XmlArray("strings"), XmlArrayItem("string")]
	public List<XMLLocalizedStringNode> xmlLocalizedStringNodes = new List<XMLLocalizedStringNode>();

}

public class XMLLocalizedStringNode
{
	[XmlAttribute("id")]
	public string id;
	/// <summary>
	/// Each child element holds one translation; LocalizationManager reads only en, de, fr, es, pt
	/// and it.
	/// </summary>
	public string en;
	public string sk;
	public string es;
	public string pt;
	public string it;
	public string de;
	public string fr;
	public string chn;
	public string chns;
}
