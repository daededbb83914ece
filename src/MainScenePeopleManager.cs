/*
 * Reacts to building-wide events for the main scene's people: fire, water pipe and pump breaks,
 * blackouts, wind or earthquakes, layer changes and finished floor generation. Each handler picks
 * its people, either from a 2D overlap query around a hazard or from the whole _persons list. It
 * then rewrites their action manifests, mostly by cancelling the current action and inserting new
 * actions at the front. Long batches run as coroutines that wait for the end of the frame after
 * each group of 20 people. Taps are routed by the current state UUID, and the registered audio
 * variables are pulsed when their matching event fires.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MainScenePeopleManager : PeopleManager, IAudioVariable {

	private const float structureLayerFrustrationThreshold = 0.6f;
	private const float structureLayerFrustrationRestValue = 0f;
	/// <summary>
	/// Impatience gets a rate of 0 toward rest during a wind or earthquake reaction, so it stays
	/// raised. When the structure layer is enabled, the rate goes to 0.2 so it can settle again.
	/// </summary>
	private const float structureLayerFrustrationTowardsRestingValueInInteraction = 0f;
	private const float structureLayerFrustrationTowardsRestingValueOnRecover = 0.2f;

	private const float standardIdleAfterTappedDuration = 0.4f;

	private const int basementFloorNumber = -1;

	[Header("Find People")]
	public LayerMask peopleLayer;

	private int _raycastCacheCount;
	/// <summary>
	/// Fixed buffer for OverlapCircleNonAlloc. After a query only the first _raycastCacheCount
	/// entries are valid, and a single query returns at most 80 colliders.
	/// </summary>
	private Collider2D[] _raycastCache = new Collider2D[80];

	public NavigationController navigationController;

	[StateUUID]
	[Header("States/Layers")]
	public int formState;

	[StateUUID]
	public int structureState;
	[StateUUID]
	public int transportState;

	[StateUUID]
	public int plumbingState;

	[StateUUID]
	public int electricityState;

	public RangeCurve structureLayerEmoAddByFloorCurve;

	public GlobalElectricityController electricityController;

	public Person dogInstance;
	public Person robotInstance;
	public Person alienInstance;
	public Person mechanicInstance;

	public Ghost ghostInstance;

	/// <summary>
	/// Holds the last enabled layer, so that BuildingGenerator_InitialFloorsCreated can start
	/// elevator use if transport was already on. useElevators returns early while there are no
	/// floors.
	/// </summary>
	private int _lastEnabledStateIndex = -1;

	private AudioVariableInfo _dropFireAudio;
	private AudioVariableInfo _crowdWindAudio;
	private AudioVariableInfo _crowdEarthquakeAudio;
	private AudioVariableInfo _crowdBlackOutAudio;

	protected override void OnEnable()
	{
		base.OnEnable();
		
		AddWind.WindEarthquakeTriggered += HandleWindEarthquakeTriggered;
		AddWind.BuildingStablized += HandleBuildingStablizedEvent;
		
		BuildingLayer.BuildingLayerEnabled += HandleBuildingLayerEnabled;
		BuildingLayer.BuildingLayerDisabled += HandleBuildingLayerDisabled;
		
		FireHazard.FireSpreadGlobal += HandleFireSpreadGlobal;

		WaterBreakHazard.WaterPipeBreakGlobal += WaterBreakHazard_WaterPipeBreakGlobal;
		WaterBreakHazard.WaterPumpBreakGlobal += WaterBreakHazard_WaterPumpBreakGlobal;
		
		// The electricity and navigation controllers are optional, and OnDisable repeats the same
		// checks so that every subscription here has a matching removal.
		if(electricityController != null)
		{
			electricityController.BlackOutGlobal += ElectricityController_BlackOutGlobal;
		}

		if(navigationController)
		{
			navigationController.BuildingFloorsFinishedGenerating += NavigationController_BuildingFloorsFinishedGenerating;
		}
	}

	protected override void OnDisable()
	{
		base.OnDisable();
		
		AddWind.WindEarthquakeTriggered -= HandleWindEarthquakeTriggered;
		AddWind.BuildingStablized -= HandleBuildingStablizedEvent;
		
		BuildingLayer.BuildingLayerEnabled -= HandleBuildingLayerEnabled;
		BuildingLayer.BuildingLayerDisabled -= HandleBuildingLayerDisabled;
		
		FireHazard.FireSpreadGlobal -= HandleFireSpreadGlobal;

		WaterBreakHazard.WaterPipeBreakGlobal -= WaterBreakHazard_WaterPipeBreakGlobal;
		WaterBreakHazard.WaterPumpBreakGlobal -= WaterBreakHazard_WaterPumpBreakGlobal;

		if(electricityController != null)
		{
			electricityController.BlackOutGlobal -= ElectricityController_BlackOutGlobal;
		}

		if(navigationController)
		{
			navigationController.BuildingFloorsFinishedGenerating -= NavigationController_BuildingFloorsFinishedGenerating;
		}
	}

	#region IAudioVariable implementation

	public void registerAudioVariables(AudioVariableMasterList master)
	{
		// Each variable is registered with a start value of 0, and every handler null-checks its
		// field before pulsing it.
		master.registerAudioVariable("Drop Fire", ref _dropFireAudio, 0.0f);
		master.registerAudioVariable("Crowd Wind", ref _crowdWindAudio, 0.0f);
		master.registerAudioVariable("Crowd Earthquake", ref _crowdEarthquakeAudio, 0.0f);
		master.registerAudioVariable("Crowd Blackout", ref _crowdBlackOutAudio, 0.0f);
	}

	#endregion

	protected void NavigationController_BuildingFloorsFinishedGenerating(NavigationController navigationController)
	{
		if(dogInstance)
		{
			addPersonToRandomFloor(dogInstance);
		}

		if(alienInstance)
		{
			addPersonToRandomFloor(alienInstance);
		}

		if(robotInstance)
		{
			addPersonToRandomFloor(robotInstance);
		}

		if(mechanicInstance)
		{
			// The mechanic is placed at floor index 9 rather than a random floor.
			addPersonToFloor(mechanicInstance, 9);
		}
	}

	private void addPersonToRandomFloor(Person person)
	{
		// Integer Random.Range excludes its upper bound, so the index runs from 0 to floorCount -
		// 1.
		int index = Random.Range(0, BuildingGenerator.sharedInstance.floorCount);
		addPersonToFloor(person, index);
	}

	private void addPersonToFloor(Person person, int index)
	{
		SingleFloor floor = BuildingGenerator.sharedInstance.getFloor(index);
		person.transform.position = getSpawnPos(floor, -1, -1);
		// Parenting to the floor makes the person follow the floor's transform. FloorIndex is read
		// from the floor that getFloor actually returned.
		person.transform.parent = floor.transform;

		person.FloorIndex = floor.indexOfFloor;
		
		floor.people.Add(person);

		person.gameObject.SetActive(true);
	}

	protected override void Start()
	{
		base.Start();
	}

	private void findPeopleAt(Vector3 pos, float radius)
	{
		// Only colliders on peopleLayer are gathered. The two lines draw a cross of the search
		// radius in the Scene view.
		_raycastCacheCount = Physics2D.OverlapCircleNonAlloc(pos, radius, _raycastCache, peopleLayer);

		Debug.DrawLine(pos + Vector3.left * radius, pos + Vector3.right*radius);
		Debug.DrawLine(pos + Vector3.down * radius, pos + Vector3.up*radius);
	}

	private void HandleFireSpreadGlobal(Hazard hazard, float fireRadius)
	{
		if(_dropFireAudio != null)
		{
			_dropFireAudio.pulseValue(1f);
		}

		// The search radius is twice the fire radius; for example, a fire radius of 1.5 searches 3
		// units around the hazard.
		findPeopleAt(hazard.transform.position, fireRadius*2);
		List<Person> peopleOnTheFloor = new List<Person>();
		for(int i=0; i<_raycastCacheCount; ++i)
		{
			// Colliders on the layer that have no Person component are skipped.
			Person p = _raycastCache[i].GetComponent<Person>();
			if(p != null)
			{
				peopleOnTheFloor.Add(p);
			}
		}
		
		StartCoroutine(sendPeopleCacheOutOfBuilding(peopleOnTheFloor));
	}
	
	private void ElectricityController_BlackOutGlobal()
	{
		// Unlike fire and water, a blackout sends every person in _persons and gives each a random
		// delay.
		StartCoroutine(sendPeopleCacheOutOfBuilding(_persons, true));
		ghostInstance.gameObject.SetActive(true);

		if(_crowdBlackOutAudio != null)
		{
			_crowdBlackOutAudio.pulseValue(1f);
		}
	}

	private void WaterBreakHazard_WaterPipeBreakGlobal(Vector3 hazardPos, float spreadRadius)
	{
		findPeopleAt(hazardPos, spreadRadius);
		List<Person> peopleOnTheFloor = new List<Person>();
		for(int i=0; i<_raycastCacheCount; ++i)
		{
			Person p = _raycastCache[i].GetComponent<Person>();
			if(p != null)
			{
				peopleOnTheFloor.Add(p);
			}
		}
		
		StartCoroutine(sendPeopleCacheOutOfBuilding(peopleOnTheFloor));
	}

	private void WaterBreakHazard_WaterPumpBreakGlobal(int utilityFloorNumber)
	{
		int startFloor = 0;
		// A basement pump affects everyone from floor 0 up. Otherwise the affected band starts
		// NumFloorsPerUtilitySection floors below the utility floor, clamped at 0; for example,
		// utility floor 10 with 5 floors per section gives startFloor 5.
		if(utilityFloorNumber == basementFloorNumber)
		{
			startFloor = 0;
		}
		else
		{
			startFloor = utilityFloorNumber - BuildingGenerator.sharedInstance.NumFloorsPerUtilitySection;
			startFloor = (startFloor < 0) ? 0 : startFloor;
		}

		for(int i=0; i<_persons.Count; ++i)
		{
			Person person = _persons[i];

			if(person != null)
			{
				// The comparison uses FloorIndex + 1, so with startFloor 5 the people at index 4
				// and above are set idle and shown frustrated.
				if(person.FloorIndex + 1 >= startFloor)
				{
					person.idlePerson(null);
					person.animateFrustration();
				}
			}
		}
	}
	
	// Even though we send most people as a group where possible, 
	// we sometimes need to send people in smaller groups to 
	// maintain off screen animation, to preserve up & down population
	private IEnumerator sendPeopleCacheOutOfBuilding(List<Person> people, bool hasDelay = false, int maxNumberOfPeoplePerFrame = 20)
	{
		// Each person in turn gets three non-cancellable actions placed ahead of the current one:
		// an idle, a walk to floor 0, and a leave-and-die action. People who already hold a
		// walk-to-another-floor action are skipped, but they still count toward the per-frame
		// batch.
		System.Type type = typeof(WalkToAnotherFloorPersonAction);
		int peopleCount = 0;
		for(int i=0; i<people.Count; ++i)
		{
			Person person = people[i];
			if(!person.manifest.containsActionsOfType(type))
			{
				person.turnOffAudioFor(1.5f);
				person.animateSurprised();
				// With hasDelay the idle lasts a random 0 to 3 seconds, so a blackout crowd leaves
				// staggered; otherwise the standard 0.4 second idle is used.
				float delay = (hasDelay) ? Random.Range(0f, 3f) : standardIdleAfterTappedDuration;
				IdlePersonAction act1 = new IdlePersonAction(person, delay);
				WalkToAnotherFloorPersonAction act2 = new WalkToAnotherFloorPersonAction(person, 0, 2f);
				AbstractPersonAction act3 = PersonActionFactory.leaveBuildingAndDieOffscreen(person, true);
				// Because these actions are non-cancellable, tappedPersonInFormState ignores these
				// people, since it checks containsNonCancellableActions.
				act1.isCancellable = false; act2.isCancellable = false; act3.isCancellable = false;
				
				List<AbstractPersonAction> actions = new List<AbstractPersonAction>(){act1, act2, act3};
				person.manifest.appendActions(actions, PersonActionManifest.AppendBehavior.CancelCurrentAndInsertAtFront);
			}
			
			peopleCount ++;
			// After every maxNumberOfPeoplePerFrame people (20 by default) the coroutine waits for
			// the end of the frame. For example, 45 people are handled in batches of 20, 20 and 5.
			if(peopleCount == maxNumberOfPeoplePerFrame)
			{
				peopleCount = 0;
				yield return new WaitForEndOfFrame();
			}
		}
		
		yield return null;
	}
	
	private void HandleBuildingLayerEnabled(int stateIndex)
	{
		_lastEnabledStateIndex = stateIndex;

		if(stateIndex == structureState)
		{
			resetAllPeopleImpatienceEmotion();
		}
		else if (stateIndex == transportState)
		{
			useElevators();
		}
	}

	private void HandleBuildingLayerDisabled(int stateIndex)
	{
		// Leaving the transport layer sends elevator riders and party-goers back to plain movement
		// on their floor, and lets impatience start settling.
		if(stateIndex == transportState)
		{
			resetAllPeopleElevatorBehaviour();
			resetAllPeopleImpatienceEmotion();
		}
	}

	protected override void BuildingGenerator_InitialFloorsCreated(BuildingGenerator buildingGenerator)
	{
		if(_lastEnabledStateIndex == transportState)
		{
			useElevators();
		}
	}

	protected override void personActionManifestDefaultRefill(PersonActionManifest manifest)
	{
		// When a manifest runs dry, the person gets an idle of 1000, which keeps them still until
		// something else is queued.
		manifest.appendAction(new IdlePersonAction(manifest.person, 1000), PersonActionManifest.AppendBehavior.AppendToEnd);
	}

	protected override void handlePersonAdded(Person person)
	{
		base.handlePersonAdded(person);
		// Each added person gets the tap handler, and a short idle is placed in front so they
		// pause before any other actions.
		person.PersonTapped += HandlePersonTapped;
		
		IdlePersonAction pa = new IdlePersonAction(person, standardIdleAfterTappedDuration);
		person.manifest.appendAction(pa, PersonActionManifest.AppendBehavior.CancelCurrentAndInsertAtFront);
	}
	
	protected bool randomDirection()
	{
		return Random.Range(0, 2) == 0;
	}
	
	protected bool randomOneOutOf(int count)
	{
		return Random.Range(0, count) == 0;
	}

	protected virtual void HandlePersonTapped(Person person) 
	{
		int curUUID = StateBehaviorManager.sharedInstance.currentStateUUID;
		// Only the transport state uses elevator transport on tap. Form, structure, plumbing and
		// electricity states all share the form-state behaviour, and any other state ignores the
		// tap.
		if(curUUID == transportState)
		{
			tappedPersonInTransportState(person);
		}
		else if (curUUID == formState)
		{
			tappedPersonInFormState(person);
		}
		else if(curUUID == structureState)
		{
			tappedPersonInFormState(person);
		}
		else if(curUUID == plumbingState)
		{
			tappedPersonInFormState(person);
		}
		else if(curUUID == electricityState)
		{
			tappedPersonInFormState(person);
		}
	}

	protected void tappedPersonInStructureState(Person person)
	{
		tappedPersonInFormState(person);
	}
	
	protected void tappedPersonInPlumbingState(Person person)
	{
		tappedPersonInFormState(person);
	}
	
	protected void tappedPersonInElectricityState(Person person)
	{
		tappedPersonInFormState(person);
	}
	
	protected void tappedPersonInTransportState(Person person)
	{
		transportPerson(person);
	}
	
	protected void tappedPersonInFormState(Person person)
	{
		// People who hold non-cancellable actions, such as evacuees, ignore taps.
		if(!person.manifest.containsNonCancellableActions())
		{
			// 25% to move up or down
			// 75% to move to room
			if(randomOneOutOf(4))
			{
				// randomOneOutOf(4) is true only for 0 out of 0..3, a one-in-four chance.
				// randomDirection then picks up or down with equal odds.
				List<AbstractPersonAction> actions;
				actions = PersonActionFactory.movePersonUpOrDownAFloor(person, randomDirection());
				// The idle goes first, so the person pauses 0.4 seconds before moving.
				actions.Insert(0, new IdlePersonAction(person, standardIdleAfterTappedDuration));
				person.manifest.appendActions(actions, PersonActionManifest.AppendBehavior.CancelCurrentAndInsertAtFront);
			}
			else
			{
				List<AbstractPersonAction> actions = new List<AbstractPersonAction>()
				{
					new IdlePersonAction(person, standardIdleAfterTappedDuration),
					PersonActionFactory.randomMovePersonFacingToARoomOnFloor(person)
				};
				
				person.manifest.appendActions(actions, PersonActionManifest.AppendBehavior.CancelCurrentAndInsertAtFront);
			}
		}
	}

	protected void waterPipeBreakInRoom(Person person)
	{
		List<AbstractPersonAction> actions;
		actions = PersonActionFactory.movePersonUpOrDownAFloor(person, randomDirection());
		actions.Insert(0, new IdlePersonAction(person, standardIdleAfterTappedDuration));
		person.manifest.appendActions(actions, PersonActionManifest.AppendBehavior.CancelCurrentAndInsertAtFront);
	}

	// Offset to make people more impatient faster if higher
	// Multiplier to make emotion more/less significant
	private float emoAddByFloorStructureLayer(float floorNumber)
	{
		// Remap takes the floor number from 1..maxFloorCount to 0..1, which the curve then shapes.
		// A random jitter of up to ±0.015 is added, so people on one floor get slightly different
		// increments.
		float percentVal = floorNumber.Remap(1, BuildingGenerator.sharedInstance.maxFloorCount, 0, 1);
		float easedVal = structureLayerEmoAddByFloorCurve.Evaluate(percentVal);
		float modifier = Random.Range(-0.015f, 0.015f);
		return easedVal + modifier;
	}

	private void addEmotionWhenWindEarthquakeTriggered()
	{
		int max = _persons.Count;
		for(int i=0; i<max; ++i)
		{
			Person p = _persons[i];
			PersonEmotion emo = p.getEmotion(BuildingEnums.EmotionId.Impatience);
			// The rate and the resting value are both set to 0 before the emotion is added, so the
			// added impatience does not drift back. resetAllPeopleImpatienceEmotion later raises
			// the rate to 0.2.
			emo.towardsRestingRate = structureLayerFrustrationTowardsRestingValueInInteraction;
			emo.restingValue = structureLayerFrustrationRestValue; // This is important, change the emotions resting value
			
			float emoIncrement = emoAddByFloorStructureLayer(_persons[i].FloorIndex);
			emo.addEmotion(emoIncrement);
		}
	}
	
	private void HandleWindEarthquakeTriggered(BuildingEnums.StructureImpact impact)
	{
		if(impact == BuildingEnums.StructureImpact.Wind)
		{
			if(_crowdWindAudio != null)
			{
				_crowdWindAudio.pulseValue(1f);
			}
		}
		else if (impact == BuildingEnums.StructureImpact.Earthquake)
		{
			if(_crowdEarthquakeAudio != null)
			{
				_crowdEarthquakeAudio.pulseValue(1f);
			}
		}

		// Wind and earthquake share the same crowd reaction; only the audio pulse differs.
		StartCoroutine(peopleWinDEarthReaction(20));
	}
	
	private IEnumerator peopleWinDEarthReaction(int maxNumberOfPeoplePerFrame)
	{
		int l = _persons.Count;
		int peopleCount = 0;
		for(int i=0; i<l; ++i)
		{
			Person person = _persons[i];
			// People already holding an earthquake action are left alone, so repeated triggers do
			// not stack reactions. The others get a random 0.1 to 0.7 second idle and then a 2 to
			// 5 second earthquake action, which staggers the crowd.
			if(!person.manifest.containsActionsOfType(typeof(EarthquakePersonAction)))
			{
				List<AbstractPersonAction> actions = new List<AbstractPersonAction>()
				{
					new IdlePersonAction(person, Random.Range(0.1f, 0.7f)),
					new EarthquakePersonAction(person, Random.Range(2f, 5f))
				};
				
				person.manifest.appendActions(actions, PersonActionManifest.AppendBehavior.CancelCurrentAndInsertAtFront);
			}
			
			peopleCount ++;
			if(peopleCount == maxNumberOfPeoplePerFrame)
			{
				peopleCount = 0;
				yield return new WaitForEndOfFrame();
			}
		}
		
		yield return null;
	}

	private void resetAllPeopleImpatienceEmotion()
	{
		int max = _persons.Count;
		for(int i=0; i<max; ++i)
		{
			Person p = _persons[i];
			PersonEmotion emo = p.getEmotion(BuildingEnums.EmotionId.Impatience);
			if(emo != null)
			{
				// Only the rate changes; the resting value is left as it is.
				emo.towardsRestingRate = structureLayerFrustrationTowardsRestingValueOnRecover;
			}
		}
	}
	
	private void resetAllPeopleElevatorBehaviour()
	{
		elevatorManager.resetElevators();
		
		int max = _persons.Count;
		for(int i=0; i<max; ++i)
		{
			Person p = _persons[i];
			// A person is reset if they are riding or calling an elevator, or hold any party
			// action. Their whole manifest is cleared and replaced by one random move on their
			// floor.
			if(p.manifest.currentAction() is CallAndRideElevatorPersonAction || p.manifest.containsActionsOfType(typeof(AttendPartyPersonAction)) || p.manifest.containsActionsOfType(typeof(StartPartyPersonAction)))
			{
				p.manifest.clear(true);
				AbstractPersonAction action = PersonActionFactory.randomMovePersonOnFloor(p);
				p.manifest.appendAction(action, PersonActionManifest.AppendBehavior.CancelCurrentAndInsertAtFront);
			}
		}
	}
	
	// When building generator is complete, set people in these ways
	// 1. Pop people at lobby into elevators
	// 2. Move people near elevators on other floors away from the banks
	private void useElevators()
	{
		// Upon creation, we wont yet know if we had persons that came with the scene stored
		// in the building generator. So we listen to the delegate.
		if(BuildingGenerator.sharedInstance == null || BuildingGenerator.sharedInstance.floorCount == 0)
		{
			return;
		}
		
		// Make a list of all of the lobby people
		// The rest, move away from the lifts.
		List<Person> all_true_persons = new List<Person>();
		int all_count = _persons.Count;
		for(int i=0; i<all_count; ++i) 
		{
			Person p = _persons[i];
			// FloorIndex 0 is treated as the lobby.
			if(p.FloorIndex == 0)
			{
				all_true_persons.Add(p);
			}
			else
			{
				float xPos = p.transform.position.x;
				// On the other floors, only people standing within the elevator bank x range are
				// moved away; everyone else keeps their actions.
				if(elevatorManager.xPosOverlapsBanks(xPos))
				{
					AbstractPersonAction action;
					action = PersonActionFactory.randomMovePersonOnFloorAwayFromElevatorBanks(p);
					p.manifest.appendAction(action, PersonActionManifest.AppendBehavior.CancelCurrentAndInsertAtFront);
				}
			}
		}
		
		// Send lobby people to get lifts
		// Sorted by distance from the elevator queue
		float queuePosX = BuildingGenerator.sharedInstance.firstFloor().elevatorPeopleQueue.posX;
		all_true_persons.Sort(
			delegate(Person a, Person b) 
			{
			float adist = Mathf.Abs(a.transform.position.x - queuePosX);
			float bdist = Mathf.Abs(b.transform.position.x - queuePosX);
			return (adist < bdist) ? -1 : 1;
		});

		// Send people closest to the queue first
		all_count = all_true_persons.Count;
		for(int i=0; i<all_count; ++i) 
		{
			Person p = all_true_persons[i];
			// Clearing the manifest first means the ride replaces everything already queued, not
			// only the current action.
			p.manifest.clear(true);
			List<AbstractPersonAction> ride = PersonActionFactory.callElevatorAndGoToRandomFloor(p);
			p.manifest.appendActions(ride, PersonActionManifest.AppendBehavior.CancelCurrentAndInsertAtFront);
		}
	}

	private void HandleBuildingStablizedEvent(BuildingEnums.StructureImpact impact)
	{

	}

	protected override bool canSpawn(SingleFloor singleFloor)
	{
		// Defers entirely to the base rule.
		return base.canSpawn(singleFloor);
	}
}
