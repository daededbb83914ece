// The game's own class (missing from the first commit): the saved setup of a scene (language and labels), which
// TranslationManager follows while one is in the scene.
using UnityEngine;

public class CONTENT_SaveLoadSetup : MonoBehaviour
{
    public static CONTENT_SaveLoadSetup Instance { get; private set; }

    public string Language = "en";
    public bool Labels;

    void Awake()
    {
        Instance = this;
    }

    void OnDestroy()
    {
        if (Instance == this) Instance = null;
    }
}
