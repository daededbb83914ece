/*
 * Builds a toggle list of every known content language and writes the checked set back to
 * CONTENT_LanguageCode. Awake picks the landscape or portrait layout. Start clones the inactive
 * template row once per language, spread over several frames, and Toggle saves the selection it
 * reads from the rows. OnEnable and OnDisable compare the comma-joined language string and log an
 * analytics event only when it has changed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CONTENT_Language : MonoBehaviour
{
    public GameObject content;
    public GameObject holder;

    public GameObject selectLanguagesLandscape;
    public GameObject selectLanguagesPortrait;

    public RectTransform scrollView;
    public RectTransform button;

    bool hasInitialized;

    public void Awake()
    {
        // A square screen counts as landscape.
        bool isLandscape = (Screen.width >= Screen.height);

        selectLanguagesLandscape.SetActive(isLandscape);
        selectLanguagesPortrait.SetActive(!isLandscape);

        if (!isLandscape)
        {
            // In portrait the scroll view is narrowed by fixed side insets and the button is moved
            // to a fixed spot.
            scrollView.offsetMin = scrollView.offsetMin.SetX(43.0f);
            scrollView.offsetMax = scrollView.offsetMax.SetX(-43.0f);
            button.anchoredPosition = new Vector2(-46.0f, -117.0f);
        }
    }

    public void Initialize()
    {
    }

    public IEnumerator Start()
    {
        content.SetActive(false);

        Dictionary<string, string>.KeyCollection keys = TranslationManager.Instance.Pairs.Keys;

        int wait = 0;
        foreach (KeyValuePair<string, string> pair in DATA_LanguageName.inst.Languages)
        {
            CONTENT_LanguageItem newLanguage = Instantiate(content).GetComponent<CONTENT_LanguageItem>();
            newLanguage.languageCode = pair.Key;
            // OverrideText makes each row show the language's own name instead of looking up a
            // translation key.
            newLanguage.labels.OverrideText = DATA_Dashboard.ProcessTranslation(pair.Key, pair.Value);
            newLanguage.labels.SetLanguage(pair.Key);
            newLanguage.labels.Refresh();
            // Rows start checked for languages already in the user's list.
            newLanguage.Toggle.isOn = CONTENT_LanguageCode.inst.LanguagesSetByUser.Contains(pair.Key);
            newLanguage.transform.SetParent(holder.transform, false);
            newLanguage.gameObject.SetActive(true);

            // Waits for the end of the frame after every seventh row; for example, 20 languages
            // give two pauses, after rows 7 and 14.
            ++wait;
            if (wait > 6)
            {
                wait = 0;
                yield return new WaitForEndOfFrame();
            }
        }

        hasInitialized = true;
    }

    public void Toggle()
    {
        // Calls are ignored until Start has built every row, so the saved list is never taken from
        // a partial set of rows.
        if (!hasInitialized)
        {
            return;
        }

        List<string> languagesSetByUser = new List<string>();
        CONTENT_LanguageItem[] languageItems = GetComponentsInChildren<CONTENT_LanguageItem>();
        foreach (CONTENT_LanguageItem languageItem in languageItems)
        {
            if (!languageItem.Toggle.isOn)
            {
                continue;
            }

            languagesSetByUser.Add(languageItem.languageCode);
        }

        // An empty selection falls back to "en", so the stored list is never empty.
        if (languagesSetByUser.Count == 0)
        {
            languagesSetByUser.Add("en");
        }

        CONTENT_LanguageCode.inst.LanguagesSetByUser = languagesSetByUser;
        CONTENT_LanguageCode.inst.Save();
    }

	string wasLanguages;

	public void OnEnable()
	{
		wasLanguages = External.DashboardGetLanguagesSetByUser();
	}

	public void OnDisable()
	{
		string nowLanguages = External.DashboardGetLanguagesSetByUser();

		if (wasLanguages != nowLanguages)
		{
			Dictionary<string, object> properties = new Dictionary<string, object>();
			properties.Add("Languages", CONTENT_LanguageCode.inst.LanguagesSetByUser.ToArray());
			properties.Add("Total", CONTENT_LanguageCode.inst.LanguagesSetByUser.Count);
			Amplitude.Instance.logEvent("Update Language Settings", properties);
		}
	}
}
