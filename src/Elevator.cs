/*
 * Runs one elevator car in a bank: it keeps a list of floor destinations and travels between them
 * with DOTween sequences, and it opens and closes the doors through the animator. Queued people
 * board through walkIntoElevator, which adds a passenger and a call. When the move tween
 * completes, handleTweenToDestinationFloorComplete announces the arrival, notifies each caller,
 * and then checks for the next destination, either at once or after a 3 second pause. Dragging and
 * flicking cancel all pending movement, and Update coasts the car until it snaps to the nearest
 * accessible floor. Both _openCloseDoorsTween and _moveTween block taps and destination checks
 * until they are cleared at arrival.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;
using Daltevio;
using DG.Tweening;
using UnityToolbag;

public class Elevator : MonoBehaviour, IAudioVariable {
  /////Constants/////
  public const float kOpenCloseDuration = 0.5f;
  public const float kStayOpenDuration = 0.5f;
  /// <summary>
  /// Static, so every elevator shares it; addPassenger, handleTweenToDestinationFloorComplete and
  /// the passenger spacing all read it.
  /// </summary>
  public static int CAPACITY = 2;//2 is default for windows2

  [SortingLayer]
  public int inElevatorLayer          = 0;

  [SortingLayer]
  public int personSortingLayer          = 0;

  /////Serialize/////
  [Header("Animation")]
  public float            speed          = 2f;
  public Animator         animator;

  public bool             waitForPeopleToGetOn = true;

  /// <summary>
  /// Scales the flick speed passed to startFlick, so with 10 a flick of 0.5 starts coasting at 5
  /// units per second.
  /// </summary>
  public float            speedMult = 10;
  /// <summary>
  /// Speed lost per second while coasting: at 100, a speed of 5 reaches zero in 0.05 seconds.
  /// </summary>
  public float            damp = 100;
  public BoxCollider2D    boxCollider;

  [HideInInspector]
  public ElevatorBank     elevatorBank;

  [Header("Audio")]
  public AudioSource      elevatorMoveLoopSource;
  public AudioClip[]      elevatorMoveLoops;

  /////Public/////
  public BuildingEnums.ElevatorDirection elevatorDirection { get; private set; }
  public bool readyToReceivePeople { get; private set; }
  public int currentFloorIndex { get; private set; }
  public List<Person> passengers { get; private set; }
  public int                         elevatorNumber        { get; set; }
  /////Private/////
  private Sequence                    _openCloseDoorsTween                 = null;
  private Tweener                     _moveTween                           = null;
  private SingleFloor                 _targetFloor                         = null;
  private bool                        _openDoorsAtDestination              = false;
  private bool                        _isDragging                          = false;
  private bool                        _isFlicking                          = false;
  /// <summary>
  /// Animator parameter hash for "OpenVsClosed", set in Awake; 1 means open and 0 means closed.
  /// </summary>
  private int                         _openCloseAnimationValue             = 0;
  private bool                        _doorsOpen                           = false;

  /// <summary>
  /// Each entry is one floor; calls to the same floor are merged into it by addCall.
  /// </summary>
  public List<Destination>            destinationsList                     = new List<Destination>();

  /// <summary>
  /// Time the doors wait before closing; moveElevatorToFloor raises it to at least 1 and resets it
  /// to 0 once the sequence is built.
  /// </summary>
  private float                       _moveElevatorDelay                   = 0;
  private float                       _speedY                              = 0;

  //////audio///
  private AudioVariableInfo _elevatorOpens;
  private AudioVariableInfo _elevatorCloses;

  /// <summary>
  /// Floor the car is heading to; it is recomputed by figureOutNextDestination whenever a
  /// destination is removed.
  /// </summary>
  private Destination _currentDestination;

  public void registerAudioVariables(AudioVariableMasterList master){
    master.registerAudioVariable("Elevator Opens", ref _elevatorOpens);
    master.registerAudioVariable("Elevator Closes", ref _elevatorCloses);
  }

  public event ElevatorAtFloorEvent               ElevatorStoppedAtFloor;
  public static event ElevatorAtFloorEvent        ElevatorStoppedAtFloorGlobal;
  public static event ElevatorAtFloorEvent        ElevatorTappedFirstTimeAnalytics;
  public event ElevatorAtFloorEvent               ElevatorOpenedAtFloor;
  public event ElevatorAtFloorEvent               ElevatorClosedAtFloor;

  public delegate void ElevatorAtFloorEvent       (Elevator elevator, int floorIndex);

  /////Elevator stuff/////////
  public class Destination {
    public int floorIndex;
    public List<ElevatorCall> elevatorCalls;

    public Destination(int floor, ElevatorCall call){
      floorIndex = floor;
      elevatorCalls = new List<ElevatorCall>(1);
      elevatorCalls.Add(call);
    }
  }

  void Awake() {
    passengers                        = new List<Person>(CAPACITY);
    readyToReceivePeople              = true;
    elevatorDirection                 = BuildingEnums.ElevatorDirection.Stationary;
    _openCloseAnimationValue          = Animator.StringToHash("OpenVsClosed");
  }

  void Start(){
    AudioVariableMasterList.registerAudioVariables(this);
  }

  void Update() {
    if(_isFlicking) {
      // Coasting: the speed decays toward zero by damp each frame and is clamped so it never
      // overshoots to the other sign.
      if(Mathf.Abs(_speedY) > 0.05) {
        if(_speedY > 0) {
          _speedY -= (damp * Time.deltaTime);
          _speedY = Mathf.Max(_speedY, 0);
        } else {
          _speedY += (damp * Time.deltaTime);
          _speedY = Mathf.Min(_speedY, 0);
        }
        float yPos = elevatorBank.spawnedElevator.transform.position.y + (_speedY * Time.deltaTime);
        // Keeps the coasting car between the bank's base and its maxY.
        yPos = Mathf.Clamp(yPos, elevatorBank.transform.position.y, elevatorBank.maxY);
        elevatorBank.spawnedElevator.transform.position = elevatorBank.spawnedElevator.transform.position.SetY(yPos);
      } else {
        // Once speed is at or below 0.05 the coast ends and the car settles onto the nearest
        // floor.
        _isFlicking = false;//stop inertia
        _speedY = 0;
        moveToClosestFloorToYPos(this.transform.position.y);
      }
    }
  }

  public void initializeCurrentFloor(int floor) {
    currentFloorIndex = floor;
  }

  public void addCall(ElevatorCall call){
    // Duplicate filtering: a manual call (null caller) is dropped if the floor already has a
    // manual call, and a person's call is dropped if that same person already has one there.
    Destination dest = destinationForFloor(call.destinationFloorIndex);
    if(dest != null) {
      for(int i = 0; i < dest.elevatorCalls.Count; i++) {
        if(call != null && dest.elevatorCalls[i] != null) {
          if(dest.elevatorCalls[i].caller == null && call.caller == null) {
            return;
          } else if(dest.elevatorCalls[i].caller != null && call.caller != null) {
            if(call.caller != null && call.caller != null && dest.elevatorCalls[i].caller.person == call.caller.person) {
              return;
            }
          }
        }
      }
      if(call != null) {
        dest.elevatorCalls.Add(call);    
      }
      
    } else {
      if(call != null) {
        // First call for this floor creates a new Destination holding it.
        destinationsList.Add(new Destination(call.destinationFloorIndex, call));   
      }
    }
  }

  /// <summary>
  /// Linear search; returns null when no destination has this floor.
  /// </summary>
  Destination destinationForFloor(int floorIndex){
    foreach (var destination in destinationsList)
    {
      if(destination.floorIndex == floorIndex){
        return destination;
      }
    }
    return null;
  }

  /// <summary>
  /// Removing a destination always recomputes _currentDestination, so callers must read any
  /// destination they still need before calling this.
  /// </summary>
  void removeDestination(Destination destination) {
    debugPrintDestinations();
    destinationsList.Remove(destination);
    //figure out if we're to move up, down or stop completely
    figureOutNextDestination();
  }

  string debugPrintDestinations(){
    string printList = string.Empty;
    foreach (var dest in destinationsList)
    {
      printList += debugPrintDestination(dest);
    }
    return printList;
  }

  string debugPrintDestination(Destination dest){
    string printList = string.Empty;
    for (int i = 0; i < dest.elevatorCalls.Count; i++)
    {
      ElevatorCall call = dest.elevatorCalls[i];
      if(call.caller != null){
        printList += call.caller.person.name+"->"+call.destinationFloorIndex+" , ";
      }else{
        printList += "Manual->"+call.destinationFloorIndex+" , ";
      }
    }
    return printList;
  }

  /// <summary>
  /// Raises the analytics event with a null elevator and floor 0 on every tap while it has
  /// subscribers, before any other check.
  /// </summary>
  public void doorTapped(SingleFloor floor) {
    // analytics
    if (ElevatorTappedFirstTimeAnalytics != null) {
      ElevatorTappedFirstTimeAnalytics(null, 0);
    }

    //been dragging??
    if(_isDragging || _isFlicking) {
      return;
    }

    // A non-null tween means the car is closing doors or travelling, so boarding is refused until
    // arrival clears both.
    if(_openCloseDoorsTween != null || _moveTween != null) //cannot tap while one of these are playing
      return;

    if(floor.elevatorPeopleQueue.count() > 0 && readyToReceivePeople) {
      elevatorBank.elevatorManager.personLeavesQueueAndRidesElevator(this, floor.elevatorPeopleQueue);
    }
  }

  /// <summary>
  /// A boarded passenger counts as still walking until personArrivedIntoElevator parents them to
  /// the car.
  /// </summary>
  private bool passengersStillWalkingToElevator() { 
    for(int i = 0, j = passengers.Count; i < j; i++) {
      Person p = passengers[i];
      if(p != null &&p.transform.parent != this.transform) {
        return true;
      }
    }
    return false;
  }

  void checkCanMoveToNextDestination() {
    // Cancels the 3 second post-arrival check so it can't fire a second time after this direct
    // call.
    CancelInvoke("checkCanMoveToNextDestinationAfterPauseOnFloor");
    //been dragging??
    if(_isDragging || _isFlicking) {
      return;
    }

    if(_openCloseDoorsTween != null || _moveTween != null) { //cannot check while one of these are playing
      return;
    }

    SingleFloor floor = BuildingGenerator.sharedInstance.getFloor(currentFloorIndex);

    if(destinationsList.Count == 0) {//actually there are no destinations...
      //if we're not in the ground floor of the bank yet, go down to it
      //start thinking about going down, but donly play the doors if there's someone still lined up to ride down...
      if(currentFloorIndex != elevatorBank.bottomMostFloor().indexOfFloor) {
        if(floor.elevatorPeopleQueue.count() > 0) {
          elevatorDirection = BuildingEnums.ElevatorDirection.Stationary;
        } else {
          moveElevatorToFloor(elevatorBank.bottomMostFloor().indexOfFloor, false, true);
          elevatorDirection = BuildingEnums.ElevatorDirection.Down;          
        }
      }
      else {
        elevatorDirection = BuildingEnums.ElevatorDirection.Stationary;
      }
    } else {
      // Picks a target if none is set, which happens after reset or when the first call arrives.
      if(_currentDestination == null) {
        figureOutNextDestination();
      }

      //if there are destinations, move accordingly
      if(_currentDestination != null) {
        if(_currentDestination.floorIndex == currentFloorIndex){
          elevatorDirection = BuildingEnums.ElevatorDirection.Stationary;  
        }
        else{
          elevatorDirection      =(_currentDestination.floorIndex > currentFloorIndex ? BuildingEnums.ElevatorDirection.Up : BuildingEnums.ElevatorDirection.Down);
        }
        //if Ive added midprocess passengers (people not yet arrived to elevator), dont leave yet!!
        if(!passengersStillWalkingToElevator()){
          // Kept in a local because announceArrivedToDestination can remove the destination at
          // this floor and replace _currentDestination.
          Destination current = _currentDestination;
          // Serves any destination matching the current floor before leaving, so callers here are
          // notified.
          announceArrivedToDestination(currentFloorIndex, elevatorDirection);
          moveElevatorToFloor(current.floorIndex, true, true);
        }
      }
    }
  }

  /// <summary>
  /// Guarded by _doorsOpen, so repeated calls fire the event and sound once.
  /// </summary>
  public void openDoors(){
    if(!_doorsOpen) {
      animator.SetFloat(_openCloseAnimationValue, 1);
      _doorsOpen = true;
      if(ElevatorOpenedAtFloor != null) {
        ElevatorOpenedAtFloor(this, currentFloorIndex);
      }

      if (_elevatorOpens != null){
        _elevatorOpens.pulseValue(1);
      }
    }
  }

  /// <summary>
  /// Unlike openDoors this raises no event; ElevatorClosedAtFloor is raised by the door sequence or
  /// by CancelMovement.
  /// </summary>
  void closeDoors(){
    if(_doorsOpen) {
      animator.SetFloat(_openCloseAnimationValue, 0);
      _doorsOpen = false;

      if (_elevatorCloses != null){
        _elevatorCloses.pulseValue(1);
      }
    }
  }

  public void moveElevatorToFloor(int floorIndex, bool openDoorsAtDestination = true, bool useDoorsDelay = true) {
    SingleFloor floor = BuildingGenerator.sharedInstance.getFloor(floorIndex);
    moveElevatorToFloor(floor, openDoorsAtDestination, useDoorsDelay);
  }

  /// <summary>
  /// Builds a sequence that waits, closes the doors, waits kStayOpenDuration, raises
  /// ElevatorClosedAtFloor and only then starts the move tween; with useDoorsDelay false it goes
  /// straight to the move.
  /// </summary>
  private void moveElevatorToFloor(SingleFloor floor, bool openDoorsAtDestination = true, bool useDoorsDelay = true) {
    //cannot move while dragging!!
    if(_isDragging) {
      Debug.LogError("trying to tween elevator while is dragging");
    }
    _openDoorsAtDestination     = openDoorsAtDestination;
    _targetFloor            = floor;

    // Boarding stays off for the whole trip and is turned back on at arrival.
    readyToReceivePeople    = false;
    Vector3 pos             = elevatorBank.transform.InverseTransformPoint(floor.floorBoundsWorld.min);

    // Travel time is distance over speed but at least 1 second: 6 units at speed 2 take 3 s, and 1
    // unit takes 1 s.
    float time              = Mathf.Max(1, Mathf.Abs(this.transform.localPosition.y - pos.y)/this.speed);

    if(!useDoorsDelay) {
      // The no-delay path moves five times faster and takes at most 1 second: 6 units at speed 2
      // take min(1, 0.6) = 0.6 s.
      time  = Mathf.Min(1, Mathf.Abs(this.transform.localPosition.y - pos.y)/(this.speed * 5));
    }
    _moveElevatorDelay = Mathf.Max(1, _moveElevatorDelay);
    //this happens when doing a manual add desti when the elevator is moving already
    if(_openCloseDoorsTween != null || _moveTween != null) {
      Debug.LogError("tween should be null  _openCloseDoorsTween:"+(_openCloseDoorsTween != null)+"  --_moveTween:"+ (_moveTween != null));
      // Killing without completing means the old tween's arrival callback never runs.
      killTweens();
    }

    _openCloseDoorsTween = DG.Tweening.DOTween.Sequence();
    if(useDoorsDelay) {
      _openCloseDoorsTween.AppendInterval(_moveElevatorDelay);
      _openCloseDoorsTween.AppendCallback(() => {
        closeDoors();
      });
      _openCloseDoorsTween.AppendInterval(kStayOpenDuration);
      _openCloseDoorsTween.AppendCallback(() => {
        if(ElevatorClosedAtFloor != null) {
          ElevatorClosedAtFloor(this, currentFloorIndex);
        }
      });
    }
    _openCloseDoorsTween.AppendCallback(() => {
      moveElevatorTween(pos.y, time);
    });

    // AppendInterval has already taken the delay value, so clearing it here only affects later
    // trips.
    _moveElevatorDelay = 0;
  }

  void moveElevatorTween(float y, float time){
    //cannot move while dragging!!
    if(_isDragging) {
      Debug.LogError("trying to tween elevator while is dragging");
    }
    setElevatorMoveLoopAudio(true);
    //create the movement tween
    _moveTween = transform.DOLocalMoveY( y, time).SetEase(Ease.InOutSine).OnComplete(handleTweenToDestinationFloorComplete);
  }

  /// <summary>
  /// Converts a world Y into a floor index: with bank base 1, floor height 2 and Y 7.4, the index
  /// is 3.2, which rounds to 3.
  /// </summary>
  public void moveToClosestFloorToYPos(float worldTouchPosY) {
    float worldElevatorBottomY          = elevatorBank.transform.position.y;
    float floorHeight                   = BuildingGenerator.sharedInstance.floorHeight;
    float floatFloorIndex               = (worldTouchPosY - worldElevatorBottomY) / floorHeight;
    int floorAtWhichToMove              = Mathf.RoundToInt(floatFloorIndex);
    //extract one layer cuz i dont want to get to the roof once i put this in closeup mode
    int numFloorsToSubstract = 1;
    if(BuildingGenerator.sharedInstance.isCloseup){
      numFloorsToSubstract = 2;
    }
    // Clamped below the top floor, by one floor normally or two in closeup.
    floorAtWhichToMove                  = Mathf.Clamp(floorAtWhichToMove, 0, BuildingGenerator.sharedInstance.TopFloorNumber - numFloorsToSubstract);

    endPan();    

    //if the floor is "grey" we have to jump to the closest (floor+/-0.5f) so it wont get stuck mid way
    if(!elevatorBank.hasAccessToFloor(floorAtWhichToMove)) {
      if(floatFloorIndex - Mathf.Floor(floatFloorIndex) < 0.5f)
        floorAtWhichToMove             = Mathf.CeilToInt(floatFloorIndex);
      else 
        floorAtWhichToMove             = Mathf.FloorToInt(floatFloorIndex);

      floorAtWhichToMove                = Mathf.Clamp(floorAtWhichToMove, 0, BuildingGenerator.sharedInstance.TopFloorNumber - numFloorsToSubstract);//just in case...
      if(!elevatorBank.hasAccessToFloor(floorAtWhichToMove)) {
        floorAtWhichToMove              = closestSelectableFloor(floorAtWhichToMove);
      }
    }

    // Doors open on arrival, but the car moves on the fast path with no closing delay.
    moveElevatorToFloor(floorAtWhichToMove, true, false);
  }

  void handleTweenToDestinationFloorComplete() {
    int floorIndex = _targetFloor.indexOfFloor;
    //reinstate the shaft back to full light
    elevatorBank.toggleShaftLights(floorIndex, false);

    currentFloorIndex = floorIndex;
    if (_openDoorsAtDestination) {
      openDoors();
    }

    announceArrivedToDestination(floorIndex, elevatorDirection);
    
    // A full car stays closed to new riders; checkCanMoveToNextDestination then runs at once
    // instead of after the pause.
    if(passengers.Count < CAPACITY)//only set this true again if last person didnt climb into the elevator!!
      readyToReceivePeople = true;

    if(ElevatorStoppedAtFloor != null){
      ElevatorStoppedAtFloor(this, floorIndex);
    }
    if(ElevatorStoppedAtFloorGlobal != null){
      ElevatorStoppedAtFloorGlobal(this, floorIndex);
    }

    // Clearing both references lets taps and destination checks run again.
    _openCloseDoorsTween = null;
    _moveTween           = null;

    if(readyToReceivePeople){
      // The 3 second pause gives people queued on this floor time to board before the car leaves.
      Invoke("checkCanMoveToNextDestinationAfterPauseOnFloor", 3);
    }
    else{
      checkCanMoveToNextDestination();
    }

    setElevatorMoveLoopAudio(false);
  }

  void checkCanMoveToNextDestinationAfterPauseOnFloor(){
    checkCanMoveToNextDestination();
  }

  /// <summary>
  /// Up or Stationary finds the lowest floor above, and Down the highest floor below: from floor 3
  /// with {1, 5, 7}, Up gives 5 and Down gives 1. A destination on the current floor never matches.
  /// </summary>
  Destination findClosestDestinationInCurrDirection() {
    Destination closest      = null;
    int listCount            = destinationsList.Count;
    for(int i = 0; i < listCount; i++) {
      if(elevatorDirection == BuildingEnums.ElevatorDirection.Up || elevatorDirection == BuildingEnums.ElevatorDirection.Stationary) {
        // turn to up
        if(destinationsList[i].floorIndex > currentFloorIndex) {
          if(closest == null || destinationsList[i].floorIndex < closest.floorIndex) {
            closest = destinationsList[i];
          }
        }
      } else {
        if(destinationsList[i].floorIndex < currentFloorIndex) {
          if(closest == null || destinationsList[i].floorIndex > closest.floorIndex) {
            closest = destinationsList[i];
          }
        }
      }
    }
    return closest;
  }

  void figureOutNextDestination() {
    Destination closestDestination    = null;

    //calculate if i have to keep going up or down or stay put
    if(destinationsList.Count > 0) {
      closestDestination              = findClosestDestinationInCurrDirection();
      //didnt find so look in opposite direction!!
      if(closestDestination == null) {
        // A Stationary car flips to Down here, so it searches downward second.
        elevatorDirection = (elevatorDirection == BuildingEnums.ElevatorDirection.Down ? BuildingEnums.ElevatorDirection.Up : BuildingEnums.ElevatorDirection.Down);
        closestDestination            = findClosestDestinationInCurrDirection();
      }

      if(closestDestination != null) {
        //move to it!
        _currentDestination = closestDestination;
      } else {
        Debug.LogError("failed to find next (closest) destination --currentFloorIndex:"+currentFloorIndex+"  --debugList:"+debugPrintDestinations());
        // Reached only when every destination is on the current floor, so the first entry is used.
        _currentDestination = destinationsList[0];
      }
    } else {
      _currentDestination = null;
    }    
  }

  private void announceArrivedToDestination(Destination destination, BuildingEnums.ElevatorDirection direction){
    if(destination != null) {
      //arrived to destination then remove this call!!
      removeDestination(destination);

      for(int i = 0; i < destination.elevatorCalls.Count; i++) {
        ElevatorCall call = destination.elevatorCalls[i];
        if(call.caller != null) {
          call.caller.elevatorArrivedToDestinationFloor(this, call);
        } else {
          //if elevator was called manually, nobody knows or cares...
        }
      }

      //recalculate stuff in elevator
      recalculatePassengerPositions();
    }
    else {
      Debug.LogError("null destination??");
    }
  }

  //kind of obsolete from when the elevator controls moved...
  private void announceArrivedToDestination(int floorIndex, BuildingEnums.ElevatorDirection direction){
    // Looks up the destination by the stored current floor, so the floorIndex argument does not
    // choose it.
    Destination destination = destinationForFloor(currentFloorIndex);
    if(destination != null) {
      announceArrivedToDestination(destination, direction);
    }
  }

  /// <summary>
  /// Returns the selectable floor nearest the reference, keeping the first on ties; with {0, 2, 5}
  /// and 4 it returns 5, and with an empty list it returns 0.
  /// </summary>
  public int closestSelectableFloor(int referenceFloor) {
    int closestIndex               = 0;
    int closestDif                 = int.MaxValue;
    int count                      = elevatorBank.selectableFloors.Count;
    for(int i = 0; i < count; i++) {
      int dif                      = Mathf.Abs(elevatorBank.selectableFloors[i] - referenceFloor);
      if(dif < closestDif) {
        closestDif                 = dif;
        closestIndex               = elevatorBank.selectableFloors[i];
      }
    }
    return closestIndex;
  }

  public void manualAddDestination(int indexOfFloor) {
    //"grey" floors cant receive calls!!
    if(!elevatorBank.hasAccessToFloor(indexOfFloor)) {
      indexOfFloor = closestSelectableFloor(indexOfFloor);
    }

    //dont check if already is going there since it can happen thru my method, but only for the people
    ElevatorCall call = new ElevatorCall(null, indexOfFloor);
    addCall(call);
    checkCanMoveToNextDestination();
  }

  public void addPassenger(Person person) {
    passengers.Add(person);
    // Boarding closes as soon as the car reaches CAPACITY.
    if(passengers.Count == CAPACITY) {
      readyToReceivePeople = false;
    }
  }

  public void parentToTransform(Person person) {
    //if the person is still walking, kill all the tweens that might still be pending
    DOTween.Kill(Person.tweenIdForMovePerson(person, null), false);
    person.transform.parent = this.transform;
    // The collider is turned off while riding and turned back on in removePassenger.
    person.GetComponent<Collider2D>().enabled = false;
  }

  public void removePassenger(Person person, Transform newParent) {
    //if the person is still walking, kill all the tweens that might still be pending
    DOTween.Kill(Person.tweenIdForMovePerson(person, null), false);
    person.transform.parent = newParent;
    person.GetComponent<Collider2D>().enabled = true;
    passengers.Remove(person);
    // A rider whose only queued action is this ride is given a walk to the rightmost bank's X and
    // then joins the party on this floor.
    if(person.manifest.countQueuedActions() == 1 && person.manifest.currentAction() is CallAndRideElevatorPersonAction){
      SingleFloor floor = BuildingGenerator.sharedInstance.getFloor(currentFloorIndex);
      person.manifest.appendAction(new MoveToPersonAction(person, elevatorBank.elevatorManager.maxXRightmostBank(), false), PersonActionManifest.AppendBehavior.AppendToEnd);
      person.manifest.appendAction(new StartPartyPersonAction(person, floor.party), PersonActionManifest.AppendBehavior.AppendToEnd);
      floor.party.StartPartyLights();
    }
  }

  public void recalculatePassengerPositions() {
    _moveElevatorDelay = 0;
    if(passengers.Count > 0) {
      float moveDuration = 0f;
      float newX = 0f;
      for(int j = 0; j < passengers.Count; j++) {
        Person person             = passengers[j];
        newX                      = getXPositionForPassengerIndex(j, passengers.Count);
        // Slots lie on the car's centre line, so local Y is reset before the walk to the slot's X.
        person.transform.SetLocalPositionY(0);
        Sequence action           = person.movePerson(this.transform.position.x + newX, false).OnComplete( () => {
          personRepositionedInElevator(person);
        });
        moveDuration              = Mathf.Max(moveDuration, action.Duration(true));
      }
    }
  }

  public float getXPositionForPassengerIndex(int i, int passengersCount) {
    // Slots mirror around the centre: with CAPACITY 2 the spacing is 0.075, so index 0 goes to
    // -0.075, 1 to 0.075, 2 to -0.15 and 3 to 0.15.
    float distanceFromCenter       = 0.15f / (CAPACITY / 1);
    float newX                     = 0;
    newX                           = distanceFromCenter * (1 + Mathf.Floor(i / 2f));;

    //mirror in every second passenger
    if(i % 2 == 0)
      newX                         *= -1;
    return newX;
  }

  private void personRepositionedInElevator(Person person) {
    person.idlePerson();
  }

  /////Called by person/////
  public void walkIntoElevator(ElevatorCall call, ElevatorPeopleQueue queue){
    if(call != null) {
      Person person = call.caller.person;
      if(person != null) {
        addPassenger(person);
        float xPos                 = getXPositionForPassengerIndex(passengers.Count - 1, passengers.Count);
        addCall(call);
        person.killMovementTween(queue.tweenIdForPerson(person));
        person.movePerson(this.transform.position.x + xPos, false).OnComplete( () =>{
          personArrivedIntoElevator(person);
        });
        call.caller.elevatorPickedUpPerson(this, call);
      }
    }
  }

  /// <summary>
  /// Parenting here is what ends passengersStillWalkingToElevator, and the check that follows lets
  /// the last rider to arrive set off the departure.
  /// </summary>
  private void personArrivedIntoElevator(Person person) {
    TBLayerUtils.setSortingLayerRecursively(person.gameObject, inElevatorLayer, null);
    parentToTransform(person);
    person.idlePerson();
    checkCanMoveToNextDestination();
  }

  /////TWEEN STUFF/////
  void killTweens() {
    if(_moveTween != null) {
      _moveTween.Kill(false);
      _moveTween = null;
    }
    if(_openCloseDoorsTween != null) {
      _openCloseDoorsTween.Kill(false);
      _openCloseDoorsTween = null;
    }
  }

  public void startFlick(float speedY) {
    _isFlicking = true;
    _speedY     = speedY * speedMult;
    CancelMovement();
  }

  public void startPan() {
    _isFlicking = false;
    _speedY     = 0;
    _isDragging = true;
    CancelMovement();
  }

  /// <summary>
  /// Stops the pending post-arrival check and any tween, and tells listeners the doors closed if a
  /// door sequence was playing or the doors were open.
  /// </summary>
  void CancelMovement() {
    CancelInvoke("checkCanMoveToNextDestinationAfterPauseOnFloor");
    if(_openCloseDoorsTween != null && _openCloseDoorsTween.IsPlaying()) {
      if(ElevatorClosedAtFloor != null) {
        ElevatorClosedAtFloor(this, currentFloorIndex);
      }
    }
    killTweens();

    if(_doorsOpen) {
      if(ElevatorClosedAtFloor != null) {
        ElevatorClosedAtFloor(this, currentFloorIndex);
      }
      closeDoors();
    }
  }

  /// <summary>
  /// Also called from moveToClosestFloorToYPos, so the drag flag is cleared before the car snaps to
  /// a floor.
  /// </summary>
  public void endPan() {
    _isDragging     = false;
  }

  public bool canDragOrFlick() {
    return !passengersStillWalkingToElevator();
  }


  public int getTargetFloor(){
    if(_targetFloor != null){
      return _targetFloor.indexOfFloor;
    }
    // -1 means no trip has been started since Awake or reset.
    return -1;
  }

  public void reset(){
    CancelInvoke("checkCanMoveToNextDestinationAfterPauseOnFloor");
    // The loop is stopped directly only if a move was underway, since the fade-out in arrival
    // would not run after the tween is killed.
    if(_moveTween != null && elevatorMoveLoopSource != null) {
      elevatorMoveLoopSource.Stop();
    }
    killTweens();

    //clear passengers
    for( int i = passengers.Count,j = 0; j < i; j++){
      Destroy(passengers[j].gameObject);
    }
    transform.position = transform.position.SetY(elevatorBank.transform.position.y);
    animator.SetFloat(_openCloseAnimationValue, 0);
    
    elevatorDirection = BuildingEnums.ElevatorDirection.Stationary;
    readyToReceivePeople = true;
    currentFloorIndex = 0;
    passengers.Clear();
    _targetFloor = null;
    _isDragging = false;
    _doorsOpen = false;
    destinationsList.Clear();
    _currentDestination = null;
  }

  void setElevatorMoveLoopAudio(bool toPlay){
    if (elevatorMoveLoopSource != null){
      if (toPlay){
        // A null random pick leaves the loop silent for this trip.
        AudioClip clip = elevatorMoveLoops.RandomlySelectValue();

        if (clip != null){
          elevatorMoveLoopSource.clip = clip;
          StartCoroutine(fadeVolume(true, .5f));
        }
      }else{
        StartCoroutine(fadeVolume(false, .5f));
      }
    }
  }
 
  /// <summary>
  /// Ramps the volume by deltaTime / duration each frame: over 0.5 s at 60 fps that is about 0.033
  /// per frame, so about 30 frames. Fading out stops the source once the volume reaches zero.
  /// </summary>
  IEnumerator fadeVolume(bool toFadeIn, float duration) {
    float targetVol = toFadeIn ? 1f : 0f;

    if(toFadeIn) {
      if (!elevatorMoveLoopSource.isPlaying){
        elevatorMoveLoopSource.Play();
      }

      float t = 0f;
        while (t < targetVol) {
          t += Time.deltaTime / duration;

          if (elevatorMoveLoopSource != null){
            elevatorMoveLoopSource.volume = t;
          }

          yield return new WaitForEndOfFrame();

        }
    }else{
        float t = 1f;
        while (t > targetVol) {
          t -= Time.deltaTime / duration;
            if (elevatorMoveLoopSource != null){
              elevatorMoveLoopSource.volume = t;
            }

          yield return new WaitForEndOfFrame();
        }
        if (elevatorMoveLoopSource.isPlaying){
          elevatorMoveLoopSource.Stop();
        }
      }
  }
}
