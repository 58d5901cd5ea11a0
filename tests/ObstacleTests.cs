/*
 * Tests of road obstacles: gun shots and run-over zombies, breakable crates, exploding barrels,
 * pooled props chosen by quality, and how upgrades and the car index set speed and ammunition.
 * Each run holds the gas and compares dumps at set times. Some tests compare two runs that differ
 * only in upgrades, GPU name or car.
 */
using System.Linq;
using Xunit;
using static Host;

/// <summary>Zombies, crates, barrels and the pools along the road.</summary>
public class ObstacleTests
{
    [Fact]
    public void TheGunShootsZombiesAheadWhileAmmunitionLastsAndABigZombieCountsThree()
    {
        string output = Run(Host.Upgrades(Played(), 0, 0, 0, 0, 1, 0, 0, 0, 0), "tap LoadGame; press AddGas; wait 8; screen ammunationText; wait 26; screen zombiesHitValue");
        // After 8 s the ammunition reads 3, and the later hit total starts with 6.
        Assert.Contains("\"3\"", Assert.Single(Lines(output, "ammunationText")));
        Assert.StartsWith("6<font", Assert.Single(Lines(output, "zombiesHitValue")).Split('"')[1]);
    }

    [Fact]
    public void ZombiesRunOverAreCountedAndFall()
    {
        string output = Run(Played(), "tap LoadGame; press AddGas; wait 4; screen zombie; wait 1; screen zombie; wait 30; screen zombiesHitValue");
        var first = Lines(output, "zombie mesh").Where((line, i) => i % 3 == 0).Select(l => Position(l).x).ToArray();
        Assert.True(first[1] > first[0] + 5);
        Assert.StartsWith("5<font", Assert.Single(Lines(output, "zombiesHitValue")).Split('"')[1]);
    }

    [Fact]
    public void AHardHitBreaksACrateItsFragmentsFlyAndItResetsOnceTheyLeftTheView()
    {
        string output = Run(Played(), "tap LoadGame; press AddGas; wait 9; screen crate; wait 6; screen crate");
        Assert.Equal(3, Lines(output, "crate/fragment").Length);
        Assert.Empty(Lines(output, "crate mesh"));
        // Only one lvl scene load appears, so the crate resets without the level being reloaded.
        Assert.Empty(Lines(output, "scene lvl").Skip(1));
    }

    [Fact]
    public void TheCarKeepsSlowCoefAndATenthOfItsSpeedThroughACrate()
    {
        string script = "tap LoadGame; press AddGas; wait 10; screen Clone)/body";
        float light = Position(Lines(Run(Played(), script), "Clone)/body")[0]).x;
        float heavy = Position(Lines(Run(Host.Upgrades(Played(), 0, 0, 0, 0, 0, 0, 3, 0, 0), script), "Clone)/body")[0]).x;
        // The runs differ only in a 3 as the seventh upgrade value, and that run must be more than
        // one unit further along after 10 s.
        Assert.True(heavy > light + 1, heavy + " > " + light);
    }

    [Fact]
    public void AKnockedBarrelExplodesBreakingCratesAndFellingZombiesInRange()
    {
        string output = Run(Played(), "tap LoadGame; press AddGas; wait 14; screen barrel; screen crateByBarrel; screen zombie");
        Assert.Empty(Lines(output, "barelGraphics"));
        Assert.Equal(3, Lines(output, "crateByBarrel/fragment").Length);
        Assert.Empty(Lines(output, "crateByBarrel mesh"));
        // No zombie is left at 132.50, 0.90 after the blast.
        Assert.DoesNotContain("zombie mesh (132.50, 0.90)", output);
    }

    [Fact]
    public void TheCamerasTriggerSwapsPlaceholdersForPooledCopiesByQualityAndPooledEffectsTurnOff()
    {
        string script = "tap LoadGame; press AddGas; wait 17.5; screen box1; screen Plank; wait 4; screen Plank";
        // The GPU name picks the low or the high box copy. A single plank mesh line across the two
        // plank dumps means the pooled effect has turned off within 4 s.
        string output = Run(Played(), script, gpu: "PowerVR SGX 544");
        Assert.NotEmpty(Lines(output, "box1_c1_b_low(Clone)"));
        Assert.Single(Lines(output, "WoodPlank_1(Clone) mesh"));
        output = Run(Played(), script, gpu: "Adreno (TM) 640");
        Assert.NotEmpty(Lines(output, "box1_c1_b_high(Clone)"));
        Assert.Single(Lines(output, "WoodPlank_1(Clone) mesh"));
    }

    [Fact]
    public void EachBoughtUpgradeSetsTheCarAndTheCarIndexPicksItsValues()
    {
        string script = "tap LoadGame; screen ammunationText; press AddGas; wait 3; screen speedHand";
        // The needle rests at rot 79, so top speed is (79 - rot) / 3.6. An expected 17 means a rot
        // of 79 - 61.2 = 17.8.
        float TopSpeed(string output) { return (79 - float.Parse(Assert.Single(Lines(output, "speedHand")).Split("rot=")[1], System.Globalization.CultureInfo.InvariantCulture)) / 3.6f; }
        string output = Run(Host.Upgrades(Played(), 0, 0, 0, 0, 10, 0, 0, 6, 6), script);
        Assert.Equal(17f, TopSpeed(output), 0.2f);
        Assert.Contains("\"24\"", Assert.Single(Lines(output, "ammunationText")));
        // Car index 2 with no upgrades expects a top speed of 15.
        output = Run(Played(level: 1, section: 1, car: 2), script);
        Assert.Equal(15f, TopSpeed(output), 0.2f);
    }
}
