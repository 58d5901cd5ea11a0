/*
 * Unit tests that call the game's classes directly: FinishSection's progress rules, LoadAll and
 * ResetGame, money checks, the upgrade file, and the localized texts. The constructor gives each
 * test its own temporary data folder and sets English as the system language. State held in
 * statics such as MoneyController, GameProperties.Instance and LocalizationManager.i carries
 * across calls within a test.
 */
using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>The rules the jobs rest on, run in this process on a fresh data folder each: progress,
/// money, the upgrade file, and the texts.</summary>
public class RuleTests
{
    /// <summary>
    /// xUnit builds a new instance for each test, so each test gets a new GUID-named folder, and
    /// files written by one test are not seen by another.
    /// </summary>
    public RuleTests()
    {
        Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "game-rules-" + Guid.NewGuid().ToString("N"));
        Application.systemLanguage = SystemLanguage.English;
    }

    static GameController NewGameController()
    {
        var go = new GameObject("GameController");
        go.SetActive(false);
        return go.AddComponent<GameController>();
    }

    static (int, int, int) Progress(GameController gc) { return (gc.actualLevel, gc.actualSection, gc.actualCarIndex); }

    [Fact]
    public void FinishSectionAdvancesRollsOverToTheNextLevelAndCarAndStopsAtTheLastSection()
    {
        var gc = NewGameController();
        // Finishing from level 1, section 2 moves to section 3, sets showMap and stores
        // maxDistance as 0.
        gc.SetLevelCaR(1, 2, 0);
        gc.maxDistance = 50;
        gc.FinishSection();
        Assert.Equal((1, 3, 0), Progress(gc));
        Assert.True(gc.showMap);
        Assert.False(gc.levelUp);
        Assert.Equal(0f, PlayerPrefs.GetFloat("maxDistance"));

        // Finishing section 3 rolls over to level 2, section 1 with car 1 and sets levelUp.
        gc.FinishSection();
        Assert.Equal((2, 1, 1), Progress(gc));
        Assert.True(gc.levelUp);
        Assert.False(gc.gameFinished);

        // At 4, 3, 3 the progress stays put, gameFinished is set and all three values are stored.
        gc.SetLevelCaR(4, 3, 3);
        gc.FinishSection();
        Assert.Equal((4, 3, 3), Progress(gc));
        Assert.True(gc.gameFinished);
        Assert.Equal((4, 3, 3), (PlayerPrefs.GetInt("actualLevel"), PlayerPrefs.GetInt("actualSection"), PlayerPrefs.GetInt("actualCarIndex")));
    }

    [Fact]
    public void LoadAllReadsOnlyStoredKeysAndResetGamePutsProgressAndUpgradesBack()
    {
        var gc = NewGameController();
        PlayerPrefs.SetInt("actualSection", 2);
        // The maxXombiesKill key is read into maxZombiesKill. The level and car were never stored,
        // so they keep 1 and 0.
        PlayerPrefs.SetInt("maxXombiesKill", 7);
        gc.LoadAll();
        Assert.Equal((1, 2, 0), Progress(gc));
        Assert.Equal(7, gc.maxZombiesKill);

        gc.SetLevelCaR(3, 1, 2);
        // An upgrade entry is raised so the test can see ResetGame zero it and rewrite the file
        // with eight zeros for mercedes.
        GameProperties.Instance.unlockedUpdatesLevel[2][4] = 3;
        gc.ResetGame();
        Assert.Equal((1, 1, 0), Progress(gc));
        Assert.Equal(1, PlayerPrefs.GetInt("actualLevel"));
        Assert.Equal(0, GameProperties.Instance.unlockedUpdatesLevel[2][4]);
        Assert.Contains("\"mercedes\":[0,0,0,0,0,0,0,0]", File.ReadAllText(Application.persistentDataPath + "/unlockedUpdates.data"));
    }

    [Fact]
    public void MoneyStartsAtFiftyIsKeptOnlyOnceStoredAndAPurchaseNeedsEnough()
    {
        MoneyController.playerMoney = 50;
        // Before GetPlayerMoney is called, AddMoney stores nothing. After it, the stored total is
        // 50 + 25 = 75.
        MoneyController.AddMoney(10);
        Assert.False(PlayerPrefs.HasKey("playerMoney"));

        MoneyController.playerMoney = 50;
        MoneyController.GetPlayerMoney();
        MoneyController.AddMoney(25);
        Assert.Equal(75, PlayerPrefs.GetInt("playerMoney"));
        // A price of 100 exceeds 75 and is refused, while 70 leaves 75 - 70 = 5.
        MoneyController.BuySomething(100);
        Assert.Equal(75, MoneyController.playerMoney);
        MoneyController.BuySomething(70);
        Assert.Equal(5, PlayerPrefs.GetInt("playerMoney"));
    }

    [Fact]
    public void UpgradeLevelsAreSavedAndLoadedBackAndAnUnreadableFileIsWrittenAnew()
    {
        var properties = GameProperties.Instance;
        string file = properties.unlockedUpdatesLevelFileName;
        properties.ClearUnlockedUpdatesLevel();
        properties.unlockedUpdatesLevel[1][3] = 2;
        properties.SaveUnlockedUpdatesLevel(file);
        properties.unlockedUpdatesLevel[1][3] = 0;
        properties.LoadUnlockedUpdatesLevel(file);
        Assert.Equal(2, properties.unlockedUpdatesLevel[1][3]);

        // Loading unparseable text keeps the in-memory 2 and writes the file again, with porshce
        // index 3 at 2.
        File.WriteAllText(Application.persistentDataPath + file, "{ not json");
        properties.LoadUnlockedUpdatesLevel(file);
        Assert.Equal(2, properties.unlockedUpdatesLevel[1][3]);
        Assert.Contains("\"porshce\":[0,0,0,2,0,0,0,0]", File.ReadAllText(Application.persistentDataPath + file));
    }

    [Fact]
    public void EveryTextIdHasATextInEachOfTheSixLanguages()
    {
        // Every public static LString field holds an id that must give non-blank text in each
        // language. The last language in the loop gives Mappa.
        foreach (string language in Utils.languages)
        {
            LocalizationManager.i.init(language);
            foreach (var field in typeof(LString).GetFields(BindingFlags.Public | BindingFlags.Static))
                Assert.False(string.IsNullOrWhiteSpace(LocalizationManager.i.GetText((string)field.GetValue(null))), language + " " + field.Name);
        }
        Assert.Equal("Mappa", LocalizationManager.i.GetText(LString.MAP));
    }

    [Fact]
    public void UnknownIdsAreEmptyUnknownLanguagesFallBackToEnglishAndTheSystemLanguageIsUsedOffAndroid()
    {
        // An unknown language falls back to English, and an unknown id gives an empty string.
        // Passing a language code reads that language instead of the current one.
        LocalizationManager.i.init("Klingon");
        Assert.Equal("Map", LocalizationManager.i.GetText(LString.MAP));
        Assert.Equal("", LocalizationManager.i.GetText("NO_SUCH_TEXT"));
        Assert.Equal("Karte", LocalizationManager.i.GetText("de", LString.MAP));

        Application.systemLanguage = SystemLanguage.French;
        Assert.Equal(SystemLanguage.French, LocalizationManager.GetApplicationSystemLanguage());
        // A French system language selects index 2 and Japanese selects 0. A stored languageIdx of
        // 3 overrides the system language.
        NewGameController().InitText();
        Assert.Equal(2, Utils.languageIdx);
        Assert.Equal("Carte", LocalizationManager.i.GetText(LString.MAP));

        Application.systemLanguage = SystemLanguage.Japanese;
        NewGameController().InitText();
        Assert.Equal(0, Utils.languageIdx);

        PlayerPrefs.SetInt("languageIdx", 3);
        NewGameController().InitText();
        Assert.Equal("Mapa", LocalizationManager.i.GetText(LString.MAP));
    }

    [Fact]
    public void TextManagerUpperCasesAndChangesTheLanguage()
    {
        var texts = new GameObject("texts").AddComponent<TextManager>();
        // ChangeLanguage takes a language name, and GetText returns the text upper-cased.
        texts.ChangeLanguage("Italian");
        Assert.Equal("MAPPA", texts.GetText(LString.MAP));
    }
}
