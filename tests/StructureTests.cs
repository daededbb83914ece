using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

// "Skyscraper" at 1024x768 (scenes/SkyscraperStructure.cs): 150,600 is sky left of the building (the full-screen
// touch surface); a swipe there and back leaves the camera in place. Eight floors dropped in make the building 18 high.
public class StructureTests
{
    const string ResidentialItem = "Add Floor Panel/Tray/Content/Residential(Clone)/Icon";
    static readonly string[] Swipes = { "drag 150,600 450,600 0.3", "wait 0.2", "drag 450,600 150,600 0.3", "wait 0.2" };

    static IEnumerable<string> Floors(int n) => Enumerable.Range(0, n)
        .SelectMany(_ => new[] { $"drag {ResidentialItem} Building/Prefab SingleFloor(Clone) 4/Elevator Queue", "wait 0.5" });

    static IEnumerable<string> Repeat(int n, params string[] commands) => Enumerable.Range(0, n).SelectMany(_ => commands);

    static string[] Dumps(string output) => output.Replace("\r", "").Split("\nStructure [active]").Skip(1).ToArray();
    static float Sway(string dump) => float.Parse(Regex.Match(dump, @"swayIntensity=([-\d.E]+)").Groups[1].Value, CultureInfo.InvariantCulture);
    static string HelicopterX(string dump) => Regex.Match(dump, @"\n  Helicopter \[active\] pos=\(([-\d.]+),").Groups[1].Value;

    [Fact]
    public void WindAndEarthquakeSwayTheBuildingTheHelicopterBringsTheDamperThatCalmsIt()
    {
        using var run = new PlayerRun();
        var commands = new List<string> { "wait 1" };
        commands.AddRange(Floors(8));
        commands.AddRange(new[] { "wait 1", "tap Layer Buttons/Structure", "wait 1", "dump Structure", "tap Structure/Ground", "wait 0.2", "dump Structure" });
        commands.AddRange(Repeat(3, Swipes));
        commands.AddRange(new[] { "dump Structure", "drag 150,740 150,100 0.5", "wait 2", "tap Structure/Helicopter", "wait 3", "dump Structure" });
        commands.AddRange(Repeat(3, Swipes));
        commands.Add("dump Structure");
        var output = run.Play("Skyscraper", commands.ToArray());
        var d = Dumps(output);

        // 18 floors: the chamber shows on top, the helicopter waits at the side, nothing sways yet.
        Assert.Matches(@"Mass Chamber \[active\] pos=\(0, 18, 0\)\n.*\n    Visual \[active\]", d[0]);
        Assert.Equal("9", HelicopterX(d[0]));
        Assert.Equal(0, Sway(d[0]));
        // A tap on the ground: an earthquake sways the building.
        Assert.InRange(Sway(d[1]), 0.1f, 0.36f);
        // The swipes blow wind past the helicopter's threshold: it sets off (search light on) with the damper under it.
        Assert.True(Sway(d[2]) > 0.6f, "wind sway " + Sway(d[2]));
        Assert.NotEqual("9", HelicopterX(d[2]));
        Assert.Matches(@"\n    Search Light \[active\]", d[2]);
        Assert.Matches(@"\n    Mass Damper \[active\]", d[2]);
        // Every fifth gust the people react (their crowd sound); the earthquake and the wind have their sounds.
        Assert.Contains("[audio] Earthquake", output);
        Assert.Contains("[audio] Crowd Wind", output);
        // Tapped, it drops the damper in its chamber (it snaps) and flies back; the sway is gone.
        Assert.Contains("[audio] Mass Damper Snaps", output);
        Assert.Matches(@"\n      Damper Place \[active\] pos=\(0, 19.15, 0\)\n        Mass Damper \[active\] pos=\(0, 19.15, 0\)", d[3]);
        Assert.Equal(0, Sway(d[3]));
        // With the damper in, the same swipes sway the building only a tenth as much.
        Assert.InRange(Sway(d[4]), 0.01f, 0.1f);
    }

    [Fact]
    public void BelowEighteenFloorsNoChamberNorHelicopterAndTheGroundShakesOnlyInTheStructureLayer()
    {
        using var run = new PlayerRun();
        var commands = new List<string> { "wait 1", "tap 512,20", "wait 0.5", "dump Structure", "tap Layer Buttons/Structure", "wait 1" };
        commands.AddRange(Repeat(5, Swipes));
        commands.AddRange(new[] { "wait 2", "dump Structure" });
        var d = Dumps(run.Play("Skyscraper", commands.ToArray()));

        Assert.Equal(0, Sway(d[0]));
        Assert.True(Sway(d[1]) > 0.3f, "wind sway " + Sway(d[1]));
        Assert.Matches(@"Mass Chamber \[active\] pos=\(0, 10, 0\)\n.*\n    Visual \[inactive\]", d[1]);
        Assert.Equal("9", HelicopterX(d[1]));
    }
}
