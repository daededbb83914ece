using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

// "CloseUp Transport"'s own content (scenes/CloseUpTransport.cs): two banks under manual control, the lobby queue,
// people heading for the elevator, back to the same building.
public class TransportCloseUpTests
{
    const string Banks = "State Manager/Elevators/Elevator Bank ", Car = "/Prefab Elevator(Clone)";
    const string Floor3 = "Building/Prefab SingleFloor(Clone) 3";
    // Screen points (1024x768, the close-up camera at (0, 3.5), 96 pixels a floor): bank 1 at x 464, bank 2 at x 560;
    // y 96 is the lobby's middle, 576 floor 6's, 70 the foot of a car standing in the lobby.
    const string Lobby1 = "tap 464,96";

    [Fact]
    public void TheUserSendsOpensDragsAndFlicksTheCarsAndPeopleHeadForTheElevator()
    {
        using var run = new PlayerRun();
        run.Play("DetermineOpeningScene", "wait 2", "pause");
        var output = run.Play("DetermineOpeningScene", "wait 2", "tap Skyline/Prefab Miniature Building(Clone)", "wait 3",
            // The transport layer on, zoomed in, its loupe opens the close-up.
            "tap Layer Buttons/Transport", "pinch 512,384 3", "wait 1", "tap Main Camera/Close Up Loop/Transport", "wait 3",
            Lobby1, "wait 1.5", $"dump {Banks}1{Car}", "wait 7", "dump Building",
            "drag 560,70 560,400 1", "wait 0.1", $"dump {Banks}2{Car}", "flick 560,500 0,-300", "wait 2", $"dump {Banks}2{Car}",
            "tap 560,576", "wait 4", $"dump {Banks}2{Car}",
            $"tap {Floor3}/PersonTr3", "wait 3", $"dump {Floor3}/Elevator Queue", $"dump {Banks}1{Car}",
            "tap Main Camera/Back Button", "wait 3", "dump Building", "pause");
        string[] CarDump(int nth) => ElevatorTests.Dump(output, "Prefab Elevator(Clone)", nth);

        // The lobby queue is full; a tap on the first car's door takes its first person in, who gets off upstairs.
        Assert.Equal(1, ElevatorTests.Riders(CarDump(0)));
        Assert.Contains("\n  Person 1 [active]", string.Join("\n", CarDump(0)));
        Assert.Contains("callsQueue=[10]", output);
        var building = ElevatorTests.Dump(output, "Building", 0);
        var rider = System.Array.FindIndex(building, l => l.StartsWith("    Person 1 ["));
        Assert.DoesNotContain("SingleFloor(Clone) 1 [", building.Take(rider).Last(l => l.StartsWith("  Prefab SingleFloor")));

        // The second car dragged up settles on floor 5 (the nearest), flicked down coasts to floor 2, a tap on floor 6
        // sends it there.
        Assert.Equal(new[] { 4f, 1f, 5f }, new[] { CarDump(1), CarDump(2), CarDump(3) }.Select(ElevatorTests.Y));

        // A tapped person on floor 3 queues there and the first car comes for them.
        Assert.Contains("callsQueue=[1]", ElevatorTests.Dump(output, "Elevator Queue", 0)[1]);
        Assert.Equal(2f, ElevatorTests.Y(CarDump(4)));

        // Back: "Skyscraper" with the same building, from its file.
        Assert.Contains("[scene] CloseUp Transport", output);
        Assert.DoesNotContain("isBuiltByDefault=True", string.Join("\n", ElevatorTests.Dump(output, "Building", 1)));
        Assert.Single(Directory.GetFiles(run.Data, "*.skyscraper"));
    }

    [Fact]
    public void ATapOnTheLobbyCallsNoCarOnlyAFloorAboveOrTheDoorWhereTheCarStands()
    {
        using var run = new PlayerRun();
        // The first car sent to floor 3 (there in 2.5 s, where it waits 3 s): a tap on the lobby leaves it there; a tap
        // on its door at floor 3, with nobody queued there, neither moves it nor takes anyone in.
        var output = run.Play("CloseUp Transport", "wait 3", "tap 464,288", "wait 3", Lobby1, "wait 1", $"dump {Banks}1{Car}",
            "tap 464,288", "wait 0.5", $"dump {Banks}1{Car}");
        var (first, second) = (ElevatorTests.Dump(output, "Prefab Elevator(Clone)", 0), ElevatorTests.Dump(output, "Prefab Elevator(Clone)", 1));
        Assert.Equal((2f, 0), (ElevatorTests.Y(first), ElevatorTests.Riders(first)));
        Assert.Equal((2f, 0), (ElevatorTests.Y(second), ElevatorTests.Riders(second)));
    }
}
