// What the hosts reach by name: the web page's "WebGLReceiver" in every scene (SetCurrentScene), and in "Skyline" the
// native shell's "Cloud Data Check" (checkDataFromDashboard; it also polls for a change of user or of the building
// index) and the dashboard button (CONTENT_OnPress sends LoadDashboard to CONTENT_LoadDashboard: back to the shell).
// The cloud records' receiver, "Cloud Interface", is the game's own singleton (CloudInterface.instance).
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Scenes
{
    public static class HostReceivers
    {
        /// <summary>The web page sends SetCurrentScene to "WebGLReceiver", whatever scene is showing.</summary>
        public static void WebPage() => SceneManager.sceneLoaded += (scene, mode) => new GameObject("WebGLReceiver").AddComponent<WebGLReceiver>();

        /// <summary>The native shell's receivers: a change of user goes back to the opening scene (which takes the new
        /// user), a change of the index reloads this scene; the dashboard button hands back to the shell.</summary>
        public static void NativeShell(string thisScene)
        {
            var go = new GameObject("Cloud Data Check");
            var check = go.AddComponent<CloudDataCheck>();
            check.checkIndividualFiles = true;
            check.navigateOnUserChange = go.AddComponent<TBLoadScene>();
            check.navigateOnUserChange.sceneToLoad = "DetermineOpeningScene";
            check.navigateOnDataChange = go.AddComponent<TBLoadScene>();
            check.navigateOnDataChange.sceneToLoad = thisScene;

            var canvas = new GameObject("Dashboard Canvas", typeof(RectTransform));
            canvas.AddComponent<Canvas>();
            var load = new GameObject("Load Dashboard").AddComponent<CONTENT_LoadDashboard>();
            load.SceneToLoad = "DetermineOpeningScene";
            var button = new GameObject("Dashboard Button", typeof(RectTransform));
            button.transform.SetParent(canvas.transform, false);
            button.AddComponent<UnityEngine.UI.Image>();
            var press = button.AddComponent<CONTENT_OnPress>();
            press.target = load.gameObject;
            press.method = "LoadDashboard";
        }
    }
}
