/*
 * Tests of the map: opening it by hand, its automatic opening after a finished level, and the
 * outro and free level choice after the final section. Each run starts from progress given to
 * Played and reads checkpoint colours, dotted lines, the marker and the car locks from screen
 * dumps. A rerun on the same data shows what was stored.
 */
using System.Linq;
using Xunit;
using static Host;

/// <summary>The map: shown on demand, after a finished section, and after the game is finished.</summary>
public class MapTests
{
    /// <summary>
    /// Returns the position of the last matching line, so the latest dump wins when a name was
    /// dumped more than once.
    /// </summary>
    static (float x, float y) At(string output, string word) { return Position(Lines(output, word).Last()); }

    [Fact]
    public void MapShowsReachedCheckpointsLinesMarkerAndUnlockedCarsAndHides()
    {
        string output = Run(Played(level: 2, section: 1, car: 1), "wait 2; tap ShowMap; wait 1; screen map/; tap HideMap; wait 1; screen map/checkpoint1 ");
        // At level 2, section 1, the reached points have full alpha and the next one is faded.
        Assert.Contains("checkpoint4 sprite=circle_red #FF0000FF", output);
        Assert.Contains("checkpoint5 sprite=circle_red #FF00004C", output);
        Assert.Contains("levelMiddle2 sprite=circle_white #FFFFFFFF", output);
        Assert.Contains("levelMiddle3 sprite=circle_white #FFFFFF4C", output);
        Assert.Equal(3, Lines(output, "dottedLine(Clone) line (-").Length);
        Assert.Equal(At(output, "map/checkpoint4 "), At(output, "map/marker"));
        Assert.Empty(Lines(output, "dodgeLock"));
        Assert.Single(Lines(output, "porscheLock"));
        // Only one checkpoint1 line appears across both dumps, so the hidden map adds none.
        Assert.Single(Lines(output, "map/checkpoint1 "));
    }

    [Fact]
    public void AfterALevelUpTheMapOpensByItselfDrawsTheSegmentMovesTheMarkerAndUnlocksTheCar()
    {
        string data = Host.Upgrades(Played(level: 1, section: 3), 0, 0, 0, 0, 0, 8, 0, 6, 6);
        string output = Run(data, "tap LoadGame; press AddGas; wait 30; tap BackToGarage; wait 4; screen map/");
        Assert.Contains("checkpoint4 sprite=circle_red #FF0000FF", output);
        Assert.Contains("checkpoint5 sprite=circle_red #FF00004C", output);
        Assert.Contains("levelMiddle2 sprite=circle_white #FFFFFFFF", output);
        // A dotted line must contain checkpoint4's x at two decimals, which shows that the new
        // segment reaches it.
        Assert.Contains(Lines(output, "dottedLine"), l => l.Contains(At(output, "map/checkpoint4 ").x.ToString("0.00")));
        Assert.Equal(At(output, "map/checkpoint4 "), At(output, "map/marker"));
        // A lock alpha of 00 means the dodge lock has faded out, and the stored car index has
        // moved to 1.
        Assert.Contains("dodgeLock sprite=lock #FFFFFF00", output);
        Assert.Contains("actualCarIndex\t1", Prefs(data));
    }

    /// <summary>
    /// Level 4, section 3 with car 3 is where FinishSection sets gameFinished in RuleTests.
    /// </summary>
    static string FinishTheGame()
    {
        return Host.Upgrades(Played(level: 4, section: 3, car: 3), 3, 0, 0, 0, 0, 8, 3, 6, 6);
    }

    [Fact]
    public void AfterTheLastSectionTheOutroPlaysThenTheMapPicksAnyLevelWithEveryCar()
    {
        string data = FinishTheGame();
        string output = Run(data, "tap LoadGame; press AddGas; wait 40; tap BackToGarage; wait 3; screen outroText; tap SkipOutro; screen outroText; " +
            "tap FadeOutFromOutroToMap; wait 2; screen endInfoText; screen Lock; tap HideEndInfo; tap checkpoint5; wait 1; screen endInfoText; screen stageText");
        var outro = Lines(output, "outroText");
        // The outro grows while it types, so the dump taken before SkipOutro is shorter.
        Assert.True(outro[0].Length < outro[1].Length);
        Assert.Single(Lines(output, "endInfoText"));
        Assert.Empty(Lines(output, "Lock"));
        // Tapping checkpoint5 after the outro selects stage 2-2 and stores car index 1.
        Assert.Contains("\"Stage 2-2\"", Lines(output, "stageText").Last());
        Assert.Contains("actualCarIndex\t1", Prefs(data));
    }

    [Fact]
    public void TheOutroLeadsBackToTheGarageAndPlaysOnlyOnce()
    {
        string data = FinishTheGame();
        string output = Run(data, "tap LoadGame; press AddGas; wait 40; tap BackToGarage; wait 3; tap FadeFromOutroToMenu; wait 2; screen outroText; screen playBtnText");
        Assert.Empty(Lines(output, "outroText"));
        Assert.Single(Lines(output, "playBtnText"));
        // A second start on the same data shows neither the outro nor the map.
        output = Run(data, "wait 2; screen outroText; screen map/");
        Assert.Empty(Lines(output, "outroText"));
        Assert.Empty(Lines(output, "map/"));
    }
}
