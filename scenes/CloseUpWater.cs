// "CloseUp Water", its own content: the bathrooms' fixtures (toilet, basin, queue, bathtub in the residential ones,
// the waste pipe along the bathroom wall, the floor for what is dropped) as room parts seen only in this scene, the
// waste and clog prefabs, the setup that adds the floors, the people who use the toilets, and the tray with a toy (it
// clogs the toilet it falls in) and the plunger (it unclogs it). Blank placeholders for art.
using System.Collections.Generic;
using TouchScript.Gestures;
using TouchScript.Gestures.Simple;
using UnityEngine;

namespace Scenes
{
    public static class CloseUpWater
    {
        const float PipeX = 0.493f; // the waste pipe, along the bathroom's right wall (world x -2.107 for the first room)

        /// <summary>The physics layer of waste, pipes, fixtures and dropped things: in the collision matrix they meet only each other.</summary>
        static int ToiletLayer => Scenes.Build.SelfCollidingLayer("Poop");

        public static void Build(CloseUp c)
        {
            c.Building.generateDefaultFloors = false; // WaterCloseupSetup adds them
            var setup = new GameObject("Water Closeup Setup").AddComponent<WaterCloseupSetup>();
            var visibility = setup.floorVisibility = setup.gameObject.AddComponent<FloorVisibility>();
            visibility.buildingGenerator = c.Building;
            visibility.mainCamera = c.Camera;

            People.Manager<WaterCloseUpPeopleManager>().floorVisibility = visibility;
            // Touches go to people, fixtures and things, not to the floors and rooms behind them.
            c.Camera.GetComponent<TBCameraLayer2D>().LayerMask &= ~((1 << SkyscraperScene.FloorLayer) | (1 << SkyscraperScene.RoomLayer));
            Tray(c.Camera);
        }

        /// <summary>The bathroom prefabs' close-up parts (a bathroom is the first room of a floor).</summary>
        public static void RoomParts(FloorCreation creation)
        {
            foreach (var room in creation.officeBathroomPrefabs) Bathroom(room.GetComponent<SingleRoom>(), false);
            foreach (var room in creation.residentialBathroomPrefabs) Bathroom(room.GetComponent<SingleRoom>(), true);
        }

        /// <summary>A part of the room seen only in this close-up.</summary>
        static Transform CloseUpPart(SingleRoom room)
        {
            var part = Scenes.Build.Child("Water Close-Up", room.transform);
            part.AddComponent<RoomPartsVisibility>().scenesIsVisible = new[] { CloseUpScene.Water };
            var list = new List<RoomPartsVisibility>(room.roomPartsVisibilityComponents ?? new RoomPartsVisibility[0]) { part.GetComponent<RoomPartsVisibility>() };
            room.roomPartsVisibilityComponents = list.ToArray();
            return part.transform;
        }

        static BoxCollider2D Solid(string name, Transform parent, float x, float y, float w, float h)
        {
            var go = Scenes.Build.Child(name, parent, x, y);
            go.layer = ToiletLayer;
            return Scenes.Build.Box(go, w, h);
        }

        static Transform Marker(string name, Transform parent, float x, float y) => Scenes.Build.Child(name, parent, x, y).transform;

        /// <summary>The bathroom: the Bathroom on the room, and its fixtures as close-up parts.</summary>
        static void Bathroom(SingleRoom room, bool bathtub)
        {
            var part = CloseUpPart(room);
            var bathroom = room.gameObject.AddComponent<Bathroom>();
            // The floor for what falls or is dropped, on both sides of the waste pipe: the bathroom's, and the rest of the floor's.
            float left = -room.roomWidth / 2, right = SkyscraperScene.FloorWidth - 0.5f - room.roomWidth / 2;
            Solid("Floor", part, (left + PipeX - 0.05f) / 2, -0.5f, PipeX - 0.05f - left, 0.04f);
            Solid("Floor Right", part, (PipeX + 0.07f + right) / 2, -0.5f, right - PipeX - 0.07f, 0.04f);

            var seatGo = Scenes.Build.Child("Toilet", part, 0.2f, -0.3f);
            seatGo.layer = ToiletLayer;
            Scenes.Build.Quad(seatGo, 0.25f, 0.15f);
            var seat = bathroom.toiletSeat = seatGo.AddComponent<ToiletSeat>();
            seat.insideToiletCollider = Scenes.Build.Box(seatGo, 0.25f, 0.15f);
            seat.insideToiletCollider.isTrigger = true;
            seat.animator = seatGo.AddComponent<Animator>();
            seat.personUsingToiletPeePosition = Marker("Pee Position", part, 0.2f, -0.5f);
            seat.personUsingToiletPooPosition = Marker("Poo Position", part, 0.15f, -0.5f);
            seat.spawnPeeParticlesPos = Marker("Pee Spawn", part, PipeX, 0.3f);
            seat.spawnPooParticlesPos = Marker("Poo Spawn", part, PipeX, 0.35f);
            seat.pipeClogPos = Marker("Pipe Clog", part, PipeX, -0.45f);
            seat.leftPipeCollider = Solid("Pipe Left", part, PipeX - 0.06f, 0, 0.02f, 1);
            seat.rightPipeCollider = Solid("Pipe Right", part, PipeX + 0.06f, 0, 0.02f, 1);
            seat.localSplashLeft = Particles("Splash Left", seatGo.transform, -0.1f);
            seat.localSplashRight = Particles("Splash Right", seatGo.transform, 0.1f);
            seat.peeParticlePrefab = Waste("Prefab Pee Particle", 0.05f);
            seat.pooParticlePrefab = Waste("Prefab Poo Particle", 0.07f);
            seat.pipeClogParticlePrefab = Clog();

            var basin = bathroom.washBasin = Scenes.Build.Child("Wash Basin", part, -0.1f, -0.2f).AddComponent<WashBasin>();
            Scenes.Build.Quad(basin.gameObject, 0.2f, 0.1f);
            basin.washHandsPositions = new[] { Marker("Wash Position", part, -0.1f, -0.5f) };

            bathroom.toiletQueue = Scenes.Build.Child("Toilet Queue", part).AddComponent<ToiletQueue>();
            bathroom.toiletQueue.posMarker = Marker("Queue Start", part, 0.7f, -0.5f);

            if (bathtub) Bathtub(part);
        }

        /// <summary>The bathtub: a splash when something falls in, and a splash where it is tapped.</summary>
        static void Bathtub(Transform part)
        {
            var go = Scenes.Build.Child("Bathtub", part, -0.3f, -0.4f);
            go.layer = ToiletLayer;
            Scenes.Build.Quad(go, 0.35f, 0.2f).sortingOrder = 10; // over the room, for a tap
            Scenes.Build.Box(go, 0.35f, 0.2f).isTrigger = true;
            var tub = go.AddComponent<Bathtub>();
            tub.localSplash = Scenes.Build.Child("Local Splash", go.transform);
            tub.localSplashLeft = Particles("Left", tub.localSplash.transform, -0.05f);
            tub.localSplashRight = Particles("Right", tub.localSplash.transform, 0.05f);
            tub.wholeBathtubeSplash = Particles("Whole Splash", go.transform);
            Scenes.Build.Gesture<TapGesture>(go);
            var tap = go.AddComponent<TriggerParticlesOnTapPoint>();
            var splash = Engine.NewPrefab("Prefab Bath Splash").AddComponent<ParticleSystem>();
            splash.loop = false;
            tap.particlePrefabs = new[] { splash };
            tap.startSizeMinMax = new Vector2(0.05f, 0.1f);
            tap.startSpeedMinMax = new Vector2(1, 2);
            tap.startLifeMinMax = new Vector2(0.5f, 1);
            tap.startColors = new[] { Color.white };
        }

        static GameObject Waste(string name, float size)
        {
            var go = Engine.NewPrefab(name);
            go.layer = ToiletLayer;
            Scenes.Build.Quad(go, size, size);
            Scenes.Build.Box(go, size, size);
            var particle = go.AddComponent<ToiletParticle>();
            particle.body = go.AddComponent<Rigidbody2D>();
            particle.audioSource = go.AddComponent<AudioSource>();
            particle.clips = new AudioClip[0];
            return go;
        }

        /// <summary>What an object stuck in a toilet leaves in its pipe: it holds the waste back; a tap on it plunges.</summary>
        static GameObject Clog()
        {
            var go = Engine.NewPrefab("Prefab Pipe Clog");
            go.layer = ToiletLayer;
            var clog = go.AddComponent<ClogPipesParticle>();
            clog.particleCollider = Scenes.Build.Box(go, 0.1f, 0.04f);
            clog.unclogButton = Scenes.Build.Child("Unclog Button", go.transform, 0, 0, -0.1f);
            Scenes.Build.Quad(clog.unclogButton, 0.3f, 0.3f).sortingOrder = 10;
            Scenes.Build.Box(clog.unclogButton, 0.3f, 0.3f).isTrigger = true;
            clog.unclogButton.layer = ToiletLayer;
            Scenes.Build.Gesture<TapGesture>(go);
            return go;
        }

        /// <summary>The tray on the camera's right edge: a toy and the plunger, dragged out and dropped into the building.</summary>
        static void Tray(Camera cam)
        {
            var tray = Scenes.Build.Child("Water Tray", cam.transform, 4.6f, 1, 5);
            var toy = Occupant("Prefab Toy", 0.15f);
            toy.AddComponent<ToiletInteraction>().clogsPipe = true;
            Icon("Toy", tray.transform, 0, cam, toy);
            var plunger = Occupant("Prefab Plunger", 0.2f);
            plunger.AddComponent<Plunger>();
            Icon("Plunger", tray.transform, -1.5f, cam, plunger);
        }

        /// <summary>A thing lying in the building: it falls, and its handle drags it elsewhere.</summary>
        static GameObject Occupant(string name, float size)
        {
            var go = Engine.NewPrefab(name);
            go.layer = ToiletLayer;
            Scenes.Build.Quad(go, size, size);
            var handle = Scenes.Build.Child("Handle", go.transform);
            Scenes.Build.Box(handle, size * 2, size * 2).isTrigger = true;
            Scenes.Build.Gesture<SimplePanGesture>(handle);
            var occupant = handle.AddComponent<WaterCloseupFloorOccupant>();
            occupant.collider = Scenes.Build.Box(go, size, size);
            occupant.body = go.AddComponent<Rigidbody2D>();
            return go;
        }

        static void Icon(string name, Transform tray, float y, Camera cam, GameObject prefab)
        {
            var icon = Scenes.Build.Child(name, tray, 0, y);
            Scenes.Build.Quad(icon, 1, 1);
            Scenes.Build.Box(icon, 1, 1);
            Scenes.Build.Gesture<SimplePanGesture>(icon);
            var spawned = Engine.NewPrefab("Prefab " + name + " Item");
            Scenes.Build.Quad(spawned, 0.3f, 0.3f);
            var item = spawned.AddComponent<WaterCloseupSpawnedTrayItem>();
            spawned.GetComponent<TouchTransformBehavior>().idealOffsetFromTransform = Vector3.zero;
            item.WillSpawnPrefabOnRelease = true;
            item.PrefabToSpawn = prefab;
            item.snapToFloorOnDrop = false;
            item.fadeComponent = spawned.AddComponent<EFFECT_Fade>();
            item.fadeComponent.targetParent = spawned;
            var trayItem = icon.AddComponent<TrayItem>();
            trayItem.originOnLayer = trayItem.spawnOnLayer = 0;
            trayItem.OriginCamera = trayItem.SpawnCamera = cam;
            trayItem.Prefab = spawned;
        }

        static ParticleSystem Particles(string name, Transform parent, float x = 0)
        {
            var ps = Scenes.Build.Child(name, parent, x).AddComponent<ParticleSystem>();
            ps.playOnAwake = false;
            ps.loop = false;
            return ps;
        }
    }
}
