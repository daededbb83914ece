/*
 * Mirrors the settings manager's label state on two pairs of objects. It syncs once in Start and
 * on every LabelsToggled event while enabled. toggleLabels only raises a static event for
 * listeners to act on.
 */
using UnityEngine;

public class TBTrayButtonLabels : MonoBehaviour
{
    public delegate void TBTrayButtonLabelsEvent(TBTrayButtonLabels button);
    public static event TBTrayButtonLabelsEvent TrayButtonLabelsToggled;

    public GameObject on;
    public GameObject off;
    public GameObject textOn;
    public GameObject textOff;


    private void OnEnable()
    {
        TBSettingsManager.LabelsToggled += TBSettingsManager_LabelsToggled;
    }

    private void OnDisable()
    {
        TBSettingsManager.LabelsToggled -= TBSettingsManager_LabelsToggled;
    }

    private void Start()
    {
        TBSettingsManager_LabelsToggled(TBSettingsManager.sharedInstance, TBSettingsManager.sharedInstance.labelsOn());
    }

    /// <summary>
    /// Each on object and its text are driven together, and the off pair gets the opposite state.
    /// </summary>
    void TBSettingsManager_LabelsToggled(TBSettingsManager manager, bool activated)
    {
        on.SetActive(activated);
        textOn.SetActive(activated);
        off.SetActive(!activated);
        textOff.SetActive(!activated);
    }

    public void toggleLabels()
    {
        if (TrayButtonLabelsToggled != null)
        {
            TrayButtonLabelsToggled(this);
        }
    }
}
