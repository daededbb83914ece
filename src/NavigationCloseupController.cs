/*
 * Handles navigation requests in the close-up scene. A request for the dashboard scene unloads the
 * building index, pops the Unity view controller and reloads DetermineOpeningScene. Any other
 * target is handed to homeSceneLoader with the request's duration as its delay, and a fade-out is
 * shown. A fade-in object is shown on Awake and hidden when its fade finishes.
 */
using UnityEngine;

public class NavigationCloseupController : MonoBehaviour, IAudioVariable
{
    [Header("Scene Loaders")]
    public TBLoadScene homeSceneLoader;
    public FadeInOutOnEnable fadeIn;
    public FadeInOutOnEnable fadeOut;
    private AudioVariableInfo _backButtonAudio;

    void Awake()
    {
        fadeIn.gameObject.SetActive(true);
        fadeIn.FadeInOutOnEnableFinished += delegate (FadeInOutOnEnable fader)
        {
            fadeIn.gameObject.SetActive(false);
        };

    }

    public void registerAudioVariables(AudioVariableMasterList master)
    {
        master.registerAudioVariable("Back Button", ref _backButtonAudio, 0);
    }

    void OnEnable()
    {
        // The handler is added in OnEnable and removed in OnDisable, so a disabled controller does
        // not react to the static event.
        NavigationEvent.NavigationRequest += NavigationEvent_NavigationRequest;

    }
    void OnDisable()
    {
        NavigationEvent.NavigationRequest -= NavigationEvent_NavigationRequest;
    }
    
    void NavigationEvent_NavigationRequest (string navigateToScene,  float duration)
    {
        // The audio is pulsed only if registerAudioVariables assigned it.
        if (_backButtonAudio != null) _backButtonAudio.pulseValue(1);
        if (navigateToScene == SceneStringAttribute.kDashboardScene)
        {
            SkyscraperBuildingIndex.unload();
            External.PopUnityViewController();
            Application.LoadLevel("DetermineOpeningScene");
        }
        else
        {
            homeSceneLoader.delay = duration;
            homeSceneLoader.sceneToLoad = navigateToScene;
            homeSceneLoader.load();
            fadeOut.gameObject.SetActive(true);
        }
    }
}
