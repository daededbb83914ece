// "Scene Preload", the game's first scene: a CONTENT_Preload that opens "Scene Dashboard".
using UnityEngine;

namespace Scenes
{
    public static class PreloadScene
    {
        public static void Build()
        {
            Scenes.Build.Camera();
            new GameObject("Preload").AddComponent<CONTENT_Preload>().targetScene = "Scene Dashboard";
        }
    }
}
