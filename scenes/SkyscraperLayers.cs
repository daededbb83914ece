// "Skyscraper", the building layers: one BuildingLayer a layer state (electricity, water, structure, transport) on the
// layers controller's object, each with its physics layer, its controls and its close-up loupe; the layer buttons on
// the UI camera. The slave camera whose culling mask the layers switch is the exterior camera (SkyscraperViews).
using TouchScript.Gestures;
using UnityEngine;

namespace Scenes
{
    public static class SkyscraperLayers
    {
        /// <summary>The layers in button order: name (also the physics layer's and the close-up's), state, close-up scene.</summary>
        public static readonly string[] Names = { "Electricity", "Water", "Structure", "Transport" };
        public static readonly int[] States =
            { SkyscraperScene.ElectricityState, SkyscraperScene.WaterState, SkyscraperScene.StructureState, SkyscraperScene.TransportState };

        /// <summary>The physics layer a building layer's objects go on: drawn by the slave camera and touched only while the layer is on.</summary>
        public static int PhysicsLayer(int state) => LayerMask.NameToLayer(Names[System.Array.IndexOf(States, state)]);

        public static void Build(Camera cam)
        {
            var controller = Object.FindObjectOfType<BuildingLayersController>();
            var touch = cam.GetComponent<TBCameraLayer2D>();
            var loop = Scenes.Build.Child(SkyscraperViews.CloseUpLoop, cam.transform, 0, -1, 5);
            loop.SetActive(false); // EnableCloseUps shows it zoomed in to the limit
            var controls = Scenes.Build.Child("Layer Controls", cam.transform);
            int all = 0;
            for (int i = 0; i < Names.Length; i++)
            {
                var layer = controller.gameObject.AddComponent<BuildingLayer>();
                layer.stateUUID = States[i];
                layer.targetLayerMask = 1 << PhysicsLayer(States[i]);
                layer.targetLayerControls = Scenes.Build.Child(Names[i], controls.transform);
                layer.targetLayerControls.SetActive(false);
                layer.cameraLayer = touch;
                layer.closeUpLoop = SkyscraperViews.Loupe(loop.transform, States[i], Names[i]);
                all |= layer.targetLayerMask;
            }
            touch.LayerMask = ~all;
            Buttons(GameObject.Find("UI Camera").GetComponent<Camera>());
        }

        /// <summary>A close-up's slave camera, at the main camera's size: it draws the layer that is on (BuildingLayer switches
        /// it; in "Skyscraper" the slave camera is the exterior camera).</summary>
        internal static Camera SlaveCamera(Camera main)
        {
            var cam = OverlayCamera("Slave Camera", main, 0.5f, 0);
            cam.tag = "slaveCamera";
            cam.gameObject.AddComponent<CONTENT_CopyOrthographicSize>().SlaveCamera = cam;
            return cam;
        }

        /// <summary>A camera over the main one, following it, that draws the given layers.</summary>
        internal static Camera OverlayCamera(string name, Camera main, float depth, int cullingMask)
        {
            var cam = Scenes.Build.Child(name, main.transform).AddComponent<Camera>();
            cam.orthographic = true;
            cam.orthographicSize = main.orthographicSize;
            cam.depth = depth;
            cam.clearFlags = CameraClearFlags.Depth;
            cam.cullingMask = cullingMask;
            return cam;
        }

        /// <summary>One button a layer down the left edge: a tap asks for its layer, a second tap for none.</summary>
        static void Buttons(Camera ui)
        {
            var root = new GameObject("Layer Buttons");
            var place = root.AddComponent<Daltevio.TBRelativePositioning>();
            place.onCamera = ui;
            place.percent = new Vector2(0, 0.5f);
            place.offset = new Vector2(1.6f, 0); // right of the settings tray's gear
            for (int i = 0; i < Names.Length; i++)
            {
                var go = Scenes.Build.Child(Names[i], root.transform, 0, 1 - 1.4f * i);
                Scenes.Build.Box(go, 1.2f, 1.2f);
                var art = Scenes.Build.Quad(go, 1.2f, 1.2f);
                var button = go.AddComponent<SelectStateButton>();
                button.stateUUID = States[i];
                button.OnColor = Color.white;
                button.OffColor = Color.gray;
                button.meshColor = art.gameObject.AddComponent<VertexColorPaint>();
                Scenes.Build.Gesture<TapGesture>(go);
                go.AddComponent<TapButtonAction>().tapEvent.AddPersistentListener(button, "toggle");
            }
            Daltevio.TBLayerUtils.setLayerRecursively(root, LayerMask.NameToLayer("UI"));
        }
    }
}
