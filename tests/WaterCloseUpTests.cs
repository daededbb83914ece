/*
 * Drives the water close-up scene in two ways. The first is a player run that scripts taps, drags
 * and dumps as text commands, then checks the dumped positions and the scene log. The second is a
 * set of in-process rules tests that read the game's components directly between commands. The
 * player run uses X to pick out dumped person positions by order, so the asserts' indexes depend
 * on the order of the dumps. The rules tests find floors, people and bathrooms through
 * BuildingGenerator.sharedInstance once InProcess.Run has loaded the scene and waited three
 * seconds.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

// "CloseUp Water" (scenes/CloseUpWater.cs) at 1024x768, seed 1: floors 2 and 3 have residential bathrooms (with
// a bathtub) as their first room; the toilet stands at x -2.4, the basin at -2.7, the queue starts at -1.9; the waste
// pipe runs down at x -2.11. The tray (toy, plunger) is on the camera's right edge, where a release fades the item away.
public class WaterCloseUpTests
{
    const string Person = "Building/Prefab SingleFloor(Clone) 2/Prefab Person(Clone)";
    const string Bathroom = "Building/Prefab SingleFloor(Clone) 2/Rooms/Prefab Residential Bathroom(Clone)/Water Close-Up";

    /// <summary>
    /// Multiline mode matches only lines that begin with a person's own dump, and nth counts those
    /// matches across the whole output: 0 is the dump after 10 s, 1 after 16 s, 2 after 24 s.
    /// Invariant culture keeps the dot decimal whatever the locale.
    /// </summary>
    static float X(string output, int nth) => float.Parse(Regex.Matches(output, @"^Prefab Person\(Clone\) \[active\] pos=\(([-\d.]+),", RegexOptions.Multiline)[nth].Groups[1].Value, CultureInfo.InvariantCulture);

    [Fact]
    public void APersonUsesTheToiletWashesAndLeavesAToyClogsItThePlungerUnclogsItTheBathtubSplashes()
    {
        using var run = new PlayerRun();
        var output = run.Play("CloseUp Water", "wait 3", "tap " + Person, "wait 10", "dump " + Person, "wait 6", "dump " + Person,
            "wait 8", "dump " + Person,
            "drag Main Camera/Water Tray/Toy Main Camera/Home Button 1", "wait 2", "dump",
            "drag Main Camera/Water Tray/Toy " + Bathroom + "/Toilet 1", "wait 1", "dump Prefab Pipe Clog(Clone)",
            "drag Main Camera/Water Tray/Plunger " + Bathroom + "/Toilet 1", "wait 3", "dump Prefab Pipe Clog(Clone)",
            "tap " + Bathroom + "/Bathtub", "dump Prefab Bath Splash(Clone)",
            "tap Main Camera/Back Button", "wait 2");
        Assert.InRange(X(output, 0), -2.46f, -2.39f); // at the toilet
        Assert.Matches(@"Prefab (Pee|Poo) Particle\(Clone\)", output);
        // The precision 2 rounds both sides to two decimals, so -2.704 passes but -2.71 fails.
        Assert.Equal(-2.7f, X(output, 1), 2);         // at the basin
        Assert.True(X(output, 2) > -1.95f);           // walked away
        Assert.DoesNotContain("Prefab Toy(Clone)", output);   // released at the right edge: faded away, nothing dropped
        Assert.Contains("Prefab Pipe Clog(Clone) [active] pos=(-2.11, 1.05, 0)", output);
        // Dumping the clog by name after the plunger reports it as not found, which shows it was
        // removed.
        Assert.Contains("[player] not found: Prefab Pipe Clog(Clone)", output);
        Assert.Contains("Prefab Bath Splash(Clone) [active]", output);
        Assert.Contains("[scene] Skyscraper", output);
    }
}

[Collection("Engine in process")]
public class WaterCloseUpRulesTests
{
    /// <summary>
    /// Every rules test starts with the close-up loaded and three seconds waited, as the player run
    /// does.
    /// </summary>
    static void InCloseUp(Action<Commands> body) => InProcess.Run("CloseUp Water", body, "wait 3");

    /// <summary>
    /// First throws if no floor carries that number.
    /// </summary>
    static SingleFloor Floor(int n) => BuildingGenerator.sharedInstance.GetComponentsInChildren<SingleFloor>().First(f => f.floorNumber == n);
    /// <summary>
    /// Sorting by world x puts the leftmost person at index 0, so the order stays the same between
    /// calls.
    /// </summary>
    static Person[] People(int floor) => Floor(floor).GetComponentsInChildren<Person>().OrderBy(p => p.transform.position.x).ToArray();
    /// <summary>
    /// Takes the floor's first spawned room as its bathroom; GetComponent gives null if that room
    /// has none.
    /// </summary>
    static Bathroom BathroomOf(int floor) => Floor(floor).floorCreator.spawnedRooms[0].GetComponent<Bathroom>();

    static void Tap(Commands c, Person p)
    {
        // Projects the collider's centre to screen pixels, so the tap finds the person wherever
        // they have walked. The invariant format keeps dot decimals in the command.
        var at = Camera.main.WorldToScreenPoint(p.GetComponent<Collider2D>().bounds.center);
        c.Run(string.Format(CultureInfo.InvariantCulture, "tap {0},{1}", at.x, at.y));
    }

    [Fact]
    public void TheNextPersonQueuesWhileTheToiletIsInUseAndGoesInWhenItIsFree()
    {
        InCloseUp(c =>
        {
            var bathroom = BathroomOf(2);
            var people = People(2);
            // The first person takes the toilet; the second, tapped while it is in use, has to
            // join the queue.
            Tap(c, people[0]);
            Tap(c, people[1]);
            c.Run("wait 1");
            Assert.True(bathroom.InUse);
            Assert.Equal(1, bathroom.toiletQueue.Count);
            bool AtToilet() => people[1].transform.position.x > -2.46f && people[1].transform.position.x < -2.39f;
            // Polls at most 60 half-second waits (30 s) and stops as soon as the second person
            // reaches the toilet.
            for (int i = 0; i < 60 && !AtToilet(); i++) c.Run("wait 0.5");
            Assert.True(AtToilet());
            Assert.Equal(0, bathroom.toiletQueue.Count);
        });
    }

    [Fact]
    public void AClogHoldsTheWasteFromTheFloorAboveUntilThePlungerClearsIt()
    {
        InCloseUp(c =>
        {
            const string toilet = "Building/Prefab SingleFloor(Clone) 2/Rooms/Prefab Residential Bathroom(Clone)/Water Close-Up/Toilet";
            c.Run("drag Main Camera/Water Tray/Toy " + toilet + " 1");
            c.Run("wait 1");
            // The toy dropped on floor 2's toilet leaves a clog particle in the scene.
            var clog = UnityEngine.Object.FindObjectOfType<ClogPipesParticle>();
            Assert.NotNull(clog);
            Assert.True(BathroomOf(2).toiletSeat.IsCloggedByObjectOnThisFloor());

            // A person on floor 3 is sent to the toilet so that their waste comes down toward
            // floor 2's clogged pipe.
            Tap(c, People(3)[0]);
            c.Run("wait 10");
            var held = UnityEngine.Object.FindObjectsOfType<ToiletParticle>();
            Assert.NotEmpty(held);
            // Held waste is kinematic and rests above the clog.
            Assert.All(held, p => Assert.True(p.body.isKinematic && p.transform.position.y > clog.transform.position.y));

            c.Run("drag Main Camera/Water Tray/Plunger " + toilet + " 1");
            c.Run("wait 3");
            // Unity's overloaded == treats a destroyed object as null, so this checks that the
            // clog was destroyed; the C# reference itself is not null.
            Assert.True(clog == null);
            Assert.False(BathroomOf(2).toiletSeat.IsCloggedByObjectOnThisFloor());
            // Once cleared, each held particle is either destroyed or has fallen below y 1.
            Assert.All(held, p => Assert.True(p == null || p.transform.position.y < 1));
        });
    }
}
