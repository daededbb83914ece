/*
 * Queues the person on their floor's elevator queue and then waits for the elevator callbacks.
 * Pickup ends the waiting state and resets impatience. Arrival moves the person between the
 * floors' people lists, updates FloorIndex and finishes the action. While queued, each time step
 * raises impatience, and cancelling removes the queued call.
 */
using UnityEngine;
using DG.Tweening;

public class CallAndRideElevatorPersonAction : AbstractUndeterminedDurationPersonAction, ElevatorCallDelegate
{
    public CallAndRideElevatorPersonAction(Person person, int destinationFloor = -1) : base(person)
    {
        this._impatience = person.getEmotion(BuildingEnums.EmotionId.Impatience);
        this.isCancellable = true;
        // A negative floor means a random other floor is picked through the person; zero and above
        // are used as given.
        if (destinationFloor < 0)
        {
            this._destinationFloor = _person.getRandomOtherFloor();
        }
        else
        {
            this._destinationFloor = destinationFloor;
        }
    }

    public Person person
    {
        get { return _person; }
    }

    public override bool cancel()
    {
        // Only a person still waiting can be cancelled; once picked up, the ride continues and
        // false is returned. The call is removed from the queue of the person's current floor.
        if (this._inqueue && _elevatorCall != null)
        {
            SingleFloor sfloor = BuildingGenerator.sharedInstance.getFloor(_person.FloorIndex);
            sfloor.elevatorPeopleQueue.remove(_elevatorCall);
        }

        return this._inqueue;
    }

    # region Elevator call methods
    private int _destinationFloor;
    private ElevatorCall _elevatorCall;
    private PersonEmotion _impatience;

    public override bool start()
    {
        // When the person is already on the destination floor, no call is queued and only an error
        // is logged; start still returns true.
        if (_person.FloorIndex != this._destinationFloor)
        {
            this._elevatorCall = new ElevatorCall(this, this._destinationFloor);
            SingleFloor floor = BuildingGenerator.sharedInstance.getFloor(_person.FloorIndex);
            floor.elevatorPeopleQueue.add(this._elevatorCall);
        }
        else
        {
            Debug.LogError("person adding a call to go to the same floor he's in");
        }

        return true;
    }

    private bool _inqueue = true;

    public void elevatorPickedUpPerson(Elevator elevator, ElevatorCall call)
    {
        // Leaving the queue stops impatience growth in incrementTime and makes cancel return
        // false.
        this._inqueue = false;
        _impatience.resetToResting();
    }

    public void elevatorArrivedToDestinationFloor(Elevator elevator, ElevatorCall call)
    {
        // The arrival counts only when the elevator stands at the call's destination; otherwise it
        // is logged and ignored.
        if (call.destinationFloorIndex == elevator.currentFloorIndex)
        {
            // remove person from previous floor and add him to the new floor
            SingleFloor floorLeaving = BuildingGenerator.sharedInstance.getFloor(_person.FloorIndex);
            SingleFloor floorArriving = BuildingGenerator.sharedInstance.getFloor(elevator.currentFloorIndex);

            // Both floors were looked up before FloorIndex is overwritten, so the floor being left
            // is still the old one.
            floorLeaving.people.Remove(_person);
            floorArriving.people.Add(_person);

            _person.FloorIndex = call.destinationFloorIndex;
            elevator.removePassenger(_person, floorArriving.transform);

            GameObject personGameObject = _person.gameObject;

            // After a little.. the current floor's shaft will move the person into place
            Sequence sequence = DOTween.Sequence();
            const float TIMETOMOVETOFRONTOFSHAFT = .15f;
            // The sorting-layer switch waits 0.5 s plus 0.15 s, 0.65 s in total, before applying
            // the elevator's person sorting layer.
            sequence.AppendInterval(.5f + TIMETOMOVETOFRONTOFSHAFT);
            sequence.AppendCallback(() =>
            {
                Daltevio.TBLayerUtils.setSortingLayerRecursively(personGameObject,
                    elevator.personSortingLayer);
            });

            // Finishing does not wait for that delayed callback.
            _isFinished = true;
        }
        else
        {
            Debug.LogError(_person.name + " got an annoucement about elevator: " + elevator.elevatorNumber +
                           " but did nothing --call.destinationFloor:" + call.destinationFloorIndex +
                           " --elevator.currentFloor:" + elevator.currentFloorIndex, _person.gameObject);
        }
    }
    # endregion


    public override void incrementTime(float dt)
    {
        base.incrementTime(dt);

        if (_inqueue && _impatience != null)
        {
            // Impatience grows by dt/30 per step, so 30 seconds of waiting adds 1.0.
            _impatience.addEmotion(dt/30);
        }
    }
}
