// "Skyline": the row of saved buildings. MinatureBuildingDeserializer lays out one miniature per record of the
// user's building index (from its meta file) after the new-building button; a tap opens one in "Skyscraper", a drag
// reorders the row, a drop on the trash deletes the building. Blank placeholders stand for the art.
// At 1024x768 the miniature in slot i stands around screen x = 292 + 169 i, y = 211; the trash shows at 901,630.
using System.Collections.Generic;
using TouchScript.Gestures;
using TouchScript.Gestures.Simple;
using UnityEngine;

namespace Scenes
{
    public static class SkylineScene
    {
        /// <summary>
        /// GroundY is where the row stands; MiniatureWidth sets the width of the miniature's
        /// collider, its scaled visual, its pillar (0.8 of it, 1.28), each facade piece and the
        /// new-building button.
        /// </summary>
        public const float GroundY = -3.5f, MiniatureWidth = 1.6f;
        /// <summary>Facades and tops a saved building may name by index (its meta file's "facade" and "top").</summary>
        public const int Variants = 4;
        /// <summary>Where the trash shows while a miniature is dragged: a share of the screen.</summary>
        public static readonly Vector2 TrashViewport = new Vector2(0.88f, 0.82f);

        public static void Build()
        {
            var cam = Scenes.Build.Camera("Main Camera", 5);
            cam.gameObject.AddComponent<TBCameraLayer2D>();
            Sounds.Build();

            // The surface is a child of the main camera, so it moves with every pan, and its 1000
            // by 1000 box keeps a drag anywhere in view on cameraPan.
            var surface = Scenes.Build.Child("Touch Control", cam.transform, 0, 0, 50);
            surface.tag = "TouchControl";
            Scenes.Build.Box(surface, 1000, 1000);
            var cameraPan = Scenes.Build.Gesture<SimplePanGesture>(surface);
            var panZoom = surface.AddComponent<TBPanZoomController>();
            panZoom.panZoomCamera = cam;
            panZoom.bounds = new Bounds(Vector3.zero, new Vector3(14, 10, 1));

            // The scene's own ground; GroundPrefab draws the same 60 by 2 quad, so the grounds the
            // deserializer spawns match it.
            var ground = Scenes.Build.Child("Ground", null, 0, GroundY);
            Scenes.Build.Quad(ground, 60, 2, -1);

            var skyline = new GameObject("Skyline").AddComponent<MinatureBuildingDeserializer>();
            skyline.buildingPrefab = MiniaturePrefab();
            skyline.newBuildingPrefab = NewBuildingPrefab();
            skyline.groundTransform = ground.transform;
            skyline.originalGround = ground;
            skyline.spawnGround = GroundPrefab();
            skyline.backgroundPrefabs = new[] { new MinatureBuildingDeserializer.BackgroundPrefabs { buildingPrefab = BackgroundPrefab(), percent = 1 } };
            skyline.tbPanZoomController = panZoom;
            skyline.simplePanGesture = cameraPan;
            skyline.fadeIn = Scenes.Build.Fade("Fade In", cam, Color.clear, true);
            skyline.fadeOut = Scenes.Build.Fade("Fade Out", cam, Color.white, false);

            var nav = new GameObject("Navigation");
            // A tap on a miniature runs two things here: a zoom to orthographic size 1 with pan
            // and zoom switched off, and the "Skyscraper" load, whose delay of 1 is longer than
            // the zoom's duration of 0.8.
            skyline.loadScene = nav.AddComponent<TBLoadScene>();
            skyline.loadScene.sceneToLoad = "Skyscraper";
            skyline.loadScene.delay = 1;
            skyline.zoomOnLoad = nav.AddComponent<NavigationZoomCamera>();
            skyline.zoomOnLoad.onCamera = cam;
            skyline.zoomOnLoad.disableController = panZoom;
            skyline.zoomOnLoad.cameraOrthographicSize = 1;
            skyline.zoomOnLoad.duration = 0.8f;

            skyline.trash = Trash();
            HostReceivers.NativeShell("Skyline");
            // Must follow the assignments above: Sky.Skyline reads backgroundPrefabs,
            // originalGround and spawnGround from the deserializer to give them their own meshes.
            Sky.Skyline(skyline);
            Analytics.Scene("Skyline");
        }

        /// <summary>On the UI camera (its own stretch of world, over the main one), hidden right of its view; slides in to
        /// TrashViewport while a miniature is dragged.</summary>
        static TrashScript Trash()
        {
            // Sits at x = 500, far outside the main camera's 14 by 10 pan bounds; depth 1 and a
            // depth-only clear draw it over the main view, and its mask shows only the UI layer.
            var ui = new GameObject("UI Camera").AddComponent<Camera>();
            ui.transform.position = new Vector3(500, 0, -10);
            ui.orthographic = true;
            ui.orthographicSize = 5;
            ui.depth = 1;
            ui.clearFlags = CameraClearFlags.Depth;
            ui.cullingMask = 1 << LayerMask.NameToLayer("UI");

            // ui.orthographicSize * ui.aspect is half the view's width, so the trash starts 2
            // units past the right edge: at 1024x768, 5 * 1.333 = 6.67, so it stands at x 508.67
            // against an edge at 506.67.
            var go = Scenes.Build.Child("Trash", null, 500 + ui.orthographicSize * ui.aspect + 2, 3);
            var trash = go.AddComponent<TrashScript>();
            trash.viewportCamera = ui;
            // At 1024x768, 0.88 and 0.82 of the screen give the 901,630 in the header.
            trash.viewportPercent = TrashViewport;
            trash.normalState = Scenes.Build.Child("Normal", go.transform);
            Scenes.Build.Quad(trash.normalState, 1.5f, 1.5f);
            trash.selectState = Scenes.Build.Child("Selected", go.transform);
            Scenes.Build.Quad(trash.selectState, 1.8f, 1.8f);
            // Only the normal look shows until a miniature is held over the trash.
            trash.selectState.SetActive(false);
            trash.particleSys = Scenes.Build.Child("Dust", go.transform).AddComponent<ParticleSystem>();
            // Runs after every child exists, since the layer is set only on what is already in the
            // hierarchy; without it the UI camera, masked to "UI", would not draw the trash.
            Daltevio.TBLayerUtils.setLayerRecursively(go, LayerMask.NameToLayer("UI"));
            return trash;
        }

        /// <summary>
        /// Built once and reused; the Unity truth test also treats a destroyed object as missing,
        /// so a destroyed prefab is rebuilt on the next call.
        /// </summary>
        static SerializeStateMinatureBuilding miniature;
        /// <summary>One saved building: its height follows the meta file's floor count; tap opens it, pan moves it.</summary>
        public static SerializeStateMinatureBuilding MiniaturePrefab() => miniature ? miniature : miniature = MakeMiniature();
        static SerializeStateMinatureBuilding MakeMiniature()
        {
            var go = Engine.NewPrefab("Prefab Miniature Building");
            var mini = go.AddComponent<MinatureBuilding>();
            mini.boxCollider = Scenes.Build.Box(go, MiniatureWidth, 1, 0.5f);
            var visual = Scenes.Build.Child("Visual", go.transform);
            // The quad is 1 wide, so this scale makes the visual MiniatureWidth wide, matching the
            // collider.
            visual.transform.localScale = new Vector3(MiniatureWidth, 1, 1);
            Scenes.Build.Quad(visual, 1, 1, 0.5f);
            mini.visualTransform = visual.transform;
            mini.pillarObject = Scenes.Build.Child("Pillar", go.transform);
            Scenes.Build.Quad(mini.pillarObject, MiniatureWidth * 0.8f, 0.5f, -0.25f);
            mini.topPrefabs = new GameObject[Variants];
            for (int i = 0; i < mini.topPrefabs.Length; i++)
            {
                mini.topPrefabs[i] = Engine.NewPrefab("Prefab Miniature Top " + i);
                // Top i is 0.4 + 0.2 i tall (0.4, 0.6, 0.8, 1.0 for i = 0 to 3), and the last
                // argument is always half that height.
                Scenes.Build.Quad(mini.topPrefabs[i], 1, 0.4f + 0.2f * i, 0.2f + 0.1f * i);
                Scenes.Build.Box(mini.topPrefabs[i], 1, 0.4f + 0.2f * i, 0.2f + 0.1f * i);
            }

            var state = go.AddComponent<SerializeStateMinatureBuilding>();
            state.serializeObject = mini;
            state.facades = new GameObject[Variants];
            // One facade prefab per variant index, so an index from the meta file picks the facade
            // in the same slot.
            for (int i = 0; i < Variants; i++) state.facades[i] = FacadePrefab(i);
            // Reads the same MinatureBuilding the serializer writes, so both work on one set of
            // tops.
            go.AddComponent<DeserializeStateTopsBuildingSkyline>().serializeObject = mini;

            Scenes.Build.Gesture<TapGesture>(go);
            go.AddComponent<TapButtonAction>();
            var pan = Scenes.Build.Gesture<SimplePanGesture>(go);
            var move = go.AddComponent<TouchTransformBehavior>();
            move.panGesture = pan;
            // With no offset, no centring and a zero flick, the miniature follows the finger from
            // the point where it was grabbed and stops dead on release.
            move.idealOffsetFromTransform = Vector3.zero;
            move.centerOnTouch = false;
            move.flickMultiplier = Vector3.zero;
            var sort = go.AddComponent<ChangeSortingOrderOnPress>();
            // These press and release gestures are not added in this method; switching on
            // UseSendMessage makes them announce their events as messages on the object.
            go.GetComponent<PressGesture>().UseSendMessage = true;
            go.GetComponent<ReleaseGesture>().UseSendMessage = true;
            var rocks = Scenes.Build.Child("Rock Kick Up", go.transform).AddComponent<CONTENT_RockKickUp>();
            rocks.allParticles = new[] { Scenes.Build.Child("Rocks", rocks.transform).AddComponent<ParticleSystem>() };

            var moveAndDelete = go.AddComponent<MoveAndDeleteSkyscrapers>();
            moveAndDelete.simplePanGesture = pan;
            moveAndDelete.changeSortingOrderOnPress = sort;
            moveAndDelete.rockParticles = rocks;
            // The mover watches the same collider that the MinatureBuilding owns.
            moveAndDelete.collider2D = mini.boxCollider;
            return state;
        }

        /// <summary>The miniature's facade: one piece a floor over the miniature's collider (the pieces' colliders are switched off).</summary>
        static GameObject FacadePrefab(int index)
        {
            var go = Engine.NewPrefab("Prefab Miniature Facade " + index);
            var facade = go.AddComponent<ExteriorGeneratorSkyline>();
            GameObject Piece(string name)
            {
                // The index suffix gives each variant its own named pieces.
                var piece = Engine.NewPrefab(name + " " + index);
                Scenes.Build.Quad(piece, MiniatureWidth, 0.25f, 0.125f);
                Scenes.Build.Box(piece, MiniatureWidth, 0.25f, 0.125f);
                SkyscraperExterior.Themed(piece);
                return piece;
            }
            // Each pattern holds a single piece, so the bottom, every middle floor and the top of
            // variant i share its look.
            facade.bottomPattern = new[] { Piece("Prefab Facade Bottom") };
            facade.repeatingMiddlePrefabs = new[] { Piece("Prefab Facade Middle") };
            facade.topPattern = new[] { Piece("Prefab Facade Top") };
            return go;
        }

        static GameObject newBuilding;
        /// <summary>The new-building button: a tap opens an empty building.</summary>
        public static GameObject NewBuildingPrefab() => newBuilding ? newBuilding : newBuilding = MakeNewBuilding();
        /// <summary>
        /// Cached the same way as the miniature; its quad is 2 tall against the miniature's 1.
        /// </summary>
        static GameObject MakeNewBuilding()
        {
            var go = Engine.NewPrefab("New Building");
            Scenes.Build.Box(go, MiniatureWidth, 2, 1);
            Scenes.Build.Quad(go, MiniatureWidth, 2, 1);
            Scenes.Build.Gesture<TapGesture>(go);
            go.AddComponent<TapButtonAction>();
            return go;
        }

        static GameObject groundPrefab, background;
        static GameObject GroundPrefab()
        {
            if (groundPrefab) return groundPrefab;
            groundPrefab = Engine.NewPrefab("Prefab Ground");
            Scenes.Build.Quad(groundPrefab, 60, 2, -1);
            return groundPrefab;
        }

        /// <summary>
        /// One shape for every background building; TBParallax is on the prefab, so each copy the
        /// deserializer makes carries it.
        /// </summary>
        static GameObject BackgroundPrefab()
        {
            if (background) return background;
            background = Engine.NewPrefab("Prefab Background Building");
            Scenes.Build.Quad(background, 1.5f, 3);
            background.AddComponent<TBParallax>();
            return background;
        }
    }
}
