/*
 * Jitters a camera for ShakeTime seconds by adding a random x/y offset of up to Intensity each
 * frame, then returns it to where it started. OnShake starts the coroutine, first stopping and
 * undoing any shake already running. TargetCamera falls back to Camera.main.
 */
using UnityEngine;
using System.Collections;

public class CameraShake : MonoBehaviour {

    public Camera TargetCamera;
    public float Intensity = 1f;
    public float ShakeTime = 1f;
    internal  float current;
    private Coroutine shakeRoutine;
    private Camera shakeCam;
    private Vector3 shakeOrigin;

    IEnumerator ShakeCamera()
    {
        float elapsed = 0.0f;

        Camera cam = TargetCamera != null ? TargetCamera : Camera.main;
        shakeCam = cam;
        Vector3 originalCamPos = cam.transform.position;
        shakeOrigin = originalCamPos;

        while (elapsed < ShakeTime)
        {
            elapsed += Time.deltaTime;

            float percentComplete = elapsed / ShakeTime;
            // Full strength for the first 75% of ShakeTime, then falling linearly to 0; at 87.5%,
            // 4 * 0.875 - 3 = 0.5, so damper is 0.5.
            float damper = 1f - Mathf.Clamp(4f * percentComplete - 3f, 0f, 1f);

            float x = UnityEngine.Random.value * 2.0f - 1.0f;
            float y = UnityEngine.Random.value * 2.0f - 1.0f;
            x *= Intensity * damper;
            y *= Intensity * damper;

            // Offsets accumulate across frames instead of being measured from the origin, so the
            // camera drifts until the final reset.
            cam.transform.position += new Vector3(x, y, 0f);

            yield return null;
        }

        cam.transform.position = originalCamPos;
        shakeRoutine = null;
    }

    public void OnShake()
    {
        // Restoring the saved origin before restarting keeps a half-finished shake's drift from
        // becoming the new resting position.
        if (shakeRoutine != null)
        {
            StopCoroutine(shakeRoutine);
            if (shakeCam != null)
                shakeCam.transform.position = shakeOrigin;
        }
        shakeRoutine = StartCoroutine(ShakeCamera());
    }
}
