/*
 * Tests of the level scene that run the program on saved data with a script of taps, presses,
 * waits and screen dumps, then assert on the matching lines of its text output. The upgrade values
 * built by Host.Upgrades decide which controls appear, and the language argument picks the texts
 * shown.
 */
using System.Linq;
using Xunit;
using static Host;

/// <summary>The level scene's screens: start, pause, turbo tutorial, section end, FPS counter.</summary>
public class LevelTests
{
    [Fact]
    public void LevelStartsWithTheBoughtUpgradesInTheChosenLanguageAndTheDistanceLine()
    {
        // With these upgrade values the German run must show a turbo button, an ammunition count
        // of 6 and the German resume text.
        string data = Host.Upgrades(Played(), 0, 1, 0, 0, 1, 0, 0, 0, 0);
        string output = Run(data, "tap LoadGame; wait 1; screen levelUI; screen fuelHand; tap ShowPause; wait 1; screen pauseResumeBtnText", language: "German");
        Assert.Single(Lines(output, "levelUI/turboButton sprite"));
        Assert.Contains("ammunationText \"6\"", output);
        Assert.Contains("rot=294.0", Assert.Single(Lines(output, "fuelHand")));
        Assert.Contains("\"Weiter\"", output);
        // The expected x puts 220 of 750 on a bar that starts at -4.8 and is 9.6 wide: -4.8 +
        // 2.816 = -1.984. The car marker sits at the bar's left end.
        Assert.Equal(-4.8f + 9.6f * 220 / 750, Position(Assert.Single(Lines(output, "levelUI/checkpoint1 "))).x, 2);
        Assert.Equal(-4.8f, Position(Assert.Single(Lines(output, "carPositonMarker"))).x, 2);

        // Without upgrades, the same screen has neither a turbo button nor an ammunition text.
        output = Run(Played(), "tap LoadGame; wait 1; screen levelUI");
        Assert.Empty(Lines(output, "turboButton"));
        Assert.Empty(Lines(output, "ammunationText"));
    }

    [Fact]
    public void PauseFreezesTimeUntilItsFadeEndsAndOffersInstructionsMusicAndTheGarage()
    {
        string output = Run(Played(), "tap LoadGame; press AddGas; wait 2; tap ShowPause; wait 0.5; screen Clone)/body; wait 1; screen Clone)/body; " +
            "tap ShowInstructions; wait 1; screen instructionText; tap HideInstructions; wait 1; screen instructionText; tap TurnOnOffMusic; screen musicBtnBg; " +
            "tap HidePause; wait 0.2; screen Clone)/body; wait 1; screen Clone)/body; screen pauseScreen; pause; wait 0.5; screen pauseResumeBtnText; tap BackToGarage; wait 1");
        // Car x is taken 0.5 s and 1.5 s into the pause and 0.2 s after HidePause, and all three
        // must match. Only one second later must the car have moved more than 5.
        var car = Lines(output, "Clone)/body").Select(l => Position(l).x).ToArray();
        Assert.Equal(car[0], car[1]);
        Assert.Equal(car[1], car[2]);
        Assert.True(car[3] > car[2] + 5);
        Assert.Single(Lines(output, "instructionText"));
        Assert.Contains("musicBtnBg sprite=setting_off", output);
        Assert.Single(Lines(output, "pauseResumeBtnText"));
        // BackToGarage loads the Menu scene, and quit is the last output line.
        Assert.EndsWith("scene Menu\nquit\n", output);
    }

    [Fact]
    public void TurboTutorialWindowShowsAndHides()
    {
        string output = Run(Host.Upgrades(Played(), 0, 1, 0, 0, 0, 0, 0, 0, 0), "tap LoadGame; wait 1; tap ShowTurboTutWindow; screen turboTut; tap HideTurboTutWindow; screen turboTut");
        Assert.Equal(3, Lines(output, "turboTut").Length);
        Assert.Contains("Hold the turbo button", output);
    }

    [Fact]
    public void TheCheckpointStopsTheCarShowsTheResultAndAdvancesTheSection()
    {
        string data = Host.Upgrades(Played(), 0, 0, 0, 0, 0, 8, 0, 6, 6);
        string output = Run(data, "tap LoadGame; press AddGas; wait 25; screen distanceValue; screen speedHand; screen Clone)/body");
        // After 25 s of gas the car has stopped at the checkpoint. The result reads 220 M, the
        // speed needle rests at rot 79, the body sits between 218 and 235, and the stored section
        // becomes 2.
        Assert.StartsWith("levelUI/resultScreen/resultScreenWindow/distanceValue \"220 M", Assert.Single(Lines(output, "distanceValue")));
        Assert.Contains("rot=79.0", Assert.Single(Lines(output, "speedHand")));
        Assert.InRange(Position(Assert.Single(Lines(output, "Clone)/body"))).x, 218, 235);
        Assert.Contains("actualSection\t2", Prefs(data));
    }

    [Fact]
    public void TheFpsCounterIsOnScreenAndFocusTurnsAPortraitScreenToLandscape()
    {
        string output = Run(Played(), "wait 1; screen GUI", screen: "1080x1920");
        // A 1080x1920 portrait screen still gives a 1920-wide FPS box.
        Assert.Matches("GUI \"[0-9.]+ ms \\([0-9]+ fps\\)\" \\(0, 108, 1920, 43\\)", output);
    }
}
