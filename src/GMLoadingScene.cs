/*
 * Once unloadStaleAssets has been fully iterated and the dashboard reports a non-empty user ID,
 * stores that ID with slashes replaced by underscores and starts loadScene a single time.
 */
using UnityEngine;
using System.Collections;
using System.Runtime.InteropServices;

public class GMLoadingScene : TBLoadScene
{
    private bool _foundUser = false;
    private bool _finishedUnloading = false;

    public IEnumerator Start()
    {
		var itr = unloadStaleAssets();
		while(itr.MoveNext())
			yield return itr.Current;
		_finishedUnloading = true;
    }

    void FixedUpdate()
    {
        var uuid = External.DashboardCurrentUserId();
        if (uuid != null && uuid.Length > 0 && !_foundUser && _finishedUnloading)
        {
            NavigationState.userIdentifier = uuid.Replace("/","_");
			StartCoroutine(loadScene ());
            _foundUser = true;
        }
     }
}
