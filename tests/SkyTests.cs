using System;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

// "Skyline" and "Skyscraper" at 1024x768 (scenes/Sky.cs). The skyline is reached as a new user reaches it: the
// opening scene opens a new building, whose home button saves it and leads there. A tap pushes the birds within three
// units of the finger away. The flyers' order is shuffled anew each run, so the balloon is tapped every ten seconds
// until it has surely crossed.
public class SkyTests
{
    static readonly string[] ToTheSkyline = { "wait 2", "tap Main Camera/Home Button", "wait 3" };

    static float[] BirdSpeeds(string dump) => Regex.Matches(dump, @"\bVelocity=\(([-\d.]+), ([-\d.]+)\)").Select(m =>
    {
        float x = float.Parse(m.Groups[1].Value, CultureInfo.InvariantCulture), y = float.Parse(m.Groups[2].Value, CultureInfo.InvariantCulture);
        return MathF.Sqrt(x * x + y * y);
    }).ToArray();

    [Fact]
    public void ABirdTappedFliesOffAndTheBalloonShowsItsPassengerWhenTapped()
    {
        using var run = new PlayerRun();
        var tapsOnTheBalloon = Enumerable.Range(0, 9).SelectMany(_ => new[] { "wait 10", "tap Flying Objects/Balloon" });
        var output = run.Play("DetermineOpeningScene", ToTheSkyline.Concat(new[] { "dump Birds/Bird 0", "tap Birds/Bird 0", "dump Birds/Bird 0" })
            .Concat(tapsOnTheBalloon).Concat(new[] { "wait 30", "dump Flying Objects" }).ToArray());

        var speed = BirdSpeeds(output);
        Assert.True(speed[1] > 3 && speed[1] > speed[0] + 1, $"bird 0 flew at {speed[0]}, then {speed[1]}");

        Assert.Contains("Prefab Balloon Person(Clone) [active]", output);
        // The blimp has reached the far edge of the skyline and turned round (once, or twice and back).
        Assert.Matches(@"Blimp \[active\][^\n]*\n[^\n]*moveImpulse=\(-?80\.0, 0\.0\)", output);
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
        // Sunrise 5:00 and sunset 20:00 (External): 12:xx lies in the day's fourth stretch, 22:xx in the night's third.
        using var noon = new PlayerRun();
        noon.Environment["TZ"] = ZoneAt(12);
        var day = noon.Play("DetermineOpeningScene", ToTheSkyline.Concat(new[] { "dump Background Camera", "dump Sky", "dump Ground", "dump Skyline" }).ToArray());
        Assert.Contains("<Camera> background=RGBA(0.450, 0.710, 0.975, 1.000)", day);
        Assert.Contains("<MeshFilter> colors=RGBA(0.698, 0.871, 1.000, 1.000) RGBA(0.200, 0.549, 0.949, 1.000)", day);
        Assert.Contains("<MeshFilter> colors=RGBA(0.247, 0.224, 0.216, 1.000)", day);
        Assert.Contains("<MeshFilter> colors=RGBA(0.176, 0.459, 0.667, 1.000)", day);

        using var night = new PlayerRun();
        night.Environment["TZ"] = ZoneAt(22);
        var dark = night.Play("Skyscraper", "wait 1", "dump Background Camera", "dump Sky");
        Assert.Contains("<Camera> background=RGBA(0.140, 0.140, 0.325, 1.000)", dark);
        Assert.Contains("<MeshFilter> colors=RGBA(0.200, 0.200, 0.400, 1.000) RGBA(0.078, 0.078, 0.251, 1.000)", dark);
    }
}
