// "DetermineOpeningScene": waits for the dashboard user and opens "Skyline" or "Skyscraper".
using UnityEngine;

namespace Scenes
{
    public static class OpeningScene
    {
        public static void Build()
        {
            Scenes.Build.Camera();
            var d = new GameObject("DetermineOpeningScene").AddComponent<DetermineOpeningScene>();
            d.noBuildingsSceneToLoad = "Skyscraper";
            d.hasBuildingsSceneToLoad = "Skyline";
            Onboarding.Opening();
        }
    }
}
