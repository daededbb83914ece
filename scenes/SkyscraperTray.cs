// "Skyscraper", the parts around the building: the UI camera with the add-floor panel and its tray (a floor type is
// dragged out of the tray onto the building), the dumpster, the height marker, rock kick-up, the pan/zoom bounds and
// the underground objects. Blank placeholders for art.
using System.Collections.Generic;
using Daltevio;
using TouchScript.Gestures;
using TouchScript.Gestures.Simple;
using UnityEngine;

namespace Scenes
{
    public static class SkyscraperTray
    {
        const float TrayWidth = 2f;
        const float MetersPerFloor = 3.5f;

        internal static int UILayer => LayerMask.NameToLayer("UI");

        public static void Build(Camera camera)
        {
            var nav = Object.FindObjectOfType<NavigationController>();
            var building = Object.FindObjectOfType<BuildingGenerator>();
            var ui = UICamera();
            AddFloorPanel(ui, camera);
            Dumpster(ui);
            HeightMarker(nav, building);
            RockKickUp(building);
            PanZoomBounds(nav);
            Underground(nav, building);
        }

        /// <summary>The camera of the tray and the dumpster, over the main one; its own stretch of world, away from the building.</summary>
        internal static Camera UICamera()
        {
            var go = new GameObject("UI Camera");
            go.transform.position = new Vector3(500, 0, -10);
            var cam = go.AddComponent<Camera>();
            cam.orthographic = true;
            cam.orthographicSize = 5;
            cam.depth = 1;
            cam.clearFlags = CameraClearFlags.Depth;
            cam.cullingMask = 1 << UILayer;
            go.AddComponent<TBCameraLayer2D>().LayerMask = 1 << UILayer;
            return cam;
        }

        /// <summary>The panel on the right edge holding the tray of floor types; it slides off screen at the maximum floor count.</summary>
        static void AddFloorPanel(Camera ui, Camera main)
        {
            var tray = TrayPanel("Add Floor Panel", ui, 0.5f);
            var panel = tray.transform.parent.gameObject;
            var hide = panel.AddComponent<OnMaxFloorsHide>();
            hide.actionPanelPositioning = panel.GetComponent<TBRelativePositioning>();
            hide.offsetXOffscreen = 1f;
            tray.itemPrefabs = new List<TBTrayItem>
            {
                AddFloorItem("Residential", BuildingEnums.FloorType.Residential, ui, main),
                AddFloorItem("Office", BuildingEnums.FloorType.Office, ui, main),
            };
            TBLayerUtils.setLayerRecursively(panel, UILayer);
        }

        /// <summary>A panel on the UI camera's right edge with a vertical tray (the caller sets its items).</summary>
        internal static TBTray TrayPanel(string name, Camera ui, float padding)
        {
            var panel = new GameObject(name);
            var place = panel.AddComponent<TBRelativePositioning>();
            place.onCamera = ui;
            place.percent = new Vector2(1, 1);
            place.offset = new Vector2(-TrayWidth, 0);

            var trayGo = Scenes.Build.Child("Tray", panel.transform);
            var content = Scenes.Build.Child("Content", trayGo.transform);
            trayGo.AddComponent<BoxCollider2D>();
            Scenes.Build.Gesture<TapGesture>(trayGo);
            Scenes.Build.Gesture<PressGesture>(trayGo);
            Scenes.Build.Gesture<ReleaseGesture>(trayGo);
            Scenes.Build.Gesture<SimplePanGesture>(trayGo);
            var tray = trayGo.AddComponent<TBTray>();
            tray.onCamera = ui;
            tray.content = content.transform;
            tray.horizontalScroll = false;
            tray.viewBounds = new Rect(0, -2 * ui.orthographicSize, TrayWidth, 2 * ui.orthographicSize);
            tray.padding = padding;
            tray.extraPaddingOnEnds = padding;
            return tray;
        }

        /// <summary>A tray entry whose icon, dragged, spawns the floor that is dropped onto the building.</summary>
        static TBTrayItem AddFloorItem(string name, BuildingEnums.FloorType type, Camera ui, Camera main) =>
            Item(name, SpawnedFloor(name, type), ui, main);

        /// <summary>A tray entry whose icon, dragged out onto the building, becomes the spawned prefab.</summary>
        internal static TBTrayItem Item(string name, GameObject spawned, Camera ui, Camera main)
        {
            var root = Engine.NewPrefab(name);
            var item = root.AddComponent<TBTrayItem>();
            item.childItems = new TBTrayItem[0];
            var icon = Scenes.Build.Child("Icon", root.transform, 0, 0, -0.1f); // in front of the tray's collider
            Scenes.Build.Quad(icon, 1.6f, 0.8f);
            Scenes.Build.Box(icon, 1.6f, 0.8f);
            Scenes.Build.Gesture<SimplePanGesture>(icon);
            var trayItem = icon.AddComponent<TrayItem>();
            trayItem.originOnLayer = UILayer;
            trayItem.spawnOnLayer = 0;
            trayItem.OriginCamera = ui;
            trayItem.SpawnCamera = main;
            trayItem.Prefab = spawned;
            TBLayerUtils.setLayerRecursively(root, UILayer);
            return item;
        }

        static GameObject SpawnedFloor(string name, BuildingEnums.FloorType type)
        {
            var go = Engine.NewPrefab("Prefab Add " + name + " Floor");
            go.AddComponent<AddFloor_SpawnedTrayItem>().floorType = type;
            // Follows the finger without lifting above it; the art sits on the pivot, which is dropped at the bottom of
            // the gap it goes into (the drop looks for the floor a little above the pivot).
            go.GetComponent<TouchTransformBehavior>().idealOffsetFromTransform = Vector3.zero;
            Scenes.Build.Quad(go, 2.4f, 0.6f, 0.3f);
            return go;
        }

        /// <summary>Hidden below the bottom left corner; slides in while a floor is dragged and takes the floors dropped on it.</summary>
        static void Dumpster(Camera ui)
        {
            var go = new GameObject("Dumpster");
            go.transform.position = ui.ViewportToWorldPoint(new Vector3(0.12f, -0.3f, 10));
            var trash = go.AddComponent<TrashScript>();
            trash.viewportCamera = ui;
            trash.viewportPercent = new Vector2(0.12f, 0.12f);
            trash.normalState = Scenes.Build.Child("Normal", go.transform);
            Scenes.Build.Quad(trash.normalState, 1.6f, 1.2f);
            trash.selectState = Scenes.Build.Child("Selected", go.transform);
            Scenes.Build.Quad(trash.selectState, 1.8f, 1.4f);
            trash.selectState.SetActive(false);
            trash.particleSys = Particles("Dust", go.transform);
            TBLayerUtils.setLayerRecursively(go, UILayer);
        }

        /// <summary>The ruler left of the building: pole, hash marks, the counter riding at the building's height.</summary>
        static void HeightMarker(NavigationController nav, BuildingGenerator building)
        {
            var ground = building.ground.position;
            var go = Scenes.Build.Child("Height Marker", null, ground.x - BuildingExtentX(building) - 0.9f, ground.y);
            var marker = go.AddComponent<HeightMarker>();
            marker.metersPerWorldUnit = MetersPerFloor / building.FloorPrefab.floorBounds.height;
            marker.metersPerHashMark = MetersPerFloor;

            var bottom = Scenes.Build.Child("Pole Bottom", go.transform).transform;
            var mark = Scenes.Build.Child("Marker", go.transform).transform;
            var poleTop = Scenes.Build.Child("Pole Top", go.transform).transform;
            marker.lowerLine = Line("Lower Line", go.transform, bottom, mark);
            marker.upperLine = Line("Upper Line", go.transform, mark, poleTop);
            marker.top = Scenes.Build.Child("Top", go.transform).transform;
            Scenes.Build.Quad(marker.top.gameObject, 0.4f, 0.4f);

            var hash = Engine.NewPrefab("Prefab Hash Mark").AddComponent<HeightMarkerHashMark>();
            hash.passedState = Scenes.Build.Child("Passed", hash.transform);
            Scenes.Build.Quad(hash.passedState, 0.3f, 0.03f);
            hash.unpassedState = Scenes.Build.Child("Unpassed", hash.transform);
            Scenes.Build.Quad(hash.unpassedState, 0.2f, 0.03f);
            marker.hashMarkPrefab = hash;

            var counter = Scenes.Build.Child("Counter", go.transform);
            Scenes.Build.Quad(counter, 1.4f, 0.6f);
            Scenes.Build.Box(counter, 1.4f, 0.6f);
            marker.counterTransform = counter.transform;
            marker.counterScaleBounceTransform = Scenes.Build.Child("Bounce", counter.transform).transform;
            marker.counterTextContainerTransform = Scenes.Build.Child("Digits", marker.counterScaleBounceTransform).transform;
            marker.counterTextThousands = Digit("Thousands", marker.counterTextContainerTransform, -0.45f);
            marker.counterTextHundreds = Digit("Hundreds", marker.counterTextContainerTransform, -0.3f);
            marker.counterTextTens = Digit("Tens", marker.counterTextContainerTransform, -0.15f);
            marker.counterTextOnes = Digit("Ones", marker.counterTextContainerTransform, 0);
            marker.counterTextType = Digit("Unit", marker.counterTextContainerTransform, 0.2f);

            Scenes.Build.Gesture<TapGesture>(go);
            Scenes.Build.Gesture<SimplePanGesture>(go);
            var logic = go.AddComponent<BuildingHeightLogic>();
            logic.navigationController = nav;

            var explode = go.AddComponent<HeightMarkerExplodeTop>();
            explode.navigationController = nav;
            explode.explosion = Particles("Confetti", marker.top).gameObject;
            explode.explosion.SetActive(false);
        }

        static SimpleLine Line(string name, Transform parent, Transform a, Transform b)
        {
            var go = Scenes.Build.Child(name, parent);
            var line = go.AddComponent<SimpleLine>();
            line.pointA = a;
            line.pointB = b;
            go.AddComponent<MeshFilter>().sharedMesh = QuadMesh();
            go.AddComponent<MeshRenderer>();
            return line;
        }

        static TextMesh Digit(string name, Transform parent, float x)
        {
            var text = Scenes.Build.Child(name, parent, x).AddComponent<TextMesh>();
            text.anchor = TextAnchor.MiddleCenter;
            text.characterSize = 0.1f;
            return text;
        }

        /// <summary>Rocks and dust at the foot of the building when a floor comes or goes.</summary>
        static void RockKickUp(BuildingGenerator building)
        {
            var go = Scenes.Build.Child("Rock Kick Up", null, building.ground.position.x, building.ground.position.y);
            var rocks = go.AddComponent<CONTENT_RockKickUp>();
            var extent = BuildingExtentX(building);
            rocks.allParticles = new[] { Particles("Rocks Left", go.transform, -extent), Particles("Rocks Right", go.transform, extent) };
            rocks.cameraShake = Object.FindObjectOfType<CameraShake>();
        }

        /// <summary>The camera's pan/zoom bounds follow the building's height.</summary>
        static void PanZoomBounds(NavigationController nav)
        {
            var panZoom = Object.FindObjectOfType<TBPanZoomController>();
            if (panZoom == null) return;
            var bounds = new GameObject("Pan Zoom Bounds").AddComponent<DefineBuildingPanZoomBounds>();
            bounds.panZoomController = panZoom;
            bounds.navigationController = nav;
            bounds.offsetBelowGroundVisible = 4;
            bounds.offsetAboveHighestPointOnSpireTop = 3;
            bounds.maxOrthoSizeCurvePerPanBoundMax = new RangeCurve { Min = 8, Max = 36, Curve = AnimationCurve.Linear(0, 0, 1, 1) };
        }

        /// <summary>Three of five buried objects at three of five places under the ground, picked by the building's seed.</summary>
        static void Underground(NavigationController nav, BuildingGenerator building)
        {
            var go = Scenes.Build.Child("Underground Objects", null, building.ground.position.x, building.ground.position.y - 2);
            var spawn = go.AddComponent<SpawnUndergroundObjects>();
            spawn.navigationController = nav;
            for (int i = 0; i < 5; i++)
            {
                spawn.spawnPositions.Add(new Vector3(-6 + 3 * i, -(i % 2), 0));
                var buried = Engine.NewPrefab("Prefab Underground Object " + (i + 1));
                Scenes.Build.Quad(buried, 0.8f, 0.5f);
                spawn.spawnableUndergroundObjects.Add(buried);
            }
        }

        static ParticleSystem Particles(string name, Transform parent, float x = 0)
        {
            var ps = Scenes.Build.Child(name, parent, x).AddComponent<ParticleSystem>();
            ps.playOnAwake = false;
            ps.loop = false;
            return ps;
        }

        static float BuildingExtentX(BuildingGenerator building) => building.FloorPrefab.floorBounds.width / 2;

        static Mesh quad;
        /// <summary>A unit quad for the lines, which stretch the mesh on their own object.</summary>
        static Mesh QuadMesh()
        {
            if (quad != null) return quad;
            quad = new Mesh { name = "Line Quad" };
            quad.vertices = new[] { new Vector3(-0.5f, -0.05f), new Vector3(-0.5f, 0.05f), new Vector3(0.5f, 0.05f), new Vector3(0.5f, -0.05f) };
            quad.triangles = new[] { 0, 1, 2, 0, 2, 3 };
            return quad;
        }
    }
}
