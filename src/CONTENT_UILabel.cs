/*
 * Fills a Text or SysFontText on the same object with an overridden or translated string each time
 * the object is enabled, upper-casing it if toUpper is set.
 */
using UnityEngine;
using UnityEngine.UI;

public class CONTENT_UILabel : MonoBehaviour
{
    [Header("Translate")]
    public string Text = string.Empty;
    public bool toUpper;

    internal string OverrideText = string.Empty;

    public void OnEnable()
    {
        string result = OverrideText;
        // A non-empty OverrideText wins. Otherwise Text is a key that must exist in the
        // translation pairs, and if both are empty the label is cleared.
        if (OverrideText.IsNullOrEmpty() && !Text.IsNullOrEmpty())
        {
            result = TranslationManager.Instance.Pairs[Text];
        }
        string language = TranslationManager.Instance.LanguageCode;
        result = DATA_Dashboard.ProcessTranslation(language, result);

        if (toUpper)
        {
            result = result.ToUpperInvariant();
        }

        Text trans = GetComponent<Text>();
        if (trans)
        {
            trans.text = result;
        }

        SysFontText sysTrans = GetComponent<SysFontText>();
        if (sysTrans)
        {
            sysTrans.Text = result;
        }
    }

    /// <summary>
    /// Only a SysFontText is told the language.
    /// </summary>
    public void SetLanguage(string language)
    {
        SysFontText sysTrans = GetComponent<SysFontText>();
        if (sysTrans)
        {
            sysTrans.SetLanguage(language);
        }
    }

    public void Refresh()
    {
        OnEnable();
    }

    /// <summary>
    /// Reverses the UTF-16 units, so "abc" gives "cba".
    /// </summary>
    public static string ReverseString(string s)
    {
        char[] charArray = s.ToCharArray();
        System.Array.Reverse(charArray);
        return new string(charArray);
    }
}
