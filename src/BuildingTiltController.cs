/*
 * Tilts a building toward whichever side carries more weight. Weight objects report release,
 * removal and taps through static events: releases and removals update the list of registered
 * weights and then call updateWeightShift. updateWeightShift sums the weights on each side of a
 * dead zone around world x = 0, maps the net difference through a soil-dependent curve and maximum
 * angle to a target Z rotation, and raises BuildingTilted. FixedUpdate then eases the rotation
 * root toward that target on every physics step. Drops and taps also pulse per-type audio
 * variables, which are filled through registerAudioVariables.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// NIL has no case in either audio switch below, so dropping or tapping it plays nothing.
/// </summary>
public enum WeightObjectType { Dino, Boat, Elephant, Giraffe, Whale, Boulder, NIL }

public class BuildingTiltController : MonoBehaviour, IAudioVariable
{
  public GameObject BuildingRotationRoot;
  
  [Header("Angle as a function of net weight")] [Header("All values on curve is normalized to 0-1")]
  public AnimationCurve gravelTiltCurve;

  public AnimationCurve bedrockTiltCurve;
  public AnimationCurve clayTiltCurve;
  
  [Range(0f, 1f)]
  public float minWeightDistanceToCenterToAffectTilt = 0.3f; // used for deciding direction of weight +ve or -ve

  [Header("Max angle of rotation")]
  public float MaxTiltGravel  = 20f;
  public float MaxTiltBedrock = 20f;
  public float MaxTiltClay    = 20f;

  [Header("This will be mapped to tilt angle")]
  public float MaxAbsWeightDifference = 300f;

  private List<WeightObject_CloseUp> allWeights = new List<WeightObject_CloseUp>();
  private float tilt;
  private float netWeight;
  /// <summary>
  /// Reselected from currentSoilType at the start of every updateWeightShift, so a soil change
  /// takes effect on the next recompute.
  /// </summary>
  private AnimationCurve currentTiltCurve;

  private CameraShake cameraShake;

  /// <summary>
  /// Only updateWeightShift writes this; FixedUpdate chases it, so the tilt animates rather than
  /// jumps.
  /// </summary>
  private Quaternion _targetRotation = Quaternion.identity;

  private const float weightAddHeavy = 2f;
  private const float weightAddLight = 0.5f;
  private const float rotationLerpSpeed = 5f;

  public static float minYRoomRaycast = 0.9f;
  
  [HideInInspector]
  public BuildingEnums.SoilMaterial currentSoilType;
  /// <summary>
  /// Written by curveGivenSoilType for the three known soils; any other soil keeps the previous
  /// value, which starts at 0.
  /// </summary>
  private float maxTilt;

  public Transform basementLevel;

  // audio
  private AudioVariableInfo dropDinoAudio;
  private AudioVariableInfo dropBoatAudio;
  private AudioVariableInfo dropElephant;
  private AudioVariableInfo dropGiraffe;
  private AudioVariableInfo dropWhale;
  private AudioVariableInfo dropBoulder;
  private AudioVariableInfo tapBoulder;
  private AudioVariableInfo tapDino;
  private AudioVariableInfo tapBoatAudio;
  private AudioVariableInfo tapElephant;
  private AudioVariableInfo tapGiraffe;
  private AudioVariableInfo tapWhale;

  public delegate void BuildingTiltEvent(BuildingTiltController controller, float angle);
  /// <summary>
  /// Raised with the new angle in degrees after every recompute, even when the angle has not
  /// changed.
  /// </summary>
  public static event BuildingTiltEvent BuildingTilted;

  public void OnEnable()
  {
    WeightObject_CloseUp.WeightObjectReleasedEvent += HandleWeightAdded;
    
    WeightObject_CloseUp.WeightObjectRemovedEvent += HandleWeightObjectRemoved;

    WeightObject_CloseUp.WeightObjectTappedEvent += WeightObject_WeightObjectTappedEvent;

    if (minWeightDistanceToCenterToAffectTilt < 0f)
    {
      minWeightDistanceToCenterToAffectTilt *= -1f;
    }

    // Taken from the same GameObject and used only to shake on heavy drops.
    cameraShake = GetComponent<CameraShake>();
  }
  
  public void OnDisable()
  {
    WeightObject_CloseUp.WeightObjectReleasedEvent -= HandleWeightAdded;
    
    WeightObject_CloseUp.WeightObjectRemovedEvent -= HandleWeightObjectRemoved;
    
    WeightObject_CloseUp.WeightObjectTappedEvent -= WeightObject_WeightObjectTappedEvent;
    
  }

  /// <summary>
  /// Taps only play sound; they never change the weight list or the tilt.
  /// </summary>
  private void WeightObject_WeightObjectTappedEvent(WeightObjectType objType)
  {
    switch (objType)
    {
      case WeightObjectType.Boat:
        tapBoatAudio.pulseValue(1f);
        break;
      case WeightObjectType.Boulder:
        tapBoulder.pulseValue(1f);
        break;
      case WeightObjectType.Elephant:
        tapElephant.pulseValue(1f);
        break;
      case WeightObjectType.Giraffe:
        tapGiraffe.pulseValue(1f);
        break;
      case WeightObjectType.Dino:
        tapDino.pulseValue(1f);
        break;
      case WeightObjectType.Whale:
        tapWhale.pulseValue(1f);
        break;
    }
  }
  
  private void FixedUpdate()
  {
    // Inside FixedUpdate, Time.deltaTime returns the fixed step. With a 0.02 s step the factor is
    // 5 × 0.02 = 0.1, so the rotation covers 10% of the remaining gap each step.
    BuildingRotationRoot.transform.localRotation =
      Quaternion.Lerp(BuildingRotationRoot.transform.localRotation, _targetRotation, rotationLerpSpeed * Time.deltaTime);
  }

  /// <summary>
  /// Public so that a soil change elsewhere can force a recompute. It rebuilds both side totals
  /// from scratch each call, so repeated calls never accumulate.
  /// </summary>
  public void updateWeightShift()
  {
    currentTiltCurve = curveGivenSoilType(currentSoilType);
    
    float posNetWeight = 0f;
    float negNetWeight = 0f;
    for(int i = 0; i < allWeights.Count; i++)
    {
      Vector3 explorerPos = allWeights[i].transform.position;
      // The x used is the world position, so "center" means world x = 0, not the building's own
      // origin.
      if(explorerPos.x > minWeightDistanceToCenterToAffectTilt)
        posNetWeight += allWeights[i].Weight;
      else if (explorerPos.x < -1*minWeightDistanceToCenterToAffectTilt)
        negNetWeight += allWeights[i].Weight;
    }
    
    // Positive means the right side (+x) is heavier.
    netWeight = posNetWeight  - negNetWeight;
    float tiltAngle = tiltAngleGivenNetWeight(netWeight);
    
    // The tilt is purely about the local Z axis, replacing any other rotation on the root.
    _targetRotation = Quaternion.Euler(new Vector3(0f, 0f, tiltAngle));

    if (BuildingTilted != null)
    {
      BuildingTilted.Invoke(this, tiltAngle);
    }
  }
  
  public void registerAudioVariables(AudioVariableMasterList master)
  {
    master.registerAudioVariable("Drop Dino", ref dropDinoAudio, 0f);
    master.registerAudioVariable("Drop Boat", ref dropBoatAudio, 0f);
    master.registerAudioVariable("Drop Whale", ref dropWhale, 0f);
    master.registerAudioVariable("Drop Giraffe", ref dropGiraffe, 0f);
    master.registerAudioVariable("Drop Elephant", ref dropElephant, 0f);
    master.registerAudioVariable("Drop Boulder", ref dropBoulder, 0f);
    master.registerAudioVariable("Tap Dino", ref tapDino, 0f);
    master.registerAudioVariable("Tap Boat", ref tapBoatAudio, 0f);
    master.registerAudioVariable("Tap Giraffe", ref tapGiraffe, 0f);
    master.registerAudioVariable("Tap Whale", ref tapWhale, 0f);
    master.registerAudioVariable("Tap Elephant", ref tapElephant, 0f);
    master.registerAudioVariable("Tap Boulder", ref tapBoulder, 0f);
  }

    /// <summary>
    /// Mathf.Sign returns 1 for 0, so an empty or balanced building gives direction -1 and a curve
    /// input from absWeight 0. That yields zero tilt only if the curve evaluates to 0 there.
    /// Because the sign is negated, a heavier right side produces a negative Z angle.
    /// </summary>
    private float tiltAngleGivenNetWeight(float netWeight)
  {
    var direction = -1f * Mathf.Sign(netWeight);
    float absWeight = Mathf.Abs(netWeight);
    float verticalRange01 = absWeight.Remap(0, MaxAbsWeightDifference, 0f, 1f);
    float normHeight = currentTiltCurve.Evaluate(verticalRange01);
    
    
    return direction * normHeight * maxTilt;
  }

  /// <summary>
  /// The default case returns the bedrock curve without setting maxTilt, so the angle uses whatever
  /// maximum was last chosen.
  /// </summary>
  AnimationCurve curveGivenSoilType(BuildingEnums.SoilMaterial soil)
  {
    switch (soil)
    {
      case BuildingEnums.SoilMaterial.Bedrock:
        maxTilt = MaxTiltBedrock;
        return bedrockTiltCurve;
      case BuildingEnums.SoilMaterial.Gravel:
        maxTilt = MaxTiltGravel;
        return gravelTiltCurve;
      case BuildingEnums.SoilMaterial.Clay:
        maxTilt = MaxTiltClay;
        return clayTiltCurve;
      default:
        return bedrockTiltCurve;
    }
  }
  
  /// <summary>
  /// The Contains check keeps an object that is released again from being counted twice.
  /// </summary>
  void HandleWeightAdded(WeightObject_CloseUp weightObject)
  {
    if(!allWeights.Contains(weightObject))
    {
      allWeights.Add(weightObject);
    }

    // Only objects that are not light trigger a camera shake.
    if (!weightObject.IsLightObject)
    {
      cameraShake.OnShake();
    }

    // The tilt is recomputed before the drop sound, so listeners to BuildingTilted react in the
    // same call.
    updateWeightShift();

    switch (weightObject.objectType)
    {
      case WeightObjectType.Boat:
        dropBoatAudio.pulseValue(1f);
        break;
      case WeightObjectType.Boulder:
        dropBoulder.pulseValue(1f);
        break;
      case WeightObjectType.Elephant:
        dropElephant.pulseValue(1f);
        break;
      case WeightObjectType.Giraffe:
        dropGiraffe.pulseValue(1f);
        break;
      case WeightObjectType.Dino:
        dropDinoAudio.pulseValue(1f);
        break;
      case WeightObjectType.Whale:
        dropWhale.pulseValue(1f);
        break;
    }
  }

  /// <summary>
  /// The tilt is recomputed even when the object was never registered, which simply rebroadcasts
  /// the current angle.
  /// </summary>
  void HandleWeightObjectRemoved(WeightObject_CloseUp weightObject)
  {
    if(allWeights.Contains(weightObject))
    {
      allWeights.Remove(weightObject);
    }
    
    updateWeightShift();
  }
}
