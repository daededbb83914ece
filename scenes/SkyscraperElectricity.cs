// "Skyscraper", the electricity layer: the GlobalElectricityController (room lights, the blackout, the tanks that fill
// the wires), the tap surface that switches a room's light (ParticleAndRoomInteractionOnTap), the ghost and the building's
// face that hear the blackout, the lightning (LightningController with its fractal bolts, the spire tops' paths, the
// particle path down to the grounding rod) and its storm-cloud button, the grounding rod. The rooms' lights and sparks and
// the floors' wires (UtilityHorizontalFlow with a branch a room) go on the floor prefab, shared with the close-ups.
// Blank placeholders for art.
using System.Linq;
using TouchScript.Gestures;
using UnityEngine;

namespace Scenes
{
    public static class SkyscraperElectricity
    {
        static int Layer => SkyscraperLayers.PhysicsLayer(SkyscraperScene.ElectricityState);

        public static void Build(Camera cam, BuildingGenerator building)
        {
            FloorPrefab(SkyscraperScene.FloorPrefab());
            var controls = cam.transform.Find("Layer Controls/Electricity");

            var electricity = new GameObject("Electricity").AddComponent<GlobalElectricityController>();
            electricity.TargetStateIndex = SkyscraperScene.ElectricityState;
            electricity.buildingGenerator = building;
            electricity.BlackoutDelay = new RangeCurve { Min = 0, Max = 1.5f };

            // A tap anywhere on the building while the layer is on (its physics layer takes touches only then; always
            // active, so it hears the layer open): the room under the finger switches its light.
            var taps = Scenes.Build.Child("Room Taps", null, 0, 0, -1);
            Scenes.Build.Box(taps, 1000, 1000).isTrigger = true; // touched, never collided with
            Scenes.Build.Gesture<TapGesture>(taps);
            var onTap = taps.AddComponent<ParticleAndRoomInteractionOnTap>();
            onTap.electricIndex = SkyscraperScene.ElectricityState;
            onTap.targetCamera = cam;
            taps.layer = Layer;

            var people = Object.FindObjectOfType<MainScenePeopleManager>();
            people.electricityController = electricity;
            people.ghostInstance = Ghost();
            Emotions(cam);
            Lightning(cam, building, controls);
        }

        static GameObject spark;
        /// <summary>A spark: flies along a wire (rooms, floors, the lightning's path) and is destroyed at its end.</summary>
        static GameObject Spark()
        {
            if (spark) return spark;
            spark = Engine.NewPrefab("Prefab Spark");
            Scenes.Build.Quad(spark, 0.15f, 0.15f);
            return spark;
        }

        /// <summary>The floor prefab's electricity: each room's light (its art) and sparks, its wire branch (to the left of the
        /// riser, the floor's down wire) and the places of its appliances (the close-up swaps them for real ones), and
        /// the floor's horizontal flow that fills the branches from the riser.</summary>
        public static void FloorPrefab(SingleFloor floor)
        {
            var creation = floor.floorCreator;
            if (creation.horizontalElecFlow) return;
            creation.sparksPrefab = Spark();
            var flow = creation.horizontalElecFlow = Scenes.Build.Child("Electric Horizontal Flow", floor.transform).AddComponent<UtilityHorizontalFlow>();
            flow.utilityType = BuildingEnums.UtilityType.Electricity;
            flow.parentOfAllRooms = creation.roomsParentTo.gameObject;
            var riser = creation.DownflowWire.transform.parent.localPosition;
            flow.positionToTriggerFill = Scenes.Build.Child("Trigger Fill", flow.transform, riser.x, 0.9f).transform;

            var on = new Material(Shader.Find("Unlit/Color")) { name = "Light On", color = new Color(1, 0.95f, 0.6f) };
            var off = new Material(Shader.Find("Unlit/Color")) { name = "Light Off", color = new Color(0.2f, 0.2f, 0.3f) };
            var rooms = creation.officeRoomPrefabs.Concat(creation.officeDoubleRoomPrefabs).Concat(creation.officeBathroomPrefabs)
                .Concat(creation.residentialRoomPrefabs).Concat(creation.residentialDoubleRoomPrefabs).Concat(creation.residentialBathroomPrefabs)
                .Concat(creation.storeFrontGroups.SelectMany(g => g.prefabs))
                .Concat(new[] { creation.utilityRoomPrefab, creation.structureCloseUpPrefab });
            var lamp = Appliance("Lamp", 1);
            var television = Appliance("Television", 3);
            foreach (var go in rooms)
            {
                var room = go.GetComponent<SingleRoom>();
                room.lightOnMaterial = on;
                room.lightOffMaterial = off;
                room.sparkParticlesPrefab = Spark();
                room.litObjects = new[] { go.transform.Find(go.name + " Art").GetComponent<MeshRenderer>() };

                var wire = Scenes.Build.Child("Wire", go.transform, 0, 0.45f, -0.05f);
                var branch = wire.AddComponent<ElectricityFlowPerRoom_ToLeft>();
                branch.utilityType = BuildingEnums.UtilityType.Electricity;
                branch.pipeContainer = wire;
                branch.horzPipe = Scenes.Build.Quad(wire, room.roomWidth, 0.03f);
                TBLayer(wire);

                if (room.roomType == BuildingEnums.RoomType.Utility || go == creation.structureCloseUpPrefab) continue;
                room.appliances = new[]
                {
                    AppliancePlace(go, lamp, -room.roomWidth / 4, 0.2f, 0.35f),
                    AppliancePlace(go, television, room.roomWidth / 4, 0.35f, 0.25f),
                };
            }
        }

        /// <summary>Where an appliance stands in a room: its blank art, the size the appliance takes when it is spawned there.</summary>
        static ElectricalApplianceSpawner AppliancePlace(GameObject room, ElectricalAppliance appliance, float x, float width, float height)
        {
            var go = Scenes.Build.Child(appliance.name.Replace("Prefab ", "") + " Place", room.transform, x, -0.5f + height / 2, -0.1f);
            go.transform.localScale = new Vector3(width, height, 1);
            go.AddComponent<MeshFilter>().sharedMesh = appliance.visualOn.GetComponent<MeshFilter>().sharedMesh;
            go.AddComponent<MeshRenderer>();
            var place = go.AddComponent<ElectricalApplianceSpawner>();
            place.closeUpPrefab = appliance;
            return place;
        }

        /// <summary>A close-up appliance (unit size, scaled by its place): a tap switches it; its on and off looks.</summary>
        static ElectricalAppliance Appliance(string name, int energy)
        {
            var go = Engine.NewPrefab("Prefab " + name);
            var appliance = go.AddComponent<ElectricalAppliance>();
            appliance.energyConsumption = energy;
            appliance.collider = Scenes.Build.Box(go, 1, 1);
            Scenes.Build.Gesture<TapGesture>(go);
            var mesh = Scenes.Build.Quad(go, 1, 1).GetComponent<MeshFilter>().sharedMesh;
            GameObject Look(string look)
            {
                var v = Scenes.Build.Child(look, go.transform, 0, 0, -0.01f);
                v.AddComponent<MeshFilter>().sharedMesh = mesh;
                v.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Unlit/Color")) { name = name + " " + look };
                return v;
            }
            appliance.visualOn = Look("On");
            appliance.visualOff = Look("Off");
            return appliance;
        }

        static void TBLayer(GameObject go) => Daltevio.TBLayerUtils.setLayerRecursively(go, Layer);

        /// <summary>The ghost of the blackout: hidden until the people manager sends it through the floors.</summary>
        static Ghost Ghost()
        {
            var go = Scenes.Build.Child("Ghost", null, 0, 0, -0.6f);
            Scenes.Build.Quad(go, 0.5f, 0.6f, 0.3f);
            var ghost = go.AddComponent<Ghost>();
            ghost.rate = 5;
            go.SetActive(false);
            return ghost;
        }

        /// <summary>The building's face at the top of the view: it slides in with the building's mood (a blackout saddens it).</summary>
        static void Emotions(Camera cam)
        {
            var go = Scenes.Build.Child("Building Emotions", cam.transform, 0, 5.5f, 6);
            var face = Scenes.Build.Child("Face", go.transform);
            Scenes.Build.Quad(face, 1.2f, 1.2f);
            var emotions = go.AddComponent<BuildingEmotions>();
            emotions.formState = SkyscraperScene.NoneState;
            emotions.structureState = SkyscraperScene.StructureState;
            emotions.transportState = SkyscraperScene.TransportState;
            emotions.plumbingState = SkyscraperScene.WaterState;
            emotions.electricityState = SkyscraperScene.ElectricityState;
            emotions.animateInOutPivot = face.transform;
            emotions.emotionsAnimator = face.AddComponent<Animator>();
            emotions.emotionsAnimator.runtimeAnimatorController = new RuntimeAnimatorController { name = "Building Emotions Controller" };
            emotions.mapBrokenPipesToHappiness = new RangeCurve { Min = 1, Max = -2 };
        }

        /// <summary>The lightning: a storm-cloud button strikes; a spire hit runs down the top's path, the building's edge
        /// and into the grounding rod, which sparks when tapped.</summary>
        static void Lightning(Camera cam, BuildingGenerator building, Transform controls)
        {
            var tops = building.buildingTop.GetComponent<SpawnBuildingTopOnPan>();
            foreach (var top in tops.buildingTops) SpirePath(top);

            var go = new GameObject("Lightning");
            var path = go.AddComponent<ParticlePath>();
            path.originalParticleSystem = go.AddComponent<ParticleSystem>();
            path.originalParticleSystem.simulationSpace = ParticleSystemSimulationSpace.World;
            path.sparkPrefab = Spark();
            path.startColor = Color.white;
            var lightning = go.AddComponent<LightningController>();
            lightning.targetStateIndex = SkyscraperScene.ElectricityState;
            lightning.buildingTopsManager = lightning.buildingTops = tops;
            lightning.targetCamera = cam;
            lightning.colorWhenLightning = new Color(0.15f, 0.15f, 0.3f);
            lightning.lightningColorDuration = 2;
            lightning.probabilityHitSpireAndBuilding = 0.5f;
            lightning.offsetRangeWithSpireTop = new Vector2(1, 3);
            lightning.rangeXInWorld = new Vector2(-6, 6);
            lightning.spireLighting = Bolt("Spire Lightning", go.transform, true);
            lightning.defaultLightning = Bolt("Sky Lightning", go.transform, false);
            var glow = Scenes.Build.Child("Lightning Glow", cam.transform, 0, 0, 8).AddComponent<SpriteRenderer>();
            lightning.fullScreenGlow = glow;
            lightning.glowDurationMinMax = new Vector2(0.1f, 0.3f);
            lightning.glowIntensityMinMax = new Vector2(0.3f, 0.6f);
            lightning.glowLocalXMinMax = lightning.glowLocalYMinMax = new Vector2(-1, 1);

            var rod = Scenes.Build.Child("Grounding Rod", null, SkyscraperScene.FloorWidth / 2 + 0.6f, -0.4f, -1.5f);
            Scenes.Build.Quad(rod, 0.15f, 1.6f);
            Scenes.Build.Box(rod, 0.6f, 1.8f).isTrigger = true;
            Scenes.Build.Gesture<TapGesture>(rod);
            var sparks = Scenes.Build.Child("Rod Sparks", rod.transform, 0, -0.8f).AddComponent<ParticleSystem>();
            sparks.playOnAwake = sparks.loop = false;
            sparks.duration = 1;
            sparks.startLifetime = 0.5f;
            rod.AddComponent<CONTENT_TapGroundingRod>().particleSys = sparks;
            lightning.rodTop = Scenes.Build.Child("Rod Top", rod.transform, 0, 0.8f).transform;
            lightning.rodBottom = Scenes.Build.Child("Rod Bottom", rod.transform, 0, -0.8f).transform;
            TBLayer(rod);

            var cloud = Scenes.Build.Child("Storm Cloud", controls, 2.5f, 6, 5);
            Scenes.Build.Box(cloud, 1.6f, 1);
            Scenes.Build.Quad(cloud, 1.6f, 1);
            Scenes.Build.Gesture<TapGesture>(cloud);
            cloud.AddComponent<TapButtonAction>().tapEvent.AddPersistentListener(lightning, "triggerLightning");
        }

        /// <summary>A fractal bolt (line and glow particles); the spire's bolt blows away the loose pieces on the roof it strikes.</summary>
        static CONTENT_FractalLightning Bolt(string name, Transform parent, bool targets)
        {
            var go = Scenes.Build.Child(name, parent);
            var bolt = go.AddComponent<CONTENT_FractalLightning>();
            bolt.GlowParticleSystem = Scenes.Build.Child("Glow", go.transform).AddComponent<ParticleSystem>();
            bolt.BackgroundFlashSmooth = new SmoothDamp01();
            bolt.Life = 8;
            bolt.InteractMaxY = 1000;
            bolt.FrameInterateAmount = 4;
            bolt.ParticleSizeOverLife = new RangeCurve { Min = 0.3f, Max = 0.1f };
            bolt.ParticleGlowSizeOverLife = new RangeCurve { Min = 1, Max = 0.4f };
            bolt.ParticleDensityOverLife = new RangeCurve { Min = 20, Max = 10 };
            bolt.GlowParticleDensityOverLife = new RangeCurve { Min = 4, Max = 2 };
            bolt.ParticleLifeOverLife = new RangeCurve { Min = 0.6f, Max = 0.3f };
            bolt.BranchChanceOverLife = new RangeCurve { Min = 0.1f, Max = 0.4f };
            bolt.BranchCost = new RangeCurve { Min = 1, Max = 3 };
            bolt.JumpDistance = new RangeCurve { Min = 0.3f, Max = 0.6f };
            bolt.AngleRandom = new RangeCurve { Min = 0, Max = 90 };
            bolt.LerpToDownAmount = new RangeCurve { Min = 0.1f, Max = 0.4f };
            bolt.AlphaOverLife = new RangeCurve { Min = 1, Max = 0.3f };
            if (targets)
            {
                bolt.TargetsObject = Scenes.Build.Child("Lightning Targets", go.transform);
                var loose = Scenes.Build.Child("Loose Roof Tiles", bolt.TargetsObject.transform, 0, 0.1f);
                var target = loose.AddComponent<CONTENT_LightningTarget>();
                target.Radius = 1.5f;
                for (int i = 0; i < 2; i++)
                {
                    var tile = Scenes.Build.Child("Tile " + i, loose.transform, i - 0.5f, 0);
                    Scenes.Build.Quad(tile, 0.4f, 0.15f);
                    Scenes.Build.Box(tile, 0.4f, 0.15f).isTrigger = true; // flies off through whatever is there
                    tile.AddComponent<Rigidbody2D>().mass = 1;
                }
                TBLayer(bolt.TargetsObject);
            }
            return bolt;
        }

        /// <summary>The top's highest point: the lightning strikes there and runs down its path (the inner control points).</summary>
        static void SpirePath(GameObject top)
        {
            if (top.GetComponentInChildren<SpireTop>()) return;
            var tip = Scenes.Build.Child("Spire Top", top.transform, 0, 2);
            var path = tip.AddComponent<SCR_Path>();
            var points = new[] { new Vector2(0, 0.2f), new Vector2(0, 0), new Vector2(0.8f, -1), new Vector2(1.4f, -1.9f), new Vector2(1.5f, -2) };
            path.ControlPoints = points.Select((p, i) => Scenes.Build.Child("Point " + i, tip.transform, p.x, p.y).AddComponent<SCR_ControlPoint>()).ToArray();
            tip.AddComponent<SpireTop>();
        }
    }
}
