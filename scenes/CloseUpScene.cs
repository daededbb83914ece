// The four close-up scenes ("CloseUp Electricity", "CloseUp Water", "CloseUp Structure", "CloseUp Transport") and what
// they share: the camera placed by CloseUpSetUpMultiRes, the most detailed level of detail, the slave camera and the
// close-up's building layer made visible by CloseUpSetLayer, the state machine in the layer's state, a close-up building
// (the floor prefab of "Skyscraper", default floors as the close-ups make them; NavigationState keeps the id of the
// building the user came from), the NavigationCloseupController with its fades, the back button to "Skyscraper" (also
// the device's back button) and the home button (the dashboard request). Each close-up's own content comes from its
// builder, named in Register.
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Scenes
{
    /// <summary>What the shared part of a close-up hands to the close-up's own content builder.</summary>
    public class CloseUp
    {
        public string Scene;
        public int State;
        public Camera Camera, SlaveCamera;
        public CloseUpSetUpMultiRes CameraSetUp;
        public StateBehaviorManager States;
        public BuildingGenerator Building;
        public BuildingLayer Layer;
        public NavigationCloseupController Navigation;
    }

    public static class CloseUpScene
    {
        public const string Electricity = "CloseUp Electricity", Water = "CloseUp Water", Structure = "CloseUp Structure", Transport = "CloseUp Transport";

        // Each close-up's own content: a builder in its own file, `public static void Build(CloseUp closeUp)`. It runs
        // after the shared part, before the scene wakes, so it may still change what the shared part set (building,
        // camera set-up, layer).
        public static void Register()
        {
            SceneManager.Register(Electricity, () => Build(Electricity, SkyscraperScene.ElectricityState, CloseUpElectricity.Build));
            SceneManager.Register(Water, () => Build(Water, SkyscraperScene.WaterState, CloseUpWater.Build));
            SceneManager.Register(Structure, () => Build(Structure, SkyscraperScene.StructureState, CloseUpStructure.Build));
            SceneManager.Register(Transport, () => Build(Transport, SkyscraperScene.TransportState, CloseUpTransport.Build));
        }

        /// <summary>The close-up scene of a layer state.</summary>
        public static string SceneOf(int state) => new[] { Electricity, Water, Structure, Transport }[Array.IndexOf(SkyscraperLayers.States, state)];

        static void Build(string scene, int state, Action<CloseUp> content)
        {
            var c = new CloseUp { Scene = scene, State = state };
            var cam = c.Camera = Scenes.Build.Camera("Main Camera", 4);
            var touch = cam.gameObject.AddComponent<TBCameraLayer2D>();
            c.SlaveCamera = SkyscraperLayers.SlaveCamera(cam);
            var setUp = c.CameraSetUp = cam.gameObject.AddComponent<CloseUpSetUpMultiRes>();
            setUp.TargetCamera = cam;
            setUp.Position16_9 = setUp.Position3_2 = setUp.Position4_3 = new Vector2(0, 3.5f);
            setUp.TargetCameraSize16_9 = setUp.TargetCameraSize3_2 = setUp.TargetCameraSize4_3 = 4;

            c.States = SkyscraperScene.StateManager();
            c.States.setStateOnStart = true;
            c.States.startInState = state;
            Sounds.Build();
            new GameObject("Level Of Detail").AddComponent<LevelOfDetailManager>().forceUseMostDetailed = true; // no zoom here

            c.Building = SkyscraperScene.Building();
            c.Building.isCloseup = true;
            c.Building.generateDefaultFloors = true;

            var layers = new GameObject("Building Layers").AddComponent<BuildingLayersController>();
            layers.noneState = SkyscraperScene.NoneState;
            c.Layer = layers.gameObject.AddComponent<BuildingLayer>();
            c.Layer.stateUUID = state;
            c.Layer.targetLayerMask = 1 << SkyscraperLayers.PhysicsLayer(state);
            c.Layer.cameraLayer = touch;
            layers.gameObject.AddComponent<CloseUpSetLayer>().Layer = c.Layer;

            var nav = c.Navigation = new GameObject("Navigation").AddComponent<NavigationCloseupController>();
            nav.homeSceneLoader = nav.gameObject.AddComponent<TBLoadScene>();
            nav.fadeIn = Scenes.Build.Fade("Fade In", cam, Color.clear, true);
            nav.fadeOut = Scenes.Build.Fade("Fade Out", cam, Color.white, false);
            Scenes.Build.NavigationButton("Back Button", cam.transform, -4.6f, 3.3f, "Skyscraper", true);
            Scenes.Build.NavigationButton("Home Button", cam.transform, 4.6f, 3.3f, SceneStringAttribute.kDashboardScene, false);

            Onboarding.CloseUp(c);
            Analytics.CloseUp(c);
            content?.Invoke(c);
        }
    }
}
