/*
 * Walks a person one floor at a time to a destination floor by chaining Person.walkSteps
 * sequences, and finishes when the whole chain completes. cancel always returns false.
 */
using DG.Tweening;
using UnityEngine;

public class WalkToAnotherFloorPersonAction : AbstractUndeterminedDurationPersonAction {

	private const float worldDistanceOffScreen = 15f;

	private int _destinationFloor;
	private float _speedMultiplier = 1;

	public WalkToAnotherFloorPersonAction(Person person, int destinationFloor, float speedMultiplier = 1) : base(person) {
		_destinationFloor = destinationFloor;
		_speedMultiplier = speedMultiplier;
	}

	public override bool cancel ()
	{
		return false;
	}

	public override bool start()
	{
		if (_person.FloorIndex != _destinationFloor) {

			Sequence walkSequence = null;
			int currentFloor = _person.FloorIndex;
			float currentHorizWorldPos = _person.transform.position.x;
			if (currentFloor > _destinationFloor) {
				// currentFloor -= 1 is evaluated as the target argument, so each call climbs to
				// the next floor and advances currentFloor. Example: going from floor 3 to 1 plans
				// 3 to 2, then 2 to 1. start returns false when the person is already on the
				// destination or the first step is out of range, so the manifest discards the
				// action.
				walkSequence = _person.walkSteps (ref currentHorizWorldPos, currentFloor, currentFloor -= 1, _speedMultiplier);

				while(walkSequence != null && currentFloor != _destinationFloor) {
					walkSequence.Append(_person.walkSteps (ref currentHorizWorldPos, currentFloor, currentFloor -= 1, _speedMultiplier));
				}
			} else {
				walkSequence = _person.walkSteps (ref currentHorizWorldPos, currentFloor, currentFloor += 1, _speedMultiplier);

				while(walkSequence != null && currentFloor != _destinationFloor) {
					walkSequence.Append(_person.walkSteps (ref currentHorizWorldPos, currentFloor, currentFloor += 1, _speedMultiplier));
				}
			}

			if (walkSequence != null) {
				walkSequence.OnComplete (
					delegate {
						_isFinished = true;
					}
				);
				
				return true;
			}
		}
		
		return false;
	}
}
