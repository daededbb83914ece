/*
 * Spawns a short-lived particle burst where the user taps and pulses a sparkle audio variable.
 * OnTap turns the screen point into a world point and instantiates a random prefab. It draws start
 * size, speed and lifetime from the min/max pairs, picks a random colour, and can also randomise
 * the whole x/y scale. It then plays the burst and destroys it half a second after its duration.
 * Instances flagged isTopper pulse a separate topper sound instead of the window one.
 */
using UnityEngine;
using System;
using System.Collections;
using TouchScript.Gestures;

public class TriggerParticlesOnTapPoint : MonoBehaviour, IAudioVariable {
    public Camera targetCamera;

    public ParticleSystem[] particlePrefabs;
    /// <summary>
    /// Each Vector2 is a range, with x as the minimum and y as the maximum passed to Random.Range.
    /// </summary>
    public Vector2 startSizeMinMax;
    public Vector2 startSpeedMinMax;
    public Vector2 startLifeMinMax;
    public Color[] startColors;
    [Header("If we want to skew the whole particle system")]
    public bool varyWholeParticleSystemScale = false;
    [HideUnless("varyWholeParticleSystemScale", false)]
    public Vector2 particleSystemWholeScaleXMinMax = Vector2.one;
    [HideUnless("varyWholeParticleSystemScale", false)]
    public Vector2 particleSystemWholeScaleYMinMax = Vector2.one;

    public bool isTopper = false;
    private AudioVariableInfo _tapWindowSparkle;
    private AudioVariableInfo _tapAsymTopSparkle;
    /// <summary>
    /// The window sparkle is registered on every instance, the topper variable only when isTopper;
    /// otherwise it stays null, which the tap guard relies on.
    /// </summary>
    public void registerAudioVariables (AudioVariableMasterList master) {
        master.registerAudioVariable("Tap Window Sparkle", ref _tapWindowSparkle);
        if (isTopper) {
            master.registerAudioVariable("Tap Topper Sparkle", ref _tapAsymTopSparkle);
        }
    }

    public void Awake()
    {
        AudioVariableMasterList.registerAudioVariables(this);

        if (targetCamera == null)
        {
            targetCamera = Camera.main;
        }
    }
    /// <summary>
    /// Topper instances register again on each enable, in addition to Awake.
    /// </summary>
    private void OnEnable() {
        if (isTopper) {
            AudioVariableMasterList.registerAudioVariables(this);
        }
    }

    public void OnTap(TapGesture gesture)
    {
        // With no prefabs, the tap does nothing.
        if (particlePrefabs.Length > 0)
        {
            Vector3 point = targetCamera.ScreenToWorldPoint(gesture.ScreenPosition);
            // Depth is forced to 0, so every burst spawns on the z = 0 plane.
            point.z = 0;
            
            ParticleSystem newParticle = Instantiate(particlePrefabs.RandomlySelectValue(), point, Quaternion.identity) as ParticleSystem;
            newParticle.startSize = UnityEngine.Random.Range(startSizeMinMax.x, startSizeMinMax.y);
            newParticle.startSpeed = UnityEngine.Random.Range(startSpeedMinMax.x, startSpeedMinMax.y);
            newParticle.startColor = startColors.RandomlySelectValue();
            newParticle.startLifetime = UnityEngine.Random.Range(startLifeMinMax.x, startLifeMinMax.y);
            

            // The scale ranges matter only when this is set; the default Vector2.one ranges leave
            // the scale at 1.
            if (varyWholeParticleSystemScale) {
                float x = UnityEngine.Random.Range(particleSystemWholeScaleXMinMax.x, particleSystemWholeScaleXMinMax.y);
                float y = UnityEngine.Random.Range(particleSystemWholeScaleYMinMax.x, particleSystemWholeScaleYMinMax.y);
                newParticle.transform.localScale = new Vector3(x, y, 1);
            }

            // Topper instances pulse only the topper sound and others only the window sound; a
            // null variable skips the pulse.
            if (isTopper) {
                if (_tapAsymTopSparkle != null) {
                    _tapAsymTopSparkle.pulseValue();
                }
            } else {
                if (_tapWindowSparkle != null) {
                    _tapWindowSparkle.pulseValue();
                }
            }

            newParticle.Play();
            // E.g. a duration of 1 s means the object is destroyed 1.5 s after it spawns.
            GameObject.Destroy(newParticle.gameObject, newParticle.duration + 0.5f);



        }
    }
}
