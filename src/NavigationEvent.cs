/*
 * Broadcasts this component's configured target scene and duration to every subscriber of the
 * static NavigationRequest event. Nothing is raised when there are no subscribers.
 */
using UnityEngine;

public class NavigationEvent : MonoBehaviour
{

    public delegate void NavigationRequestEvent (string navigateToScene,  float duration);
    public static event NavigationRequestEvent NavigationRequest;

    [SceneString()]
    public string navigateToScene;

    public float duration;

    public void navigationRequest()
    {
        if (NavigationRequest != null)
        {
            NavigationRequest(navigateToScene,  duration);
        }
    }
}
