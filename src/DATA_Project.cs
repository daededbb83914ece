// The game's own class (missing from the first commit): project data on the Resources prefab "Data Project": the
// translation table of each language (key=value text assets).
using UnityEngine;

public class DATA_Project : MonoBehaviour
{
    static DATA_Project instance;

    public LanguageAssetPair[] Translations = new LanguageAssetPair[0];

    // Loaded and kept on first use, as DATA_Dashboard is; a missing resource gives null and is tried again.
    public static DATA_Project Instance
    {
        get
        {
            if (instance == null)
            {
                GameObject resource = Resources.Load("Data Project") as GameObject;
                if (resource != null)
                {
                    instance = resource.GetComponent<DATA_Project>();
                }
            }
            return instance;
        }
    }
}
