/*
 * Represents one animated occupant of a building floor. Awake spawns a randomly chosen animation
 * prefab as a child, wires its animator into every PersonEmotion component on the same object, and
 * announces the person through the static PersonAdded event. Each FixedUpdate advances the
 * person's PersonActionManifest, whose queued actions move the person by calling walkSteps,
 * movePerson and idlePerson here. Horizontal moves are DOTween sequences tagged with an id from
 * tweenIdForMovePerson, so starting a new move or calling killMovementTween stops the previous
 * one. Tap and pan gestures play a tap animation and raise PersonTapped; destruction destroys
 * queued actions and raises PersonRemoved.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;
using BuildingEnums;

/// <summary>
/// Person base class.
/// </summary>
public class Person : FloorOccupant, IBuildingObserver {

    public delegate void PersonEvent(Person person);

	/// <summary>
	/// avoidEdge keeps stair endpoints 0.07 inside the floor bounds. stairsOffset moves one
	/// endpoint a further 0.5 inward; the side and stair rotation decide which endpoint.
	/// </summary>
	private const float stairsOffset = 0.5f;
	private const float avoidEdge = 0.07f;

	/// <summary>
	/// Initialised with an empty handler so tapped can raise it without a null check.
	/// </summary>
	public event PersonEvent PersonTapped = (person) => {};

	/// <summary> Enables subscribing to all person additions in the game </summary>
	public static event PersonEvent PersonAdded;

	/// <summary> Enables subscribing to all person removals in the game </summary>
	public static event PersonEvent PersonRemoved;

    [Header("Visual to spawn")]
    public PersonAnimation[] personAnimationPrefabs;

    [HideInInspector]
    public PeopleManager peopleManager;
    public bool walkRandomlyAtStart = true;

    public float pace = 0.3f;

	private PersonActionManifest _manifest = new PersonActionManifest();
	
    protected PersonAnimation _personAnimation;
    protected AudioPlayClipSourced _personAudio;

	/// <summary>
	/// Keyed by PersonEmotion.emotionName; filled in Awake and read through getEmotion.
	/// </summary>
	protected Dictionary<string, PersonEmotion> _emotions = new Dictionary<string, PersonEmotion> ();

	/// <summary>
	/// Facing is stored as the animation child's local Y rotation. updateDirectionFacing uses 0 for
	/// right and 180 for left, so anything under 90 counts as right. With no animation it reports
	/// right.
	/// </summary>
	public bool facingRight {
		get {
			if(_personAnimation != null) {
				return _personAnimation.transform.localRotation.eulerAngles.y < 90.0f;
			}
			return true;
		}
	}

	public PersonActionManifest manifest {
		get {
			return _manifest;
		}
	}
	
	public override void Awake() {
        base.Awake();
        _manifest.person = this;
        // One prefab is picked at random and placed at the person's origin.
        _personAnimation = Instantiate(personAnimationPrefabs.RandomlySelectValue());
        _personAnimation.transform.parent = transform;
        _personAnimation.transform.localPosition = Vector3.zero;
        _personAudio = _personAnimation.GetComponentInChildren<AudioPlayClipSourced>(true);

		// Dictionary.Add below throws if two PersonEmotion components share an emotionName.
		PersonEmotion[] array = GetComponents<PersonEmotion> ();
		foreach (var emotion in array) {
			emotion.animator = _personAnimation.animator;
			_emotions.Add (emotion.emotionName, emotion);
		}

		// Raised after emotions are registered, so subscribers can already call getEmotion.
		if (PersonAdded != null) 
			PersonAdded (this);
    }

	public void updateDirectionFacing(float angle) {
		_personAnimation.transform.SetLocalRotationEulerY (angle);
	}

	public  void animateInteract() {
        _personAnimation.interact();
    }

    public void turnOffAudioFor(float duration)
    {
        if (_personAudio != null)
        {
            TBLog.Rob("Person audio: " + _personAudio.name, _personAudio.gameObject);
            _personAudio.enabled = false;
            // The audio component is disabled now and re-enabled by a DOTween sequence after
            // duration seconds. A second call before then starts its own independent timer.
            var sequence = DOTween.Sequence();
            sequence.AppendInterval(duration);
            sequence.AppendCallback(() => {
                _personAudio.enabled = true;
            });
        }
    }
	
    public void animateParty() {
        killMovementTween();
        _personAnimation.cheer();
        _personAnimation.setHorizontalSpeed(0.0f);
        _personAnimation.setVerticalSpeed(0.0f);
    }

    public void animateFrustration() {
        _personAnimation.frustrated();
    }

    public float getFrustrationAnimationLength()
    {
        return _personAnimation.getFrustrationAnimationLength();
    }

    public void triggerEarthquake() {
        _personAnimation.setHorizontalSpeed(0.0f);
        _personAnimation.setVerticalSpeed(0.0f);
        _personAnimation.triggerEarthquake();
    }

    public bool isEarthquakeReactionFinished()
    {
        // Becomes true once the earthquake float is exactly 0 again, which exitEarthquake sets;
        // triggerEarthquake sets it above 0.
        return _personAnimation.getCurrentEarthquakeFloat() == 0f;
    }

    public void exitEarthquake()
    {
        _personAnimation.exitEarthquake();
    }

    public void animateSurprised()
    {
		_personAnimation.tap();
    }

    public override void Start()
    {
		base.Start ();
    }
	
    protected virtual void FixedUpdate() {
		// The fixed timestep drives the action queue, so action timers advance by
		// Time.fixedDeltaTime per physics step.
		_manifest.update (Time.fixedDeltaTime);
	}

    public override void OnPanStart(TouchScript.Gestures.Simple.SimplePanGesture gesture)
    {   
    }
	
	public override void OnPan(TouchScript.Gestures.Simple.SimplePanGesture gesture)
    {
	}
	
	public override void OnPanComplete(TouchScript.Gestures.Simple.SimplePanGesture gesture) {
		// A person standing still turns toward the side where the pan ended; a moving one keeps
		// its walking direction. Example: gesture centre at x 4 and person at x 3 give x = 1, so
		// the person faces right (0).
		if (Mathf.Abs(_personAnimation.horizontalSpeed()) < Mathf.Epsilon) {
			float x = (gesture.WorldTransformCenter - transform.position).x;
			if(x > 0) {
				// On right
				updateDirectionFacing(0);
			} else if (x < 0) {
				// On left
				updateDirectionFacing(180);
			}
		}
		
		tapped ();
	}

    private void OnTap(TouchScript.Gestures.TapGesture tapGesture) {
		tapped ();
	}

	private void tapped() {
		_personAnimation.tap();
		PersonTapped (this);
	}

	/// <summary>
	/// Returns null when no emotion of that name was registered in Awake.
	/// </summary>
	public PersonEmotion getEmotion(string name) {
		PersonEmotion emotion;
		_emotions.TryGetValue (name, out emotion);
		return emotion;
	}

	/// <summary>
	/// Plans one stair climb between two floors and moves worldX to where it ends, so repeated
	/// calls can be chained floor by floor. Returns null when targetFloor is outside the building;
	/// startFloor is not checked.
	/// </summary>
	public Sequence walkSteps(ref float worldX, int startFloor, int targetFloor, float speedMultiplier = 1.0f) {
		if (targetFloor < 0 || targetFloor >= BuildingGenerator.sharedInstance.floorCount) {
			return null;
		}
		
		SingleFloor currentFloor = BuildingGenerator.sharedInstance.getFloor (startFloor);
		SingleFloor nextFloor = BuildingGenerator.sharedInstance.getFloor (targetFloor);

		Rect currentRect = currentFloor.floorBoundsWorld;
		Rect nextRect = nextFloor.floorBoundsWorld;

		Vector2 posA;
		Vector2 posB;

		// Picks the right-hand stairs when worldX is farther from the current floor's left edge
		// than from the next floor's right edge. Example: left edge 0, right edge 10 and worldX 6
		// give 6 > 4, so the person heads right.
		bool canSeeElevator = worldX - currentRect.min.x > nextRect.max.x - worldX;

		bool isStairRotated = currentFloor.floorCreator.stairsAreRotated ();

		posA.y = currentRect.min.y;
		posB.y = nextRect.min.y;

		if (canSeeElevator) {
			// Move towards elevator on right
			float fromFloorWorldX = currentRect.max.x - avoidEdge;
			float targetFloorWorldX = nextRect.max.x - avoidEdge;

			if(isStairRotated) {
				// Crossing over stairs
				posA.x = fromFloorWorldX - stairsOffset;
				posB.x = targetFloorWorldX;
			} else {
				// Not crossing over stairs.
				posA.x = fromFloorWorldX;
				posB.x = targetFloorWorldX - stairsOffset;
			}
		} else {
			// Move towards elevator on left
			float fromFloorWorldX = currentRect.min.x + avoidEdge;
			float targetWorldX = nextRect.min.x + avoidEdge;
			
			if(!isStairRotated) {
				// Crossing over stairs
				posA.x = fromFloorWorldX;
				posB.x = targetWorldX + stairsOffset;
			} else {
				// Not crossing over stairs.
				posA.x = fromFloorWorldX + stairsOffset;
				posB.x = targetWorldX;
			}
		}

		// worldX is updated only after the sequence is built, because the inner walkSteps needs
		// the original start position for its first horizontal move.
		Sequence walkSequence = walkSteps (worldX, posA, posB, nextFloor, speedMultiplier);
		worldX = posB.x;
		return walkSequence;
	}

	/// <summary>
	/// Builds the climb in this order. The person walks along the floor to posA in world
	/// coordinates, then turns and sets the vertical animation toward posB. Next the person moves
	/// linearly to posB in a fixed 3 seconds, whatever speedMultiplier is. Last, the vertical
	/// animation stops and the person switches floors. Z is held at the current depth.
	/// </summary>
	private Sequence walkSteps(float fromWorldX, Vector3 posA, Vector3 posB, SingleFloor targetFloor, float speedMultiplier = 1.0f) {
		posA.z = transform.position.z;
		posB.z = transform.position.z;
		
		Sequence walkSteps = DOTween.Sequence ();
		
		walkSteps.Append (movePerson(fromWorldX, posA.x, false, speedMultiplier));
		walkSteps.AppendCallback (() => {
			if (posA.x > posB.x) {
				updateDirectionFacing (180);
			} else {
				updateDirectionFacing (0);
			}
			if (posA.y > posB.y) {
				_personAnimation.setVerticalSpeed(-1.0f);
			} else {
				_personAnimation.setVerticalSpeed(1.0f);
			}
		});

		walkSteps.Append (transform.DOMove (posB, 3).SetEase (Ease.Linear));
		
		walkSteps.AppendCallback (() => {
			_personAnimation.setVerticalSpeed(0.0f);
			// Floor membership changes only after the climb ends, so during the climb the person
			// still belongs to the start floor.
			ChangeFloor (targetFloor);
		});
		return walkSteps;
	}

	/// <summary>
	/// The old FloorIndex is used to leave the previous floor's people list before it is
	/// overwritten. The Contains check keeps the person from being listed twice on the target
	/// floor.
	/// </summary>
	private void ChangeFloor(SingleFloor targetFloor) {
		BuildingGenerator.sharedInstance.getFloor (FloorIndex).people.Remove (this);
		FloorIndex = targetFloor.indexOfFloor;
		transform.parent = targetFloor.transform;
		
		if (!targetFloor.people.Contains (this))
			targetFloor.people.Add (this);
	}

	public Sequence movePerson(float toX, bool isLocal = true, float speedMultiplier = 1.0f, string tweenIdExt = null) {
		float from = isLocal ? transform.localPosition.x : transform.position.x;
		return movePerson (from, toX, isLocal, speedMultiplier, tweenIdExt);
	}
	
	public Sequence movePerson(float fromX, float toX, bool isLocal = true, float speedMultiplier = 1.0f, string tweenIdExt = null) {
		// Any running move with the same id is killed first, so only one move per id runs at a
		// time.
		killMovementTween (tweenIdExt);

		Sequence personMove = DOTween.Sequence ();
		float diff = toX - fromX;
		float diffAbs = Mathf.Abs (diff);

		// Duration is distance divided by speed, plus random jitter between -0.1 and 0.1 s.
		// Example: 0.6 units at pace 0.3 and multiplier 1 take about 2 s.
		float time = (diffAbs / (pace * speedMultiplier)) + Random.Range (-0.1f, 0.1f);
		// The callback runs when the sequence starts, so the animation and facing switch as
		// movement begins. A zero distance leaves facing unchanged.
		personMove.AppendCallback (() => {
			_personAnimation.setHorizontalSpeed(0.5f);
			_personAnimation.setVerticalSpeed(0.0f);
			
			if (diff > 0) {
				updateDirectionFacing (0);
			} else if (diff < 0) {
				updateDirectionFacing (180);
			}
		});

		Tweener tween;
		if(isLocal) {
			tween = transform.DOLocalMoveX (toX, time);
		} else {
			tween = transform.DOMoveX (toX, time);
		}

		// The id lets killMovementTween and later moves find and stop this sequence.
		personMove.Append (tween.SetEase (Ease.Linear)).SetId (tweenIdForMovePerson (this, tweenIdExt));
		return personMove;
	}
	
	public void idlePerson(string tweenIdExt = null) {
		killMovementTween (tweenIdExt);
		// Animator parameters are set only once the animator is initialised. Idle speed is
		// randomised between 0.3 and 2.
		if (_personAnimation.animator.isInitialized) {
			_personAnimation.setIdleSpeed(Random.Range(0.3f, 2.0f));
			_personAnimation.setHorizontalSpeed(0.0f);
			_personAnimation.setVerticalSpeed(0.0f);
		}
	}

	/// <summary>
	/// Kills every tween with this person's move id, sets both movement speeds to zero and returns
	/// the id used.
	/// </summary>
	public string killMovementTween(string tweenIdExt = null) {
		string tweenId = tweenIdForMovePerson (this, tweenIdExt);
		DOTween.Kill (tweenId);
		_personAnimation.setHorizontalSpeed(0.0f);
		_personAnimation.setVerticalSpeed(0.0f);

		return tweenId;
	}
	
	/// <summary>
	/// The name plus the hash code keeps ids distinct between people. A suffix gives a separate
	/// channel, so moves with different suffixes do not kill each other.
	/// </summary>
	public static string tweenIdForMovePerson(Person person, string tweenIdExt = null) {
		string tweenId = "Move:" + person.name + person.GetHashCode ();
		if (tweenIdExt != null) {
			tweenId += tweenIdExt;
		}
		return tweenId;
	}

	public AbstractPersonAction GetQueuedActionOfType(System.Type type) {
		return _manifest.GetQueuedActionOfType (type);
	}

	public void handleBuildingChange ()
	{
	}
	
	/// <summary>
	/// Steps cyclically from a random start and returns the first floor that is neither the current
	/// floor nor Utility. Example: with 4 floors, current floor 1 and random start 0, index 1 is
	/// skipped and index 2 is returned if it is not Utility. If no floor qualifies, the loop ends
	/// back on the random start index.
	/// </summary>
	public int getRandomOtherFloor()
	{
		var buildingGenerator = BuildingGenerator.sharedInstance;
		var randomFloorIndex = Random.Range(0, buildingGenerator.floorCount);
		
		for(int i = 0; i < buildingGenerator.floorCount; i++) {
			randomFloorIndex = (randomFloorIndex + 1) % buildingGenerator.floorCount;
			var randomFloor = buildingGenerator.getFloor(randomFloorIndex);
			if(randomFloorIndex != FloorIndex && randomFloor.floorType != FloorType.Utility) {
				break;
			}
		}
		
		return randomFloorIndex;
	}

	public void selfDestroy ()
	{
		Destroy (gameObject);
	}

	private void OnDestroy ()
	{
		// Queued actions are destroyed before PersonRemoved is raised.
		_manifest.destroyActions ();
		if (PersonRemoved != null) 
			PersonRemoved (this);
	}
}
