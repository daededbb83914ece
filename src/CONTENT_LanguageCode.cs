/*
 * Works out the user's content languages and the default language from the device locale, a
 * per-country table of language lists and any saved choice. Every read of inst loads the "Language
 * Code" resource and passes its country table to Initialize, which a static flag lets run only
 * once. After that, the list and the default live in static fields shared by all callers. Save
 * writes the list as a comma-joined string under a PlayerPrefs key, which Initialize splits back
 * on the next launch.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class CONTENT_LanguageCode : MonoBehaviour
{
    static List<string> languagesSetByUser = new List<string>();

    /// <summary>
    /// Loads the asset on every read; only the first read does the setup.
    /// </summary>
    public static CONTENT_LanguageCode inst
    {
        get
        {   
            var data = Resources.Load<CONTENT_LanguageCode>("Language Code");
            Initialize(data.countriesSerialized);

            return data;
        }
    }

    public List<string> LanguagesSetByUser
    {
        get
        {
            // Reading inst makes sure Initialize has run before the static list is used.
            var obj = inst;
            return languagesSetByUser;
        }

        set
        {
            var obj = inst;
            languagesSetByUser = value;
        }
    }

    public string DefaultLanguage 
    {
        get
        {
            return defaultLanguage;
        }
    }

    #region Serialized References
    public List<Item> countriesSerialized;
    #endregion

    #region Internal Structs

    [System.Serializable]
    public class Item
    {
        public string Key;
        public List<string> String;
    }

    #endregion

    #region Internal Variables

    /// <summary>
    /// Maps a country code to its language list, filled from countriesSerialized; a duplicate key
    /// makes Add throw.
    /// </summary>
    static Dictionary<string, List<string>> countries = new Dictionary<string, List<string>>();
    static bool hasInitialized = false;
    static string defaultLanguage = "en";

    #endregion

    #region Exposed method

    public static void Initialize(List<Item> serialized)
    {
        if (hasInitialized)
        {
            return;
        }

        hasInitialized = true;

        countries.Clear();
        foreach (var item in serialized)
        {
            countries.Add(item.Key, item.String);
        }

        // A country with no entry in the table falls back to "us".
        string country = GetCountry();
        if (!countries.ContainsKey(country))
        {
            country = "us";
        }

        List<string> countryCodesWithCountry = null;

        // A saved choice wins over the country's list; for example, "en,fr" becomes ["en","fr"].
        if (PlayerPrefs.HasKey("languagesSetByUser"))
        {
            string languages = PlayerPrefs.GetString("languagesSetByUser");
            languagesSetByUser = new List<string>(languages.Split(','));
        }
        else
        {
            countries.TryGetValue(country, out countryCodesWithCountry);
            languagesSetByUser = countryCodesWithCountry;
        }

        // The default starts as the country's first language. The device language then overrides
        // it when DATA_LanguageName knows it, first as the full code such as "zh-Hans" and
        // otherwise as its first two letters.
        if (countries.TryGetValue(country, out countryCodesWithCountry))
        {
            if (countryCodesWithCountry != null && countryCodesWithCountry.Count > 0)
            {
                defaultLanguage = countryCodesWithCountry[0];
            }
        }

        string deviceLanguage = GetLanguage();
        if (deviceLanguage.Length >= 2)
        {
            if (DATA_LanguageName.inst.Languages.ContainsKey(deviceLanguage))
            {
                defaultLanguage = deviceLanguage;
            }
            else
            {
                deviceLanguage = deviceLanguage.Substring(0, 2);
                if (DATA_LanguageName.inst.Languages.ContainsKey(deviceLanguage))
                {
                    defaultLanguage = deviceLanguage;
                }
            }
        }

        // An empty saved string splits to [""], so that first entry is replaced with "en"; an
        // empty list gets "en" added.
        if (languagesSetByUser.Count == 0)
        {
            languagesSetByUser.Add("en");
        }
        else if (languagesSetByUser[0] == string.Empty)
        {
            languagesSetByUser[0] = "en";
        }
    }

    public void Save()
    {
        // Stored in a form such as "en,fr", which Initialize splits back into the list.
        PlayerPrefs.SetString("languagesSetByUser", DashboardGetLanguagesSetByUser());
    }

    /// <summary>
    /// Returns the lower-cased part after the last underscore of the device locale, so "en_GB"
    /// gives "gb". A locale without an underscore is returned whole, and any exception gives "us".
    /// </summary>
    public static string GetCountry()
    {
        try
        {
            String deviceDefaultCountry = MyPlugin.deviceLanguage();

            // en_GB -> GB (what we use)
            int firstIndex = deviceDefaultCountry.LastIndexOf("_");
            if (firstIndex >= 0)
            {
                deviceDefaultCountry = deviceDefaultCountry.Substring(firstIndex + 1);
            }

            string country = deviceDefaultCountry.ToLowerInvariant();
            return country;
        }
        catch (Exception)
        {
        }

        return "us"; // This is 'Fail'
    }

    public static string GetLanguage()
    {
        try
        {
            // Maps the lower-cased device locale to a content code. "fil..." becomes "tl" and
            // "iw..." becomes "he". Chinese locales become "zh-Hans" or "zh-Hant" by region or
            // script, and a plain "zh" becomes "zh-Hans". Anything else keeps its first two
            // letters, so "pt_br" gives "pt".
            string deviceDefaultLanguage = MyPlugin.deviceLanguage().ToLowerInvariant();
            if ((deviceDefaultLanguage.Length >= 3) && (string.Compare(deviceDefaultLanguage.Substring(0, 3), "fil", true) == 0))
            {
                deviceDefaultLanguage = "tl";
            }
            else if ((deviceDefaultLanguage.Length >= 2) && (string.Compare(deviceDefaultLanguage.Substring(0, 2), "iw", true) == 0))
            {
                deviceDefaultLanguage = "he";
            }

            if (deviceDefaultLanguage.StartsWith("zh_cn"))
            {
                deviceDefaultLanguage = "zh-Hans";
            }
            else if (deviceDefaultLanguage.StartsWith("zh_sg"))
            {
                deviceDefaultLanguage = "zh-Hans";
            }
            else if (deviceDefaultLanguage.StartsWith("zh_tw"))
            {
                deviceDefaultLanguage = "zh-Hant";
            }
            else if (deviceDefaultLanguage.StartsWith("zh_hk"))
            {
                deviceDefaultLanguage = "zh-Hant";
            }
            else if (deviceDefaultLanguage.StartsWith("zh_mo"))
            {
                deviceDefaultLanguage = "zh-Hant";
            }
            else if (deviceDefaultLanguage.StartsWith("zh_hans"))
            {
                deviceDefaultLanguage = "zh-Hans";
            }
            else if (deviceDefaultLanguage.StartsWith("zh_hant"))
            {
                deviceDefaultLanguage = "zh-Hant";
            }
            else if ((deviceDefaultLanguage.Length >= 2) && (string.Compare(deviceDefaultLanguage.Substring(0, 2), "zh", true) == 0))
            {
                deviceDefaultLanguage = "zh-Hans";
            }
            else if (deviceDefaultLanguage.Length >= 2)
            {
                deviceDefaultLanguage = deviceDefaultLanguage.Substring(0, 2);
            }

            // A language on the exclusion list, matched without regard to case, yields "en", as
            // does any exception.
            foreach (string ignoredCountry in DATA_Dashboard.Instance.excludeLanguageIngame)
            {
                if (string.Compare(deviceDefaultLanguage, ignoredCountry, true) == 0)
                {
                    return "en";
                }
            }

            return deviceDefaultLanguage;
        }
        catch (Exception)
        {
        }

        return "en"; // This is 'Fail'
    }
    /// <summary>
    /// Joins the static list with commas and no spaces.
    /// </summary>
    public string DashboardGetLanguagesSetByUser()
    {
        StringBuilder arg = new StringBuilder();
        for (int i = 0; i < languagesSetByUser.Count; i++)
        {
            if (i != 0)
            {
                arg.Append(',');
            }
            arg.Append(languagesSetByUser[i]);
        }
        return arg.ToString();
    }

    /// <summary>
    /// Returns the shared static list itself, so changes made through it change the user's
    /// languages.
    /// </summary>
    public List<string> languageListSetByUser()
    {
        return languagesSetByUser;
    }

    #endregion
}
