/*
 * Holds a language code together with its toggle and label references.
 */
using UnityEngine;
using UnityEngine.UI;

public class CONTENT_LanguageItem : MonoBehaviour {

    public string languageCode;
    public Toggle Toggle;
    public CONTENT_UILabel labels;
}
