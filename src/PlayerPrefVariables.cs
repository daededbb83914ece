/*
 * Stores integer and string settings in PlayerPrefs under keys prefixed with the current user
 * identifier, so each user keeps separate values.
 */
using System;
using UnityEngine;

public class PlayerPrefVariables : MonoBehaviour
{
    /// <summary>
    /// Starts at 0. OnDisable copies the stored flag into it, which is 0 if never stored because
    /// PlayerPrefs returns 0 for a missing key, and only then writes 1.
    /// </summary>
    public static int notFirstTime = 0;

    void OnDisable()
    {
        notFirstTime = PlayerPrefVariables.getPropertyInt("notFirstTime");
        PlayerPrefVariables.setProperty("notFirstTime", 1);
    }

    public static void setProperty(string key, int val)
    {
        String userIdentifier = NavigationState.userIdentifier;
        PlayerPrefs.SetInt(userIdentifier + key, val);
    }

    public static int getPropertyInt(string key)
    {
        String userIdentifier = NavigationState.userIdentifier;
        return PlayerPrefs.GetInt(userIdentifier + key);
    }

    public static void setProperty(string key, string val)
    {
        String userIdentifier = NavigationState.userIdentifier;
        PlayerPrefs.SetString(userIdentifier + key, val);
    }

    public static string getPropertyString(string key)
    {
        String userIdentifier = NavigationState.userIdentifier;
        return PlayerPrefs.GetString(userIdentifier + key);
    }
}
