/*
 * Sways one material from pan gestures. Each completed pan adds IntensityAddPerSwipe, clamped to
 * 0..MaxIntensity, and Update multiplies the value by Dampen every frame before writing
 * _AnimateDistance. Disabling zeroes the value.
 */
using UnityEngine;
using TouchScript.Gestures.Simple;

public class FullscreenWind : MonoBehaviour
{
    public Material SwayMaterial;

    [Range(0f, 1f)]
    public float MaxIntensity = 1f;
    public float IntensityAddPerSwipe = .02f;
    public float Dampen = .98f;

    private float intensity;

    public void Update()
    {
        if (intensity > 0)
        {
            intensity *= Dampen;
        }

        SwayMaterial.SetFloat("_AnimateDistance", intensity);
    }

    public void OnPanComplete(SimplePanGesture gesture)
    {
        intensity += IntensityAddPerSwipe;
        intensity = Mathf.Clamp(intensity, 0f, MaxIntensity);
        SwayMaterial.SetFloat("_AnimateDistance", intensity);
    }

    void OnDisable()
    {
        SwayMaterial.SetFloat("_AnimateDistance", 0f);
    }
}
