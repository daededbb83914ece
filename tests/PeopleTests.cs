using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// "Skyscraper" (scenes/People.cs): people on the floors, taps and drags on them, floors added and removed.
public class PeopleTests
{
    const string Floor = "Building/Prefab SingleFloor(Clone) ";

    record Someone(int Floor, float X, float Y);

    /// <summary>The people of each "dump Building" in the output: the floor they belong to (by number) and their place.</summary>
    static List<List<Someone>> People(string output)
    {
        var dumps = new List<List<Someone>>();
        List<Someone> people = null;
        int floor = 0;
        foreach (var line in output.Replace("\r", "").Split('\n'))
        {
            if (!line.StartsWith(" ")) { people = line.StartsWith("Building [") ? new List<Someone>() : null; if (people != null) dumps.Add(people); continue; }
            if (people == null) continue;
            var f = Regex.Match(line, @"^  Prefab SingleFloor\(Clone\) (\d+) ");
            if (f.Success) floor = int.Parse(f.Groups[1].Value);
            var p = Regex.Match(line, @"^    (Prefab Person[^\[]*) \[active\] pos=\(([-\d.]+), ([-\d.]+),");
            if (p.Success) people.Add(new Someone(floor, F(p.Groups[2].Value), F(p.Groups[3].Value)));
        }
        return dumps;
    }

    static float F(string s) => float.Parse(s, CultureInfo.InvariantCulture);
    static int On(List<Someone> people, int floor) => people.Count(p => p.Floor == floor);

    [Fact]
    public void PeopleFillTheFloorsAnswerTapsAndDragsAndComeAndGoWithTheirFloors()
    {
        using var run = new PlayerRun();
        var output = run.Play("Skyscraper", "wait 1", "dump Building",
            $"drag Add Floor Panel/Tray/Content/Office(Clone)/Icon {Floor}4/Elevator Queue", "wait 1", "dump Building",
            $"drag {Floor}3 100,40", "wait 1", "dump Building",
            "drag Main Camera/Cross Section Slider 800,77", // the inside shown across the facade strip
            $"tap {Floor}3/Prefab Person(Clone)", $"tap {Floor}5/Prefab Person(Clone)",
            $"drag {Floor}8/Prefab Person(Clone) {Floor}9", "wait 10", "dump Building");
        var dumps = People(output);
        var (start, added, removed, tapped) = (dumps[0], dumps[1], dumps[2], dumps[3]);

        // Two to three people a floor, standing on it; none on the utility floor at the top.
        for (int floor = 1; floor <= 9; floor++) Assert.InRange(On(start, floor), 2, 3);
        Assert.Equal(0, On(start, 10));
        Assert.All(start, p => Assert.Equal(p.Floor - 1, p.Y));

        // The office floor put in as floor 4 brings its people; floor 10 turns utility and loses its own. Floor 3 on the
        // dumpster takes its people away; floor 9, a utility floor no more, gets people again.
        Assert.InRange(On(added, 4), 2, 3);
        Assert.Equal(new[] { 1, 2, 3, 5, 6, 7, 8, 9 }.Select(f => On(start, f < 4 ? f : f - 1)), new[] { 1, 2, 3, 5, 6, 7, 8, 9 }.Select(f => On(added, f)));
        Assert.Equal(0, On(added, 10));
        Assert.Equal(Enumerable.Range(1, 8).Select(f => On(added, f < 3 ? f : f + 1)), Enumerable.Range(1, 8).Select(f => On(removed, f)));
        Assert.InRange(On(removed, 9), 2, 3);

        // The two tapped and the one dragged walk off (to a room, or by the stairs); everyone else stays where they stood.
        Assert.Equal(removed.Count, tapped.Count);
        Assert.Equal(3, tapped.Except(removed).Count());
    }
}

// The rules people rest on, in "Skyscraper" run inside the test process: parties, the toilet queue, emotions.
[Collection("Engine in process")]
public class PeopleRuleTests : IDisposable
{
    readonly string data = Path.Combine(Path.GetTempPath(), "skyscraper-test-" + Guid.NewGuid().ToString("N"));
    readonly SingleFloor floor;

    public PeopleRuleTests()
    {
        Engine.Boot(data, 1, 1024, 768);
        Scenes.SceneRegistry.RegisterAll();
        SceneManager.LoadNow("Skyscraper");
        Engine.Run(1);
        floor = BuildingGenerator.sharedInstance.getFloor(2);
    }

    public void Dispose() { if (Directory.Exists(data)) Directory.Delete(data, true); }

    static bool Has<T>(Person p) => p.manifest.containsActionsOfType(typeof(T));
    static PersonEmotion Impatience(Person p) => p.getEmotion(BuildingEnums.EmotionId.Impatience);

    // Some person actions keep people away from the elevator banks, which the elevator manager knows.
    static void ElevatorManager()
    {
        if (!UnityEngine.Object.FindObjectOfType<ElevatorManager>()) new GameObject("Elevator Manager").AddComponent<ElevatorManager>();
    }

    [Fact]
    public void InTheTransportStatePeopleWalkInFromTheScreensLeftEdgeToTheLobbysElevatorLine()
    {
        ElevatorManager();
        var lobby = BuildingGenerator.sharedInstance.firstFloor();
        var residents = lobby.GetComponentsInChildren<Person>().Length;
        StateBehaviorManager.sharedInstance.setStateUUID(Scenes.SkyscraperScene.TransportState);
        Engine.Run(0.1f);
        var newcomer = lobby.GetComponentsInChildren<Person>().Last();
        Assert.Equal(residents + 1, lobby.GetComponentsInChildren<Person>().Length);
        Assert.Equal(Camera.main.ViewportToWorldPoint(Vector3.zero).x, newcomer.transform.position.x, 2);
        Assert.True(Has<CallAndRideElevatorPersonAction>(newcomer));
        Engine.Run(35);
        Assert.Equal(lobby.elevatorPeopleQueue.posX, newcomer.transform.position.x, 1);
        var arrived = lobby.GetComponentsInChildren<Person>().Length;
        Assert.InRange(arrived, residents + 11, residents + 20);

        // Out of the state, no one more comes.
        StateBehaviorManager.sharedInstance.setStateUUID(Scenes.SkyscraperScene.NoneState);
        Engine.Run(5);
        Assert.Equal(arrived, lobby.GetComponentsInChildren<Person>().Length);
    }

    [Fact]
    public void APartyPullsInTheIdlePeopleOfItsFloorOnlyAndEnds()
    {
        ElevatorManager();
        var (host, busy, idle) = (floor.people[0], floor.people[1], floor.people.Skip(2).ToList());
        busy.manifest.appendAction(new MoveToPersonAction(busy, 3), PersonActionManifest.AppendBehavior.CancelCurrentAndInsertAtFront);
        host.manifest.appendAction(new StartPartyPersonAction(host, floor.party), PersonActionManifest.AppendBehavior.CancelCurrentAndInsertAtFront);

        Assert.True(floor.party.partyOngoing);
        Assert.All(idle.Append(host), p => Assert.True(Has<AttendPartyPersonAction>(p)));
        Assert.False(Has<AttendPartyPersonAction>(busy));
        Assert.DoesNotContain(BuildingGenerator.sharedInstance.getFloor(3).people, p => Has<AttendPartyPersonAction>(p));
        Engine.Run(4.5f);
        Assert.False(floor.party.partyOngoing);
        Assert.DoesNotContain(floor.people, p => p.manifest.currentAction() is AttendPartyPersonAction);
    }

    [Fact]
    public void TheToiletQueueTurnsAwayTheOneTooManyAndImpatienceRisesWhileQueuingAndSettles()
    {
        var bathroom = Bathroom(floor.floorCreator.spawnedRooms[0].transform.localPosition.x);
        var people = floor.people.ToList();
        while (people.Count < 4)
        {
            var newcomer = UnityEngine.Object.Instantiate(Scenes.People.PersonPrefab(), floor.transform);
            newcomer.FloorIndex = floor.indexOfFloor;
            floor.people.Add(newcomer);
            people.Add(newcomer);
        }
        Engine.Run(0.5f);
        for (int i = 0; i < 4; i++) people[i].transform.SetLocalPositionX(1 + i * 0.5f);
        foreach (var p in people)
            p.manifest.appendActions(new List<AbstractPersonAction> { new UseToiletPersonAction(bathroom, p), new WashHandsPersonAction(bathroom, p), new MoveToPersonAction(p, 2) },
                PersonActionManifest.AppendBehavior.CancelCurrentAndInsertAtFront);

        // The first goes in; two wait in line, growing impatient; the fourth finds the line full and is frustrated.
        Assert.True(bathroom.InUse);
        Engine.Run(15);
        Assert.Equal(2, bathroom.toiletQueue.Count);
        Assert.All(people.Skip(1).Take(2), p => Assert.True(Has<UseToiletPersonAction>(p)));
        Assert.False(Has<UseToiletPersonAction>(people[3]));
        Assert.True(people[3].GetComponentInChildren<PersonAnimation>().animator.GetBool("Frustrated"));
        Assert.True(Impatience(people[2]).emotionLevel > 0.3f);
        Assert.Equal(0, Impatience(people[0]).emotionLevel);

        // One by one they use the toilet, wash their hands and walk away; going in puts impatience back at rest.
        for (int i = 0; i < 1200 && (bathroom.toiletQueue.Count > 0 || bathroom.InUse); i++) Engine.Run(0.1f);
        Engine.Run(0.1f);
        Assert.Equal(0, bathroom.toiletQueue.Count);
        Assert.False(bathroom.InUse);
        Assert.All(people.Take(3), p => Assert.False(Has<UseToiletPersonAction>(p) || Has<WashHandsPersonAction>(p)));
        Assert.All(people.Take(3), p => Assert.Equal(0, Impatience(p).emotionLevel));
    }

    [Fact]
    public void ImpatiencePastItsThresholdFrustratesOnceThenSettlesToRest()
    {
        var person = floor.people[0];
        var animator = person.GetComponentInChildren<PersonAnimation>().animator;
        var impatience = Impatience(person);
        impatience.addEmotion(0.95f);
        Engine.Run(0.05f);
        Assert.True(animator.GetBool("Frustrated"));
        Assert.InRange(animator.GetFloat("Impatience"), 0.94f, 0.95f);
        animator.ResetTrigger("Frustrated");
        Engine.Run(2);
        Assert.False(animator.GetBool("Frustrated"));
        Assert.InRange(impatience.emotionLevel, 0.84f, 0.86f);
    }

    /// <summary>A bathroom standing at x on the floor: toilet, a line to its right, basin.</summary>
    Bathroom Bathroom(float x)
    {
        GameObject Part(string name, Transform parent, float dx) => Scenes.Build.Child(name, parent, dx);
        var go = Part("Bathroom", floor.transform, x);
        var seat = Part("Toilet", go.transform, -0.2f).AddComponent<ToiletSeat>();
        seat.personUsingToiletPeePosition = seat.personUsingToiletPooPosition = seat.transform;
        seat.spawnPeeParticlesPos = seat.spawnPooParticlesPos = seat.pipeClogPos = seat.transform;
        seat.insideToiletCollider = Scenes.Build.Box(seat.gameObject, 0.2f, 0.2f);
        seat.peeParticlePrefab = seat.pooParticlePrefab = Engine.NewPrefab("Waste Particle");
        var queue = Part("Line", go.transform, 0).AddComponent<ToiletQueue>();
        queue.posMarker = Part("Line Start", go.transform, 0.7f).transform;
        var basin = Part("Basin", go.transform, 0.3f).AddComponent<WashBasin>();
        basin.washHandsPositions = new[] { basin.transform };
        var bathroom = go.AddComponent<Bathroom>();
        bathroom.toiletQueue = queue;
        bathroom.washBasin = basin;
        Engine.Step();
        return bathroom;
    }
}
