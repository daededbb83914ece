/*
 * Holds app-wide settings loaded from the "Data Dashboard" prefab in Resources: title-animation
 * data, Amplitude keys, intro video options, scene overrides and languages to exclude. It also
 * maps the store flavor to a name and reports it to Amplitude as a user property when the app
 * resumes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class DATA_Dashboard : MonoBehaviour 
{
    public const string AmplitudeFlavorKey = "Product Flavor";

    public enum ProductFlavor
    {
        iOS,
        SamsungKids,
        Nabi,
        GooglePlay,

        Undefined
    };

    static DATA_Dashboard instance;

    /// <summary>
    /// Loads and caches the prefab's component on first use; if the resource is missing it returns
    /// null and tries again on the next access.
    /// </summary>
    public static DATA_Dashboard Instance
    {
        get
        {
            if (instance == null)
            {
                GameObject resource = Resources.Load("Data Dashboard") as GameObject;
                if (resource != null)
                {
                    instance = resource.GetComponent<DATA_Dashboard>();
                }
            }
            return instance;
        }
    }

    public static string ProcessTranslation(string language, string translation)
    {
        // Returns the text unchanged, whatever the language.
        return translation;
    }

    public static string Reverse(string s)
    {
        char[] charArray = s.ToCharArray();
        System.Array.Reverse(charArray);
        return new string(charArray);
    }


    [Space(10)]
    public DATA_TitleAnimation TitleAnimation;

    public string AmplitudeKey
    {
        get
        {
            // Returns the Android key on every platform.
            return AndroidAmplitudeKey;
        }
    }
    public SceneBuildOverride[] SceneBuildOverrides;

    public static string GetAmplitudeFlavorName()
    {
        var flavor = GetAmplitudeFlavor();
        switch (flavor)
        {
            case ProductFlavor.iOS:
                return "iOS";
            case ProductFlavor.SamsungKids:
                return "Samsung Kids";
            case ProductFlavor.Nabi:
                return "Nabi";
            case ProductFlavor.GooglePlay:
                return "Google Play";
            case ProductFlavor.Undefined:
                return "Product Flavor Undefined";
        }

        return "Product Flavor Undefined";
    }

    public static ProductFlavor GetAmplitudeFlavor()
    {   
        // Always returns GooglePlay, so GetAmplitudeFlavorName returns "Google Play".
        return ProductFlavor.GooglePlay;
    }

    #region Intro Video
    [Header("Intro Video")]
    public bool PlayInEditor = true;
    public Color VideoBackground = new Color(228.0f / 255.0f, 239.0f / 255.0f, 228.0f / 255.0f);
    #endregion

    #region Amplitude
    [Serializable]
    public struct AmplitudeEvent
    {
        public string Name;
        public List<string> Parameters;

        public AmplitudeEvent(string name, List<string> parameters)
        {
            Name = name;
            Parameters = parameters;
        }
    }

    /// <summary>
    /// Data saved under the name AmplitudeKey fills each of the three keys when it is loaded.
    /// </summary>
    [UnityEngine.Serialization.FormerlySerializedAs("AmplitudeKey")]
    public string IOSAmplitudeKey = "YOUR_AMPLITUDE_API_KEY";

    [UnityEngine.Serialization.FormerlySerializedAs("AmplitudeKey")]
    public string AndroidAmplitudeKey = "YOUR_AMPLITUDE_API_KEY";

    [UnityEngine.Serialization.FormerlySerializedAs("AmplitudeKey")]
    public string WebGLAmplitudeKey = "YOUR_AMPLITUDE_API_KEY";

    #endregion

    #region Put Your Custom Variables Here

    public string GotoScene = "Scene Example";

    /// <summary>
    /// Data serialized under the name excludeLanguageIngame loads into this list; in code, that
    /// name is the combined property below.
    /// </summary>
    [UnityEngine.Serialization.FormerlySerializedAs("excludeLanguageIngame")]
    public List<string> excludeLanguageDefault = new List<string>();
    public List<string> excludeLanguageWebgl = new List<string>() { "bo", "ug" };
    public List<string> excludeLanguageIngame
    {
        get
        {
            // Builds a new list on each access, with the default entries first and then the WebGL
            // ones; with no defaults it is ["bo","ug"]. GetLanguage returns "en" for any language
            // in it.
            var list = new List<string>(excludeLanguageDefault.Count + excludeLanguageWebgl.Count);
            list.AddRange(excludeLanguageDefault);
            list.AddRange(excludeLanguageWebgl);
            return list;
        }
    }

    #endregion



    public static void OnApplicationPauseCallback(bool pauseStatus)
    {
        // Runs on resume, when pauseStatus is false, and sets the flavor name as the "Product
        // Flavor" user property.
        if (!pauseStatus)
        {
            string flavor = GetAmplitudeFlavorName();
            MonoBehaviour.print("Product Flavor = " + flavor);

            var data = new Dictionary<string, object>();
            data.Add(AmplitudeFlavorKey, flavor);
            Amplitude.Instance.setUserProperties(data);
        }
    }
}
