/*
 * Loads a scene when load is called. It can wait first, then unloads unused assets, then switches
 * scenes synchronously or asynchronously. load starts one coroutine that runs the delay,
 * unloadStaleAssets and loadScene in that order. progress reads the operation that loadScene keeps
 * in _async during an asynchronous load. The static overrideSceneToLoad is shared by all instances
 * and, when non-empty, wins over sceneToLoad.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

//According to Unity, setting allowSceneActivation to false in an async op will incur memory overhead:
//http://docs.unity3d.com/ScriptReference/AsyncOperation-allowSceneActivation.html
//NOT ANYMORE.


public class SceneStringAttribute : PropertyAttribute
{
    /// <summary>
    /// Compared with the resolved name in loadScene, where it is swapped for another scene name
    /// before loading.
    /// </summary>
    public static string kDashboardScene = "Daltevio Dashboard";
}


public class TBLoadScene : MonoBehaviour
{
    public bool asynchronously = false;
    public float delay = 0.0f;

    public static string overrideSceneToLoad = string.Empty;

    [SceneString]
    public string sceneToLoad = string.Empty;

    public bool unloadUnusedAssets = true;

    /// <summary>
    /// When true, load works once per component, and later calls do nothing.
    /// </summary>
    public bool oneUseLoad = true;

    private bool _alreadyUsed = false;
    public bool alreadyUsed
    {
        get { return _alreadyUsed; }
    }

    private AsyncOperation _async;
    public float progress
    {
        // Returns 0 before and after loading and for synchronous loads, since only the
        // asynchronous path sets _async.
        get
        {
            if (_async != null)
            {
                return _async.progress;
            }
            return 0.0f;
        }
    }

    public void load()
    {
        if (!oneUseLoad || !_alreadyUsed)
        {
            _alreadyUsed = true;
            StartCoroutine(startLoading());
        }
    }

    private IEnumerator startLoading()
    {
        if (delay != 0.0f)
        {
            yield return new WaitForSeconds(delay);
        }

        // Stepping the nested enumerators by hand and re-yielding their values runs them inside
        // this one coroutine, so unloading finishes before the scene load starts.
        IEnumerator itr = unloadStaleAssets();
        while (itr.MoveNext()) { yield return itr.Current; }

        itr = loadScene();
        while (itr.MoveNext()) { yield return itr.Current; }
    }

    protected IEnumerator unloadStaleAssets()
    {
        if (unloadUnusedAssets)
        {
            AsyncOperation unload = Resources.UnloadUnusedAssets();
            while (!unload.isDone)
            {
                // Polls once per physics step until Unity reports the unload finished.
                yield return new WaitForFixedUpdate();
            }

            //This is worth the performance hit. Major memory savings.
            System.GC.Collect();
        }
        else
        {
            yield return null;
        }
    }

    // tell which scene will be loaded when this componenet's method load is called.
    // can be overridden by overrideSceneToLoad
    private string scene()
    {
        if (!string.IsNullOrEmpty(overrideSceneToLoad))
        {
            return overrideSceneToLoad;
        }
        if (!string.IsNullOrEmpty(sceneToLoad))
        {
            return sceneToLoad;
        }
        // Null when both names are empty, and loadScene then skips loading.
        return null;
    }

    protected IEnumerator loadScene()
    {
        string scene = this.scene();
        if (scene != null)
        {
            if (scene == SceneStringAttribute.kDashboardScene)
                scene = "Scene Dashboard";

            if (asynchronously)
            {
                _async = SceneManager.LoadSceneAsync(scene);
                while (!_async.isDone)
                {
                    yield return null;
                }
            }
            else
            {
                SceneManager.LoadScene(scene);
            }
        }

        _async = null;
    }
}
