/*
 * Holds Inspector references to the tray's positioning, sizing and slide components, two
 * transforms, and a hidden tray width.
 */
using UnityEngine;
using Daltevio;

public class TBTrayEdit : MonoBehaviour
{
    public TBRelativePositioning trayMainRelativePositioner;
    public TBTrayRelativeSize    trayContentRelativeSizer;
    public TBRelativeSizing      trayBackgroundSizer;
    public TBRelativeSizing      trayTouchSizer;
    public TBTraySlideAndToggle  traySlideAndToggle;

    public Transform key;
    public Transform brandedLine;

    [HideInInspector]
    public float trayWidth = 2.5f;
}
