/*
 * Shows one named menu at a time: SetMenu activates each target whose name matches
 * case-insensitively and deactivates the rest. The static Set forwards to the last instance that
 * ran Awake, and does nothing if none exists.
 */
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

public class CONTENT_MenuManager : MonoBehaviour {
    
    public static CONTENT_MenuManager instance;

    public Data[] menus;

    [System.Serializable]
    public class Data
    {
        public string name;
        public GameObject target;
    }

    public void Awake()
    {
        instance = this;
    }

    public void SetMenu(string target)
    {
        foreach (Data a in menus)
        {
            // A name that matches no entry hides every menu.
            a.target.SetActive(String.Compare(a.name, target, true, CultureInfo.InvariantCulture) == 0);
        }
    }

    public static void Set(string target)
    {
        if (instance)
        {
            instance.SetMenu(target);
        }
    }
}
