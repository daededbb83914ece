/*
 * Drives the building sway shader and the feedback around it from user input. Swipes call
 * userAddMoreWind, which uses a wind (linear) shape. Taps call userAddEarthequake, which uses an
 * earthquake (sine) shape, and strong sideways device shaking reaches the same path through the
 * gyro check in Update. AddMoreEffect raises a shared sway intensity and caps it at a maximum
 * scaled by building height. Update then decays that intensity every frame and pushes it to global
 * shader floats, audio variables and the mass damper pendulum. Layer-enable events pick the decay
 * rates and switch the gyro, while the mass damper methods shrink gains and drain intensity.
 */
using UnityEngine;
using System.Collections;

public class AddWind : MonoBehaviour, IAudioVariable {

    /// <summary>
    /// Added to the camera shake for each earthquake input after the first, then clamped into
    /// MinCameraShakeIntensity..MaxCameraShakeIntensity; e.g. 0.08 plus one input gives 0.11,
    /// clamped to 0.1.
    /// </summary>
    private const float cameraShakeIntensityAddPerTap = 0.03f;

    /// <summary>
    /// Threshold on the absolute sideways user acceleration. Update treats every frame at or above
    /// it as one earthquake input.
    /// </summary>
    private const float minGyroAcceXToTriggerEarthquake = 0.18f;

    /// <summary>
    /// Update raises BuildingStablized when intensity falls from above this value to below it
    /// between two frames.
    /// </summary>
    private const float stablizedBuildingSwayIntensity = 0.06f;
    /// <summary>
    /// Intensities restored by massDamperRemovedEvent for the linear and sine shapes; the 0.05
    /// value also scales _AnimateDistance in the circle shape.
    /// </summary>
    private const float windSwayIntensityPreMassDamper = 1f;
    private const float earthquakeSwayIntensityPreMassDamper = 0.05f;
    /// <summary>
    /// Every fifth AddMoreEffect call (5, 10, 15, ...) raises WindEarthquakeTriggered, unless the
    /// mass damper is on.
    /// </summary>
    private const int frequencyTriggerPeopleReaction = 5;

    public BuildingGenerator BuildingGenerator;
    public CameraShake CameraShake;

    [StateUUID]
    public int TargetStateIndex;
    [Header("Wind")][Range(0f, 8f)]
    public float MaxIntensityLinearMaxBuildingHeight = 2.5f;
    [Range(0f, 3f)]
    public float MaxIntensityCircleMaxBuildingHeight = 1.5f;
    public float IntensityAddPerSwipe = .2f;
    /// <summary>
    /// Per-frame multipliers applied in Update, so decay depends on frame rate: at 60 fps, 0.9995
    /// keeps about 97% after one second, while 0.98 keeps only about 30%.
    /// </summary>
    public float windDampenActiveLayer = .9995f;
    public float windDampenInactiveLayer = .98f;
    public float windDampenWithMassDamper = .98f;

    /// <summary>
    /// Remap arguments in the circle branch of Update: the range 0..currentMaxIntensityCircle is
    /// mapped onto CircleCenterMin..CircleCenterMax.
    /// </summary>
    [Header("Invisible circle the building is bending from")]
    public float CircleCenterMax;
    public float CircleCenterMin;

    [Header("Earthquake")]
    [Space(5)]
    [Range(0f, 3f)]
    public float MaxIntensitySineMaxBuildingHeihgt = 1f;
    public float MaxCameraShakeIntensity = .1f;
    public float MinCameraShakeIntensity = .01f;
    public float earthquakeDampenActiveLayer = .9995f;
    public float earthquakeDampenInactiveLayer = .99f;
    public float earthquakeDampenWithMassDamper = .99f;
    public float earthQuakeIntensityAdd = .1f;

    /// <summary>
    /// Becomes universalIntensityMultiplier while the mass damper is on, scaling both the per-input
    /// gain and the cap in AddMoreEffect.
    /// </summary>
    [Space(5)][Header("Common")]
    public float IntensityMultiplierMassDamper = .1f;
    public PendulumSway MassDumper;
    public float massdamperAmplitudeMultiplier = 3;

    public CONTENT_WindEffect[] windEffects;

    /// <summary>
    /// 1 normally and IntensityMultiplierMassDamper after enableMassDamperEffect(true); only
    /// massDamperRemovedEvent sets it back to 1.
    /// </summary>
    private float universalIntensityMultiplier = 1f;

    /// <summary>
    /// Shared sway value. AddMoreEffect raises it, Update multiplies it down each frame and
    /// slowDownIntensityToZero drains it; the shader, audio and pendulum all read it.
    /// </summary>
    [ReadOnly]
    public float swayIntensity;

    public float currentSwayIntensity {
        get {
            return swayIntensity;
        }
    }

    private ShapeType typeShape = ShapeType.none;
    public  ShapeType currentShapeType {
        get { 
            return typeShape;
        }
    }

    /// <summary>
    /// Fixed values handed to the shader in Start as _AnimateSpeed and _AnimatePhaseOffset.
    /// </summary>
    public static float globalSwayFrequency {
        get {
            return 4.5f;
        }
    }

    public static float globalSwayOffset{
        get {
            return 0f;
        }
    }

    private float cameraShakeIntensity;
    /// <summary>
    /// Cap from the last AddMoreEffect call: the current shape's height-scaled maximum times
    /// universalIntensityMultiplier.
    /// </summary>
    internal float maxIntensity;
    private float modifiedIntensity;
    private float invisibleCircleCenter;
    private bool massDamperEnabled;
    private float currentMaxIntensityLinear;
    private float currentMaxIntensityCircle;
    private float currentMaxIntensitySine;
    /// <summary>
    /// Set only by HandleLayerEnabled and enableMassDamperEffect. Until one of them runs they hold
    /// 0, so Update multiplies any nonzero intensity to 0.
    /// </summary>
    private float currentWindDampen;
    private float currentEarthquakeDampen;
    private int numTriggers;
    private float previousSwayIntensity;
    /// <summary>
    /// hasStartedInteraction holds back the camera shake on the first earthquake input;
    /// hasStartedWind and canStartWindVisuals time the first wind visuals.
    /// </summary>
    private bool hasStartedInteraction;
    private bool canStartWindVisuals;
    private bool hasStartedWind;

    /// <summary>
    /// Static hooks shared by all instances, each raised only after a null check.
    /// AccelerometerUsed, BuildingStablized and MassDamperEnabled always pass Wind.
    /// </summary>
    public delegate void StructureEvent(BuildingEnums.StructureImpact impact = BuildingEnums.StructureImpact.Wind);
    public static StructureEvent AccelerometerUsed;
    public static StructureEvent WindEarthquakeTriggered;
    public static StructureEvent BuildingStablized;
    public static StructureEvent MassDamperEnabled;

    /// <summary>
    /// Zeroes the distance and falloff globals, so no sway is drawn until input sets a falloff.
    /// </summary>
    public void Awake()
    {
        ResetMaterial();
    }


    public void Start()
    {
        // _GlobalSwayRadius comes from the assigned BuildingGenerator field, while the intensity
        // caps read BuildingGenerator.sharedInstance.
        Shader.SetGlobalFloat("_GlobalSwayRadius", BuildingGenerator.MaxBuildingHeight);
        Shader.SetGlobalFloat("_AnimateSpeed", globalSwayFrequency);
        Shader.SetGlobalFloat("_AnimatePhaseOffset", globalSwayOffset);

        updateMaxIntensitiesBasedOnBuildingHeight();

        hasStartedInteraction = false;
    }

    private void ResetMaterial()
    {
        Shader.SetGlobalFloat ("_AnimateDistance", 0);
        Shader.SetGlobalFloat ("_LinearFalloff", 0);
        Shader.SetGlobalFloat ("_SineFalloff", 0);
        Shader.SetGlobalFloat ("_CircleFalloff", 0);
    }

    private AudioVariableInfo _earthquakeAudio;
    private AudioVariableInfo _windAudio;
    /// <summary>
    /// The master list fills these fields by ref. Until then they are null, which is why every
    /// setValue call is guarded.
    /// </summary>
    public void registerAudioVariables (AudioVariableMasterList master) {
        master.registerAudioVariable("Earthquake", ref _earthquakeAudio);
        master.registerAudioVariable("Wind", ref _windAudio);
    }

    public void Update()
    {
        // Decay runs first, so the values written below are this frame's decayed ones. The ternary
        // only swaps in the mass damper rate; otherwise the rate last set is kept.
        if (swayIntensity != 0)
        {
            currentWindDampen = massDamperEnabled?windDampenWithMassDamper:currentWindDampen;
            swayIntensity *= currentWindDampen;
        }
        if (cameraShakeIntensity != 0)
        {
            currentEarthquakeDampen = massDamperEnabled?earthquakeDampenWithMassDamper:currentEarthquakeDampen;
            cameraShakeIntensity *= currentEarthquakeDampen;
        }

        // Circle branch: the sway moves the bend centre and writes a distance scaled by 0.05, and
        // no audio is updated here.
        if (typeShape == ShapeType.circle)
        {
            invisibleCircleCenter = swayIntensity.Remap(0, currentMaxIntensityCircle, CircleCenterMin, CircleCenterMax);
            Shader.SetGlobalFloat ("_InvisibleCircleCenter", invisibleCircleCenter);
            Shader.SetGlobalFloat ("_AnimateDistance", swayIntensity * earthquakeSwayIntensityPreMassDamper);
        } else {
            // Other shapes write the raw intensity, and only the audio variable matching the shape
            // follows it.
            Shader.SetGlobalFloat ("_AnimateDistance", swayIntensity);

            if (_earthquakeAudio != null && currentShapeType == ShapeType.sine) {
                _earthquakeAudio.setValue(swayIntensity);
            }

            if (_windAudio != null && currentShapeType == ShapeType.linear) {
                _windAudio.setValue(swayIntensity);
            }


        }


        if (MassDumper != null) {
            // Pendulum swing follows the sway; e.g. intensity 0.5 gives amplitude 1.5 with the
            // default multiplier of 3.
            MassDumper.amplitude = swayIntensity * massdamperAmplitudeMultiplier;
        }

        // The gyro is on only while the target layer is enabled (see HandleLayerEnabled). Each
        // frame above the threshold counts as one input, so a sustained shake keeps adding
        // intensity.
        if (Input.gyro.enabled)
        {
            float gyroAcceX = Mathf.Abs(Input.gyro.userAcceleration.x);
            if (gyroAcceX >= minGyroAcceXToTriggerEarthquake)
            {
                if (AccelerometerUsed != null) {
                    AccelerometerUsed (global::BuildingEnums.StructureImpact.Wind);
                }

                // The first shaking frame switches to sine through userAddEarthequake, which
                // resets intensity to 0.07 and may shake the camera. Later frames add through
                // AddMoreEffect only, with no camera shake.
                if(typeShape != ShapeType.sine)
                {
                    userAddEarthequake();
                }else{
                    AddMoreEffect();
                }

            }
        }

        // Both comparisons are strict, so this fires once on the frame intensity crosses 0.06
        // downward (e.g. 0.061, then 0.059); a value of exactly 0.06 does not count.
        if (previousSwayIntensity > stablizedBuildingSwayIntensity && swayIntensity < stablizedBuildingSwayIntensity) {
            if (BuildingStablized != null) {
                BuildingStablized (global::BuildingEnums.StructureImpact.Wind);
            }

            if (_windAudio != null) {
                _windAudio.setValue(0);
            }

            if (_earthquakeAudio != null) {
                _earthquakeAudio.setValue(0);
            }
        }

        // Must stay last, so the crossing test compares against the previous frame's final value.
        previousSwayIntensity = swayIntensity;
    }

    /// <summary>
    /// Raises swayIntensity for the current shape and sets exactly one falloff global to 1, so the
    /// shader bends in that shape. Gain and cap are both scaled by universalIntensityMultiplier;
    /// e.g. linear with cap 1.25 and multiplier 1 turns 1.2 into 1.4, which is clamped to 1.25.
    /// </summary>
    private void AddMoreEffect()
    {
        switch (typeShape)
        {
            case ShapeType.linear:
            	// The first wind input schedules visuals after 0.7 s, because userAddMoreWind sets
            	// hasStartedWind only after this call. Later inputs show no visuals until
            	// canStartWindVisualsAgain runs 1.5 s after the first, then show them at once.
            	if (!hasStartedWind) {
                    // Invoke looks the method up by name, so renaming createWindVisuals breaks
                    // this call without a compile error.
                    Invoke("createWindVisuals", .7f);
                } else if (canStartWindVisuals) {
                	createWindVisuals();
                }

                Shader.SetGlobalFloat("_LinearFalloff", 1);
                Shader.SetGlobalFloat("_SineFalloff", 0);
                Shader.SetGlobalFloat("_CircleFalloff", 0);

                swayIntensity = swayIntensity + (IntensityAddPerSwipe * universalIntensityMultiplier);
                maxIntensity = currentMaxIntensityLinear * universalIntensityMultiplier;
                break;

            case ShapeType.sine:
                Shader.SetGlobalFloat("_LinearFalloff", 0);
                Shader.SetGlobalFloat("_SineFalloff", 1);
                Shader.SetGlobalFloat("_CircleFalloff", 0);

                swayIntensity = swayIntensity + (earthQuakeIntensityAdd * universalIntensityMultiplier);
                maxIntensity = currentMaxIntensitySine * universalIntensityMultiplier;
                break;

            case ShapeType.circle:
                Shader.SetGlobalFloat("_LinearFalloff", 0);
                Shader.SetGlobalFloat("_SineFalloff", 0);
                Shader.SetGlobalFloat("_CircleFalloff", 1);

                swayIntensity = swayIntensity + (IntensityAddPerSwipe * universalIntensityMultiplier);
                maxIntensity = currentMaxIntensityCircle * universalIntensityMultiplier;
                break;

            default:
                break;
        }

        // The sign is kept: a negative intensity is clamped to -maxIntensity.
        if (Mathf.Abs(swayIntensity) > maxIntensity)
        {
            swayIntensity = Mathf.Sign(swayIntensity) * Mathf.Abs(maxIntensity);
        }

        numTriggers++;
        // Circle keeps the default Wind impact; only sine reports Earthquake.
        if (!massDamperEnabled && WindEarthquakeTriggered != null && numTriggers % frequencyTriggerPeopleReaction == 0) {
            global::BuildingEnums.StructureImpact impactType = global::BuildingEnums.StructureImpact.Wind;
            if (typeShape == ShapeType.linear) {
                impactType = global::BuildingEnums.StructureImpact.Wind;
            }else if (typeShape == ShapeType.sine) {
                impactType = global::BuildingEnums.StructureImpact.Earthquake;
            }

            WindEarthquakeTriggered (impactType);
        }
    }

    /// <summary>
    /// Leaving the sine shape restarts wind from 0.1 and discards earthquake intensity; from any
    /// other shape the current intensity carries over.
    /// </summary>
    public void userAddMoreWind()
    {
        if (typeShape == ShapeType.sine) {
            typeShape = ShapeType.linear;
            swayIntensity = 0.1f;
        }
        typeShape = ShapeType.linear;



        AddMoreEffect();

        if (!hasStartedWind) {
            hasStartedWind = true;
            // Called by name as well, so renaming canStartWindVisualsAgain breaks this call
            // without a compile error.
            Invoke("canStartWindVisualsAgain", 1.5f);
        }
    }

    void createWindVisuals()
    {
    	if (windEffects != null) {
            windEffects.RandomlySelectValue().playWindEffectOnce();
        }
    }

    private void canStartWindVisualsAgain(){
        canStartWindVisuals = true;
    }

    /// <summary>
    /// Entering sine resets intensity to 0.07 before AddMoreEffect adds earthQuakeIntensityAdd;
    /// e.g. switching from strong wind at multiplier 1 gives 0.17, before the cap applies.
    /// </summary>
    public void userAddEarthequake()
    {
        if (typeShape != ShapeType.sine)
        {
            typeShape = ShapeType.sine;
            swayIntensity = 0.07f;
        }

        AddMoreEffect();

        // The first earthquake input only sets the flag. Each later input adds 0.03 to the
        // decaying shake value, clamps it and restarts CameraShake.
        if (hasStartedInteraction)
        {
            cameraShakeIntensity += cameraShakeIntensityAddPerTap;
            cameraShakeIntensity = Mathf.Clamp(cameraShakeIntensity, MinCameraShakeIntensity, MaxCameraShakeIntensity);
            CameraShake.Intensity = cameraShakeIntensity;
            CameraShake.OnShake();
        }

        if (!hasStartedInteraction)
        {
            hasStartedInteraction = true;
        }

    }

    /// <summary>
    /// Enabling switches both decay rates to the mass damper values, drains intensity and cuts
    /// later gains and caps to IntensityMultiplierMassDamper. Passing false only clears the flag;
    /// the multiplier and rates stay until massDamperRemovedEvent or HandleLayerEnabled change
    /// them.
    /// </summary>
    public void enableMassDamperEffect(bool toEnable)
    {
        massDamperEnabled = toEnable;
        if(massDamperEnabled)
        {
            currentWindDampen = windDampenWithMassDamper;
            currentEarthquakeDampen = massDamperEnabled?earthquakeDampenWithMassDamper:currentEarthquakeDampen;

            StartCoroutine(slowDownIntensityToZero());

            universalIntensityMultiplier = IntensityMultiplierMassDamper;
        }

        if (toEnable && MassDamperEnabled != null) {
            MassDamperEnabled (global::BuildingEnums.StructureImpact.Wind);
        }
    }

    /// <summary>
    /// Subtracts frame time each frame, so intensity 2.5 takes about 2.5 s to reach 0, and input
    /// added meanwhile lengthens the drain. It ends by snapping any negative remainder to 0.
    /// </summary>
    IEnumerator slowDownIntensityToZero(){
        while (swayIntensity > 0) {
            swayIntensity -= Time.deltaTime;
            yield return new WaitForEndOfFrame ();
        }

        swayIntensity = 0;
    }

    /// <summary>
    /// Restores full gain and a preset intensity for linear (1) and sine (0.05); other shapes keep
    /// their value. Decay rates stay at the mass damper values until HandleLayerEnabled runs again.
    /// </summary>
    public void massDamperRemovedEvent() {
        massDamperEnabled = false;
        switch (typeShape) {
        case ShapeType.linear:
            swayIntensity = windSwayIntensityPreMassDamper;
            break;
        case ShapeType.sine:
            swayIntensity = earthquakeSwayIntensityPreMassDamper;
            break;
        }

        universalIntensityMultiplier = 1f;
    }

    /// <summary>
    /// Paired with OnDisable, which unsubscribes and clears the shader globals.
    /// </summary>
    public void OnEnable()
    {
        BuildingLayer.BuildingLayerEnabled += HandleLayerEnabled;
    }

    private void updateMaxIntensitiesBasedOnBuildingHeight()
    {
        
        // The cast avoids integer division; e.g. 10 of 40 floors gives 0.25, which yields caps of
        // 0.625 linear, 0.375 circle and 0.25 sine with the default maxima.
        float intensityMultiplier = (float)global::BuildingGenerator.sharedInstance.floorCount / global::BuildingGenerator.sharedInstance.maxFloorCount;

        currentMaxIntensityLinear = intensityMultiplier * MaxIntensityLinearMaxBuildingHeight;
        currentMaxIntensityCircle = intensityMultiplier * MaxIntensityCircleMaxBuildingHeight;
        currentMaxIntensitySine = intensityMultiplier * MaxIntensitySineMaxBuildingHeihgt;
    }


    public void OnDisable()
    {
        BuildingLayer.BuildingLayerEnabled -= HandleLayerEnabled;
        ResetMaterial();
    }

    /// <summary>
    /// The target layer gets slow decay, refreshed caps and the gyro; every other layer gets fast
    /// decay, silenced audio and no gyro input.
    /// </summary>
    private void HandleLayerEnabled(int stateIndex)
    {
        if (stateIndex == TargetStateIndex)
        {
            currentWindDampen = windDampenActiveLayer;
            currentEarthquakeDampen = earthquakeDampenActiveLayer;

            updateMaxIntensitiesBasedOnBuildingHeight();

            Input.gyro.enabled = true;
        }
        else
        {
            currentWindDampen = windDampenInactiveLayer;
            currentEarthquakeDampen = earthquakeDampenInactiveLayer;

            if (_windAudio != null) {
                _windAudio.setValue(0);
            }

            if (_earthquakeAudio != null) {
                _earthquakeAudio.setValue(0);
            }

            Input.gyro.enabled = false;
        }
    }
} 
