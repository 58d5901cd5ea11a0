using System;

/// <summary>
/// Shared constants: languages, sprite and font names, the section lengths in world units, and the
/// conversions and prices of the result screen.
/// </summary>
public static class Utils
{
    public static int languageIdx = 0;

    /// <summary>
    /// English names, in the order the language carousel steps through them; LocalizationManager
    /// maps each to its language code.
    /// </summary>
    public static string[] languages = { "English", "German", "French", "Spanish", "Portuguese", "Italian" };
    public static string[] langSpriteNames = { "lang_en", "lang_de", "lang_fr", "lang_es", "lang_pt", "lang_it" };

    public static string tier1 = "tier1";
    public static string tier2 = "tier2";
    public static string tier3 = "tier3";
    public static string tier4 = "tier4";

    public static string unlockedUpdateBarSpriteName = "update_bar_on";
    public static string closedUpdateBarSpriteName = "update_bar_off";
    public static string updateBackgroundOn = "update_bg_on";
    public static string updateBackgroundOff = "update_bg_off";
    public static string activeButton = "button_active";
    public static string disabledButton = "button_disabled";
    public static string settingOnBtn = "setting_on";
    public static string settingOffBtn = "setting_off";

    public static string fontName = "result_font";
    public static string redFontMaterial = "result_font_red";
    public static string greenFontMaterial = "result_font_green";

    public static float unitToMeterConst = 1f;
    public static float msToKmhConst = 3.6f;
    public static float distanceUnitPrice = 0.2f;
    public static float zombiesUnitPrice = 2f;

    /// <summary>
    /// Section lengths in world units, [level - 1][section - 1]. The first car just reaches the end
    /// of 1-1 after one fuel upgrade; later sections need more upgrades.
    /// </summary>
    private static float[,] sectionDistances =
    {
        { 220, 250, 280 },
        { 320, 350, 380 },
        { 410, 440, 470 },
        { 500, 530, 560 }
    };

    public static int GetLanguageIndex(string language)
    {
        int index = Array.IndexOf(languages, language);
        return index < 0 ? 0 : index;
    }

    public static float GetSectionDistance(int level, int section)
    {
        return sectionDistances[level - 1, section - 1];
    }

    /// <summary>
    /// Takes the zero-based level index: the sum of that level's three sections.
    /// </summary>
    public static float GetLevelDistance(int levelIndex)
    {
        return sectionDistances[levelIndex, 0] + sectionDistances[levelIndex, 1] + sectionDistances[levelIndex, 2];
    }

    /// <summary>
    /// Rich text: first as it is, then second in the given font and material.
    /// </summary>
    public static string GetResultScreenText(string font, string material, string first, string second)
    {
        return first + "<font=\"" + font + "\" material=\"" + material + "\">" + second + "</font>";
    }
}
