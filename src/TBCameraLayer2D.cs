// The game's own class (missing from the first commit): a TouchScript camera layer whose layer mask can be changed at run time.
using UnityEngine;

public class TBCameraLayer2D : TouchScript.Layers.CameraLayer2D
{
    public LayerMask LayerMask
    {
        get { return layerMask; }
        set { layerMask = value; }
    }
}
