/*
 * Plays the game end to end. Each test builds a save folder with Host, runs the game on a command
 * script and checks the lines its screen commands printed, reading positions with Host.Position
 * and rotations with Turn. Commands run in order, so in the lines for one name, index 0 is the
 * earliest print. Every test but the result-screen one runs with GAME_FAST set.
 */
using System.Linq;
using Xunit;
using static Host;

/// <summary>Driving, tilting, turbo, the loss and the result screen.</summary>
public class DrivingTests
{
    /// <summary>
    /// Parses the number after "rot=", e.g. a line ending "rot=39.5" gives 39.5; a line without
    /// "rot=" throws, since the split then has no second part.
    /// </summary>
    static float Turn(string line) { return float.Parse(line.Split("rot=")[1], System.Globalization.CultureInfo.InvariantCulture); }

    [Fact]
    public void GasDrivesUpToTopSpeedBurnsFuelAndTheCameraNeedlesAndMarkerFollow()
    {
        // Each "; " becomes a new command line for the game. Only "screen Hand" can print
        // fuelHand, so speedHand index 0 comes from that print after 3 s of gas, and index 1 after
        // a second off the gas.
        string output = Run(Played(), "tap LoadGame; wait 0.5; screen background1; press AddGas; wait 3; screen Clone)/body; screen Hand; screen carPositonMarker; screen background1; " +
            "release AddGas; wait 1; screen speedHand; press AddGas; wait 12; screen fuelIcon; wait 0.5; screen fuelIcon");
        Assert.InRange(Position(Lines(output, "Clone)/body")[0]).x, 20, 30);
        Assert.InRange(Turn(Lines(output, "speedHand")[0]), 38.5f, 40.5f);
        Assert.True(Turn(Lines(output, "fuelHand")[0]) > 295);
        Assert.True(Position(Lines(output, "carPositonMarker")[0]).x > -4.6f);
        // background1 is printed after 0.5 s idle and again after 3 s of gas; the second x must
        // lie more than 15 units further on.
        var background = Lines(output, "background1").Select(l => Position(l).x).ToArray();
        Assert.True(background[1] > background[0] + 15);
        Assert.True(Turn(Lines(output, "speedHand")[1]) > Turn(Lines(output, "speedHand")[0]) + 10);
        // fuelIcon is printed twice, 0.5 s apart, and the check passes if either print holds
        // #C11F14FF.
        Assert.Contains(Lines(output, "fuelIcon"), l => l.Contains("#C11F14FF"));
    }

    [Fact]
    public void TiltTurnsTheCarAndInTheAirItSteadiesItself()
    {
        string output = Run(Played(), "tap LoadGame; press AddGas; wait 2; press RotateBack; wait 0.6; release RotateBack; screen Clone)/body; wait 3; screen Clone)/body");
        // car[0] is read right after 0.6 s of RotateBack, and car[1] 3 s later, when the car must
        // be above y 1.5 and turned by less than 10.
        var car = Lines(output, "Clone)/body");
        Assert.InRange(Turn(car[0]), 15, 60);
        Assert.True(Position(car[1]).y > 1.5f);
        Assert.InRange(Turn(car[1]), 0.1f, 10);
    }

    [Fact]
    public void TurboPushesAndBurnsWhileHeldNotWithGasAndWarnsWhenEmpty()
    {
        // Car 0 gets level 8 in the first of its eight upgrade slots, and 0 in all the others.
        string data = Host.Upgrades(Played(), 0, 8, 0, 0, 0, 0, 0, 0, 0);
        string output = Run(data, "tap LoadGame; press AddGas; press UseTurbo; wait 1; screen turboHand; release UseTurbo; release AddGas; " +
            "press UseTurbo; wait 1; screen turboHand; screen Clone)/body; wait 3; screen text");
        // turbo[0] is read while gas and turbo are held together, and turbo[1] after a second of
        // turbo alone.
        var turbo = Lines(output, "turboHand").Select(Turn).ToArray();
        // xUnit rounds both values to one decimal place before comparing, so roughly 288.45 to
        // 288.55 passes.
        Assert.Equal(288.5f, turbo[0], 1);
        Assert.InRange(turbo[1], 300, 359);
        // The body is printed once, after the turbo-only second, and must then be 15 to 25 along
        // x.
        Assert.InRange(Position(Assert.Single(Lines(output, "Clone)/body"))).x, 15, 25);
        Assert.Contains("\"Turbo empty!\"", output);
    }

    [Fact]
    public void OutOfFuelWarnsAndTooSlowWithFuelLeftWarnsBeforeTheResultScreen()
    {
        string output = Run(Played(), "tap LoadGame; press AddGas; wait 19; screen text; screen resultScreenWindow; release AddGas; wait 12; screen text; screen resultScreenWindow/distanceValue");
        // 19 s of gas, then 12 s without it; across both "screen text" commands only one
        // levelUI/text line may appear.
        Assert.Contains("\"Out of fuel!\"", Assert.Single(Lines(output, "levelUI/text")));
        Assert.Single(Lines(output, "resultScreenWindow"));

        // A tap gives only a moment of gas, which leaves fuel for the too-slow case.
        output = Run(Played(), "tap LoadGame; tap AddGas; wait 3; screen text; screen resultScreenWindow; wait 2; screen resultScreenWindow/distanceValue");
        Assert.Contains("\"You are too slow!\"", Assert.Single(Lines(output, "levelUI/text")));
        Assert.Single(Lines(output, "resultScreenWindow"));
    }

    [Fact]
    public void ResultScreenShowsEachResultAgainstTheRecordCreditsTheMoneyAndSavesRecords()
    {
        // Money 50 at level 1, section 1, car 0, with records of 100 distance, 10 kills and 100
        // average speed for the run to be measured against.
        string data = Played(50, 1, 1, 0, "float maxDistance 100", "int maxXombiesKill 10", "float maxAvgSpeed 100");
        // fast: false leaves GAME_FAST unset for this run only.
        string output = Run(data, "tap LoadGame; press AddGas; wait 34; screen resultScreenWindow", fast: false);
        string Text(string name)
        {
            // Takes the text between the first quote and the last quote followed by " #", e.g. a
            // zombiesHitValue line "5 x" #FFFFFFFF gives 5 x.
            string line = Lines(output, name + " \"")[0];
            return line.Substring(line.IndexOf('"') + 1, line.LastIndexOf("\" #") - line.IndexOf('"') - 1);
        }
        // Returns the integer before the first space of that text, e.g. "10 $" gives 10.
        int Money(string name) { return int.Parse(Text(name).Split(' ')[0]); }
        // A distance of 200 to 219 is shown with a green gain of 100 to 119 over the record of
        // 100.
        Assert.Matches("^2[01][0-9] M<font=\"result_font\" material=\"result_font_green\"> \\+1[01][0-9] M</font>$", Text("distanceValue"));
        Assert.Equal("5<font=\"result_font\" material=\"result_font_red\"> -5</font>", Text("zombiesHitValue"));
        int speed = int.Parse(Text("avgSpeedValue").Split('<')[0]);
        Assert.InRange(speed, 12, 25);
        Assert.Equal(10, Money("zombiesHitPriceText"));
        // Speed money is twice the shown speed, e.g. a speed of 18 gives 36.
        Assert.Equal(2 * speed, Money("avgSpeedPriceText"));
        // The 10 is the kill money asserted just above.
        int total = Money("distancePriceText") + 10 + 2 * speed;
        Assert.Equal(total, Money("totalPrice"));
        string prefs = Prefs(data);
        // With a total of 80, for example, the saved line is playerMoney, a tab, then 130.
        Assert.Contains("playerMoney\t" + (50 + total), prefs);
        Assert.Matches("maxDistance\t2[01][0-9]", prefs);
        // Kills and speed did not beat their records, so the old values stay, while the distance
        // record rises to the new 200 to 219.
        Assert.Contains("maxXombiesKill\t10", prefs);
        Assert.Contains("maxAvgSpeed\t100", prefs);
    }
}
