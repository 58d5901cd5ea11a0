/*
 * Checks the garage by running the game on Host scripts and reading its prints, the saved
 * PlayerPrefs and the upgrade file. Host.Upgrades presets one car's eight upgrade levels, and a
 * bought level shows up as a raised number in that car's row of the file.
 */
using System.IO;
using Xunit;
using static Host;

/// <summary>The garage: the car with its parts, the update windows, buying.</summary>
public class GarageTests
{
    /// <summary>
    /// Returns the raw JSON upgrade file from the data folder, so a car's row can be checked as
    /// text.
    /// </summary>
    static string Upgrades(string data) { return File.ReadAllText(Path.Combine(data, "unlockedUpdates.data")); }

    [Fact]
    public void GarageShowsTheCarsPartsPricesByMoneyAndASeeThroughPreviewInTheWindow()
    {
        // actualCarIndex is 1, and upgrade row 1 gets level 2 in its second and third slots.
        string data = Host.Upgrades(Played(money: 100, level: 2, car: 1), 1, 0, 2, 2, 0, 0, 0, 0, 0);
        string output = Run(data, "wait 2; screen price; screen cars/; tap window1; wait 1; screen updateWindowHeaderText; screen body/turbo; " +
            "tap window4; wait 1; screen updateWindowHeaderText; screen body/; tap CloseUpdateWindow; wait 1; screen updateWindowHeaderText");
        // With 100 money, window5's price of 63 is printed white and window2's price of 353 red.
        Assert.Contains("window5/price \"63 $\" #FFFFFFFF", output);
        Assert.Contains("window2/price \"353 $\" #FF0000FF", output);
        Assert.Contains("cars/dodge/body/update2 sprite=update2 #FFFFFFFF", output);
        Assert.Contains("cars/dodge/frontWheel sprite=tier3", output);
        Assert.Empty(Lines(output, "cars/miniCoopper"));
        var headers = Lines(output, "updateWindowHeaderText");
        // There are only two headers, because after CloseUpdateWindow the last screen command
        // prints none.
        Assert.Equal(2, headers.Length);
        Assert.Contains("\"Turbo\"", headers[0]);
        Assert.Contains("\"Weapon\"", headers[1]);
        // Alpha 80 marks the half see-through preview of a part.
        Assert.Contains("body/turbo sprite=turbo #FFFFFF80", Assert.Single(Lines(output, "body/turbo")));
        Assert.Contains("body/weapon sprite=weapon #FFFFFF80", output);
    }

    [Fact]
    public void BuyingTakesTheMoneyRaisesAndSavesTheLevelAndRefreshesTheWindow()
    {
        string data = Played(money: 200);
        string output = Run(data, "wait 2; tap window5; wait 1; tap BuyUpdate; wait 1; screen window5/; screen playerMoney; screen infoWindowPrice");
        // The first level of window5 costs 50 here: 200 becomes 150.
        Assert.Contains("\"150\"", Assert.Single(Lines(output, "playerMoney")));
        Assert.Single(Lines(output, "update_bar_on"));
        // The window now shows the next level's price of 100.
        Assert.Contains("window5/price \"100 $\"", output);
        Assert.Contains("infoWindowPrice \"100 $\"", output);
        // window5 maps to the fifth entry of the row, index 4, which is now 1.
        Assert.Contains("\"miniCooper\":[0,0,0,0,1,0,0,0]", Upgrades(data));

        // The tutorial's first purchase is paid once too.
        data = Data("int showIntro 0", "int tutorialStep1 0", "int playerMoney 120");
        // 120 less a single price of 50 gives 70, so the money is taken only once.
        output = Run(data, "wait 2; tap window5; wait 1; tap BuyUpdate; wait 1; screen playerMoney");
        Assert.Contains("\"70\"", Assert.Single(Lines(output, "playerMoney")));
        Assert.Contains("\"miniCooper\":[0,0,0,0,1,0,0,0]", Upgrades(data));
    }

    [Fact]
    public void TheLastLevelShowsMaxAndTooLittleMoneyPulsesTheMoneyAndBuysNothing()
    {
        // Level 7 at index 4 makes window5's upgrade the last level.
        string data = Host.Upgrades(Played(money: 500), 0, 0, 0, 0, 0, 7, 0, 0, 0);
        string output = Run(data, "wait 2; tap window5; wait 1; tap BuyUpdate; wait 1; screen Price; screen window5/price");
        Assert.Contains("infoWindowPrice \"MAX\"", output);
        Assert.Contains("window5/price \"MAX\"", output);

        // 30 money is below the 50 that window5's first level costs.
        data = Played(money: 30);
        output = Run(data, "wait 2; tap window5; wait 1; tap BuyUpdate; wait 0.1; screen playerMoney");
        Assert.Contains("\"30\" #C11F14FF", output);
        // Both files keep the old state: money stays 30 and index 4 stays 0.
        Assert.Contains("playerMoney\t30", Prefs(data));
        Assert.Contains("\"miniCooper\":[0,0,0,0,0,0,0,0]", Upgrades(data));
    }
}
