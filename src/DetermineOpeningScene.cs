/*
 * Waits for the dashboard to report a user, then stores that user's ID, requests the user's cloud
 * records and loads one of two scenes asynchronously, depending on whether the building index
 * holds any games. Start separately waits for unused assets to unload and then forces a garbage
 * collection.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Runtime.InteropServices;

public class DetermineOpeningScene : MonoBehaviour
{
    [SceneStringAttribute]
    public string noBuildingsSceneToLoad;
    [SceneStringAttribute]
    public string hasBuildingsSceneToLoad;

    private bool foundUser = false;

    AsyncOperation async = null;

    public IEnumerator Start()
    {
        AsyncOperation unload = Resources.UnloadUnusedAssets();
        while(!unload.isDone)
        {
            yield return new WaitForFixedUpdate();
        }
        System.GC.Collect();
    }

    void FixedUpdate()
    {
        var uuid = External.DashboardCurrentUserId();
        // foundUser lets this branch run only on the first fixed step that sees a non-empty ID.
        // Slashes become underscores, the same form NavigationState.userHasChanged compares
        // against.
        if (uuid != null && uuid.Length > 0 && !foundUser)
        {
            NavigationState.userIdentifier = uuid.Replace("/","_");
            CloudInterface.instance.requestAllRecords(NavigationState.userIdentifier);
            StartCoroutine(LoadScene());
            foundUser = true;
        }
     }

    private IEnumerator LoadScene()
    {
        // The scene is chosen from the game count at the moment the coroutine starts.
        if (SkyscraperBuildingIndex.gameCount > 0)
        {
            async = SceneManager.LoadSceneAsync(hasBuildingsSceneToLoad);
        }
        else
        {
            async = SceneManager.LoadSceneAsync(noBuildingsSceneToLoad);
        }
        while (!async.isDone)
        {
            yield return null;
        }
    }
}
