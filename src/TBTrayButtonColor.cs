/*
 * Tray button that raises a static event when asked for the next colour; it holds no colour, so
 * its listeners decide what changes.
 */
using UnityEngine;

public class TBTrayButtonColor : MonoBehaviour
{
    public delegate void TBTrayButtonColorEvent(TBTrayButtonColor button);
    public static event TBTrayButtonColorEvent TrayButtonColorChanged;

    public void changeToNextColor()
    {
        if (TrayButtonColorChanged != null)
        {
            TrayButtonColorChanged(this);
        }
    }
}
