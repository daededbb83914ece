/*
 * Models a tappable appliance that is on or off, switching between two visual objects and raising
 * per-instance events when its state changes. A tap flips the state unless a person is being
 * animated turning it off. Switching it off by tap also idles any person assigned to turn it off
 * and abandons their turn-off action. SetInitialStatus sets the starting state and raises StartsOn
 * rather than TurnedOn. PersonTunsOff can only switch it off, and Flicker blinks the visuals
 * without changing IsOn.
 */
using System.Collections;
using UnityEngine;
using TouchScript.Gestures;

public class ElectricalAppliance : MonoBehaviour
{
  public int energyConsumption;
  public Collider2D collider;
  public GameObject visualOn;
  public GameObject visualOff;

  public delegate void ElectricalApplianceEvent(ElectricalAppliance appliance);
  public static event ElectricalApplianceEvent TappedFirstTimeAnalytics;

  public Person PersonTurningOff { get; set; }
  public bool IsOn { get { return _isOn; } }
  public bool animatingPersonTurningOff { get; set; }
  public int floorIndex { get; set; }

  /// <summary>
  /// These start with empty handlers, so they can be raised without null checks.
  /// </summary>
  public event ElectricalApplianceEvent StartsOn = (appliance) => { };
  public event ElectricalApplianceEvent TurnedOn = (appliance) => { };
  public event ElectricalApplianceEvent TurnedOff = (appliance) => { };

  bool _isOn;
  Coroutine _flickerAnim;

  /// <summary>
  /// Ignored while animatingPersonTurningOff is set. Otherwise it flips _isOn and stops any running
  /// flicker, so the coroutine cannot overwrite the new visuals.
  /// </summary>
  void OnTap(TapGesture gesture)
  {
    if (animatingPersonTurningOff == true) return;

    _isOn = !_isOn;

    StopFlickerAnimation();
    UpdateOnOffVisuals();

    if (TappedFirstTimeAnalytics != null) TappedFirstTimeAnalytics(this);

    if (_isOn)
    {
      TurnedOn(this);
    }
    else
    {
      TurnedOff(this);

      // If the tap got there before the assigned person, that person is idled and their pending
      // turn-off action is dropped.
      if (PersonTurningOff != null && PersonTurningOff.manifest.currentAction() is TurnOffAppliancePersonAction)
      {
        PersonTurningOff.idlePerson(null);
        PersonTurningOff.manifest.bailCurrentAction();        
      }
    }
  }

  void UpdateOnOffVisuals()
  {
    ToggleVisuals(_isOn);
  }

  void ToggleVisuals(bool enabled)
  {
    visualOn.SetActive(enabled);
    visualOff.SetActive(!enabled);
  }

  public void SetInitialStatus(bool startsTurnedOn)
  {
    animatingPersonTurningOff = false;
    _isOn = startsTurnedOn;
    UpdateOnOffVisuals();
    if (_isOn) StartsOn(this);
  }

  public void PersonTunsOff()
  {
    if (_isOn)
    {
      _isOn = false;
      StopFlickerAnimation();
      UpdateOnOffVisuals();
      TurnedOff(this);
    }
  }

  public void Flicker()
  {
    StopFlickerAnimation();     
    
    _flickerAnim = StartCoroutine(FlickerAnimation());
  }

  private void StopFlickerAnimation()
  {
    if (_flickerAnim != null)
    {
      StopCoroutine(_flickerAnim);
    }
  }

  /// <summary>
  /// Runs three 0.15 s steps, about 0.45 s in all, and ends with the on visual shown whatever _isOn
  /// is.
  /// </summary>
  IEnumerator FlickerAnimation()
  {
    ToggleVisuals(false);
    yield return new WaitForSeconds(0.15f);
    ToggleVisuals(true);
    yield return new WaitForSeconds(0.15f);
    ToggleVisuals(false);
    yield return new WaitForSeconds(0.15f);
    ToggleVisuals(true);
    _flickerAnim = null;
  }
}
