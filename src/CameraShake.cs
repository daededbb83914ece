using UnityEngine;
using System.Collections;

public class CameraShake : MonoBehaviour {

    public Camera TargetCamera;
    public float Intensity = 1f;
    public float ShakeTime = 1f;
    internal  float current;

    IEnumerator ShakeCamera()
    {
        float elapsed = 0.0f;

        Vector3 originalCamPos = Camera.main.transform.position;

        while (elapsed < ShakeTime)
        {
            elapsed += Time.deltaTime;

            float percentComplete = elapsed / ShakeTime;
            float damper = 1f - Mathf.Clamp(4f * percentComplete - 3f, 0f, 1f);

            float x = UnityEngine.Random.value * 2.0f - 1.0f;
            float y = UnityEngine.Random.value * 2.0f - 1.0f;
            x *= Intensity * damper;
            y *= Intensity * damper;

            Camera.main.transform.position += new Vector3(x, y, 0f);

            yield return null;
        }

        Camera.main.transform.position = originalCamPos;
    }

    public void OnShake()
    {
        StartCoroutine(ShakeCamera());
    }
}
