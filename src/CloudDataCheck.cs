/*
 * Polls, on a fixed-step timer or when the dashboard calls in, for an updated building index or a
 * changed dashboard user, and loads one of two scenes. After an index update it unloads the index
 * and waits until every file exists before loading the data-change scene. After either navigation
 * the component disables itself, which stops the polling.
 */
using UnityEngine;

public class CloudDataCheck : MonoBehaviour
{
    public float interval = 2;

    public TBLoadScene navigateOnUserChange;
    public TBLoadScene navigateOnDataChange;

    public bool checkIndividualFiles;

    private float _timer;

    private bool _waitingForAllFiles;

    void Start()
    {
        _timer = interval;
    }

    void FixedUpdate()
    {
        _timer -= Time.fixedDeltaTime;
        // The countdown uses fixed-step time: with interval 2 and a 0.02 s step, a check runs
        // about every 100 steps.
        if (_timer < 0)
        {
            checkData();
            _timer = interval;
				
        }
    }

    public void checkDataFromDashboard(string msg)
    {
        checkData();
    }

    public void checkData()
    {
        if (_waitingForAllFiles)
        {
            if (SkyscraperBuildingIndex.allFilesExist())
            {
                navigateOnDataChange.load();
                this.enabled = false;
            }
        }
        else
        {
            if (SkyscraperBuildingIndex.indexFileHasBeenUpdated(checkIndividualFiles))
            {
                SkyscraperBuildingIndex.unload();
                _waitingForAllFiles = true;
                // The recursive call goes straight to the waiting branch, so if every file already
                // exists the scene loads within this same check.
                checkData();
            }
            else
            {
                if (NavigationState.userHasChanged())
                {
                    SkyscraperBuildingIndex.unload();
                    navigateOnUserChange.load();
                    this.enabled = false;
                }
            }
        }
    }
}
