// The analytics components, one call a scene: an "Analytics" object with AnalyticsEnterScene ("Enter <scene>") and
// AnalyticsExitScene ("Exit <scene>", with the time spent) in "Skyline", "Skyscraper" and each close-up; in
// "Skyscraper" also AnalyticsEnterAndExitLayers ("Enter <state> Wide View", "Exit <state>" for the state machine's states)
// and AnalyticsMainScene (the building's first-time discoveries, tray openings, the gear settings) on the scene's
// tray, tops, facades and cross-section slider; in the close-ups the layer's discoveries (AnalyticsElectricScene,
// AnalyticsWaterScene, AnalyticsStructureScene); in both, an AnalyticsGenericEvent on the home button. On the home
// screen the Play button's trigger (TRIGGER_ExternalB on the dashboard manager) runs the actions below it:
// ACTION_AnalyticsEvent and ACTION_AnalyticsEventLevel.
using UnityEngine;

namespace Scenes
{
    public static class Analytics
    {
        /// <summary>The scene's enter and exit events.</summary>
        public static GameObject Scene(string scene)
        {
            var go = new GameObject("Analytics");
            go.AddComponent<AnalyticsEnterScene>().eventName = "Enter " + scene;
            go.AddComponent<AnalyticsExitScene>().eventName = "Exit " + scene;
            return go;
        }

        /// <summary>Last in "Skyscraper": AnalyticsMainScene listens to the tray, tops, facades and cross-section slider built before it.</summary>
        public static void Skyscraper(NavigationController nav)
        {
            var go = Scene("Skyscraper");
            go.AddComponent<AnalyticsEnterAndExitLayers>().navigationController = nav;
            var main = go.AddComponent<AnalyticsMainScene>();
            main.trayLogic = nav.trayPosition;
            main.crossSectionSlider = nav.crossSectionControl;
            main.cycleBuildingTops = Object.FindObjectOfType<SpawnBuildingTopOnPan>();
            main.cycleFacades = Object.FindObjectOfType<CycleThroughFacades>();
            HomeButton("Skyscraper");
        }

        public static void CloseUp(CloseUp c)
        {
            var go = Scene(c.Scene);
            if (c.State == SkyscraperScene.ElectricityState) go.AddComponent<AnalyticsElectricScene>();
            else if (c.State == SkyscraperScene.WaterState) go.AddComponent<AnalyticsWaterScene>();
            else if (c.State == SkyscraperScene.StructureState) go.AddComponent<AnalyticsStructureScene>();
            HomeButton(c.Scene);
        }

        /// <summary>The home button's tap also sends "Tap Home Button" with the scene it was tapped in.</summary>
        static void HomeButton(string scene)
        {
            var tap = GameObject.Find("Main Camera/Home Button").GetComponent<TapButtonAction>();
            var generic = tap.gameObject.AddComponent<AnalyticsGenericEvent>();
            generic.eventName = "Tap Home Button";
            generic.properties = new[] { new AnalyticsGenericEvent.GenericProperties { key = "Scene", value = scene } };
            tap.tapEvent.AddPersistentListener(generic, "raiseEvent");
        }

        /// <summary>The actions below the Play button's trigger on the dashboard manager: the tap, and the time on the home screen.</summary>
        public static void Dashboard(GameObject trigger)
        {
            trigger.AddComponent<ACTION_AnalyticsEvent>().EventName = "Tap Play Button";
            trigger.AddComponent<ACTION_AnalyticsEventLevel>().EventNamePrepend = "Time In ";
        }
    }
}
