using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

// "CloseUp Electricity" at 1024x768 (scenes/CloseUpElectricity.cs), reached from "Skyscraper" the way the loupe goes
// (NavigationController.navigateToCloseUp saves the building and keeps its id): the camera at (0,3.5) size 4 shows 96 px a
// unit; floor 2 stands at y = 1, its appliances at y = 1.13-1.18, its people at z = -0.5 in front of them.
public class ElectricityCloseUpTests
{
    const string Floor2 = "dump Building/Prefab SingleFloor(Clone) 2";
    static readonly string[] ToCloseUp = { "wait 2", "send Navigation navigateToCloseUp", "scene CloseUp Electricity", "wait 2", Floor2 };

    static string Tap(float x, float y) => $"tap {512 + x * 96:0},{384 + (y - 3.5f) * 96:0}";
    static float F(string s) => float.Parse(s, CultureInfo.InvariantCulture);

    /// <summary>The appliances of a floor dump: x, y and whether it is on.</summary>
    static (float x, float y, bool on)[] Appliances(string floor) =>
        Regex.Matches(floor, @"Prefab (?:Lamp|Television)\(Clone\) \[active\] pos=\(([-\d.]+), ([-\d.]+), [-\d.]+\)(?:\n[^\n]*)*?\n +On \[(\w+)\]")
            .Select(m => (F(m.Groups[1].Value), F(m.Groups[2].Value), m.Groups[3].Value == "active")).ToArray();

    static (string name, float x)[] People(string floor) =>
        Regex.Matches(floor, @"\n  (Prefab Person[\w ]*\(Clone\)) \[active\] pos=\(([-\d.]+),")
            .Select(m => (m.Groups[1].Value, F(m.Groups[2].Value))).ToArray();

    static string[] Dumps(string output) => output.Split("\nPrefab SingleFloor(Clone) 2 [active]").Skip(1).ToArray();

    [Fact]
    public void SwitchedOffAppliancesEmptyTheFloorATappedPersonSwitchesOneOffAndBackReturnsToTheBuilding()
    {
        using var look = new PlayerRun();
        var first = Dumps(look.Play("DetermineOpeningScene", ToCloseUp)).Single();
        var people = People(first);
        var on = Appliances(first).Where(a => a.on).ToArray();
        Assert.NotEmpty(people);
        Assert.NotEmpty(on);

        // The appliances that are on by tap, but the one nearest the first person and those a person stands in front of:
        // the first person, tapped, walks to the nearest and switches it off, then the others.
        var nearest = on.OrderBy(a => System.Math.Abs(a.x - people[0].x)).First();
        var byTap = on.Where(a => a != nearest && people.All(p => System.Math.Abs(p.x - a.x) > 0.2f)).Select(a => Tap(a.x, a.y));
        using var run = new PlayerRun(); // the same run again, on a fresh data folder
        var output = run.Play("DetermineOpeningScene", ToCloseUp.Concat(byTap).Concat(new[]
        {
            $"tap Building/Prefab SingleFloor(Clone) 2/{people[0].name}", "wait 30", Floor2, "wait 30", Floor2,
            "tap Main Camera/Back Button", "wait 3", "pause",
        }).ToArray());
        var dumps = Dumps(output);
        Assert.All(Appliances(dumps[1]), a => Assert.False(a.on));
        Assert.All(People(dumps[2]), p => Assert.True(System.Math.Abs(p.x) > 5.33f, p.name + " at " + p.x)); // off the view
        Assert.Contains("[scene] CloseUp Electricity\n", output);
        Assert.Equal(2, Regex.Matches(output, @"\[scene\] Skyscraper\r?\n").Count);
        Assert.Single(System.IO.Directory.GetFiles(run.Data, "*.skyscraper")); // the same building, not a new one
    }

    [Fact]
    public void PastTheMeterLimitPeopleSwitchAppliancesOffAndATapOnTheMeterFlickersThoseOn()
    {
        using var look = new PlayerRun();
        var start = look.Play("CloseUp Electricity", "wait 2", "dump Building");
        var people = Regex.Matches(start, @"\n    Prefab Person[\w ]*\(Clone\) \[active\] pos=\(([-\d.]+), ([-\d.]+),")
            .Select(m => (x: F(m.Groups[1].Value), y: F(m.Groups[2].Value))).ToArray();
        var switchOn = Appliances(start).Where(a => !a.on && System.Math.Abs(a.x) < 5 && a.y > -0.3f && a.y < 7.3f
            && people.All(p => System.Math.Abs(p.x - a.x) > 0.2f || System.Math.Abs(p.y + 0.15f - a.y) > 0.3f)).Select(a => Tap(a.x, a.y));

        using var run = new PlayerRun();
        var dumps = run.Play("CloseUp Electricity", new[] { "wait 2" }.Concat(switchOn).Concat(new[]
            { "wait 0.1", "dump Building", "tap Main Camera/Energy Meter", "dump Building", "wait 8", "dump Building" }).ToArray())
            .Split("\nBuilding [active]").Skip(1).Select(d => Appliances(d).Count(a => a.on)).ToArray();
        Assert.True(dumps[0] > Appliances(start).Count(a => a.on));
        Assert.Equal(0, dumps[1]); // all dark for the flicker's first 0.15 s
        Assert.True(dumps[2] < dumps[0], $"{dumps[2]} of {dumps[0]} still on");
    }
}
