/*
 * Static holder for the current user's ID and the game that the next building scene should load.
 * Being static, it persists across scene loads.
 */
using UnityEngine;

public class NavigationState : MonoBehaviour
{

    public static string userIdentifier;
    public const string NULL_GAME_ID = "";

    private static string _gameIdentifier;
    public static string gameIdentifier { get { return _gameIdentifier; } }

    private static bool _deserializeSelectedLayer;
    public static bool deserializeSelectedLayer {  get { return _deserializeSelectedLayer;  } }

    public static void prepareToLoad(string gameIdentifier, bool deserializeSelectedLayer = true)
    {
        _gameIdentifier = gameIdentifier;
        _deserializeSelectedLayer = deserializeSelectedLayer;
    }

    /// <summary>
    /// Compares the dashboard's current ID, with slashes turned into underscores as when it was
    /// stored, against userIdentifier. A null or empty ID counts as a change.
    /// </summary>
    public static bool userHasChanged()
    {
        var uuid = External.DashboardCurrentUserId();
        if (uuid != null && uuid.Length > 0)
        {
            return userIdentifier != (uuid.Replace("/","_"));
        }
        return true;
    }
}
