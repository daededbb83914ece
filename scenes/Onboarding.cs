// The first-run hints. "DetermineOpeningScene" and the close-ups hold PlayerPrefVariables: leaving them loads the
// user's "first time" flag from PlayerPrefs (and stores that it was seen). "Skyscraper": SkyscraperOnboarding (the
// tray closes by itself and bumps when left alone, the cross-section slider jiggles until dragged, the room and water
// pan hints) and NewFloorOnboarding (a demo floor flies into the building). The close-ups: OnboardingCloseups (the pan
// hint). Blank placeholders for the finger and what it carries.
using Daltevio;
using UnityEngine;

namespace Scenes
{
    public static class Onboarding
    {
        /// <summary>"DetermineOpeningScene": the flag is read as the game goes on to the building.</summary>
        public static void Opening() => new GameObject("Player Pref Variables").AddComponent<PlayerPrefVariables>();

        /// <summary>"Skyscraper", after the views: the hints around the slider, the settings tray and the add-floor tray.</summary>
        public static void Skyscraper(Camera cam, Camera ui)
        {
            var nav = Object.FindObjectOfType<NavigationController>();
            var go = new GameObject("Onboarding");
            var hints = nav.onboarding = go.AddComponent<SkyscraperOnboarding>();
            hints.mainCamera = cam;
            hints.uiCamera = ui;
            hints.crossSectionCamera = cam.transform.Find("Inside Camera").GetComponent<Camera>();
            hints.crossSectionSlider = nav.crossSectionControl;
            hints.onScissorPercentChangeControls = nav.crossSectionControl.GetComponent<OnScissorPercentChangeControls>();
            hints.cycleFacades = Object.FindObjectOfType<CycleThroughFacades>();
            hints.cycleTops = Object.FindObjectOfType<SpawnBuildingTopOnPan>();
            hints.tray = nav.trayPosition;
            hints.canCountDownOnboardingForRoomPan = SkyscraperScene.NoneState;
            hints.canCountDownOnboardingForWaterPan = SkyscraperScene.WaterState;
            // From the add-floor tray on the right edge to the building.
            hints.panOnboarding = Finger(null);
            hints.panStartViewport = new Vector3(0.93f, 0.6f, 10);
            hints.panStopViewport = new Vector3(0.5f, 0.5f, 10);
            hints.roomPanObject = Carried("Room Pan Object", hints.panOnboarding, 1.6f, 0.8f);
            hints.waterPanObject = Carried("Water Pan Object", hints.panOnboarding, 0.8f, 0.8f);
            TBLayerUtils.setLayerRecursively(hints.panOnboarding, SettingsTray.LayerOf(ui));

            var floor = go.AddComponent<NewFloorOnboarding>();
            floor.navigationController = nav;
            floor.spawnFloorOnboarding = SkyscraperScene.FloorPrefab();
            floor.spawnPositionViewport = new Vector2(0.5f, 1.2f); // above the top of the view
        }

        /// <summary>A close-up: the flag, and the pan hint from the close-up's tray (right edge) into the view.</summary>
        public static void CloseUp(CloseUp c)
        {
            var go = new GameObject("Onboarding");
            go.AddComponent<PlayerPrefVariables>();
            var hint = go.AddComponent<OnboardingCloseups>();
            hint.uiCamera = c.Camera;
            hint.panOnboarding = Finger(go.transform);
            hint.panObject = Carried("Pan Object", hint.panOnboarding, 0.8f, 0.8f);
            hint.panStartViewport = new Vector3(0.9f, 0.5f, 10);
            hint.panStopViewport = new Vector3(0.5f, 0.5f, 10);
        }

        /// <summary>The finger that shows the gesture, hidden until a hint moves it.</summary>
        static GameObject Finger(Transform parent)
        {
            var go = Scenes.Build.Child("Pan Onboarding", parent);
            Scenes.Build.Quad(Scenes.Build.Child("Finger", go.transform, 0.2f, -0.3f, -0.1f), 0.5f, 0.7f);
            go.SetActive(false);
            return go;
        }

        /// <summary>What the finger carries in a hint (the hint shows it).</summary>
        static GameObject Carried(string name, GameObject finger, float width, float height)
        {
            var go = Scenes.Build.Child(name, finger.transform);
            Scenes.Build.Quad(go, width, height);
            go.SetActive(false);
            return go;
        }
    }
}
