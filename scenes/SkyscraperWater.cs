// "Skyscraper", the water layer: the floors' pipes (the pump machine of FloorCreation, a horizontal main a floor, a
// branch a room, sprinklers), the global water pump with its hazard manager and hazard sign, a tap on a room running
// water there, the basement, and the water tray on the UI camera (shown with the water layer): the pipe break, the
// wrench and the fire. Blank placeholders for art.
using Daltevio;
using TouchScript.Gestures;
using TouchScript.Gestures.Simple;
using UnityEngine;

namespace Scenes
{
    public static class SkyscraperWater
    {
        public static int WaterLayer => SkyscraperLayers.PhysicsLayer(SkyscraperScene.WaterState);

        /// <summary>The floor prefab's water parts: on the water layer, a main fed by the down pipe, a branch in each room.</summary>
        public static void FloorParts(SingleFloor floor)
        {
            var creation = floor._floorCreator;
            foreach (var part in new[] { creation.PlumbingWithPump, creation.PlumbingNoPump, creation.DownflowPipe.gameObject, creation.upflowPipe.gameObject })
                TBLayerUtils.setLayerRecursively(part, WaterLayer);

            var main = Scenes.Build.Child("Water Main", floor.transform, -3.5f, 0.9f);
            Scenes.Build.Quad(main, 0.1f, 0.05f);
            var flow = creation.horizontalWaterFlow = main.AddComponent<UtilityHorizontalFlow>();
            flow.utilityType = BuildingEnums.UtilityType.Water;
            flow.parentOfAllRooms = creation.roomsParentTo;
            flow.positionToTriggerFill = main.transform;
            creation.waterParticlePrefab = Drop();
            creation.brokenPipeParticles = new[] { Particles("Broken Pipe Spray", floor.transform, 0, 0.8f) };
            TBLayerUtils.setLayerRecursively(main, WaterLayer);
            TBLayerUtils.setLayerRecursively(creation.brokenPipeParticles[0].gameObject, WaterLayer);

            var rooms = new System.Collections.Generic.List<GameObject>();
            rooms.AddRange(creation.officeRoomPrefabs); rooms.AddRange(creation.officeDoubleRoomPrefabs);
            rooms.AddRange(creation.residentialRoomPrefabs); rooms.AddRange(creation.residentialDoubleRoomPrefabs);
            rooms.Add(creation.utilityRoomPrefab); rooms.Add(creation.structureCloseUpPrefab);
            foreach (var group in creation.storeFrontGroups) rooms.AddRange(group.prefabs);
            foreach (var room in rooms) RoomParts(room.GetComponent<SingleRoom>(), false);
            foreach (var room in creation.officeBathroomPrefabs) RoomParts(room.GetComponent<SingleRoom>(), true);
            foreach (var room in creation.residentialBathroomPrefabs) RoomParts(room.GetComponent<SingleRoom>(), true);
        }

        /// <summary>A room's water branch off the floor's main (a bathroom's goes down to its outlet), its drops and sprinkler.</summary>
        static void RoomParts(SingleRoom room, bool outlet)
        {
            var pipe = Scenes.Build.Child("Water Branch", room.transform, 0, 0.4f);
            var branch = pipe.AddComponent<WaterFlowPerRoom>();
            branch.utilityType = BuildingEnums.UtilityType.Water;
            branch.horzPipe = Scenes.Build.Quad(pipe, room.roomWidth, 0.04f);
            branch.pipeContainer = pipe;
            branch.hasOutlet = outlet;
            if (outlet)
            {
                branch.vertPipe = Scenes.Build.Quad(Scenes.Build.Child("Outlet", pipe.transform, 0, -0.25f), 0.04f, 0.5f);
                branch.particles = Particles("Outlet Water", pipe.transform, 0, -0.5f);
            }
            TBLayerUtils.setLayerRecursively(pipe, WaterLayer);
            room.waterParticlesPrefab = Drop();
            room.sprinklerParticlePrefab = Sprinkler();
            if (room.roomType == BuildingEnums.RoomType.Utility)
                for (int i = 0; i < 3; i++) Scenes.Build.Child("Sprinkler Point", room.transform, -2 + 2 * i, 0.4f).tag = "sprinkler";
        }

        static GameObject drop, sprinkler;
        static GameObject Sprinkler()
        {
            if (sprinkler) return sprinkler;
            sprinkler = Engine.NewPrefab("Prefab Sprinkler");
            sprinkler.AddComponent<ParticleSystem>().playOnAwake = false;
            return sprinkler;
        }

        /// <summary>A drop of water running along a pipe.</summary>
        static GameObject Drop()
        {
            if (drop) return drop;
            drop = Engine.NewPrefab("Prefab Water Drop");
            Scenes.Build.Quad(drop, 0.1f, 0.1f);
            TBLayerUtils.setLayerRecursively(drop, WaterLayer);
            return drop;
        }

        public static void Build(Camera cam, NavigationController nav, BuildingGenerator building)
        {
            var pumpGo = new GameObject("Water Pump");
            var pump = pumpGo.AddComponent<GlobalWaterPump>();
            var hazards = pumpGo.AddComponent<WaterPumpHazardManager>();
            hazards.globalWaterPump = pump;
            pump.waterPumpHazardManager = hazards;
            pump.TargetStateIndex = SkyscraperScene.WaterState;
            pump.navigationController = nav;
            pump.hazardPrefab = Sign("Prefab Plumbing Hazard Sign", true);
            pump.fixHazardInterval = 30;

            // A tap on a room in the water layer runs water along its pipe.
            Scenes.Build.Gesture<TapGesture>(building.gameObject);
            var tap = building.gameObject.AddComponent<ParticleAndRoomInteractionOnTap>();
            tap.targetCamera = cam;
            tap.waterIndex = SkyscraperScene.WaterState;

            // The basement: a pump hazard dropped there breaks the water from the ground up.
            var basement = building.basementFloorMesh.transform.parent.gameObject;
            basement.AddComponent<BasementFloor>();
            Scenes.Build.Box(basement, SkyscraperScene.FloorWidth, SkyscraperScene.FloorHeight);
            basement.layer = WaterLayer;

            Tray(GameObject.Find("UI Camera").GetComponent<Camera>(), cam);
        }

        /// <summary>A hazard sign on the water layer: the pump's (tap it, or drag the wrench onto it) or a broken room pipe's.</summary>
        static GameObject Sign(string name, bool pump)
        {
            var go = Engine.NewPrefab(name);
            Scenes.Build.Box(go, 0.6f, 0.6f);
            Scenes.Build.Quad(go, 0.6f, 0.6f).sortingOrder = 10; // over the floor it stands on
            if (pump)
            {
                var sign = go.AddComponent<PlumbingHazardSign>();
                sign.signFade = Fade(go);
                var wrench = Scenes.Build.Quad(Scenes.Build.Child("Wrench", go.transform, 0.3f, 0.3f), 0.4f, 0.4f);
                sign.wrenchFade = Fade(wrench.gameObject);
                sign.wrenchAnimator = wrench.gameObject.AddComponent<Animator>();
                sign.fixingParticles = Particles("Fixing", go.transform);
                Scenes.Build.Gesture<TapGesture>(go);
            }
            else go.AddComponent<UtilityHazardSign>().fade = Fade(go);
            TBLayerUtils.setLayerRecursively(go, WaterLayer);
            return go;
        }

        static EFFECT_Fade Fade(GameObject go)
        {
            var fade = go.AddComponent<EFFECT_Fade>();
            fade.targetParent = go;
            return fade;
        }

        /// <summary>The water layer's tray, a column on the UI camera between the building and the add-floor panel: a pipe
        /// break, the wrench, a fire.</summary>
        static void Tray(Camera ui, Camera main)
        {
            var root = new GameObject("Water Tray");
            var place = root.AddComponent<TBRelativePositioning>();
            place.onCamera = ui;
            place.percent = new Vector2(1, 0.5f);
            place.offset = new Vector2(-3.3f, 0);

            var breakPipe = Spawned<BreakPipe_SpawnedTrayItem>("Prefab Break Pipe");
            breakPipe.WillSpawnPrefabOnRelease = true;
            breakPipe.PrefabToSpawn = BreakHazard();
            breakPipe.LocalOffsetYWithFloorBottom = 0.5f;
            breakPipe.basementLayer = 1 << WaterLayer;
            breakPipe.raycastRadius = 0.5f;

            var wrench = Spawned<Wrench_SpawnedTrayItem>("Prefab Wrench");
            wrench.targetLayer = 1 << WaterLayer;
            wrench.raycastRadius = 0.5f;
            wrench.animator = wrench.gameObject.AddComponent<Animator>();
            wrench.particles = Particles("Fixing", wrench.transform);

            var fire = Spawned<DragSpawnObject>("Prefab Fire Starter");
            fire.Prefab = FirePrefab();

            Icon("Break Pipe", root.transform, 1.2f, ui, main, breakPipe.gameObject);
            Icon("Wrench", root.transform, 0, ui, main, wrench.gameObject);
            Icon("Fire", root.transform, -1.2f, ui, main, fire.gameObject);
            TBLayerUtils.setLayerRecursively(root, LayerMask.NameToLayer("UI"));

            var layer = System.Array.Find(Object.FindObjectsOfType<BuildingLayer>(), l => l.stateUUID == SkyscraperScene.WaterState);
            layer.otherObjects = new[] { root };
            root.SetActive(false);
        }

        static T Spawned<T>(string name) where T : SpawnedTrayItem
        {
            var go = Engine.NewPrefab(name);
            var item = go.AddComponent<T>();
            go.GetComponent<TouchTransformBehavior>().idealOffsetFromTransform = Vector3.zero; // the item sits under the finger
            Scenes.Build.Quad(go, 0.5f, 0.5f);
            return item;
        }

        static void Icon(string name, Transform parent, float y, Camera ui, Camera main, GameObject prefab)
        {
            var icon = Scenes.Build.Child(name, parent, 0, y, -0.1f);
            Scenes.Build.Quad(icon, 0.9f, 0.9f);
            Scenes.Build.Box(icon, 0.9f, 0.9f);
            Scenes.Build.Gesture<SimplePanGesture>(icon);
            var item = icon.AddComponent<TrayItem>();
            item.originOnLayer = LayerMask.NameToLayer("UI");
            item.spawnOnLayer = WaterLayer;
            item.OriginCamera = ui;
            item.SpawnCamera = main;
            item.Prefab = prefab;
        }

        /// <summary>What the pipe break drops: a hazard that breaks the pump of the utility floor it lands on (or the
        /// basement's), else the pipe of the room.</summary>
        static GameObject BreakHazard()
        {
            var go = Engine.NewPrefab("Prefab Water Break");
            var hazard = go.AddComponent<WaterBreakHazard>();
            hazard.secondsBeforeSpreadOrEffect = 0.5f;
            hazard.spreadRadius = 0.45f; // the floor it lands on, not its neighbours
            hazard.hazardDuration = 8;
            hazard.roomLayer = 1 << SkyscraperScene.RoomLayer;
            hazard.floorLayer = (1 << SkyscraperScene.FloorLayer) | (1 << WaterLayer);
            hazard.pipeBrokenSign = Sign("Prefab Broken Pipe Sign", false);
            Scenes.Build.Quad(go, 0.3f, 0.3f);
            TBLayerUtils.setLayerRecursively(go, WaterLayer);
            return go;
        }

        /// <summary>A fire: it sets off the sprinklers of the rooms around it, burns a while and fades.</summary>
        static GameObject FirePrefab()
        {
            var go = Engine.NewPrefab("Prefab Fire");
            var fire = go.AddComponent<FireHazard>();
            fire.roomLayer = 1 << SkyscraperScene.RoomLayer;
            fire.spreadRadius = 1.5f;
            fire.hazardDuration = 8;
            fire.fireParticles = Particles("Flames", go.transform);
            fire.fireParticles.playOnAwake = true;
            Scenes.Build.Quad(go, 0.5f, 0.5f);
            fire.fade = Fade(go);
            TBLayerUtils.setLayerRecursively(go, WaterLayer);
            return go;
        }

        static ParticleSystem Particles(string name, Transform parent, float x = 0, float y = 0)
        {
            var ps = Scenes.Build.Child(name, parent, x, y).AddComponent<ParticleSystem>();
            ps.playOnAwake = false;
            return ps;
        }
    }
}
