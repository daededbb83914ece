// Helpers the scene builders share: the main camera, blank placeholders for missing art, colliders.
using TouchScript.Gestures;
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

        /// <summary>An empty child object (or a root when parent is null).</summary>
        public static GameObject Child(string name, Transform parent, float x = 0, float y = 0, float z = 0)
        {
            var go = new GameObject(name);
            if (parent != null) go.transform.SetParent(parent, false);
            go.transform.localPosition = new Vector3(x, y, z);
            return go;
        }

        static Mesh quad;
        /// <summary>Blank art: a unit quad centred on the object, scaled to the size.</summary>
        public static MeshRenderer Quad(GameObject go, float width, float height, float offsetY = 0)
        {
            if (quad == null)
            {
                quad = new Mesh { name = "Blank Quad" };
                quad.vertices = new[] { new Vector3(-0.5f, -0.5f), new Vector3(-0.5f, 0.5f), new Vector3(0.5f, 0.5f), new Vector3(0.5f, -0.5f) };
                quad.uv = new[] { new Vector2(0, 0), new Vector2(0, 1), new Vector2(1, 1), new Vector2(1, 0) };
                quad.triangles = new[] { 0, 1, 2, 0, 2, 3 };
            }
            var art = Child(go.name + " Art", go.transform, 0, offsetY);
            art.transform.localScale = new Vector3(width, height, 1);
            art.AddComponent<MeshFilter>().sharedMesh = quad;
            var r = art.AddComponent<MeshRenderer>();
            r.sharedMaterial = new Material(Shader.Find("Unlit/Color"));
            return r;
        }

        public static BoxCollider2D Box(GameObject go, float width, float height, float offsetY = 0)
        {
            var box = go.AddComponent<BoxCollider2D>();
            box.size = new Vector2(width, height);
            box.offset = new Vector2(0, offsetY);
            return box;
        }

        /// <summary>The named physics layer, set (as in the project's collision matrix) to meet only itself.</summary>
        public static int SelfCollidingLayer(string name)
        {
            int layer = LayerMask.NameToLayer(name);
            for (int i = 0; i < 32; i++) Physics2D.IgnoreLayerCollision(layer, i, i != layer);
            return layer;
        }

        /// <summary>A fade over the camera's view: its overlay tweens to the colour when the object is enabled.</summary>
        public static FadeInOutOnEnable Fade(string name, Camera cam, Color to, bool active)
        {
            var go = Child(name, cam.transform, 0, 0, 1);
            var overlay = Child("Overlay", go.transform);
            overlay.AddComponent<SpriteRenderer>().color = active ? Color.white : Color.clear;
            var fade = go.AddComponent<FadeInOutOnEnable>();
            fade.animateOnEnable = true;
            fade.color = to;
            fade.defaultDuration = 0.5f;
            fade.fadableObjects = new System.Collections.Generic.List<GameObject> { overlay };
            go.SetActive(active);
            return fade;
        }

        /// <summary>A button whose tap (and, with deviceBack, the device's back button) asks for a scene through a NavigationEvent.</summary>
        public static NavigationEvent NavigationButton(string name, Transform parent, float x, float y, string scene, bool deviceBack)
        {
            var go = Child(name, parent, x, y, 5);
            Box(go, 1, 1);
            Quad(go, 1, 1);
            Gesture<TapGesture>(go);
            var nav = go.AddComponent<NavigationEvent>();
            nav.navigateToScene = scene;
            go.AddComponent<TapButtonAction>().tapEvent.AddPersistentListener(nav, "navigationRequest");
            if (deviceBack) go.AddComponent<PersistentBehaviorBackButton>().navigationEvent = nav;
            return nav;
        }

        public static T Gesture<T>(GameObject go) where T : Gesture
        {
            var g = go.GetComponent<T>() ?? go.AddComponent<T>();
            g.UseSendMessage = true;
            return g;
        }
    }
}
