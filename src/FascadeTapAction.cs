/*
 * Advances cycleFacade to its next facade whenever OnTap receives a tap.
 */
using UnityEngine;
using TouchScript.Gestures;

public class FascadeTapAction : MonoBehaviour {
    public CycleThroughFacades cycleFacade;

    private void OnTap(TapGesture gesture)
    {
        cycleFacade.nextFacade();
    }
}
