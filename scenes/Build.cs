// Helpers the scene builders share: the main camera and blank placeholders for missing art.
using UnityEngine;

namespace Scenes
{
    public static class Build
    {
        public static Camera Camera(string name = "Main Camera", float size = 5)
        {
            var go = new GameObject(name) { tag = "MainCamera" };
            go.transform.position = new Vector3(0, 0, -10);
            var cam = go.AddComponent<Camera>();
            cam.orthographic = true;
            cam.orthographicSize = size;
            return cam;
        }
    }
}
