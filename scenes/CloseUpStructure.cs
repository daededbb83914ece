// "CloseUp Structure", its own content: the camera on the bottom of the building and its soil (CloseUpStructureSetUp,
// CONTENT_StructureInteraction zooming out on the first touch), the soil picker (CONTENT_SwipeSoil: bedrock, gravel,
// clay), the tilt controller turning the building by the soil's curve, the tray of weights (animals, boats, boulders:
// SpawnStructureCloseUpTrayItem dropping a WeightObject_CloseUp), the ball rolling in the blank floor
// (RollingBall_StructureCU on a Rigidbody2D) and the people growing impatient (StructureCloseUpPeopleManager).
using System.Collections.Generic;
using Daltevio;
using TouchScript.Gestures;
using TouchScript.Gestures.Simple;
using UnityEngine;

namespace Scenes
{
    public static class CloseUpStructure
    {
        /// <summary>The ball's layer: in the project's collision matrix it meets only its own track.</summary>
        static int BallLayer => Scenes.Build.SelfCollidingLayer("Rolling Ball");

        public static void Build(CloseUp c)
        {
            // The soil and the bottom floors first; the first touch zooms out over the building.
            c.CameraSetUp.Position16_9 = c.CameraSetUp.Position3_2 = c.CameraSetUp.Position4_3 = new Vector2(0, -1);
            c.Building.generateStructureDefaultFloors = true;
            new GameObject("Structure Setup").AddComponent<CloseUpStructureSetUp>();
            var touch = Scenes.Build.Child("Touch Control", c.Camera.transform, 0, 0, 50);
            touch.tag = "TouchControl";
            Scenes.Build.Box(touch, 1000, 1000);
            Scenes.Build.Gesture<SimplePanGesture>(touch);
            var panZoom = touch.AddComponent<TBPanZoomController>();
            panZoom.panZoomCamera = c.Camera;
            panZoom.calculateMinimumOrthoSize = panZoom.calculateMaximumOrthoSize = false;
            panZoom.minimumOrthoSize = 2;
            panZoom.maximumOrthoSize = 10;
            var interaction = touch.AddComponent<CONTENT_StructureInteraction>();
            interaction.panZoomController = panZoom;
            interaction.targetCamera = c.Camera;
            touch.AddComponent<PanStartSimpleAction>().panStartEvent.AddPersistentListener(interaction, "userInteract");

            var tilt = new GameObject("Tilt Controller").AddComponent<BuildingTiltController>();
            tilt.gameObject.AddComponent<CameraShake>();
            tilt.BuildingRotationRoot = c.Building.gameObject;
            tilt.basementLevel = c.Building.ground;
            tilt.MaxAbsWeightDifference = 20;
            tilt.bedrockTiltCurve = AnimationCurve.Linear(0, 0, 1, 0.1f);
            tilt.gravelTiltCurve = AnimationCurve.EaseInOut(0, 0, 1, 0.5f);
            tilt.clayTiltCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.3f, 0.7f), new Keyframe(1, 1));

            Soil(tilt, interaction);
            Tray(c.Camera);
            Ball();

            var people = People.Manager<StructureCloseUpPeopleManager>();
            people.peopleLayer = 1 << People.PeopleLayer;
            people.structureState = SkyscraperScene.StructureState; // the close-up's state: impatience eases off at rest
            people.structureLayerEmoAddByFloorCurve = new RangeCurve();
            // The building makes its floors when it wakes: last, once the setup and the people manager listen.
            c.Building.transform.SetAsLastSibling();
        }

        /// <summary>Three soils under the building, one in view; a swipe on the ground slides in the next.</summary>
        static void Soil(BuildingTiltController tilt, CONTENT_StructureInteraction interaction)
        {
            var go = Scenes.Build.Child("Soil", null, 0, -2.5f, 1);
            go.tag = "soilSwipe";
            Scenes.Build.Box(go, 40, 5);
            Scenes.Build.Gesture<SimplePanGesture>(go);
            Scenes.Build.Gesture<TapGesture>(go);
            var soil = go.AddComponent<CONTENT_SwipeSoil>();
            soil.TiltController = tilt;
            soil.MiddleShowPosition = Scenes.Build.Child("Middle", go.transform).transform;
            soil.LeftHidePosition = Scenes.Build.Child("Left", go.transform, -14).transform;
            soil.RightHidePosition = Scenes.Build.Child("Right", go.transform, 14).transform;
            var kinds = new[] { BuildingEnums.SoilMaterial.Bedrock, BuildingEnums.SoilMaterial.Gravel, BuildingEnums.SoilMaterial.Clay };
            soil.SoilTypes = new CONTENT_SwipeSoil.SoilType[kinds.Length];
            for (int i = 0; i < kinds.Length; i++)
            {
                var container = Scenes.Build.Child(kinds[i].ToString(), null, 0, -2.5f, 1);
                Scenes.Build.Quad(container, 12, 5);
                soil.SoilTypes[i] = new CONTENT_SwipeSoil.SoilType { MaterialType = kinds[i], Container = container };
            }
            go.AddComponent<PanStartSimpleAction>().panStartEvent.AddPersistentListener(interaction, "userInteract");
        }

        /// <summary>The tray on the right edge of the UI camera: each weight, dragged out, is dropped where the finger lifts.</summary>
        static void Tray(Camera main)
        {
            var ui = SkyscraperTray.UICamera();
            var tray = SkyscraperTray.TrayPanel("Weights Panel", ui, 0.3f);
            tray.itemPrefabs = new List<TBTrayItem>
            {
                Item(WeightObjectType.Elephant, 8, false, ui, main),
                Item(WeightObjectType.Giraffe, 5, false, ui, main),
                Item(WeightObjectType.Dino, 10, false, ui, main),
                Item(WeightObjectType.Whale, 10, false, ui, main),
                Item(WeightObjectType.Boat, 3, true, ui, main),
                Item(WeightObjectType.Boulder, 6, false, ui, main),
            };
            TBLayerUtils.setLayerRecursively(tray.transform.parent.gameObject, LayerMask.NameToLayer("UI"));
        }

        static TBTrayItem Item(WeightObjectType type, int weight, bool light, Camera ui, Camera main)
        {
            var dragged = Engine.NewPrefab("Prefab Drag " + type);
            var spawn = dragged.AddComponent<SpawnStructureCloseUpTrayItem>();
            dragged.GetComponent<TouchTransformBehavior>().idealOffsetFromTransform = Vector3.zero;
            Scenes.Build.Quad(dragged, 0.6f, 0.6f);
            spawn.WillSpawnPrefabOnRelease = true;
            spawn.PrefabToSpawn = Weight(type, weight, light);
            return SkyscraperTray.Item(type.ToString(), dragged, ui, main);
        }

        /// <summary>A weight: snaps into the room it is dropped in (or sinks into the soil as a skeleton), can be dragged away and tapped.</summary>
        static GameObject Weight(WeightObjectType type, int weight, bool light)
        {
            var go = Engine.NewPrefab("Prefab Weight " + type);
            Scenes.Build.Box(go, 0.6f, 0.6f);
            Scenes.Build.Gesture<SimplePanGesture>(go);
            Scenes.Build.Gesture<TapGesture>(go);
            var w = go.AddComponent<WeightObject_CloseUp>();
            w.objectType = type;
            w.Weight = weight;
            w.IsLightObject = light;
            w.CanPanAfterSpawned = true;
            w.scaleRange = new Vector2(1, 1);
            w.original = Fade(go, "Original", 0.6f);
            w.skeleton = Fade(go, "Skeleton", 0.3f);
            w.animator = w.original.gameObject.AddComponent<Animator>();
            return go;
        }

        /// <summary>Art that fades out (the weight) or in (its skeleton in the soil).</summary>
        static EFFECT_Fade Fade(GameObject weight, string name, float height)
        {
            var renderer = Scenes.Build.Quad(Scenes.Build.Child(name, weight.transform), 0.6f, height);
            renderer.sortingOrder = 10; // drawn over the rooms, so a finger on it takes the weight
            var art = renderer.gameObject;
            var fade = art.AddComponent<EFFECT_Fade>();
            fade.targetParent = art;
            return fade;
        }

        /// <summary>The ball and its track (floor and walls) in the blank room of the structure floor: they tilt with the building.</summary>
        static void Ball()
        {
            var room = SkyscraperScene.FloorPrefab().floorCreator.structureCloseUpPrefab.transform;
            if (room.Find("Ball Track") != null) return;
            var track = Scenes.Build.Child("Ball Track", room);
            Scenes.Build.Box(Scenes.Build.Child("Track Floor", track.transform, 0, -0.45f), 6.2f, 0.1f);
            var left = Scenes.Build.Child("Left Wall", track.transform, -3, 0);
            var right = Scenes.Build.Child("Right Wall", track.transform, 3, 0);
            Scenes.Build.Box(left, 0.1f, 1);
            Scenes.Build.Box(right, 0.1f, 1);
            var go = Scenes.Build.Child("Ball", track.transform, 0, -0.18f);
            Scenes.Build.Quad(go, 0.44f, 0.44f);
            go.AddComponent<Rigidbody2D>();
            go.AddComponent<CircleCollider2D>().radius = 0.22f;
            Scenes.Build.Gesture<SimplePanGesture>(go);
            var ball = go.AddComponent<RollingBall_StructureCU>();
            ball.leftWallIphone = ball.leftWallIpad = left;
            ball.rightWallIphone = ball.rightWallIpad = right;
            ball.collisionAudioSource = Scenes.Build.Child("Collision Sound", go.transform).AddComponent<AudioSource>();
            ball.collisionClips = new[] { AudioClip.Create("Ball Hit", 11025, 1, 44100, false) };
            ball.ballLoopAudioSource = go.AddComponent<AudioSource>();
            ball.ballVolumeWithVelocity = new RangeCurve();
            TBLayerUtils.setLayerRecursively(track, BallLayer);
        }
    }
}
