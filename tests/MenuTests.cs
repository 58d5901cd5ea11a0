using System.IO;
using Xunit;
using static Host;

public class MenuTests
{
    [Fact]
    public void FirstStartTypesTheIntroThenSkipShowsItWholeAndTheMapOpensWithArrows()
    {
        string output = Run(Data(), "wait 2; screen introText; tap SkipIntro; screen introText; tap FadeFromIntroToMap; wait 2; screen map/");
        var intro = Lines(output, "introText");
        Assert.Equal(2, intro.Length);
        Assert.True(intro[0].Length < intro[1].Length);
        Assert.Contains("safe place.\"", intro[1]);
        Assert.Contains(Lines(output, "map/leftTutorialArrow"), l => l.Contains("sprite=arrow"));
    }
}
