/*
 * Shows power use for the registered appliances: it sums each one's consumption and adds or
 * subtracts it as they turn on or off, then turns the dial to -180 times the used share plus a
 * sine wobble. Above 75% it plays smoke and sparks, raises EnergyMaxed and flickers the appliances
 * that are on.
 */
using System.Collections.Generic;
using UnityEngine;
using TouchScript.Gestures;

public class EnergyMeter : MonoBehaviour, IAudioVariable {

  /// <summary>
  /// A used share strictly above this counts as maxed.
  /// </summary>
  private const float MAXED_THRESHOLD = 0.75f;

  public float dialSpeed = 0.05f;

  public Animator maxedAnimator;
  public ParticleSystem smoke;
  public ParticleSystem sparks;

  public Transform dial;
  private float _variationSpeed = 10f;
  private float _variationAmplitudeDegrees = 4f;

  private float _usedPercentage = 0f;
  private float _angle = 0f;
  private int _totalEnergy = 0;
  private int _usedEnergy = 0;
  private int _maxedHash;

  private List<ElectricalAppliance> _allAppliances = new List<ElectricalAppliance>();

  //audio
  private AudioVariableInfo _meterDial;
  private AudioVariableInfo _meterDialRedzone;

  public event EnergyMeterEvent EnergyMaxed = delegate { };
  public delegate void EnergyMeterEvent();

  public bool isMaxed { get; private set; }

  public void registerAudioVariables(AudioVariableMasterList master){
    master.registerAudioVariable("Meter Dial", ref _meterDial);
    master.registerAudioVariable("Meter Dial Redzone", ref _meterDialRedzone);
  }

  void Awake(){
    isMaxed = false;

    if (_meterDialRedzone != null){
      _meterDialRedzone.setValue(0);
    }

    _maxedHash = Animator.StringToHash("Maxed");
  }

  public void RegisterAppliance(ElectricalAppliance newAppliance) {
    _allAppliances.Add(newAppliance);
    _totalEnergy += newAppliance.energyConsumption;

    // StartsOn counts toward usage the same way as TurnedOn.
    newAppliance.TurnedOn += HandleApplianceTurnedOn;
    newAppliance.StartsOn += HandleApplianceTurnedOn;
    newAppliance.TurnedOff += HandleApplianceTurnedOff;
    ChangeVariationParams();
  }

  private void HandleApplianceTurnedOn(ElectricalAppliance appliance) {
    _usedEnergy += appliance.energyConsumption;
    UpdateEnergyUsed();
    // Each switch-on while over the threshold flickers every appliance that is on.
    if (_usedPercentage > MAXED_THRESHOLD) {
      FlickerAppliancesTurnedOn();
    }
  }

  private void HandleApplianceTurnedOff(ElectricalAppliance appliance) {
    _usedEnergy -= appliance.energyConsumption;
    UpdateEnergyUsed();
  }

  private void UpdateEnergyUsed() {
    // With 40 total and 32 in use the share is 0.8, so the dial angle is -144 and the meter is
    // maxed.
    _usedPercentage = ((float)_usedEnergy / (float)_totalEnergy);
    _angle = -_usedPercentage * 180;


    isMaxed = _usedPercentage > MAXED_THRESHOLD;
    maxedAnimator.SetBool(_maxedHash, isMaxed);

    if (isMaxed) {
      // Checking whether the smoke is playing raises EnergyMaxed once per crossing, not on every
      // update above the threshold.
      if (!smoke.isPlaying){
        smoke.Play();
        sparks.Play();
        EnergyMaxed();

        if (_meterDialRedzone != null){
          _meterDialRedzone.setValue(1);
        }
      }
    } else {
      if (!smoke.isStopped) {
        smoke.Stop();
        sparks.Stop();

        if (_meterDialRedzone != null){
          _meterDialRedzone.setValue(0);
        }
      }
    }
  }

  /// <summary>
  /// Picks a new wobble speed and amplitude, then schedules itself again 1 to 3 seconds later; each
  /// registration starts one more such chain.
  /// </summary>
  private void ChangeVariationParams() {
    _variationSpeed = UnityEngine.Random.Range(0.5f, 15f);
    _variationAmplitudeDegrees = UnityEngine.Random.Range(0.5f, 5f);
    Invoke("ChangeVariationParams", UnityEngine.Random.Range(1f, 3f));
  }

  void Update() {
    if (_meterDial != null){
      _meterDial.setValue(_variationAmplitudeDegrees);
    }
    float variation = Mathf.Sin(Time.time * _variationSpeed) * _variationAmplitudeDegrees;
    // Moves the dial a dialSpeed fraction of the way toward its target each frame, wrapping
    // correctly across 360 degrees.
    dial.localEulerAngles = new Vector3(0, 0, Mathf.LerpAngle(dial.localEulerAngles.z, _angle + variation, dialSpeed));
  }

  void OnDestroy() {
    // Unsubscribes from every registered appliance so their events no longer call back into this
    // meter.
    for (int i = _allAppliances.Count, j = 0; j < i; j++) {
      _allAppliances[j].TurnedOn -= HandleApplianceTurnedOn;
      _allAppliances[j].StartsOn -= HandleApplianceTurnedOn;
      _allAppliances[j].TurnedOff -= HandleApplianceTurnedOff;
    }
    _allAppliances.Clear();
    _allAppliances = null;
  }

  public void OnTap(TapGesture gesture) {
    FlickerAppliancesTurnedOn();
  }

  private void FlickerAppliancesTurnedOn() {
    for (int i = _allAppliances.Count, j = 0; j < i; j++) {
      if (_allAppliances[j].IsOn) {
        _allAppliances[j].Flicker();
      }
    }
  }

}
