/*
 * Shows the current language code on two text meshes and shrinks the text for codes longer than
 * two characters. It syncs in Start and on each LanguagedChanged event while enabled.
 * changeLanguage only raises a static event for listeners.
 */
using UnityEngine;

public class TBTrayButtonLanguages : MonoBehaviour
{
    public delegate void TBTrayButtonLanguagesEvent(TBTrayButtonLanguages button);
    public static event TBTrayButtonLanguagesEvent TrayButtonLanguageChanged;

    public TextMesh onText;
    public TextMesh offText;
    public float scaleTextByWhenMoreThan2Chars = 0.8f;


    private Vector3 _textScale;

    private void Start()
    {
        // Base scale is taken from onText alone and then applied to both texts.
        _textScale = onText.transform.localScale;
        TBSettingsManager_LanguagedChanged(TBSettingsManager.sharedInstance, TBSettingsManager.sharedInstance.language(), false);
    }

    private void OnEnable()
    {
        TBSettingsManager.LanguagedChanged += TBSettingsManager_LanguagedChanged;
    }

    private void OnDisable()
    {
        TBSettingsManager.LanguagedChanged -= TBSettingsManager_LanguagedChanged;
    }

    void TBSettingsManager_LanguagedChanged(TBSettingsManager manager, string language, bool byUser)
    {
        // Case-insensitive comparison that shortens the two Chinese script tags to four-character
        // forms.
        if (string.Compare(language, "zh-Hans", true) == 0)
        {
            language = "zh-s";
        }
        else if (string.Compare(language, "zh-Hant", true) == 0)
        {
            language = "zh-t";
        }

        // Codes are cut to four characters, so "pt-BR" becomes "pt-B".
        if (language.Length > 4)
        {
            language = language.Substring(0, 4);
        }

        onText.text  = language.ToLower();
        offText.text = onText.text;

        // Checked after shortening. For example, "en" keeps the base scale, while "zh-s" is scaled
        // by 0.8 by default.
        if (language.Length > 2)
        {
            onText.transform.localScale = _textScale * scaleTextByWhenMoreThan2Chars;
            offText.transform.localScale = onText.transform.localScale;
        }
        else
        {
            onText.transform.localScale = _textScale;
            offText.transform.localScale = _textScale;
        }

    }

    public void changeLanguage()
    {
        if (TrayButtonLanguageChanged != null)
        {
            TrayButtonLanguageChanged(this);
        }
    }

    
}
