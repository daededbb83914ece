/*
 * Shows a one-time pan hint on a first run. If no tray item has been dragged within five seconds
 * of fixed-step time, a hint object slides between two viewport points of the UI camera and then
 * hides itself. Any tray item drag clears the flag and stops the countdown.
 */
using UnityEngine;
using DG.Tweening;

public class OnboardingCloseups : MonoBehaviour
{
    public Camera uiCamera;
    public GameObject panOnboarding;
    public Vector3 panStartViewport;
    public Vector3 panStopViewport;
    public GameObject panObject;
    public float timeToPan = 1.5f;
    
    bool _neverUsedPan = true;
    float _onboardingPanCountdown = 5.0f;


    void OnEnable() 
    {
        TrayItem.DragTrayItem += TrayItem_DragTrayItem;
    }

    void OnDisable()
    {
        TrayItem.DragTrayItem -= TrayItem_DragTrayItem;
    }

    void TrayItem_DragTrayItem()
    {
        _neverUsedPan = false;
    }

	// Use this for initialization
	void Start () 
    {
	
	}

    void showPanOnboarding()
    {
        Vector3 start = uiCamera.ViewportToWorldPoint(panStartViewport);
        Vector3 stop = uiCamera.ViewportToWorldPoint(panStopViewport);

        panOnboarding.transform.position = start;
        panOnboarding.SetActive(true);
        panObject.SetActive(true);
        // Both objects stay active only for the timeToPan tween and are deactivated together on
        // completion.
        panOnboarding.transform.DOMove(stop, timeToPan).OnComplete(delegate
        {
            panOnboarding.SetActive(false);
            panObject.SetActive(false);
        }
        );
    }

    void FixedUpdate()
    {
        // if they never accesed it and it's the first time
        if (_neverUsedPan && PlayerPrefVariables.notFirstTime == 0)
        {
            _onboardingPanCountdown -= Time.fixedDeltaTime;

            if (_onboardingPanCountdown < 0.0f)
            {
                showPanOnboarding();
                // Clearing the flag here makes the hint show at most once per component lifetime.
                _neverUsedPan = false;
            }
        }
    }
}
