/*
 * Tests of the menu scene driven through the program: the typed intro, the tutorial's limits and
 * stored steps, settings, instructions, the quit window and loading the level reached. Data()
 * leads into the intro and tutorial, while Played() skips them. A second Run on the same data
 * shows what was kept between starts.
 */
using System.IO;
using Xunit;
using static Host;

/// <summary>The Menu scene's jobs, played through the program.</summary>
public class MenuTests
{
    [Fact]
    public void FirstStartTypesTheIntroThenSkipShowsItWholeAndTheMapOpensWithArrows()
    {
        string output = Run(Data(), "wait 2; screen introText; tap SkipIntro; screen introText; tap FadeFromIntroToMap; wait 2; screen map/");
        var intro = Lines(output, "introText");
        Assert.Equal(2, intro.Length);
        // Skipping mid-typing shows the whole intro, so the later dump is longer and ends with the
        // closing sentence.
        Assert.True(intro[0].Length < intro[1].Length);
        Assert.Contains("safe place.\"", intro[1]);
        Assert.Single(Lines(output, "map/leftTutorialArrow"));
    }

    [Fact]
    public void TutorialOpensOnlyTheFuelWindowStoresEachStepAndKeepsTheMapShut()
    {
        string data = Data();
        string output = Run(data, "wait 2; tap SkipIntro; tap FadeFromIntroToMap; wait 2; tap HideMap; wait 1; screen fuelTutorial; " +
            "tap window1; wait 1; screen infoWindowPrice; tap window5; wait 1; screen infoWindowPrice; tap BuyUpdate; wait 1; " +
            "tap ShowMap; wait 1; screen map/marker; screen playBtnTutorial");
        Assert.Equal(2, Lines(output, "fuelTutorial").Length);
        // Both window1 and window5 are tapped, but only one price line appears, at 50 $, so only
        // one window opens during the tutorial.
        Assert.Contains("\"50 $\"", Assert.Single(Lines(output, "infoWindowPrice")));
        // ShowMap during the tutorial leaves the map marker off screen.
        Assert.Empty(Lines(output, "map/marker"));
        Assert.Equal(2, Lines(output, "playBtnTutorial").Length);
        // Buying stores step 2 but not step 3. Step 3 is stored only when the next start loads
        // lvl_1_1.
        Assert.Contains("tutorialStep2", Prefs(data));
        Assert.DoesNotContain("tutorialStep3", Prefs(data));

        output = Run(data, "wait 2; tap LoadGame; wait 1");
        Assert.Contains("scene lvl_1_1", output);
        Assert.Contains("tutorialStep3", Prefs(data));
    }

    [Fact]
    public void SettingsTurnMusicAndSoundOffAndChangeTheLanguageKeptAcrossStarts()
    {
        string data = Played();
        string output = Run(data, "wait 2; tap ShowSettings; wait 1; tap TurnOnOffMusic; tap TurnOnOffSounds; tap MoveLanguageRight; wait 1; " +
            "screen settingsWindow; screen mapBtnText");
        Assert.Contains("musicBtnBg sprite=setting_off", output);
        Assert.Contains("soundBtnBg sprite=setting_off", output);
        Assert.Equal(2, Lines(output, "disabled").Length);
        Assert.Contains("\"Sprache\"", output);
        Assert.Contains("\"Karte\"", output);

        // A second start on the same data keeps the German map text and both switches off.
        output = Run(data, "wait 2; screen mapBtnText; tap ShowSettings; wait 1; screen TurnOnOff");
        Assert.Contains("\"Karte\"", output);
        Assert.Contains("musicBtnBg sprite=setting_off", output);
        Assert.Contains("soundBtnBg sprite=setting_off", output);
    }

    [Fact]
    public void InstructionsSlideInAndOut()
    {
        string output = Run(Played(), "wait 2; tap ShowSettings; wait 1; tap ShowInstructions; wait 1; screen instructionsText; tap HideInstructions; wait 1; screen instructionsText");
        var lines = Lines(output, "instructionsText");
        Assert.Equal(2, lines.Length);
        Assert.Contains("Drive as far as you can", lines[0]);
        // The open instructions sit at y 0 and move to -3.4 once hidden.
        Assert.Equal(0f, Position(lines[0]).y, 2);
        Assert.Equal(-3.4f, Position(lines[1]).y, 2);
    }

    [Fact]
    public void QuitWindowOpensClosesAndQuitEndsTheProgram()
    {
        string output = Run(Played(), "wait 2; tap ShowQuitWindow; wait 1; screen quitText; tap HideQuitWindow; wait 1; screen quitText; " +
            "tap ShowQuitWindow; wait 1; tap Quit; screen playerMoney");
        Assert.Contains("\"Are you sure?\"", Assert.Single(Lines(output, "quitText")));
        // No money text is dumped after Quit, and quit ends the output.
        Assert.Empty(Lines(output, "playerMoney"));
        Assert.EndsWith("quit\n", output);
    }

    [Fact]
    public void PlayLoadsTheLevelAndSectionReachedWithItsCar()
    {
        string output = Run(Played(level: 2, section: 3, car: 2), "wait 2; tap LoadGame; wait 1; screen Clone)/body");
        // Level 2, section 3 loads scene lvl_2_3, and car index 2 brings the porsche body.
        Assert.Contains("scene lvl_2_3", output);
        Assert.Single(Lines(output, "porsche(Clone)/body"));
    }
}
