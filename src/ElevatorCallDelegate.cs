public interface ElevatorCallDelegate {

	Person person { get; }
	
	// called when the elevator picks up the person
	void elevatorPickedUpPerson (Elevator elevator, ElevatorCall call);

	// called when the elevator arrives to the destination floor, drops off the person
	void elevatorArrivedToDestinationFloor (Elevator elevator, ElevatorCall call);
}
