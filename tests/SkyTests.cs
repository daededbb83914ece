using System;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

// J21 in "Skyline" and "Skyscraper" at 1024x768 (scenes/Sky.cs). The skyline is reached as a new user reaches it: the
// opening scene opens a new building, whose home button saves it and leads there. With seed 1, three seconds in, the
// birds fly around 627,614 and none within reach of 89,714 (a tap pushes the birds within three units of the finger).
// The flyers' order is shuffled anew each run, so the balloon is tapped every ten seconds until it has surely crossed.
public class SkyTests
{
    static readonly string[] ToTheSkyline = { "wait 2", "tap Main Camera/Home Button", "wait 3" };

    static float[] BirdSpeeds(string dump) =>
        Regex.Matches(dump, @"\bVelocity=\(([-\d.]+), ([-\d.]+)\)")
            .Select(m => new Vector(float.Parse(m.Groups[1].Value, CultureInfo.InvariantCulture), float.Parse(m.Groups[2].Value, CultureInfo.InvariantCulture)).Length)
            .ToArray();

    record Vector(float X, float Y) { public float Length => MathF.Sqrt(X * X + Y * Y); }

    [Fact]
    public void BirdsScatterFromATapNearThemAndTheBalloonShowsItsPassengerWhenTapped()
    {
        using var run = new PlayerRun();
        var tapsOnTheBalloon = Enumerable.Range(0, 9).SelectMany(_ => new[] { "wait 10", "tap Flying Objects/Balloon" });
        var output = run.Play("DetermineOpeningScene", ToTheSkyline.Concat(new[] { "dump Birds", "tap 89,714", "dump Birds", "tap 627,614", "dump Birds" })
            .Concat(tapsOnTheBalloon).Concat(new[] { "wait 30", "dump Flying Objects" }).ToArray());

        var birds = output.Split("Birds [active]").Skip(1).Select(BirdSpeeds).ToArray();
        Assert.All(birds.Take(2), speeds => Assert.All(speeds, s => Assert.True(s < 2)));
        Assert.True(birds[2].Count(s => s > 2.5f) >= 2);
        Assert.Contains(birds[2], s => s < 2);

        Assert.Contains("Prefab Balloon Person(Clone) [active]", output);
        // The blimp has reached the far edge of the skyline and turned round (once, or twice and back).
        Assert.Matches(@"Blimp \[active\][^\n]*\n[^\n]*moveImpulse=\((80\.0, 0\.0|-80\.0, -0\.0)\)", output);
    }

    /// <summary>A time zone in which the local hour is the one asked for (the minutes are UTC's).</summary>
    static string ZoneAt(int hour)
    {
        var offset = hour - DateTime.UtcNow.Hour;
        if (offset < -12) offset += 24;
        if (offset > 14) offset -= 24;
        return "Etc/GMT" + (offset > 0 ? "-" : "+") + Math.Abs(offset);
    }

    [Fact]
    public void TheSkyTakesTheColoursOfTheLocalHourAgainstTheDashboardsSunriseAndSunset()
    {
        // Sunrise 5:00 and sunset 20:00 (External): 12:xx lies in the day's fourth stretch, 3:xx in the night's last.
        using var noon = new PlayerRun();
        noon.Environment["TZ"] = ZoneAt(12);
        var day = noon.Play("DetermineOpeningScene", ToTheSkyline.Concat(new[] { "dump Background Camera", "dump Sky", "dump Ground", "dump Skyline" }).ToArray());
        Assert.Contains("<Camera> background=RGBA(0.450, 0.710, 0.975, 1.000)", day);
        Assert.Contains("<MeshFilter> colors=RGBA(0.698, 0.871, 1.000, 1.000) RGBA(0.200, 0.549, 0.949, 1.000)", day);
        Assert.Contains("<MeshFilter> colors=RGBA(0.247, 0.224, 0.216, 1.000)", day);
        Assert.Contains("<MeshFilter> colors=RGBA(0.176, 0.459, 0.667, 1.000)", day);

        using var night = new PlayerRun();
        night.Environment["TZ"] = ZoneAt(3);
        var dark = night.Play("Skyscraper", "wait 1", "dump Background Camera", "dump Sky");
        Assert.Contains("<Camera> background=RGBA(0.300, 0.275, 0.450, 1.000)", dark);
        Assert.Contains("<MeshFilter> colors=RGBA(0.451, 0.349, 0.502, 1.000) RGBA(0.149, 0.200, 0.400, 1.000)", dark);
    }
}
