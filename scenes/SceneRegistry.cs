// The game's scenes, written as code (no engine scene files exist): each scene's builder, registered in build order.
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Scenes
{
    public static class SceneRegistry
    {
        public static void RegisterAll()
        {
            HostReceivers.WebPage();
            SceneManager.Register("Scene Preload", PreloadScene.Build);
            DashboardScene.Register();
            SceneManager.Register("DetermineOpeningScene", OpeningScene.Build);
            SceneManager.Register("Skyscraper", SkyscraperScene.Build);
            SceneManager.Register("Skyline", SkylineScene.Build);
            CloseUpScene.Register();
            SceneManager.Register("Example Framework", ExampleFrameworkScene.Build);
            // What the game loads by Resources path: the prefabs SkyscraperSerializer names in a saved building.
            Resources.Register("Prefab SingleFloor", () => SkyscraperScene.FloorPrefab().gameObject);
        }
    }
}
