using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

// "Skyscraper" at 1024x768 (scenes/SkyscraperScene.cs, scenes/SkyscraperTray.cs). A floor item is dropped with
// the finger at the bottom of the floor it goes in under (that floor's "Elevator Queue" sits there); 100,40 is on the
// dumpster for a floor grabbed in the building and dragged there in half a second.
public class BuildSkyscraperTests
{
    const string Scene = "Skyscraper";
    const string OfficeItem = "Add Floor Panel/Tray/Content/Office(Clone)/Icon";
    const string ResidentialItem = "Add Floor Panel/Tray/Content/Residential(Clone)/Icon";
    const string UnderFloor4 = "Building/Prefab SingleFloor(Clone) 4/Elevator Queue";
    const string Floor3ToDumpster = "drag Building/Prefab SingleFloor(Clone) 3 100,40";

    record Floor(int Number, float Y, bool ByDefault, string Rooms);

    /// <summary>The floors of each "dump Building" in the output, in order: number, height, whether it is one of the
    /// new building's own floors, and the rooms and parts that stand in it (name and x).</summary>
    static List<List<Floor>> Buildings(string output)
    {
        var dumps = new List<List<Floor>>();
        List<Floor> floors = null;
        foreach (var line in output.Replace("\r", "").Split('\n'))
        {
            if (!line.StartsWith(" ")) { floors = line.StartsWith("Building [") ? new List<Floor>() : null; if (floors != null) dumps.Add(floors); continue; }
            if (floors == null) continue;
            var floor = Regex.Match(line, @"^  Prefab SingleFloor\(Clone\) (\d+) \[active\] pos=\(0, ([-\d.]+), 0\)");
            if (floor.Success) floors.Add(new Floor(int.Parse(floor.Groups[1].Value), float.Parse(floor.Groups[2].Value, CultureInfo.InvariantCulture), false, ""));
            if (floors.Count == 0) continue;
            var last = floors[floors.Count - 1];
            if (line.StartsWith("    <SingleFloor> ")) floors[floors.Count - 1] = last with { ByDefault = line.Contains("isBuiltByDefault=True") };
            var part = Regex.Match(line, @"^      (Prefab [^\[]+) \[active\] pos=\(([-\d.]+),");
            if (part.Success) floors[floors.Count - 1] = last with { Rooms = last.Rooms + part.Groups[1].Value + "@" + part.Groups[2].Value + ";" };
        }
        return dumps;
    }

    static string[] Rooms(List<Floor> floors, int from, int count) => floors.Skip(from - 1).Take(count).Select(f => f.Rooms).ToArray();

    /// <summary>Numbered 1 to count from the ground up, one floor height apart; the numbers of those added since the start.</summary>
    static int[] NumberedInPlace(List<Floor> floors, int count)
    {
        Assert.Equal(Enumerable.Range(1, count), floors.Select(f => f.Number));
        Assert.Equal(Enumerable.Range(0, count).Select(i => (float)i), floors.Select(f => f.Y));
        return floors.Where(f => !f.ByDefault).Select(f => f.Number).ToArray();
    }

    static string Offset(string output, int nth) => Regex.Matches(output, @"<TBRelativePositioning> .*?offset=\(([-\d.]+),")[nth].Groups[1].Value;

    [Fact]
    public void FloorsAreAddedFromTheTrayRemovedOnTheDumpsterUpToTheMaximumAndTheHeightIsShown()
    {
        using var run = new PlayerRun();
        var commands = new List<string>
        {
            "wait 1", "dump Building", "dump Add Floor Panel",
            $"drag {OfficeItem} {UnderFloor4}", "wait 1", "dump Building",
            Floor3ToDumpster, "wait 1", "dump Building",
            "tap Height Marker/Counter", "dump Height Marker", "tap Height Marker/Counter", "dump Height Marker",
        };
        for (int i = 0; i < 41; i++) commands.AddRange(new[] { $"drag {ResidentialItem} {UnderFloor4}", "wait 0.5" });
        commands.AddRange(new[] { "dump Add Floor Panel", "dump Building", Floor3ToDumpster, "wait 1", "dump Add Floor Panel", "dump Building" });
        var output = run.Play(Scene, commands.ToArray());

        var buildings = Buildings(output);
        var (start, added, removed, full, belowFull) = (buildings[0], buildings[1], buildings[2], buildings[3], buildings[4]);
        Assert.Empty(NumberedInPlace(start, 10));

        // The office floor goes in as floor 4; the floors from 4 up move up one.
        Assert.Equal(new[] { 4 }, NumberedInPlace(added, 11));
        Assert.Contains("Prefab Office", added[3].Rooms);
        Assert.Equal(Rooms(start, 1, 3), Rooms(added, 1, 3));
        Assert.Equal(Rooms(start, 4, 5), Rooms(added, 5, 5));

        // Floor 3 dropped on the dumpster is gone and the floors above it come down one, renumbered.
        Assert.Equal(new[] { 3 }, NumberedInPlace(removed, 10));
        Assert.Equal(Rooms(added, 1, 2), Rooms(removed, 1, 2));
        Assert.Equal(Rooms(added, 4, 6), Rooms(removed, 3, 6));

        // The height marker shows the building's top; a tap switches to feet, another back to metres.
        var markers = Regex.Matches(output, @"<HeightMarker> .*").Select(m => m.Value).ToArray();
        Assert.Contains("markerHeight=10,", markers[0]);
        Assert.Contains("displayInFeet=True", markers[0]);
        Assert.Contains("displayInFeet=False", markers[1]);

        // At 50 floors the add-floor panel slides off screen, so a 41st drag adds nothing; one floor less brings it back.
        Assert.Equal("-2.0", Offset(output, 0));
        NumberedInPlace(full, 50);
        Assert.Equal("1.0", Offset(output, 1));
        NumberedInPlace(belowFull, 49);
        Assert.Equal("-2.0", Offset(output, 2));
    }

    [Fact]
    public void AFloorDroppedUnderTheGroundFloorGoesInAsFloor1()
    {
        using var run = new PlayerRun();
        var output = run.Play(Scene, "wait 1", "dump Building", $"drag {OfficeItem} Building/Prefab SingleFloor(Clone) 1/Elevator Queue", "wait 1", "dump Building");
        var buildings = Buildings(output);
        Assert.Equal(new[] { 1 }, NumberedInPlace(buildings[1], 11));
        Assert.Equal(Rooms(buildings[0], 1, 8), Rooms(buildings[1], 2, 8));
    }

    [Fact]
    public void AtTheMinimumAFloorDraggedToTheDumpsterGoesBackToItsPlace()
    {
        using var run = new PlayerRun();
        var output = run.Play(Scene, "wait 1", "dump Building", Floor3ToDumpster, "wait 1", "dump Building");
        var buildings = Buildings(output);
        Assert.Empty(NumberedInPlace(buildings[1], 10));
        Assert.Equal(Rooms(buildings[0], 1, 10), Rooms(buildings[1], 1, 10));
    }
}
