/*
 * Exercises the skyscraper's water layer. A player run checks what the pump dumps show after a
 * break, after a wrench dropped in the wrong place and after a proper repair. The rules tests read
 * the pump, tank and per-room flow state directly between commands. InSkyscraper turns the water
 * layer on and waits eight seconds first, so each rules test starts with the water filled to the
 * top. Breaks, wrenches and fire are dragged from the water tray onto named objects. InProcess.Run
 * gives each in-process test its own data folder and log.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// "Skyscraper" (scenes/SkyscraperWater.cs): the water layer's pumps, breaks, wrench, fire and taps. The new
// building has ten floors; floor 10 is its utility floor (the one tank); the water tray sits at the bottom of the UI camera.
public class WaterTests
{
    /// <summary>
    /// The sign path is nested under the pump, so a dump of the pump shows whether a sign exists.
    /// </summary>
    const string Pump = "Water Pump", Sign = "Water Pump/Prefab Plumbing Hazard Sign(Clone)";

    [Fact]
    public void ABreakShowsASignTheWrenchRepairsItAndATappedRoomRunsWater()
    {
        using var run = new PlayerRun();
        var output = run.Play("Skyscraper", "wait 2", "tap Layer Buttons/Water", "wait 8",
            "drag Water Tray/Break Pipe Building/Prefab SingleFloor(Clone) 10/Water Main", "wait 3", "dump " + Pump,
            "drag Water Tray/Wrench Building/Prefab SingleFloor(Clone) 3/Water Main 1", "wait 5", "dump " + Pump,
            "drag Water Tray/Wrench " + Sign + " 1", "wait 7", "dump " + Pump,
            "tap Building/Prefab SingleFloor(Clone) 4/Rooms/Prefab Office Bathroom(Clone)", "dump Building/Prefab SingleFloor(Clone) 4/Rooms");
        // Three pump dumps split the output into four parts; part 0 is everything before the first
        // dump.
        var dumps = output.Split("Water Pump [active]");
        Assert.Equal(4, dumps.Length);
        Assert.Contains("Prefab Plumbing Hazard Sign(Clone) [active] pos=(-2, 10, 0)", dumps[1]); // at the top of the tank's floor
        Assert.Contains("Prefab Plumbing Hazard Sign(Clone)", dumps[2]); // a wrench dropped away from the sign fixes nothing
        Assert.DoesNotContain("Prefab Plumbing Hazard Sign(Clone)", dumps[3]);
        // The last part runs to the end of the output, so it also holds the dump of floor 4's
        // rooms after the tap.
        Assert.Contains("Prefab Water Drop(Clone)", dumps[3]);
    }
}

[Collection("Engine in process")]
public class WaterRulesTests
{
    static void InSkyscraper(Action<Commands> body) => InProcess.Run("Skyscraper", body, "wait 2", "tap Layer Buttons/Water", "wait 8");

    static SingleFloor Floor(int n) => BuildingGenerator.sharedInstance.GetComponentsInChildren<SingleFloor>().First(f => f.floorNumber == n);

    [Fact]
    public void WaterFillsToTheTopDrainsAtAPumpBreakFillsAgainAfterTheRepairAndDrainsAtTheNextBreak()
    {
        InSkyscraper(c =>
        {
            var pump = UnityEngine.Object.FindObjectOfType<GlobalWaterPump>();
            var tank = Floor(10).GetComponent<UtilitySectionController>();
            // Exact equality: the pump's level must be set to the top floor's Y, not just come
            // close to it.
            Assert.Equal(BuildingGenerator.sharedInstance.TopFloorWorldPositionY, pump.waterLevel);
            Assert.Equal(BuildingEnums.FillState.Filled, tank.WaterState);
            Assert.Equal(BuildingEnums.FillState.Filled, Floor(4).floorCreator.horizontalWaterFlow.State);

            // Breaking floor 10's water main, the tank's floor, drains the level to the tank's
            // bottom within seven seconds and empties floor 4's flow.
            c.Run("drag Water Tray/Break Pipe Building/Prefab SingleFloor(Clone) 10/Water Main");
            c.Run("wait 7");
            Assert.Equal(tank.BottomFloorWorldY, pump.waterLevel);
            Assert.Equal(BuildingEnums.FillState.Empty, tank.WaterState);
            Assert.Equal(BuildingEnums.FillState.Empty, Floor(4).floorCreator.horizontalWaterFlow.State);

            // The wrench must land on the sign under the pump; the player run shows that a wrench
            // dropped elsewhere leaves the sign in place.
            c.Run("drag Water Tray/Wrench Water Pump/Prefab Plumbing Hazard Sign(Clone) 1");
            c.Run("wait 8");
            Assert.Equal(BuildingGenerator.sharedInstance.TopFloorWorldPositionY, pump.waterLevel);
            Assert.Equal(BuildingEnums.FillState.Filled, tank.WaterState);

            // The repaired pump works again: the next break drains again.
            c.Run("drag Water Tray/Break Pipe Building/Prefab SingleFloor(Clone) 10/Water Main");
            c.Run("wait 7");
            Assert.Equal(tank.BottomFloorWorldY, pump.waterLevel);
        });
    }

    [Fact]
    public void ARoomPipeBreakEmptiesTheRoomsPastItUntilRepairedAndAFireSetsOffTheSprinklersAround()
    {
        InSkyscraper(c =>
        {
            var rooms = Floor(4).floorCreator.spawnedRooms;
            // A break on floor 4's main marks the first room and every room's WaterFlowPerRoom on
            // that floor, while floor 5 stays unbroken.
            c.Run("drag Water Tray/Break Pipe Building/Prefab SingleFloor(Clone) 4/Water Main");
            c.Run("wait 2");
            Assert.True(rooms[0].isWaterPipeBroken);
            Assert.All(rooms, r => Assert.True(r.GetComponentInChildren<WaterFlowPerRoom>().isPipeBroken));
            Assert.False(Floor(5).floorCreator.spawnedRooms[0].isWaterPipeBroken);
            // No wrench is used: ten seconds after the break, the rooms report unbroken again.
            c.Run("wait 8");
            Assert.All(rooms, r => Assert.False(r.isWaterPipeBroken));

            c.Run("drag Water Tray/Fire Building/Prefab SingleFloor(Clone) 6/Water Main 1");
            c.Run("wait 2");
            // Looks for a playing particle system named from the sprinkler prefab under any room
            // of the floor.
            bool Spraying(SingleFloor f) => f.floorCreator.spawnedRooms.Any(r => r.GetComponentsInChildren<ParticleSystem>().Any(p => p.name.StartsWith("Prefab Sprinkler") && p.isPlaying));
            Assert.True(Spraying(Floor(6)));
            // Floor 9, three floors above the fire, must stay dry.
            Assert.False(Spraying(Floor(9)));
            c.Run("wait 12");
            // Fourteen seconds after the fire, floor 6 has stopped spraying.
            Assert.False(Spraying(Floor(6)));
        });
    }
}

/// <summary>Runs a scene inside the test process (the "Engine in process" collection) on a fresh data folder: the
/// commands first, then the body with the commands' interpreter.</summary>
static class InProcess
{
    /// <summary>
    /// Each run gets a new GUID-named temp folder, which the finally deletes even when the body's
    /// assertions throw.
    /// </summary>
    public static void Run(string scene, Action<Commands> body, params string[] first)
    {
        var data = Path.Combine(Path.GetTempPath(), "skyscraper-test-" + Guid.NewGuid().ToString("N"));
        // The debug output is saved and swapped for a fresh StringWriter, so the commands read
        // only this run's log; the finally puts it back.
        var log = UnityEngine.Debug.Output;
        try
        {
            UnityEngine.Debug.Output = new StringWriter();
            // Boots at 1024x768, the size the player runs use, so screen positions agree.
            Engine.Boot(data, 1, 1024, 768);
            // The scenes are registered before the scene is loaded by name.
            Scenes.SceneRegistry.RegisterAll();
            SceneManager.LoadNow(scene);
            var commands = new Commands(UnityEngine.Debug.Output);
            foreach (var line in first) commands.Run(line);
            body(commands);
        }
        finally
        {
            UnityEngine.Debug.Output = log;
            if (Directory.Exists(data)) Directory.Delete(data, true);
        }
    }
}
