/*
 * Keeps one object that survives scene loads and turns the Escape key, which Unity reports for the
 * Android back button, into a static event. When nothing subscribes, the key quits the application
 * instead.
 */
using UnityEngine;

/// <summary>
/// PersistentBehavior will listen for backbutton presses.
/// It will automatically be added to Setup on launch
/// </summary>
public class PersistentBehaviour : MonoBehaviour
{
    public delegate void PersistentBehaviourBackButtonEvent(PersistentBehaviour behavior);
    public static event PersistentBehaviourBackButtonEvent PersistentBehaviourBackButtonPressed;

    public void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }

    public static void Create()
    {
        // A new object is created only when none is found, so repeated calls do not stack up
        // copies, and Awake then keeps it across scene loads.
        var object_ = FindObjectOfType<PersistentBehaviour>();

        if (object_ == null)
        {
            object_ = new GameObject
            {
                name = "PersistentBehaviour (Generated)"
            }.AddComponent<PersistentBehaviour>();
        }
    }

    public void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (PersistentBehaviourBackButtonPressed != null)
            {
                PersistentBehaviourBackButtonPressed.Invoke(this);
            }
            else
            {
                Application.Quit();
            }
        }
    }
}
