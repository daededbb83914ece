/*
 * Lets touch gestures drive one bank's elevator. A tap sends the elevator to a floor or taps its
 * door, a flick starts a flick move, and a pan drags the car toward the finger and snaps it to the
 * nearest floor on release. While dragging, the drag speed is fed to the "Drag Elevator" audio
 * variable.
 */
using TouchScript.Gestures;
using TouchScript.Gestures.Simple;
using UnityEngine;

public class ManualControlElevatorBank : MonoBehaviour, IAudioVariable {
	public ElevatorBank elevatorBank;
	public FlickGesture flickGesture;
	public TapGesture tapGesture;

    private bool _draggingElevator = false;
    private float _panSpeed = 10.0f;
    private float _worldTouchPosY = 0.0f;

    private AudioVariableInfo _elevatorDragAudio;
    private Vector3 _prevElevatorPos;

    void Start() {
		if(!BuildingGenerator.sharedInstance.isCloseup) {
			//remove manual controls on any view but closeup
			tapGesture.RequireGestureToFail = null;
			flickGesture.enabled = false;
		}
	}

    void OnFlick(FlickGesture gesture) {
        if(elevatorBank.spawnedElevator.canDragOrFlick()) {
			// The vertical flick distance is normalized by screen height, so a 540-pixel upward
			// flick on a 1080-pixel screen passes 0.5.
			elevatorBank.spawnedElevator.startFlick(gesture.ScreenFlickVector.y/Screen.height);		
		}
    }

    public void registerAudioVariables(AudioVariableMasterList master) {
        master.registerAudioVariable("Drag Elevator",ref _elevatorDragAudio);
    }

	void OnTap(TapGesture gesture) {
		if(_draggingElevator) {
			return;
		}

		Vector3 worldPosition = Camera.main.ScreenToWorldPoint( gesture.ScreenPosition );
		
		SingleFloor floor = BuildingGenerator.sharedInstance.floorAtWorldPosition(worldPosition);
		if(floor != null) {
			// A tap on the elevator's current floor goes to the door. Any other floor with an
			// index above 0 becomes a destination, and floor 0 or a point outside every floor is
			// ignored.
			if(floor.indexOfFloor == elevatorBank.spawnedElevator.currentFloorIndex) {
				elevatorBank.spawnedElevator.doorTapped(floor);
			}
			else if(floor.indexOfFloor > 0) {
				elevatorBank.spawnedElevator.manualAddDestination(floor.indexOfFloor);				
			}

		}		

	}
	
	void OnPanStart(SimplePanGesture gesture) {
		Vector2 screenPos = (Vector2)Camera.main.ScreenToWorldPoint(gesture.ScreenPosition);
		if(elevatorBank.spawnedElevator.boxCollider.OverlapPoint(screenPos) && elevatorBank.spawnedElevator.canDragOrFlick() ) {
			// A drag starts only when the touch lands on the elevator's collider, and the target
			// height is kept between the bank's base and maxY.
			_worldTouchPosY = Mathf.Clamp(screenPos.y, elevatorBank.transform.position.y, elevatorBank.maxY);
			_draggingElevator = true;	

			elevatorBank.spawnedElevator.startPan();

			_prevElevatorPos = elevatorBank.spawnedElevator.transform.position;
		}
	}
	void OnPan(SimplePanGesture gesture) {

		_worldTouchPosY = Camera.main.ScreenToWorldPoint(gesture.ScreenPosition).y;
		_worldTouchPosY = Mathf.Clamp(_worldTouchPosY, elevatorBank.transform.position.y, elevatorBank.maxY);
	}
	void Update() {
		if(_draggingElevator) {
			// Each frame moves the car by a fraction deltaTime*10 of the remaining distance, about
			// one sixth at 60 frames per second, so it eases toward the finger.
			float newY = Mathf.Lerp(elevatorBank.spawnedElevator.transform.position.y,_worldTouchPosY,Time.deltaTime*_panSpeed);

			elevatorBank.spawnedElevator.transform.position = elevatorBank.spawnedElevator.transform.position.SetY(newY);
			float yTraveled = Mathf.Abs(elevatorBank.spawnedElevator.transform.position.y - _prevElevatorPos.y);
			// Speed is the height moved since the previous frame, divided by that frame's time.
			float yVelocity = yTraveled/Time.deltaTime;

			if(_elevatorDragAudio != null) {
				_elevatorDragAudio.setValue(yVelocity);
			}

			_prevElevatorPos = elevatorBank.spawnedElevator.transform.position;
		}
	}

	void OnPanComplete(SimplePanGesture gesture) {			
		if(_draggingElevator) {
			_draggingElevator = false;
			float curYPos = Camera.main.ScreenToWorldPoint(gesture.ScreenPosition).y;
			// Snaps to the floor nearest the release point's unclamped y and sets the drag sound
			// to zero.
			elevatorBank.spawnedElevator.moveToClosestFloorToYPos(curYPos);

			_prevElevatorPos = elevatorBank.spawnedElevator.transform.position;
			if(_elevatorDragAudio != null) {
				_elevatorDragAudio.setValue(0.0f);
			}
		}
	}
}
