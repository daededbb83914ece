/*
 * Drives first-run hints while a building is edited. State changes decide whether the room pan
 * hint or the water pan hint may count down. After five seconds of FixedUpdate time with no tray
 * drag, and only when PlayerPrefVariables.notFirstTime is 0, a hint object slides once across the
 * UI. Separately, the cross section slider jiggles every crossSectionJiggleDuration seconds until
 * the user moves it. The tray is bumped after bumpTrayAfterIdleDuration seconds without movement,
 * and an open tray closes 3.5 s after start. Dragging the slider far left on a new building
 * triggers a one-time facade hint.
 */
using UnityEngine;
using DG.Tweening;

public class SkyscraperOnboarding : MonoBehaviour {
	public Camera mainCamera;
	public Camera uiCamera;

	[Header("Cross section controls")]
	public Camera crossSectionCamera;
	public CrossSectionControl crossSectionSlider;
	public float crossSectionJiggleDuration = 10;

	[Header("Facade controls")]
	public CycleThroughFacades cycleFacades;
	public SpawnBuildingTopOnPan cycleTops;

	[Header("Tray")]
	public TBTraySlideAndToggle tray;
	public float bumpTrayAfterIdleDuration = 20;

	public bool isDebug;
	/// <summary>
	/// Each pan hint shows at most once. The flag is cleared by a tray drag during its state or
	/// after the hint is shown.
	/// </summary>
	private bool _neverUsedRoomPan = true;
	private bool _neverUsedWaterPan = true;
	/// <summary>
	/// Seconds of eligible FixedUpdate time before the hint appears. They are never reset, so time
	/// adds up across visits to the state.
	/// </summary>
	private float _onboardingRoomPanCountdown = 5;
	private float _onboardingWaterPanCountdown = 5;
	private bool _canJiggleCrossSectionSlider = true;

	[Header("Onboarding Gestures")]
	public OnScissorPercentChangeControls onScissorPercentChangeControls;

	/// <summary>
	/// State ids that check compares against to turn each countdown on.
	/// </summary>
	[StateUUID]
	public int canCountDownOnboardingForWaterPan;
	[StateUUID]
	public int canCountDownOnboardingForRoomPan;
	public GameObject panOnboarding;
	public Vector3 panStartViewport;
	public Vector3 panStopViewport;
	public GameObject roomPanObject;
	public GameObject waterPanObject;
	private bool _canCountdownRoomPan;
	private bool _canCountdownWaterPan;
	private float _crossSectionJiggleTimer;
	private float _trayBumpTimer;
	private bool _canShowFacadeOnboarding;
	private Sequence _closeTrayAtBeginning;
	private BuildingGenerator _buildingGenerator;

	/// <summary>
	/// Handlers are attached on enable and detached on disable, so the referenced controls must be
	/// assigned before this component is enabled.
	/// </summary>
	void OnEnable()
	{
		BuildingGenerator.BuildingGeneratorFloorAdded += BuildingGenerator_BuildingGeneratorFloorAdded;
		StateBehaviorManager.StateChanged += StateBehaviorManager_StateChanged;
		TrayItem.DragTrayItem += TrayItem_DragTrayItem;
		onScissorPercentChangeControls.ScissorToLeft += OnScissorPercentChangeControls_ScissorToLeft;
		onScissorPercentChangeControls.ScissorToRight += OnScissorPercentChangeControls_ScissorToRight;
		crossSectionSlider.CrossSectionControlValueChanged += CrossSectionSlider_CrossSectionControlValueChanged;
		tray.TrayMoved += Tray_TrayMoved;
		setup();
	}

	void OnDisable()
	{
		BuildingGenerator.BuildingGeneratorFloorAdded -= BuildingGenerator_BuildingGeneratorFloorAdded;
		StateBehaviorManager.StateChanged -= StateBehaviorManager_StateChanged;
		TrayItem.DragTrayItem -= TrayItem_DragTrayItem;
		onScissorPercentChangeControls.ScissorToLeft -= OnScissorPercentChangeControls_ScissorToLeft;
		onScissorPercentChangeControls.ScissorToRight -= OnScissorPercentChangeControls_ScissorToRight;
		crossSectionSlider.CrossSectionControlValueChanged -= CrossSectionSlider_CrossSectionControlValueChanged;
		tray.TrayMoved -= Tray_TrayMoved;
	}

	void OnScissorPercentChangeControls_ScissorToLeft ()
	{
		_canCountdownRoomPan = false;
	}

	void OnScissorPercentChangeControls_ScissorToRight ()
	{
		// Caches the generator because FixedUpdate reads it once the room countdown is on.
		_buildingGenerator = BuildingGenerator.sharedInstance;
		_canCountdownRoomPan = true;
	}

	void Start()
	{
		_canJiggleCrossSectionSlider = true;
		_trayBumpTimer = bumpTrayAfterIdleDuration;
		// Builds a 3.5 s sequence that closes an already open tray; any tray movement before then
		// cancels it in Tray_TrayMoved.
		if(tray.isOpen)
		{
			//close after a fixed period
			_closeTrayAtBeginning = DOTween.Sequence();
			_closeTrayAtBeginning.AppendInterval(3.5f);
			_closeTrayAtBeginning.AppendCallback(()=>{
				_closeTrayAtBeginning = null;
				tray.close(true);
			});
		}
	}

	void StateBehaviorManager_StateChanged (int newStateUUID, int oldStateUUID)
	{
		check(newStateUUID);
	}

	void check (int newStateUUID)
	{
		_buildingGenerator = BuildingGenerator.sharedInstance;
		// Each state change sets both flags, so a countdown that does not match the new state is
		// turned off.
		_canCountdownWaterPan = newStateUUID == canCountDownOnboardingForWaterPan;
		_canCountdownRoomPan = newStateUUID == canCountDownOnboardingForRoomPan;
	}

	void TrayItem_DragTrayItem ()
	{
		// A drag during a countdown counts as using that pan, so its hint never shows. Room takes
		// precedence when both countdowns are on.
		if(_canCountdownRoomPan)
		{
			_neverUsedRoomPan = false;
		}
		else if(_canCountdownWaterPan)
		{
			_neverUsedWaterPan = false;
		}
	}

	void Tray_TrayMoved (TBTraySlideAndToggle logic, bool open, float duration)
	{
		// Any tray movement restarts the idle bump timer.
		_trayBumpTimer = bumpTrayAfterIdleDuration;
		if(_closeTrayAtBeginning != null)
		{
		_closeTrayAtBeginning.Kill(false);
		_closeTrayAtBeginning = null;
		}
	}

	void setup()
	{
		resetCrossSectionJiggleTimer();
		// The facade hint is offered only when no game identifier is set.
		if(NavigationState.gameIdentifier.IsNullOrEmpty())
		{
			_canShowFacadeOnboarding = true;
		}

		if(!Debug.isDebugBuild)
		{
			isDebug = false;
		}

	}
	void CrossSectionSlider_CrossSectionControlValueChanged (CrossSectionControl control, float left, float right, bool byUser)
	{
		if(byUser)
		{
			_canJiggleCrossSectionSlider = false;
		}
		// Fires at most once, because showFacadeOnboarding clears the flag. Moves with byUser
		// false can trigger it too, but they do not stop the jiggle.
		if(_canShowFacadeOnboarding && left < .2f)
		{
			showFacadeOnboarding();
		}
	}

	void BuildingGenerator_BuildingGeneratorFloorAdded (BuildingGenerator buildingGenerator, SingleFloor singleFloor)
	{
	}

	void resetCrossSectionJiggleTimer()
	{
		_crossSectionJiggleTimer = crossSectionJiggleDuration;
	}

	void showPanOnboarding(GameObject objectUnderFinger)
	{
		// Skipped once the building has reached MaxNumFloors.
		if(BuildingGenerator.sharedInstance.floorCount < BuildingGenerator.sharedInstance.MaxNumFloors)
		{

			Vector3 start =uiCamera.ViewportToWorldPoint(panStartViewport);
			Vector3 stop = uiCamera.ViewportToWorldPoint(panStopViewport);

			// The hint object is reparented under panOnboarding so it moves with it; both are
			// hidden again when the 1.5 s move completes.
			objectUnderFinger.transform.parent = panOnboarding.transform;
			panOnboarding.transform.position = start;
			panOnboarding.SetActive(true);
			objectUnderFinger.SetActive(true);
			panOnboarding.transform.DOMove(stop, 1.5f).OnComplete(()=>{
				panOnboarding.SetActive(false);
				objectUnderFinger.SetActive(false);
			});
		}
	}

	void FixedUpdate()
	{
		// The order of the && checks matters: _buildingGenerator is read only after
		// _canCountdownRoomPan is true, and both places that set that flag also cache the
		// generator.
		if(_neverUsedRoomPan && _canCountdownRoomPan && _buildingGenerator.floorCount != _buildingGenerator.maxFloorCount)
		{
			if(PlayerPrefVariables.notFirstTime == 0)
			{
				_onboardingRoomPanCountdown -= Time.fixedDeltaTime;
				if(_onboardingRoomPanCountdown < 0)
				{
					showPanOnboarding(roomPanObject);
					_neverUsedRoomPan = false;
				}
			}
		}
		if(_neverUsedWaterPan && _canCountdownWaterPan)
		{
			if(PlayerPrefVariables.notFirstTime == 0)
			{
				_onboardingWaterPanCountdown -= Time.fixedDeltaTime;
				if(_onboardingWaterPanCountdown < 0)
				{
					showPanOnboarding(waterPanObject);
					_neverUsedWaterPan = false;
				}
			}
		}

		// The timer keeps running down even after the user has moved the slider; only the flag
		// stops the animation.
		_crossSectionJiggleTimer -=Time.fixedDeltaTime;
		if(_canJiggleCrossSectionSlider && _crossSectionJiggleTimer < 0)
		{
			resetCrossSectionJiggleTimer();
			Transform sliderTransform = crossSectionSlider.transform;
			Sequence sequence = DOTween.Sequence();
			float endPercent;
			// Example: scissorLeft 0.7 gives endPercent 0.6, so the slider moves to viewport x 0.6
			// in 0.33 s and bounces back by the same distance in 0.66 s. At 0.5 or below it moves
			// right by 0.1 instead.
			if(crossSectionSlider.revealScissor.scissorLeft > .5f)
			{
				endPercent = crossSectionSlider.revealScissor.scissorLeft-.1f;
			}
			else
			{
				endPercent = crossSectionSlider.revealScissor.scissorLeft+.1f;
			}
			Vector3 delta = Vector3.zero;
			Vector3 deltaRev = Vector3.zero;
			delta.x = mainCamera.ViewportToWorldPoint(Vector3.right * endPercent).x - sliderTransform.position.x;
			deltaRev.x = -delta.x;
			// Calling setScissorToThumb on each tween step keeps the scissor following the moving
			// thumb.
			sequence.Append(sliderTransform.DOBlendableMoveBy(delta, .33f).SetEase(Ease.InOutSine).OnUpdate(()=>{crossSectionSlider.setScissorToThumb(true,false);}));
			sequence.Append(sliderTransform.DOBlendableMoveBy(deltaRev, .66f).SetEase(Ease.OutBounce).OnUpdate(()=>{crossSectionSlider.setScissorToThumb(true,false);}));
		}

		_trayBumpTimer-=Time.fixedDeltaTime;
		// Repeats every bumpTrayAfterIdleDuration seconds for as long as the tray is not moved.
		if(_trayBumpTimer < 0)
		{
			_trayBumpTimer = bumpTrayAfterIdleDuration;
			tray.bump();
		}
	}

	void showFacadeOnboarding()
	{
		_canShowFacadeOnboarding = false;
		// (1, 1.5) * 18 * 0.5 gives extents of (9, 13.5).
		Vector2 topExtents = (new Vector2(1,1.5f))*18*.5f;
		float topYStart = .25f;
		cycleTops.switchOutCurrent(topExtents, topYStart, true);
	}
}
