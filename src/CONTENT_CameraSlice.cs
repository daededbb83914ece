/*
 * Confines the slave camera to a vertical slice of the screen between ScissorLeft and ScissorRight
 * (fractions of screen width), snapped to whole pixels. Set() snaps the bounds, applies the
 * viewport rect, switches the camera off when the slice is empty, then calls Clean(), which
 * pixel-snaps the view and shifts its view matrix sideways. Aspect-ratio events and LateUpdate
 * only forward zoom updates to crossSectionControl.
 */
using UnityEngine;
using Daltevio;

[RequireComponent (typeof(Camera))]
public class CONTENT_CameraSlice : MonoBehaviour {
    public Camera SlaveCamera;

    public float ScissorLeft;

    public float ScissorRight = 1.0f;

    public float ScreenLeft {get { return SlaveCamera.transform.position.x - SlaveCamera.orthographicSize *Core.Aspect; } }
    public float ScreenRight {get { return SlaveCamera.transform.position.x + SlaveCamera.orthographicSize *Core.Aspect; } }

    Vector3 position;
    Quaternion rotation;
    Vector3 scale;
    Vector3 dPrev;

    public Vector2 Offset {
        get {
            // The slice's midpoint, as a fraction of width, is mapped onto world x. With
            // ScissorLeft 0.2 and ScissorRight 0.6 the centre sits 40% of the way from ScreenLeft
            // to ScreenRight, and the result is that point's distance from the camera's x.
            float realCenter = Mathf.Lerp(ScreenLeft, ScreenRight, (ScissorLeft + ScissorRight) / 2f);
            return new Vector2(realCenter - SlaveCamera.transform.position.x, 0);
        }
    }

   void OnEnable() {
        TBCameraChangeNotifier.CameraChangedAspectRatioGlobal += HandleCameraChangedAspectRatio;
   }

    void OnDisable() {
        TBCameraChangeNotifier.CameraChangedAspectRatioGlobal -= HandleCameraChangedAspectRatio;
    }

    public void HandleCameraChangedAspectRatio(TBCameraChangeNotifier notifier) {
        crossSectionControl.UpdateZoom(ScissorRight, true);
    }

    public CrossSectionControl crossSectionControl;

    public void OnValidate() {
        Set();
    }

    public void Set(float left, float right) {
        ScissorLeft = left;
        ScissorRight = right;

        Set();
    }

    public void LateUpdate() {
        UpdateZoom();
    }

    void UpdateZoom() {
        if (!crossSectionControl.gameObject.activeSelf) {
            crossSectionControl.UpdateZoom(1.0f, false);
        }
    }

    public void Set() {
        // Snaps to whole pixels: at Screen.width 1000, 0.2346 becomes 235/1000 = 0.235.
        ScissorLeft =  Mathf.RoundToInt(ScissorLeft * Screen.width)/(float)Screen.width;
        ScissorRight =  Mathf.RoundToInt(ScissorRight * Screen.width)/(float)Screen.width;

        if (SlaveCamera.gameObject.activeInHierarchy)
            SlaveCamera.rect = new Rect(Mathf.Clamp(ScissorLeft, 0f, 1f), 0, Mathf.Clamp(ScissorRight - ScissorLeft, 0.001f, 1f), 1f);
        
        bool shouldBeEnabled = ScissorLeft + 0.000001f < ScissorRight; // float rounding precision issues
        if (SlaveCamera.enabled != shouldBeEnabled) {
            SlaveCamera.enabled = shouldBeEnabled;
        }

        Clean();
    }

    public void Clean() {
        Vector3 size = Core.OrthographicBounds(SlaveCamera).size;

        Vector3 pos = SlaveCamera.transform.position;
        pos = Core.Divide(pos, size);
        // Snaps the position, measured in units of the camera's bounds size, to a pixel step
        // before scaling back.
        pos.x =  Mathf.RoundToInt(pos.x * Screen.width)/(float)Screen.width;
        pos.y =  Mathf.RoundToInt(pos.y * Screen.height)/(float)Screen.height;
        pos = Core.Multiply(pos, size);

        pos += (Vector3)Offset;
        pos.z = SlaveCamera.transform.position.z;

        var d = pos - transform.position;

        // The matrix is rebuilt only when the transform or the shift changed; resetting it first
        // keeps the new shift from piling onto the previous one.
        if (SlaveCamera.transform.position != position ||
           SlaveCamera.transform.lossyScale != scale ||
           d != dPrev ||
           SlaveCamera.transform.rotation != rotation)
        {
            position = SlaveCamera.transform.position;
            rotation = SlaveCamera.transform.rotation;
            scale = SlaveCamera.transform.lossyScale;
            dPrev = d;

            SlaveCamera.ResetWorldToCameraMatrix();
            SlaveCamera.worldToCameraMatrix =  Matrix4x4.TRS(-new Vector3(d.x, 0, 0), Quaternion.identity, Vector3.one) * SlaveCamera.worldToCameraMatrix;
        }
    }
}
