/*
 * Acts as one tab button. It forwards tap and pan gesture messages to the TBTabbedControl assigned
 * to it, and the controller calls selected or unselected to switch two groups of objects.
 */
using UnityEngine;
using TouchScript.Gestures;
using TouchScript.Gestures.Simple;
using TouchScript.Gestures.TransformGestures;

public class TBTab : MonoBehaviour
{
    public GameObject[] visibleWhenSelected;
    public GameObject[] visibleWhenUnselected;

    /// <summary>
    /// Assigned by the controller in its Start; until then every gesture on this tab is ignored.
    /// </summary>
    [HideInInspector]
    public TBTabbedControl controller;

    private void OnTap(TapGesture gesture)
    {
        if (controller != null)
        {
            controller.tabTapped(this);
        }
    }

    private void OnPan(SimplePanGesture gesture)
    {
        if (controller != null)
        {
            // Passes the pan's world-space movement since its previous update.
            controller.tabSlid(this, gesture.WorldDeltaPosition);
        }
    }

    private void OnPanComplete(SimplePanGesture gesture)
    {
        if (controller != null)
        {
            controller.tabSlidComplete(this);
        }
    }

    /// <summary>
    /// Activates the selected group and deactivates the unselected group; a null array is skipped.
    /// unselected does the reverse.
    /// </summary>
    public virtual void selected()
    {
        for (int i = 0; visibleWhenSelected != null && i < visibleWhenSelected.Length; i++)
        {
            visibleWhenSelected[i].SetActive(true);
        }
        for (int i = 0; visibleWhenUnselected != null && i < visibleWhenUnselected.Length; i++)
        {
            visibleWhenUnselected[i].SetActive(false);
        }
    }

    public virtual void unselected()
    {
        for (int i = 0; visibleWhenSelected != null && i < visibleWhenSelected.Length; i++)
        {
            visibleWhenSelected[i].SetActive(false);
        }
        for (int i = 0; visibleWhenUnselected != null && i < visibleWhenUnselected.Length; i++)
        {
            visibleWhenUnselected[i].SetActive(true);
        }
    }

}
