using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

// Elevators in "Skyscraper" (scenes/Elevators.cs): the default banks, people calling, riding and getting off, the
// elevator tray item, the patterns and their saving.
public class ElevatorTests
{
    const string Bank1 = "Elevators/Elevator Bank 1", Car1 = Bank1 + "/Prefab Elevator(Clone)", Bank2 = "Elevators/Elevator Bank 2";
    const string ElevatorItem = "Add Floor Panel/Tray/Content/Elevator(Clone)/Icon";

    /// <summary>The lines of the nth dump whose first line starts with root.</summary>
    internal static string[] Dump(string output, string root, int nth) =>
        Regex.Split(output.Replace("\r", ""), "\n(?=\\S)").Where(s => s.StartsWith(root + " [")).ElementAt(nth).Split('\n');

    internal static float Y(string[] dump) => float.Parse(Regex.Match(dump[0], @"pos=\([-\d.]+, ([-\d.]+),").Groups[1].Value);
    internal static int Riders(string[] dump) => dump.Count(l => Regex.IsMatch(l, @"^  (\S+ )?Person\S* .*\[active\]"));
    static string[] Badges(string[] dump) => dump.Select(l => Regex.Match(l, @"^  Prefab Elevator Badge (\w+)\(Clone\) \[active\] pos=\([-\d.]+, ([-\d.]+),")).Where(m => m.Success)
        .Select(m => m.Groups[1].Value + " " + m.Groups[2].Value).ToArray();

    [Fact]
    public void PeopleRideTheBanksTheTrayAddsOneAndAPatternComesBackWithTheBuilding()
    {
        using var run = new PlayerRun();
        var first = run.Play("DetermineOpeningScene", "wait 2", "tap Layer Buttons/Transport", "wait 3",
            "dump Building/Prefab SingleFloor(Clone) 2",
            "tap Building/Prefab SingleFloor(Clone) 1/Prefab Person(Clone)", "wait 2", $"dump {Car1}", "wait 2", $"dump {Car1}",
            "wait 6", $"dump {Car1}", "dump Building/Prefab SingleFloor(Clone) 2",
            $"tap {Bank2}/Top Of Shaft/Pattern Button", "wait 1", $"dump {Bank2}",
            // Onto floor 4 a bank; beside the building (a mistake) nothing.
            $"drag {ElevatorItem} 375,302", $"drag {ElevatorItem} 100,302", "wait 2", "dump", "pause");

        // A tapped lobby person walks into the first bank's car, which takes them up to the second floor and comes back.
        var (boarded, up, back) = (Dump(first, "Prefab Elevator(Clone)", 0), Dump(first, "Prefab Elevator(Clone)", 1), Dump(first, "Prefab Elevator(Clone)", 2));
        Assert.Equal((1, 0f), (Riders(boarded), Y(boarded)));
        Assert.Equal((0, 1f), (Riders(up), Y(up)));
        Assert.Equal(0f, Y(back));
        Assert.Equal(Riders(Dump(first, "Prefab SingleFloor(Clone) 2", 0)) + 1, Riders(Dump(first, "Prefab SingleFloor(Clone) 2", 1)));

        // The second bank starts on the top half; its button switches it to the residential floors (and the lobby).
        var residential = new[] { "Green 0.5", "Green 4.5", "Green 6.5" };
        Assert.Equal(residential, Badges(Dump(first, "Elevator Bank 2", 0)));

        // One bank from the tray, on floor 4, over five floors (its car drags up to the last but one: maxY).
        var spawned = Regex.Matches(first, @"\nPrefab Elevator Bank\(Clone\) \[active\] pos=\(([-\d.]+), ([-\d.]+),").Select(m => m.Groups[2].Value);
        Assert.Equal(new[] { "3" }, spawned);
        Assert.Contains("maxY=6", Dump(first, "Prefab Elevator Bank(Clone)", 0)[1]);

        // Reopened: the second bank keeps its pattern.
        var second = run.Play("DetermineOpeningScene", "wait 2", "tap Skyline/Prefab Miniature Building(Clone)", "wait 4", $"dump {Bank2}");
        Assert.Equal(residential, Badges(Dump(second, "Elevator Bank 2", 0)));
    }

    [Fact]
    public void ABankSendsItsCarOnlyToTheFloorsOfItsPatternAndBackToItsOwnBottomFloor()
    {
        using var run = new PlayerRun();
        // The first bank serves the bottom half (floors 1 to 5): a tap on it at floor 8 sends its car to floor 5, the
        // closest it serves; at floor 3 to floor 3.
        // A bank from the tray on floor 4, switched to its top half, sends its car to floor 7, which then goes back
        // down to floor 4, the bank's own bottom, not to the lobby below its shaft.
        var output = run.Play("Skyscraper", "wait 2", "tap Layer Buttons/Transport", "wait 1",
            $"drag {ElevatorItem} 375,302", "wait 2", "tap Prefab Elevator Bank(Clone)/Top Of Shaft/Pattern Button", "wait 1",
            "tap 384,466", "wait 3", "dump Prefab Elevator Bank(Clone)/Prefab Elevator(Clone)", "wait 11",
            "dump Prefab Elevator Bank(Clone)/Prefab Elevator(Clone)",
            "tap 498,521", "wait 6", $"dump {Car1}", "tap 498,247", "wait 3.5", $"dump {Car1}");
        Assert.Equal(new[] { 6f, 3f, 4f, 2f }, Enumerable.Range(0, 4).Select(i => Y(Dump(output, "Prefab Elevator(Clone)", i))));
        Assert.DoesNotContain("[warning]", output);
    }
}
