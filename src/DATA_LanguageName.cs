/*
 * Holds serialized per-platform scene build flags and the game's language list. The inst property
 * loads the "Data Language Name" resource and calls Initialize, which builds a case-insensitive
 * code-to-name dictionary only once and skips the codes the dashboard excludes in game.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[Serializable]
public class SceneBuildOverride
{
    public string SceneName;
    public bool DefaultEnabled;

    public bool WebGLEnabled;
    public bool IOSEnabled;
    public bool AndroidEnabled;
}

public class DATA_LanguageName : MonoBehaviour {

    public string TranslationsFolder;
    public List<Data> Serialized;

    [Serializable]
    public class Data
    {
        public string Key;
        public string Name;

        public Data(string key, string name)
        {
            Key = key;
            Name = name;
        }
    }

    public Dictionary<string,string> Languages;

    public static DATA_LanguageName inst
    {
        get
        {
            DATA_LanguageName data = Resources.Load<DATA_LanguageName>("Data Language Name");
            data.Initialize();
            return data;
        }
    }

    public void Initialize()
    {
        if(Languages == null)
        {
            Languages = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

            foreach (DATA_LanguageName.Data d in Serialized)
            {
                if (!DATA_Dashboard.Instance.excludeLanguageIngame.Contains(d.Key))
                {
                    // Dictionary.Add throws if two entries share a key ignoring case, such as "en"
                    // and "EN".
                    Languages.Add(d.Key, d.Name);
                }
            }
        }
    }
}
