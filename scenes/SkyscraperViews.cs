// "Skyscraper", the views: pan and pinch held in the building's bounds (TBPanZoomController, SetMinOrthoSize), the
// level of detail that follows the zoom, the cross-section slider (CrossSectionControl moving the reveal scissor of the
// exterior camera and the camera slice of the inside camera), and the close-up loupes that show zoomed in to the limit
// (EnableCloseUps) and open the close-up of the layer that is on. Blank placeholders for art.
using Daltevio;
using TouchScript.Gestures.Simple;
using UnityEngine;

namespace Scenes
{
    public static class SkyscraperViews
    {
        public const string CloseUpLoop = "Close Up Loop";

        /// <summary>
        /// Wires the views around the main camera, once the exterior camera (the cross-section's slave camera), the
        /// settings tray and the labels are built: the slider moves the exterior camera's reveal scissor and makes room for
        /// the settings tray; the layers controller refreshes the labels.
        /// </summary>
        public static void Build(Camera cam, Camera ui)
        {
            var exterior = cam.transform.Find("Exterior Camera").gameObject;
            exterior.tag = "slaveCamera";
            var nav = Object.FindObjectOfType<NavigationController>();
            nav.buildingLayersController.labelManager = Object.FindObjectOfType<TBLabelManager>();
            cam.gameObject.AddComponent<TBCameraChangeNotifier>().onCamera = cam;
            var panZoom = PanZoom(cam);
            var lod = new GameObject("Level Of Detail").AddComponent<LevelOfDetailManager>();
            lod.panZoomController = panZoom;
            lod.globalLODCurve = AnimationCurve.Linear(0, 0, 1, 1);
            var slider = CrossSection(cam, ui, exterior.GetComponent<TBRevealScissor>(), nav);

            var enable = panZoom.gameObject.AddComponent<EnableCloseUps>();
            enable.Controller = panZoom;
            enable.TargetCamera = cam;
            enable.CloseUpLoop = cam.transform.Find(CloseUpLoop).gameObject;
            enable.WideviewControls = slider;
            ControlsCamera(cam, slider, enable.CloseUpLoop);
        }

        /// <summary>
        /// The slider and the loupes lie in the main camera's world but over the building and its facade strip: a camera
        /// of the main camera's size draws them and takes their touches before the exterior camera.
        /// </summary>
        static void ControlsCamera(Camera cam, params GameObject[] controls)
        {
            int layer = LayerMask.NameToLayer("View Controls");
            var overlay = SkyscraperLayers.OverlayCamera("Controls Camera", cam, 0.9f, 1 << layer);
            overlay.gameObject.AddComponent<TBCameraLayer2D>().LayerMask = 1 << layer;
            overlay.gameObject.AddComponent<CONTENT_CopyOrthographicSize>().SlaveCamera = overlay;
            foreach (var go in controls) TBLayerUtils.setLayerRecursively(go, layer);
        }

        /// <summary>The pan and pinch of the touch surface, held inside the building (DefineBuildingPanZoomBounds follows its height).</summary>
        static TBPanZoomController PanZoom(Camera cam)
        {
            var panZoom = cam.GetComponentInChildren<TBPanZoomController>();
            panZoom.respectBounds = true;
            panZoom.bounds = new Bounds(Vector3.zero, new Vector3(SkyscraperScene.FloorWidth + 12, 0));
            panZoom.boundsBounceBy = new Vector2(1, 1);
            panZoom.orthoBounceMinBy = 0.5f;
            panZoom.orthoBounceMaxBy = 2;
            panZoom.calculateMinimumOrthoSize = false;
            panZoom.minimumOrthoSize = 3; // EnableCloseUps reads it at Awake (loupe from 6); SetMinOrthoSize refits it
            panZoom.gameObject.AddComponent<SetMinOrthoSize>();
            return panZoom;
        }

        /// <summary>A floor's fine detail: shown only zoomed in near the limit (the closest tenth of the zoom range).</summary>
        public static void FloorDetail(GameObject floor)
        {
            var detail = Scenes.Build.Child("Detail", floor.transform);
            Scenes.Build.Quad(detail, SkyscraperScene.FloorWidth - 0.2f, SkyscraperScene.FloorHeight - 0.2f, SkyscraperScene.FloorHeight / 2);
            floor.AddComponent<LevelOfDetailObserver>().levelOfDetailsObjects = new[]
            {
                new LevelOfDetailObserver.LODUnit { LODObject = detail, minZoomLevelToEnable = 0.9f, childRenderers = new MeshRenderer[0] },
            };
        }

        /// <summary>
        /// The slider thumb near the bottom of the view: dragged sideways, it moves the reveal scissor (the exterior camera
        /// draws the facade right of it) and the camera slice (the inside camera draws the rooms left of it); the
        /// settings tray, open, pads it on the left.
        /// </summary>
        static GameObject CrossSection(Camera cam, Camera ui, TBRevealScissor scissor, NavigationController nav)
        {
            var sliceCam = SkyscraperLayers.OverlayCamera("Inside Camera", cam, 0.4f, 1 << SkyscraperScene.RoomLayer);
            var slice = sliceCam.gameObject.AddComponent<CONTENT_CameraSlice>();
            slice.SlaveCamera = sliceCam;

            var go = Scenes.Build.Child("Cross Section Slider", cam.transform, 0, -cam.orthographicSize + 1.4f, 4); // under the ground, above the swatches
            Scenes.Build.Box(go, 1, 1);
            Scenes.Build.Quad(go, 1, 1);
            var pan = Scenes.Build.Gesture<SimplePanGesture>(go);
            var move = go.AddComponent<TouchTransformBehavior>();
            move.controllingTransform = go.transform;
            move.panGesture = pan;
            move.panMultiplier = new Vector3(1, 0, 0);
            move.idealOffsetFromTransform = Vector3.zero;
            move.centerOnTouch = false;
            var thumb = go.AddComponent<InverseScaleByCamera>();
            thumb.onCamera = cam;
            thumb.baseCameraSize = cam.orthographicSize;
            thumb.posY = true;
            var control = nav.crossSectionControl = go.AddComponent<CrossSectionControl>();
            control.mainCamera = cam;
            control.UICamera = ui;
            control.revealScissor = scissor;
            control.thumb = thumb;
            control.leftPadding = 0.5f;
            control.rightPadding = 3.2f; // keeps the thumb left of the add-floor panel
            control.cameraSlice = slice;
            control.trayToggle = nav.trayPosition;
            slice.crossSectionControl = control;

            var sides = go.AddComponent<OnScissorPercentChangeControls>();
            sides.scissor = scissor;
            sides.showAtLessThan50Percent = Scenes.Build.Child("Arrow Right", go.transform, 0.3f);
            Scenes.Build.Quad(sides.showAtLessThan50Percent, 0.3f, 0.3f);
            sides.showAtMoreThan50Percent = Scenes.Build.Child("Arrow Left", go.transform, -0.3f);
            Scenes.Build.Quad(sides.showAtMoreThan50Percent, 0.3f, 0.3f);
            sides.showAtMoreThan50Percent.SetActive(false);
            return go;
        }

        /// <summary>
        /// A layer's loupe: its camera draws what lies under it into the loupe's texture; a tap saves the building and
        /// opens the layer's close-up (NavigationController hears the NavigationEvent).
        /// </summary>
        public static GameObject Loupe(Transform loop, int state, string name)
        {
            var nav = Scenes.Build.NavigationButton(name, loop, 0, 0, CloseUpScene.SceneOf(state), false);
            nav.duration = 0.5f;
            var go = nav.gameObject;
            go.transform.localPosition = Vector3.zero;
            go.transform.localScale = Vector3.one * 1.5f;
            var lens = Scenes.Build.Child("Loupe Camera", go.transform, 0, 0, -5).AddComponent<Camera>();
            lens.orthographic = true;
            lens.orthographicSize = 1;
            lens.depth = -1;
            var loupe = go.AddComponent<InitializeLoupe>();
            loupe.loupeCamera = lens;
            loupe.loupeRenderer = go.GetComponentInChildren<MeshRenderer>(true);
            go.SetActive(false);
            return go;
        }
    }
}
