/*
 * Walks the person to just beside an electrical appliance and plays an interact animation. The
 * appliance is switched off 2.5 s after arrival and the action finishes 4 s after arrival. The
 * appliance's turning-off flags are cleared on finish, cancel and destroy.
 */
using UnityEngine;
using DG.Tweening;

public class TurnOffAppliancePersonAction : MoveToPersonAction {

	private ElectricalAppliance _appliance;

	private bool _isFinished;

	private bool _turnedOffAppliance;
	private bool _arrivedToAppliance;

	private float _turnOffApplianceTime;
	private float _finishTime;

	public TurnOffAppliancePersonAction(Person person, ElectricalAppliance appliance) : base (person, appliance.transform.position.x, true) {
		_person = person;
		_appliance = appliance;
		isCancellable = true;
	}

	public override bool start()
	{
		_tween.Kill ();
		// The target stops 0.2 short on the side the person approaches from.
		float diffx = _posX - _person.transform.position.x;
		if (diffx > 0) {
			_posX = _posX - 0.2f;
		} else {
			_posX = _posX + 0.2f;
		}
		_tween = _person.movePerson (_posX, _useLocalCordinates).OnComplete (ArrivedToAppliance);

		return true;
	}

	public override bool cancel ()
	{
		_appliance.animatingPersonTurningOff = false;
		_appliance.PersonTurningOff = null;
		
		if (_tween != null) {
			_tween.Kill ();
		}
		if (base.cancel ()) {
			return true;
		}
		return false;
	}

	private void ArrivedToAppliance() {
		_appliance.animatingPersonTurningOff = true;

		_arrivedToAppliance = true;
		_person.idlePerson ();
		_person.animateInteract ();

		// Deadlines are stored relative to _timePassed at arrival, and incrementTime compares
		// against them. Example: arrival at 5 s turns the appliance off after 7.5 s and finishes
		// after 9 s.
		_turnOffApplianceTime = _timePassed + 2.5f;
		_finishTime = _timePassed + 4.0f;

		_person.updateDirectionFacing (_person.transform.position.x < _appliance.transform.position.x ? 0 : 180);
	}

	public override void incrementTime (float dt)
	{
		base.incrementTime (dt);
		
		if (_arrivedToAppliance) {
			if (!_turnedOffAppliance && _timePassed > _turnOffApplianceTime) {
				_turnedOffAppliance = true;
				_appliance.PersonTunsOff();
			}
			
			if(!_isFinished && _timePassed > _finishTime) {
				_appliance.animatingPersonTurningOff = false;
				_appliance.PersonTurningOff = null;
				_isFinished = true;
			}
		}
	}

	public override bool isFinished ()
	{
		return _isFinished;
	}

	public override void destroy ()
	{
		base.destroy ();

		_appliance.animatingPersonTurningOff = false;
		_appliance.PersonTurningOff = null;
		_appliance = null;
	}
}
