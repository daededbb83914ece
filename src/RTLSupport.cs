/*
 * Fetches localized dashboard text. When the language code is one of the listed right-to-left
 * ones, it passes the text through the RTL library to reshape it for display, optionally wrapped
 * to a given width.
 */
using UnityEngine;
using UnityEngine.UI;
using RTLService;

public class RTLSupport : MonoBehaviour
{
    public static string[] rtlLanguages = { "ar", "he", "ur", "fa", "ps" };

    public static string makeTranslation(string textKey, string language)
    {
        string translatedValue = External.DashboardLocalizeLanguage(textKey, language);
        if (isRightToLeftLanguage(language))
        {
            translatedValue = Convert(translatedValue);
        }
        return translatedValue;
    }

    public static string makeTranslationWordWrap(string textKey, string language, float rtlWidth)
    {
        string translatedValue = External.DashboardLocalizeLanguage(textKey, language);
        if (isRightToLeftLanguage(language))
        {
            translatedValue = ConvertWordWrap(translatedValue, rtlWidth);
        }
        return translatedValue;
    }

    private static bool isRightToLeftLanguage(string code)
    {
        // This is an exact, case-sensitive match against the list, so a code such as "ar-EG" or
        // "AR" is treated as left-to-right and its text is returned unchanged.
        return System.Array.IndexOf(rtlLanguages, code) > -1;
    }

    private static string Convert(string input)
    {
        return RTL.Convert(input, RTL.NumberFormat.EN, false);
    }

    private static string ConvertWordWrap(string input, float rtlWidth)
    {
        return RTL.ConvertWordWrap(input, rtlWidth, null, RTL.NumberFormat.VisualFree, false);
    }

}
