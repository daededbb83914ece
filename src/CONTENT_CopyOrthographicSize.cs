/*
 * Keeps SlaveCamera's orthographic size equal to the main camera's, and on each change re-runs
 * setScissor on a TBRevealScissor on this object, if present.
 */
using UnityEngine;
using Daltevio;

public class CONTENT_CopyOrthographicSize : MonoBehaviour {
    public Camera SlaveCamera;

    public void LateUpdate() {
        if (SlaveCamera.orthographicSize != Camera.main.orthographicSize) {
            SlaveCamera.orthographicSize = Camera.main.orthographicSize;
            var scissor = GetComponent<TBRevealScissor>();
            if (scissor != null) scissor.setScissor();
        }
    }
}
