/*
 * Translates on-screen text by looking up each line in a case-insensitive table parsed from the
 * key=value text asset for the current language code. One shared instance is found in the scene or
 * created from a Resources prefab. Each physics step it copies the language and label settings
 * from the saved setup. Every lookup first rebuilds the table if the language code has changed
 * since the table was built, so a language switch costs one reparse on the next translation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class TranslationManager : MonoBehaviour
{
    private const string PrefabName = "Prefab Translation Manager";
    private static TranslationManager instance;
    public Dictionary<string, string> Pairs;


    private string pairDictionaryLanguage = string.Empty;
    private string languageCode = "en";
    private bool labels = false;

    public static TranslationManager Instance
    {
        get
        {
            if (!instance)
            {
                instance = FindObjectOfType<TranslationManager>();
                if (!instance)
                {
                    instance = (Instantiate(Resources.Load(PrefabName)) as GameObject).GetComponent<TranslationManager>();
                    // Only an instance created here survives scene loads; one found in the scene
                    // does not.
                    DontDestroyOnLoad(instance);
                }
            }
            return instance;
        }
    }

    public void OnDestroy()
    {
        instance = null;
    }

    public LanguageAssetPair[] Translations
    {
        get { return DATA_Project.Instance.Translations; }
    }

    public string LanguageCode
    {
        get
        {
            // On the dashboard scene the default language from CONTENT_LanguageCode always wins
            // over the code set through SetLanguage.
            if ("Scene Dashboard" == UnityEngine.SceneManagement.SceneManager.GetActiveScene().name)
            {
                return CONTENT_LanguageCode.inst.DefaultLanguage;
            }
            return languageCode;
        }
    }
    

    public void Awake()
    {
        // The table is built before languageCode is read from the dashboard, so the first
        // TranslateWord call rebuilds it for the new code.
        UpdatePairDictionary();

        languageCode = External.DashboardGetLanguage();
    }

    public void Start()
    {
        GameObject g = GameObject.FindGameObjectWithTag("Setup Instance");
        if (g != null)
        {
            transform.parent = g.transform;
        }
    }


    public void SetLanguage(string language) { languageCode = language; }
    public void SetVisiblity(bool visible) {
        labels = visible;
    }

    public void Refresh()
    {
        FixedUpdate();
    }

    public void FixedUpdate()
    {
        if (CONTENT_SaveLoadSetup.Instance != null)
        {
            if (LanguageCode != CONTENT_SaveLoadSetup.Instance.Language)
            {
                SetLanguage(CONTENT_SaveLoadSetup.Instance.Language);
            }
            if (labels != CONTENT_SaveLoadSetup.Instance.Labels)
            {
                SetVisiblity(CONTENT_SaveLoadSetup.Instance.Labels);
            }
        }
    }

    /// <summary>
    /// Keeps, in input order and case-insensitively, each code that has a translation asset: with
    /// assets for "en" and "de", ["DE","fr","en"] gives ["DE","en"].
    /// </summary>
    public string[] FilterLangaugeCodes(string[] codes)
    {
        List<string> list = new List<string>();
        foreach (string code in codes)
        {
            foreach (LanguageAssetPair a in Translations)
            {
                if (string.Compare(code, a.LanguageCode, StringComparison.InvariantCultureIgnoreCase) == 0)
                {
                    list.Add(code);
                    break;
                }
            }
        }
        return list.ToArray();
    }

    private TextAsset GetTextAsset()
    {
        foreach (LanguageAssetPair a in Translations)
        {
            if (string.Compare(a.LanguageCode, LanguageCode, StringComparison.InvariantCultureIgnoreCase) == 0)
            {
                return a.TextAsset;
            }
        }
        // With no case-insensitive match, the entry whose code is exactly "en" is used.
        return Translations.FirstOrDefault(a => a.LanguageCode == "en").TextAsset;
    }

    public string Translate(string source, bool logErrors = true)
    {
        string target = string.Empty;
        if (source == null) source = string.Empty;

        string[] words = source.Split('\n');
        bool foundTranslationTag = true;

        string insertDivider = string.Empty;
        foreach (string word in words)
        {
            target += insertDivider + TranslateWord(word, ref foundTranslationTag, logErrors);
            insertDivider = "\n";
        }

        // One unknown line discards the whole result. With the stored code "en" the source is
        // returned unchanged, otherwise an empty string, so "Yes\nNo" with only "Yes" in a German
        // table gives "".
        if (!foundTranslationTag)
        {
            if (languageCode == "en")
            {
                target = source;
            }
            else
            {
                target = string.Empty;
            }
        }
        
        return target;
    }

    private string TranslateWord(string source, ref bool foundTranslationTag, bool logErrors = true)
    {
        UpdatePairDictionary();

        if (Pairs.ContainsKey(source))
        {
            return Pairs[source];
        }
        else
        {
            foundTranslationTag = false;
            return source;
        }
    }

    public void UpdatePairDictionary()
    {
        // A missing asset still records the language, so it is not retried until the code changes.
        if (LanguageCode == pairDictionaryLanguage) return;
        Pairs = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        pairDictionaryLanguage = LanguageCode;

        TextAsset asset = GetTextAsset();
        string text = asset == null ? null : asset.text;
        if (text != null)
        {
            // A line must hold exactly one '='. A trailing ';' is dropped and spaces and double
            // quotes are trimmed, so "Play" = "Spielen"; maps Play to Spielen. Lines with no '='
            // or several are skipped, and among keys equal ignoring case the first wins.
            string[] items = text.Split('\n');
            foreach (string item in items)
            {
                string removeend = item.TrimEnd('\r').TrimEnd(';');
                string[] pair = removeend.Split('=');
                if (pair.Length == 2)
                {
                    string key = pair[0];
                    string value = pair[1];
                    char[] trim = new char[] { ' ', '\"' };
                    key = key.Trim(trim);
                    value = value.Trim(trim);

                    if (!Pairs.ContainsKey(key))
                    {
                        Pairs.Add(key, value);
                    }
                }
            }
        }
    }
}
