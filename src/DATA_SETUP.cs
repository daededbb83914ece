using UnityEngine;

/// <summary>
/// Sets up the scene on launch, and can be accessed through
/// the static 'Instance' property.
/// </summary>
[AddComponentMenu("DATA ⁂/ DATA_Setup ⁂")]
[DisallowMultipleComponent]
public class DATA_Setup : MonoBehaviour
{
    private static DATA_Setup instance;

    public static bool hasSetResolution = false;

    /// <summary>
    /// Returns the current instance of DATA_Setup.
    /// Queries Unity scene for DATA_Setup instance if it hasn't already been found appropriately.
    /// </summary>
    public static DATA_Setup Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<DATA_Setup>();
            }

            return instance;
        }
    }

    #region launch event

    /// <summary>
    /// Lowers the resolution on a slow device, tags this object and creates the persistent behaviour.
    /// </summary>
    public void Awake()
    {
        if (!hasSetResolution && SystemInfo.deviceModel == "samsung SM-T230NU")
        {
            hasSetResolution = true;
            Screen.SetResolution(Mathf.RoundToInt(Screen.width * 0.7f), Mathf.RoundToInt(Screen.height * 0.7f), false);
        }

        // Now we can use the tag-finding method to grab this instance later on.
        gameObject.tag = "Setup Instance";

        initDebug();

        // Initializes persistent behavior
        PersistentBehaviour.Create();
    }

    public void OnApplicationPause(bool pauseStatus)
    {
        DATA_Dashboard.OnApplicationPauseCallback(pauseStatus);
    }

    #endregion

    #region Unity events

    /// <summary>
    /// Add Audiolistener if one doesn't exist yet
    /// </summary>
    public void Start()
    {
        if (FindObjectOfType<AudioListener>() == null)
        {
            this.gameObject.AddComponent<AudioListener>();
        }
    }

    #endregion

    #region Logging

    private void initDebug()
    {
    }

    #endregion
}
