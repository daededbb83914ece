/*
 * Shows this tray button's on or off object to match the settings manager's audio state. It syncs
 * once in Start and again on each AudioToggled event while enabled. toggleAudio only raises a
 * static event and leaves the actual change to its listeners.
 */
using UnityEngine;

public class TBTrayButtonAudio : MonoBehaviour
{
    public delegate void TBTrayButtonAudioEvent(TBTrayButtonAudio button);
    public static event TBTrayButtonAudioEvent TrayButtonAudioToggled;

    public GameObject on;
    public GameObject off;

    private void OnEnable()
    {
        TBSettingsManager.AudioToggled += TBSettingsManager_AudioToggled;
    }

    private void OnDisable()
    {
        TBSettingsManager.AudioToggled -= TBSettingsManager_AudioToggled;
    }

    private void Start()
    {
        // TBSettingsManager.sharedInstance must exist by the time Start runs.
        TBSettingsManager_AudioToggled(TBSettingsManager.sharedInstance, TBSettingsManager.sharedInstance.audioOn());
    }

    void TBSettingsManager_AudioToggled(TBSettingsManager manager, bool activated)
    {
        on.SetActive(activated);
        off.SetActive(!activated);
    }


    public void toggleAudio()
    {
        if (TrayButtonAudioToggled != null)
        {
            TrayButtonAudioToggled(this);
        }
    }
}
