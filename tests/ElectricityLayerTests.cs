using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

// "Skyscraper" at 1024x768 (scenes/SkyscraperElectricity.cs): the camera at (0,5) size 7 shows 54.86 px a unit;
// floors 1-9 hold six room places each, 1.05 apart from x = -2.625. A room whose light a tap turns on sparks at once
// (its sparks are its children for a second).
public class ElectricityLayerTests
{
    const string Open = "tap Layer Buttons/Electricity";

    static IEnumerable<(int floor, double x, string tap)> Rooms() =>
        from f in Enumerable.Range(1, 9)
        from i in Enumerable.Range(0, 6)
        let x = -2.625 + 1.05 * i
        select (f, x, $"tap {512 + x * 768 / 14:0},{384 + (f - 0.5 - 5) * 768 / 14:0}");

    /// <summary>Every room tapped once, each followed by a look at its floor's rooms.</summary>
    static string[] FirstPass() => new[] { "wait 3", Open, "wait 1.5", "dump Prefab Spark(Clone)" }
        .Concat(Rooms().SelectMany(r => new[] { r.tap, $"dump Building/Prefab SingleFloor(Clone) {r.floor}/Rooms" })).ToArray();

    /// <summary>Whether the room nearest x sparks in a dump of a floor's rooms (its light just went on).</summary>
    static bool Sparks(string rooms, double x) => Regex.Split(rooms, @"\n  (?=[^\s<])").Skip(1)
        .OrderBy(r => System.Math.Abs(double.Parse(Regex.Match(r, @"pos=\(([-\d.]+),").Groups[1].Value, CultureInfo.InvariantCulture) - x))
        .First().Contains("Prefab Spark(Clone)");

    /// <summary>Which taps of the first pass turned a light on (seen once, shared by the tests).</summary>
    static readonly System.Lazy<bool[]> WentOn = new System.Lazy<bool[]>(() =>
    {
        using var run = new PlayerRun();
        var first = run.Play("Skyscraper", FirstPass());
        Assert.Contains("\nPrefab Spark(Clone) [active] pos=(3.55,", first); // a spark up the riser as the layer opens
        var dumps = first.Split("\nRooms [active]").Skip(1).ToArray();
        return Rooms().Select((r, k) => Sparks(dumps[k].Split("\n[")[0], r.x)).ToArray();
    });

    /// <summary>The first pass again, then the rooms that went dark switched back on: the share of lights passes 70 %.</summary>
    static string[] PastTheLimit(params string[] then) =>
        FirstPass().Concat(Rooms().Where((r, k) => !WentOn.Value[k]).Select(r => r.tap)).Concat(then).ToArray();

    [Fact]
    public void LightsSwitchedOnPastTheLimitBlackTheBuildingOutAndLightningRunsFromTheSpire()
    {
        Assert.Equal(54, WentOn.Value.Length);
        Assert.Contains(true, WentOn.Value);
        Assert.Contains(false, WentOn.Value);
        using var run = new PlayerRun();
        var output = run.Play("Skyscraper", PastTheLimit("wait 4", "dump Ghost", "dump Main Camera/Building Emotions",
            "tap Main Camera/Layer Controls/Electricity/Storm Cloud", "wait 0.1", "dump Lightning"));
        Assert.Contains("Ghost [active]", output);
        Assert.Contains("  Face [active] pos=(0, 10.5, -4)", output); // slid in from 13.5
        var lightning = output.Split("\nLightning [active]").Last();
        Assert.Contains("  Spire Lightning [active] pos=(0, 12, 0)", lightning); // the top's tip
        Assert.Contains("  Prefab Spark(Clone) [active]", lightning); // running down the path to the rod
    }

    [Fact]
    public void LeavingTheLayerDuringTheFlickerCallsTheBlackoutOff()
    {
        using var run = new PlayerRun();
        var output = run.Play("Skyscraper", PastTheLimit(Open, "wait 4", "dump Ghost", "dump Main Camera/Building Emotions"));
        Assert.Contains("Ghost [inactive]", output);
        Assert.Contains("  Face [active] pos=(0, 13.5, -4)", output);
    }
}
