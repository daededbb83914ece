/*
 * While enabled, it listens to a TBTabbedControl's selection and re-tap events. When the reported
 * tab is the configured one, it activates the show objects and deactivates the hide objects.
 */
using UnityEngine;

public class TBTabbedControlShowHideTabs : MonoBehaviour
{
    public TBTabbedControl tabbedControl;
    public TBTab           forSelectedTab;
    public GameObject[]    show;
    public GameObject[]    hide;

    private void OnEnable()
    {
        // tabbedControl must be assigned before this component is enabled.
        tabbedControl.SelectedTab += HandleSelectedTab;
        tabbedControl.SelectedTabTapped += HandleSelectedTab;
    }

    private void OnDisable()
    {
        tabbedControl.SelectedTab -= HandleSelectedTab;
        tabbedControl.SelectedTabTapped -= HandleSelectedTab;
    }

    void HandleSelectedTab(TBTabbedControl control, TBTabbedControl.TabAndContent selected)
    {
        // Selecting another tab reverts nothing; the objects keep the state this handler last gave
        // them.
        if (forSelectedTab == selected.tab)
        {
            for (int i = 0; show != null && i < show.Length; i++)
            {
                show[i].SetActive(true);
            }

            for (int i = 0; hide != null && i < hide.Length; i++)
            {
                hide[i].SetActive(false);
            }
        }
    }
}
