/*
 * Manages an array of tab and content pairs. Start links each tab to this controller and makes the
 * tab whose content is active the current one. Tapping a different tab hides all content, shows
 * that tab's content, switches the tab visuals, then raises the static global event and the
 * instance event in that order. Tapping the current tab raises SelectedTabTapped instead. Slide
 * gestures from tabs or slide areas are passed on as events with the matching record.
 */
using UnityEngine;
using System;
using TouchScript.Gestures;
using TouchScript.Gestures.Simple;
using TouchScript.Gestures.TransformGestures;

public class TBTabbedControl : MonoBehaviour
{

    /// <summary>
    /// Pairs a tab with the content object it reveals; Serializable so the array can be filled in
    /// the Inspector.
    /// </summary>
    [Serializable]
    public class TabAndContent
    {
        public TBTab     tab;
        public GameObject content;

        public TabAndContent(TBTab tab, GameObject content)
        {
            this.tab     = tab;
            this.content = content;
        }
    }

    public int           groupIdentifier;
    public TabAndContent[] tabAndContent;

    public delegate void TabEvent     (TBTabbedControl control, TabAndContent selected);
    public delegate void TabSlidEvent (TBTabbedControl control, TabAndContent selected, Vector3 delta);

    /// <summary>
    /// Static, so it fires for every controller; handlers tell controllers apart by the control
    /// argument.
    /// </summary>
    public static event TabEvent SelectedTabGlobal;

    public event TabEvent     InitializedWithSelectedTab;
    public event TabEvent     SelectedTab;
    public event TabEvent     SelectedTabTapped;
    public event TabSlidEvent TabSlid;
    public event TabEvent     TabSlidComplete;

    private TBTab _currentVisibleTab;
    public TabAndContent selectedTab
    {
        get
        {
            return recordForTab(_currentVisibleTab);
        }
    }

	// Use this for initialization
	void Start ()
    {
        // If several contents start active, the last one in array order becomes current.
        for (int i = 0; i < tabAndContent.Length; i++)
        {
            var tab = tabAndContent[i].tab;
            tab.controller = this;
            if (tabAndContent[i].content.activeSelf)
            {
                _currentVisibleTab = tab;
            }
        }

        // Raised only when some content was active at start.
        if (_currentVisibleTab != null && InitializedWithSelectedTab != null)
        {
            InitializedWithSelectedTab(this, selectedTab);
        }
	}

    public void tabSlid(TBTab tab, Vector3 delta)
    {
        if (TabSlid != null)
        {
            TabSlid(this, recordForTab(tab), delta);
        }
    }

    public void tabSlidComplete(TBTab tab)
    {
        if (TabSlidComplete != null)
        {
            TabSlidComplete(this, recordForTab(tab));
        }
    }

    public void tabTapped(TBTab tab)
    {
        // A tab that is not in the array is ignored.
        var record = recordForTab(tab);
        if (record != null)
        {
            // check if this tab is already visible
            if (_currentVisibleTab == tab)
            {
                if (SelectedTabTapped != null)
                {
                    SelectedTabTapped(this, record);
                }
            }
            else
            {
                // Every pair is hidden first, including the target, so afterwards only the tapped
                // tab's content is active.
                for (int i = 0; i < tabAndContent.Length; i++)
                {
                    tabAndContent[i].content.SetActive(false);
                    tabAndContent[i].tab.unselected();
                }
                record.content.SetActive(true);
                record.tab.selected();

                _currentVisibleTab = tab;
                if (SelectedTabGlobal != null)
                {
                    SelectedTabGlobal(this, record);
                }

                if (SelectedTab != null)
                {
                    SelectedTab(this, record);
                }
            }
        }
    }

    /// <summary>
    /// Linear search that returns the first match, or null. With a null tab, it matches an entry
    /// whose tab is null.
    /// </summary>
    public TabAndContent recordForTab(TBTab tab)
    {
        for (int i = 0; i < tabAndContent.Length; i++)
        {
            if (tabAndContent[i].tab == tab)
            {
                return tabAndContent[i];
            }
        }
        return null;
    }

    public TabAndContent recordForContent(GameObject content)
    {
        for (int i = 0; i < tabAndContent.Length; i++)
        {
            if (tabAndContent[i].content == content)
            {
                return tabAndContent[i];
            }
        }
        return null;
    }

}
