/*
 * Drives the building scene. On Start it either loads the saved building named by
 * NavigationState.gameIdentifier or generates default floors. It saves the building, its meta info
 * and its index entry whenever the user navigates away or the application pauses. Navigation
 * requests arrive through the static NavigationEvent.NavigationRequest: the dashboard target
 * returns to DetermineOpeningScene, and any other target records the current game for the next
 * scene and hands off to homeSceneLoader. BuildingFloorsFinishedGenerating fires once floors
 * exist, either right after default generation or when deserialization finishes.
 */
using UnityEngine;
using UnityEngine.Serialization;
using DG.Tweening;
using System.IO;

public class NavigationController : MonoBehaviour, IAudioVariable
{
    public delegate void NavigationControllerEvent(NavigationController navigationController);

    public event NavigationControllerEvent BuildingFloorsFinishedGenerating;
    /// <summary>
    /// Static, so listeners need no reference to a controller. It is raised only for navigation to
    /// a scene other than the dashboard.
    /// </summary>
    public static event NavigationControllerEvent AboutToExitCurrentScene;

    /// <summary>
    /// World units added to the building's total floor height when setCameraSize fits the
    /// orthographic camera.
    /// </summary>
    private const float HEIGHT_BUFFER = 6;

    [Header("Building")]
    public BuildingGenerator buildingGenerator;
    public BuildingLayersController buildingLayersController;

    [Header("Scene Loaders")]
    public TBLoadScene homeSceneLoader;
    public FadeInOutOnEnable fadeIn;
    public FadeInOutOnEnable fadeOut;

    [Header("Serialization objects")]
    public SkyscraperSerializer serializer;
    public SkyscraperDeserializer deserializer;
    public TBCameraScreenshot cameraScreenshot;
    public SerializeStateAbstract[] buildingMetaInfos;

    [Header("Onboarding")]
    [StateUUIDAttribute]
    public int startInState;

    public SkyscraperOnboarding onboarding;

    [FormerlySerializedAs("tbRelativePositioning")]
    public TBTraySlideAndToggle trayPosition;
    public CrossSectionControl crossSectionControl;


    private AudioVariableInfo _tapLoupeToGoToCloseUpAudio;

    void Awake()
    {
        fadeIn.gameObject.SetActive(true);
        fadeIn.FadeInOutOnEnableFinished += delegate(FadeInOutOnEnable fader)
        {
            fadeIn.gameObject.SetActive(false);
        };

    }
    void Start()
    {
        StateBehaviorManager.sharedInstance.setStateUUID(startInState);
        buildingLayersController.setSelectedStateUUID(startInState, true);
		

        // A load is tried only when a game ID has been prepared and a deserializer is assigned.
        // The result of load() is ignored here. In this branch, BuildingFloorsFinishedGenerating
        // is raised by the deserializer-finished handler instead.
        if (!string.IsNullOrEmpty(NavigationState.gameIdentifier) && deserializer!=null)
        {
            load();
			if (trayPosition!=null)
				trayPosition.close(false);
			if (crossSectionControl!=null)
			{
				crossSectionControl.setThumbToScissor(0.5f, false);
			}
        }
        else
        {
            buildingGenerator.addDefaultFloors();
            if (BuildingFloorsFinishedGenerating != null)
            {
                BuildingFloorsFinishedGenerating(this);
            }
        }
    }
    void OnEnable()
    {
        NavigationEvent.NavigationRequest += NavigationEvent_NavigationRequest;
        SkyscraperDeserializer.LevelDeserializerFinishedGlobal += SkyscraperDeserializer_LevelDeserializerFinishedGlobal;
    }
    void OnDisable()
    {
        NavigationEvent.NavigationRequest -= NavigationEvent_NavigationRequest;
        SkyscraperDeserializer.LevelDeserializerFinishedGlobal -= SkyscraperDeserializer_LevelDeserializerFinishedGlobal;
    }
    
    public void registerAudioVariables(AudioVariableMasterList master)
    {
        master.registerAudioVariable("Tap Loupe To Close Up", ref _tapLoupeToGoToCloseUpAudio, 0);
    }

    /// <summary>
    /// This handler subscribes to a static event, so it runs for any deserializer that finishes.
    /// The camera is refitted only when a game ID is set, but listeners are notified in every case.
    /// </summary>
    void SkyscraperDeserializer_LevelDeserializerFinishedGlobal (SkyscraperDeserializer deserializer)
    {
        if (!string.IsNullOrEmpty(NavigationState.gameIdentifier) && deserializer!=null)
        {
            setCameraSize();
        }
        if (BuildingFloorsFinishedGenerating != null)
        {
            BuildingFloorsFinishedGenerating(this);
        }
    }

    void setCameraSize()
    {
        Camera camera = Camera.main;
        BuildingGenerator buildingGenerator = BuildingGenerator.sharedInstance;
		
        // Example: 10 floors of height 3 give cameraHeight 36 and size 18. The camera's y becomes
        // TopFloorWorldPositionY minus 15, which puts the top edge of the view 3 units above the
        // top floor.
        float cameraHeight = buildingGenerator.floorCount * buildingGenerator.floorHeight + HEIGHT_BUFFER;
        float cameraSize = cameraHeight / 2;
        float cameraYPosition = buildingGenerator.TopFloorWorldPositionY - cameraSize + 3;

        // Both DOTween tweens run over one second.
        camera.DOOrthoSize(cameraHeight / 2, 1);
        camera.transform.DOMoveY(cameraYPosition, 1);
    }

    public bool load()
    {
        bool loaded = deserializer.loadFromFile(NavigationState.gameIdentifier);
        if (loaded)
        {
            // The identifier is adopted only on success, so after a failed load later saves keep
            // the serializer's previous identifier.
            serializer.serializerIdentifier = NavigationState.gameIdentifier;
        }
        return loaded;
    }

    public string save()
    {
        // The return value is whatever saveToFile gives. The meta info and the index entry are
        // both keyed by serializer.serializerIdentifier.
        string saveId = serializer.saveToFile();

        saveBuildingMetaInfo ();        

        // A placeholder name and 0 are added only when no record exists yet, so repeated saves
        // never duplicate the entry. The index is saved either way.
        if (SkyscraperBuildingIndex.fileRecordForID(serializer.serializerIdentifier) == null)
        {
            string name = "- - - - - - - - -";
            SkyscraperBuildingIndex.addGame(name, serializer.serializerIdentifier, 0);
        }
        SkyscraperBuildingIndex.save();        

        return saveId;
    }

    public void saveScreenshot()
    {
        cameraScreenshot.filename = SkyscraperBuildingIndex.formatScreenshotFilenameFromId(serializer.serializerIdentifier);
        cameraScreenshot.takeScreenshot();
    }

    public void saveBuildingMetaInfo()
    {
        // Every SerializeStateAbstract writes into one shared JSONObject. That object is written
        // as text to a file in metaInfoFolder, replacing any earlier file with the same name.
        JSONObject json = new JSONObject();

        for (int i = 0; i < buildingMetaInfos.Length; i++)
        {
            buildingMetaInfos[i].serialize(json);
        }

        string fileName = SkyscraperBuildingIndex.formatMetaInfoFilenameFromId(serializer.serializerIdentifier);
        string path = System.IO.Path.Combine(SkyscraperBuildingIndex.metaInfoFolder (), fileName); 

        using (System.IO.StreamWriter file = new System.IO.StreamWriter(path))
        {
            file.Write(json.ToString());
            file.Close();
        }
    }

    public void navigateToHome()
    {
        save();
        // sceneToLoad is not set here, so the loader uses whatever scene it already holds.
        homeSceneLoader.load();
    }

    void NavigationEvent_NavigationRequest (string navigateToScene, float duration)
    {
		// Saving happens before either branch, so the building is kept even when returning to the
		// dashboard.
		save();
		if (trayPosition!=null)
			trayPosition.close(true);
		
		if (navigateToScene == SceneStringAttribute.kDashboardScene)
        {
            SkyscraperBuildingIndex.unload();
            External.PopUnityViewController();
            Application.LoadLevel("DetermineOpeningScene");
        }
        else
        {
            // Records the current building so that a NavigationController in the next scene can
            // load it in Start.
            NavigationState.prepareToLoad(serializer.serializerIdentifier);
            homeSceneLoader.delay = duration;
            homeSceneLoader.sceneToLoad = navigateToScene;
            homeSceneLoader.load();
            fadeOut.gameObject.SetActive(true);

            if (AboutToExitCurrentScene!=null)
            {
                AboutToExitCurrentScene(this);
            }


            if (_tapLoupeToGoToCloseUpAudio!=null) _tapLoupeToGoToCloseUpAudio.pulseValue(1);
        }
    }

    /// <summary>
    /// Called both on pause and on resume. Each call saves, whatever pauseStatus is.
    /// </summary>
    void OnApplicationPause(bool pauseStatus)
    {
        save();
    }

    /// <summary>
    /// Saves and records the building for the next scene, but loads no scene itself.
    /// </summary>
    public void navigateToCloseUp()
    {
        save();
        NavigationState.prepareToLoad(serializer.serializerIdentifier);
    }

}
