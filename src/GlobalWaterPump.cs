/*
 * Runs a building's water level as a queue of fill and empty actions. Update starts the head of
 * waterActions and moves a pumped level toward its target at a fixed speed, writing it to a global
 * shader value each frame. Tanks are kept sorted by utilityFloorNumber and are told to fill as the
 * level passes their trigger height; the rise pauses until a tank calls back. Pump breaks queue
 * draining actions and hazard signs. A repair timer, which runs only while no water is moving,
 * queues a refill from the lowest broken section, and layer and building generation events restart
 * the whole flow from ground level.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GlobalWaterPump : MonoBehaviour, IAudioVariable
{
	/// <summary>
	/// One queued fill or empty between two world heights. startAction sets isStarted and hands the
	/// heights to the owning pump. The pump sets isFinished one second after the level reaches
	/// endLevel, which lets Update drop this action and start the next one.
	/// </summary>
	[System.Serializable]
	public class WaterAction
	{
		public GlobalWaterPump globalWaterPump;
		public bool toFill;
		public float startLevel;
		public float endLevel;

		public bool isStarted;
		public bool isFinished;

		public WaterAction(GlobalWaterPump _globalWaterPump, bool _toFill, float _start, float _end)
		{
			toFill = _toFill;
			startLevel = _start;
			endLevel = _end;
			globalWaterPump = _globalWaterPump;
			isStarted = false;
			isFinished = false;
		}

		public void startAction()
		{
			isStarted = true;
			if (toFill)
			{
				if (globalWaterPump != null)
					globalWaterPump.triggerFill(startLevel, endLevel);
			}
			else
			{
				if (globalWaterPump != null)
					globalWaterPump.triggerEmpty(startLevel, endLevel);
			}
		}
	}

	[StateUUID]
	public int TargetStateIndex;
	[Range(0,2)]
	public float WaterAddPerPump = 2.5f;
	public bool WillRecedeOverTime = true;
	[HideUnless("WillRecedeOverTime", false)]
	[Range(0,1)]
	public float DecrementSpeed = .1f;
	public GameObject hazardPrefab;
	public NavigationController navigationController;
	public float hazardSignXOffsetWithCenter = -2f;
	/// <summary>
	/// World units per second that the pumped level moves in Update; for example, rising from a
	/// ground at 0 to a top floor at 30 takes 5 seconds plus any pauses while tanks fill.
	/// </summary>
	private const float waterTravelSpeed = 6f;
	/// <summary>
	/// Seconds the sprinkler sound stays up after the most recent fire spread event.
	/// </summary>
	private const float sprinklerOnDuration = 6f;
	public WaterPumpHazardManager waterPumpHazardManager;
	public float fixHazardInterval = 10f;
	[ReadOnly]
	public List<WaterAction> waterActions = new List<WaterAction>();

	private AudioVariableInfo waterLoopAudio;
	private Coroutine waterLoopFade;
	private AudioVariableInfo dropBrokenPipeSignAudio;
	private AudioVariableInfo dropBrokenPumpSignAudio;
	[ReadOnly]
	public WaterAction currentWaterAction;
	/// <summary>
	/// Moving level written to the shader each frame while pumping; savedWaterLevel only takes the
	/// target of a move once that move completes, and it is the start height for break actions.
	/// </summary>
	private float userPumpedWaterLevel;
	private float targetFillLevel;
	private float savedWaterLevel;
	private float repairTimer;
	private bool isPumpingWater;
	private bool isFilling = true;
	/// <summary>
	/// Cleared when the level reaches a tank that is not Filled, and set again only by
	/// pumpFloorGreenLightCallback, which the tank receives as its callback.
	/// </summary>
	private bool canIncreaseWaterLevel = true;
	private bool hasFinishedInitialFill = false;
	private int currentLayerStateIndex;
	/// <summary>
	/// Kept sorted by utilityFloorNumber, so an index here is the same section index used by the
	/// hazard manager and the hazard signs.
	/// </summary>
	private List<UtilitySectionController> tanks = new List<UtilitySectionController>();
	private AudioVariableInfo sprinklerAudio;
	private bool isAnySprinklerAlive;
	private float sprinklerAudioTimer;
	private PumpIsFilledCallBack PumpFinishCallBack;
	
	public delegate void PumpIsFilledCallBack();

	#region Input Handling

	public float waterLevel
	{
		get
		{
			return savedWaterLevel;
		}
	}

	public int tanksCount
	{
		get
		{
			return tanks.Count;
		}
	}

	public void Start()
	{
		ResetWaterSystem();
		PumpFinishCallBack = pumpFloorGreenLightCallback;
	}
	
	/// <summary>
	/// Subscribes to static events; OnDisable removes the same handlers so none of them run while
	/// the pump is disabled.
	/// </summary>
	public void OnEnable()
	{
		UtilitySectionController.TankAddedEvent += HandleTankAdded;
		UtilitySectionController.TankRemovedEvent += HandleTankRemoved;
		BuildingLayer.BuildingLayerEnabled += HandleLayerEnabled;
		WaterBreakHazard.WaterPumpBreakGlobal += WaterBreakHazard_WaterPumpBreakGlobal;
		WaterBreakHazard.WaterPipeBreakGlobal += WaterBreakHazard_WaterPipeBreakGlobal;
		FireHazard.FireSpreadGlobal += FireHazard_FireSpreadGlobal;

		if(navigationController != null)
		{
			navigationController.BuildingFloorsFinishedGenerating += NavigationController_BuildingFloorsFinishedGenerating;
		}
	}

	public void OnDisable()
	{
		UtilitySectionController.TankAddedEvent -= HandleTankAdded;
		UtilitySectionController.TankRemovedEvent -= HandleTankRemoved;
		BuildingLayer.BuildingLayerEnabled -= HandleLayerEnabled;
		WaterBreakHazard.WaterPumpBreakGlobal -= WaterBreakHazard_WaterPumpBreakGlobal;
		WaterBreakHazard.WaterPipeBreakGlobal -= WaterBreakHazard_WaterPipeBreakGlobal;
		FireHazard.FireSpreadGlobal -= FireHazard_FireSpreadGlobal;

		if (navigationController != null)
		{
			navigationController.BuildingFloorsFinishedGenerating -= NavigationController_BuildingFloorsFinishedGenerating;
		}
	}

	public void registerAudioVariables(AudioVariableMasterList master)
	{
		master.registerAudioVariable("Plumbing Water Loop", ref waterLoopAudio, 0f);
		master.registerAudioVariable("Drop Broken Pipe", ref dropBrokenPipeSignAudio, 0f);
		master.registerAudioVariable("Drop Broken Pump", ref dropBrokenPumpSignAudio, 0);
		master.registerAudioVariable("Sprinkler On", ref sprinklerAudio, 0f);
	}

	private void WaterBreakHazard_WaterPumpBreakGlobal(int brokenUtilsFloorNumber)
	{
		if(dropBrokenPumpSignAudio != null)
		{
			dropBrokenPumpSignAudio.pulseValue(1f);
		}
		// -1 marks the basement, which is handled as section 0 with its sign just below ground;
		// any other floor number breaks every tank that has that floor number.
		if(brokenUtilsFloorNumber == -1)// basement
		{
			breakAtUtilitySection(0, true);
		}
		else
		{
			for (int i = 0; i < tanks.Count; i++) // increasing order
			{
				if (tanks[i].utilityFloorNumber == brokenUtilsFloorNumber)
				{
					breakAtUtilitySection(i);
				}
			}
		}
	}

	private void NavigationController_BuildingFloorsFinishedGenerating(NavigationController navigationController)
	{
		// Only the pump for the layer currently shown restarts its flow.
		if(currentLayerStateIndex == TargetStateIndex)
		{
			StartCoroutine(resetSystemWhenBuildingFinishedGenerating());
		}
	}

	private void WaterBreakHazard_WaterPipeBreakGlobal(Vector3 hazardPos, float spreadRadius)
	{
		if(dropBrokenPipeSignAudio != null)
		{
			dropBrokenPipeSignAudio.pulseValue(1f);
		}
	}

	private void FireHazard_FireSpreadGlobal(FireHazard hazard, float spreadRadius)
	{
		// Each spread while the sprinkler is on resets its timer, so the sound fades out only
		// after sprinklerOnDuration passes with no further spread.
		if(!isAnySprinklerAlive)
		{
			isAnySprinklerAlive = true;
			StartCoroutine(fadeVolume(true, sprinklerAudio));
		}
		else
		{
			sprinklerAudioTimer = 0f;
		}
	}
	#endregion

	#region Water Control

	/// <summary>
	/// The head of the list is the active action; later entries wait until it is removed.
	/// </summary>
	private WaterAction getCurrentWaterAction()
	{
		if(waterActions.Count > 0)
		{
			currentWaterAction = waterActions[0];
			return currentWaterAction;
		}
		return null;
	}

	private void HandleLayerEnabled(int stateIndex)
	{
		currentLayerStateIndex = stateIndex;
		if (stateIndex == TargetStateIndex)
		{
			initialFlowUpThroughSystem();
		}
		else if(waterLoopAudio != null && waterLoopAudio.value > 0)
		{
			fadeWaterLoop(false);
		}
	}

	private IEnumerator resetSystemWhenBuildingFinishedGenerating()
	{
		yield return new WaitForSeconds(1f); // one second delay so the tanks can detect it too, so the setFilledDirectly will work
		initialFlowUpThroughSystem();
	}

	/// <summary>
	/// Thresholds are recalculated first so the tanks match the current layout. Then the water
	/// drops to ground, the queue is replaced by one fill from ground to the top floor, every
	/// section from index 0 up is marked functional, and all signs are removed.
	/// </summary>
	private void initialFlowUpThroughSystem()
	{
		for (int i = 0; i < tanks.Count; i++)
		{
			tanks[i].CalculateSectionContentsAndThresholds();
		}

		float topFloorWorldYTarget = BuildingGenerator.sharedInstance.TopFloorWorldPositionY;
		ResetWaterSystem();
		waterActions.Clear();
		WaterAction wActionToFillFirstFloor = new WaterAction(this, true, BuildingGenerator.sharedInstance.GroundLevel.y, topFloorWorldYTarget);
		waterActions.Add(wActionToFillFirstFloor);

		// reset the water level index value
		if(waterPumpHazardManager != null)
			waterPumpHazardManager.setUtilitySectionAndAboveFunctional(0);
		removeAllHazardSigns();
	}

	private void removeAllHazardSigns()
	{
		UtilityHazardSign[] allHazards = this.GetComponentsInChildren<UtilityHazardSign>();
		for(int i = 0; i < allHazards.Length; i++)
		{
			allHazards[i].removeHazard();
		}
	}

	/// <summary>
	/// Duplicates are ignored, and the list is re-sorted on every add and remove so indices stay in
	/// floor order.
	/// </summary>
	private void HandleTankAdded(UtilitySectionController tank)
	{
		if (!tanks.Contains(tank))
		{
			tanks.Add(tank);
		}

		tanks.Sort((UtilitySectionController a, UtilitySectionController b)
		           => { return a.utilityFloorNumber.CompareTo(b.utilityFloorNumber); });
	}

	private void HandleTankRemoved(UtilitySectionController tank)
	{
		if (tanks.Contains(tank))
		{
			tanks.Remove(tank);
		}

		tanks.Sort((UtilitySectionController a, UtilitySectionController b)
		           => { return a.utilityFloorNumber.CompareTo(b.utilityFloorNumber); });
	}

	private void SetGlobalUpGoingPipesWaterLevel(float waterLevel)
	{
		// A global shader value, so every material reading it sees the same level without
		// per-object updates.
		Shader.SetGlobalFloat("_GlobalLiquidPositionY", waterLevel);
	}

	private void ResetWaterSystem()
	{
		userPumpedWaterLevel = BuildingGenerator.sharedInstance.GroundLevel.y;
		float lvl = BuildingGenerator.sharedInstance.GroundLevel.y;

		SetGlobalUpGoingPipesWaterLevel(lvl);
		for(int i = 0; i < tanks.Count; i++)
		{
			tanks[i].ClearWater();		
		}
	}

	public void Update()
	{
		// A new action is started on the frame it becomes the head; a finished one is removed and
		// its successor is started in the same frame.
		currentWaterAction = getCurrentWaterAction();
		if(currentWaterAction != null)
		{
			if(!currentWaterAction.isStarted)
			{
				currentWaterAction.startAction();
			}
			else if(currentWaterAction.isFinished)
			{
				removeAction(currentWaterAction);
				currentWaterAction = getCurrentWaterAction();
				if(currentWaterAction != null)
					currentWaterAction.startAction();
			}
		}

		// While a move is active the level advances only when canIncreaseWaterLevel is set, but
		// the tank checks below still run while it is paused.
		if (isPumpingWater)
		{
			if (canIncreaseWaterLevel)
			{
				SetGlobalUpGoingPipesWaterLevel(userPumpedWaterLevel);
				if (isFilling)
				{
					// The check comes before the step, so the level can pass the target by up to
					// one frame's step. For example, with target 10, level 9.95 and a 0.02 s
					// frame, the level becomes 10.07; the next frame ends the move and sets
					// savedWaterLevel to exactly 10.
					if (userPumpedWaterLevel <= targetFillLevel)
					{
						userPumpedWaterLevel += Time.deltaTime * waterTravelSpeed;
					}
					else
					{
						isPumpingWater = false;
						savedWaterLevel = targetFillLevel;
						if(currentWaterAction != null)
						{
							// isFinished is set a second later, so the next action starts no
							// sooner than one second after this one ends.
							StartCoroutine(finishWaterAction(currentWaterAction));
						}
					}
				}
				else
				{
					if (userPumpedWaterLevel >= targetFillLevel)
					{
						userPumpedWaterLevel -= Time.deltaTime * waterTravelSpeed;
					}
					else
					{
						isPumpingWater = false;
						savedWaterLevel = targetFillLevel;
						if(currentWaterAction != null)
						{
							StartCoroutine(finishWaterAction(currentWaterAction));
						}
					}
				}
			}
			
			// On every frame that the level is above a tank's fill height and the tank is not
			// Filled, the rise is paused and the tank is asked to fill again with the callback
			// that resumes it. Below the tank's empty height, the tank is asked to empty.
			for (int i = 0; i < tanks.Count; i++)
			{
				if (userPumpedWaterLevel > tanks[i].LevelToTriggerFill)
				{
					if (tanks[i].currentWaterState != BuildingEnums.FillState.Filled)
					{
						canIncreaseWaterLevel = false;
						tanks[i].TriggerWaterFill(PumpFinishCallBack);
					}
				}
				else if(userPumpedWaterLevel < tanks[i].LevelToTriggerEmpty)
				{
					tanks[i].TriggerWaterEmpty();
				}
			}
		}
		else
		{
			// The repair timer counts only while no water is moving and keeps its value during
			// moves; with fixHazardInterval at 10, repairAll runs once per ten idle seconds.
			if(repairTimer < fixHazardInterval)
			{
				repairTimer += Time.deltaTime;
			}
			else if(repairTimer >= fixHazardInterval)
			{
				repairAll();
				repairTimer = 0;
			}
		}

		if(isAnySprinklerAlive)
		{
			if(sprinklerAudioTimer < sprinklerOnDuration)
			{
				sprinklerAudioTimer += Time.deltaTime;
			}
			else
			{
				isAnySprinklerAlive = false;
				sprinklerAudioTimer = 0f;
				StartCoroutine(fadeVolume(false, sprinklerAudio));
			}
		}
	}

	IEnumerator finishWaterAction(WaterAction action)
	{
		yield return new WaitForSeconds(1f);
		action.isFinished = true;
	}

	private void removeAction(WaterAction action)
	{
		if(waterActions.Contains(action))
		{
			waterActions.Remove(action);
		}
	}

	/// <summary>
	/// Sets the level directly to startLevel, so the pipes jump there before rising; the loop sound
	/// fades in.
	/// </summary>
	private void triggerFill(float startLevel, float endLevel)
	{
		isPumpingWater = true;
		targetFillLevel = endLevel;
		userPumpedWaterLevel = startLevel;
		isFilling = true;
		fadeWaterLoop(true);
	}

	/// <summary>
	/// Same as triggerFill but moving downward, and the loop sound fades out while the water
	/// drains.
	/// </summary>
	private void triggerEmpty(float startLevel, float endLevel)
	{
		isFilling = false;
		isPumpingWater = true;
		targetFillLevel = endLevel;
		userPumpedWaterLevel = startLevel;
		fadeWaterLoop(false);
	}

	/// <summary>
	/// Stopping the previous fade first keeps two fades from writing the loop volume at once.
	/// </summary>
	private void fadeWaterLoop(bool toFadeIn)
	{
		if(waterLoopFade != null) StopCoroutine(waterLoopFade);
		waterLoopFade = StartCoroutine(fadeVolume(toFadeIn, waterLoopAudio));
	}

	/// <summary>
	/// Volume moves by Time.deltaTime per frame, so a full fade takes about one second, and a fade
	/// in from 0.4 takes about 0.6 s. With a null audio the loop still runs for that time.
	/// </summary>
	private IEnumerator fadeVolume(bool toFadeIn, AudioVariableInfo audio)
	{
		float targetVol = toFadeIn ? 1f : 0f;
		if(toFadeIn)
		{
			float vol = audio != null ? audio.value : 0f;
			while(vol < targetVol)
			{
				vol += Time.deltaTime;
				if(audio != null)
				{
					audio.setValue(vol);
				}
				yield return new WaitForEndOfFrame();
			}
		}
		else
		{
			float vol = audio != null ? audio.value : 1f;
			while (vol > targetVol)
			{
				vol -= Time.deltaTime;
				if(audio != null)
				{
					audio.setValue(vol);
				}
				yield return new WaitForEndOfFrame();
			}
		}
	}
	
	/// <summary>
	/// Recalculates each tank's thresholds, then instantly fills every tank whose fill height is at
	/// or below waterLevel.
	/// </summary>
	private void setWaterFilledDirectly(float waterLevel)
	{
		for(int i = 0; i < tanks.Count; i++)
		{
			tanks[i].CalculateSectionContentsAndThresholds();

			if(waterLevel >= tanks[i].LevelToTriggerFill)
			{
				tanks[i].FillWaterDirectlyWithoutFlow();
			}
		}

		SetGlobalUpGoingPipesWaterLevel(userPumpedWaterLevel);
	}
	
	public void pumpFloorGreenLightCallback()
	{
		canIncreaseWaterLevel = true;
	}
	
	/// <summary>
	/// Each call adds WaterAddPerPump while the rise is allowed and the level is not above the top
	/// floor, so the level can end up to one step past it; with the top at 30, level 29.5 and a
	/// step of 2.5, the level becomes 32.
	/// </summary>
	public void PumpMoreWater()
	{
		if (canIncreaseWaterLevel && userPumpedWaterLevel <= BuildingGenerator.sharedInstance.TopFloorWorldPositionY)
		{
			userPumpedWaterLevel += WaterAddPerPump;
		}
	}

	#endregion
	
	#region Hazard Fixing
	
	public void breakAtUtilitySection(int index, bool isBasementSection = false) // increasing order
	{
		// spawns hazard sign
		spawnHazardSignage(index, isBasementSection);

		// The draining action and hazard mark are added only when isPumpFunctional(index) returns
		// true. The action drains from savedWaterLevel down to this tank's bottom, or to
		// savedWaterLevel itself if the tank entry is null.
		bool isTankFunctional = !waterPumpHazardManager.isPumpFunctional(index);

		if(!isTankFunctional)
		{
			float tankBottomLevel = savedWaterLevel;
			if(tanks[index] != null)
			{
				tankBottomLevel = tanks[index].BottomFloorWorldY;
			}
			waterPumpHazardManager.setUtilitySectionHasHazard(index);
			WaterAction breakAction = new WaterAction(this, false, savedWaterLevel, tankBottomLevel);
			waterActions.Add(breakAction);
		}

		// sets the hazard state on utilities above the index
		for (int i = index; i < tanks.Count; i++)
		{
			UtilitySectionController tank = tanks[i];
			if(tank != null)
			{
				tank.setSectionHealthState(false);
			}
		}
	}

	/// <summary>
	/// When any section is broken, this refills from the lowest broken section up and clears every
	/// sign; in either case it then marks every tank healthy.
	/// </summary>
	private void repairAll()
	{
		int lowestIndex = waterPumpHazardManager.lowestIndexBroken();
		if(lowestIndex >= 0)
		{
			repairAllAboveUtilitySections(lowestIndex);
			removeAllHazardSigns();
		}


		for (int i = 0; i < tanks.Count; i++)
		{
			UtilitySectionController tank = tanks[i];
			if (tank != null)
			{
				tank.setSectionHealthState(true);
			}
		}
	}

	/// <summary>
	/// The basement sign sits 0.1 below ground and other signs sit at the tank's fill height, all
	/// at ground x plus hazardSignXOffsetWithCenter. Signs are parented to the pump so
	/// removeAllHazardSigns finds them as children.
	/// </summary>
	private void spawnHazardSignage(int indexOfUtilsSection, bool isBasementSection = false)
	{
		float levelOfTank;
		float levelXOfTank;
		if(isBasementSection)
		{
			levelOfTank = BuildingGenerator.sharedInstance.GroundLevel.y - .1f; // offset between the water level is wanted here
			levelXOfTank = BuildingGenerator.sharedInstance.GroundLevel.x + hazardSignXOffsetWithCenter;
		}
		else
		{
			levelOfTank = tanks[indexOfUtilsSection].LevelToTriggerFill;
			levelXOfTank = BuildingGenerator.sharedInstance.GroundLevel.x + hazardSignXOffsetWithCenter;
		}
		GameObject hazard = Instantiate(hazardPrefab, new Vector3(levelXOfTank, levelOfTank, 0), Quaternion.identity) as GameObject;
		hazard.transform.parent = this.transform;
		hazard.GetComponent<PlumbingHazardSign>().globalWaterPump = this;
		hazard.GetComponent<PlumbingHazardSign>().utilitySectionIndex = indexOfUtilsSection;
	}

	/// <summary>
	/// Queues a fill from the given section's bottom to the top floor rather than starting it, so
	/// it runs after any action already queued.
	/// </summary>
	public void repairAllAboveUtilitySections(int startUtilityIndex)
	{
		float topFloorWorldY = BuildingGenerator.sharedInstance.TopFloorWorldPositionY;
		float utilStartLevel = tanks[startUtilityIndex].BottomFloorWorldY;

		WaterAction repairAction = new WaterAction(this, true, utilStartLevel, topFloorWorldY);
		waterActions.Add(repairAction);

		if(waterPumpHazardManager != null)
		{
			waterPumpHazardManager.setUtilitySectionAndAboveFunctional(startUtilityIndex);
		}
	}

	/// <summary>
	/// Pairs tanks with hazard manager pumps by index, filling or clearing each tank without
	/// animation. It then puts the shader level at the fill height of the highest functional
	/// section, when that index has a tank.
	/// </summary>
	public void updateAllSectionsStatus()
	{
		List<WaterPumpHazardManager.WaterPump> allPumps = waterPumpHazardManager.allPossiblePumps;
		for(int i = 0; i < tanks.Count; i++)
		{
			WaterPumpHazardManager.WaterPump pump = allPumps[i];
			UtilitySectionController tank = tanks[i];
			if(pump != null && tank != null)
			{
				if(pump.isFunctional)
				{
					tank.FillWaterDirectlyWithoutFlow();
				}
				else
				{
					tank.ClearWater();
				}
			}
		}

		int highestFunctionIndex = waterPumpHazardManager.highestIndexFunctionSection();
		if(highestFunctionIndex <= tanks.Count -1 && highestFunctionIndex >= 0)
		{
			float level = tanks[highestFunctionIndex].LevelToTriggerFill;
			SetGlobalUpGoingPipesWaterLevel(level);
		}
	}

	/// <summary>
	/// Since sectionBrokenUp starts at -1, the first branch is taken. The fill starts at once from
	/// savedWaterLevel to the top floor without going through the queue, and every tank from
	/// repairIndex to the last is marked healthy.
	/// </summary>
	public void repairHazardAtUtilitySection(int repairIndex)
	{
		float newWaterLevel = savedWaterLevel;
		int sectionBrokenUp = -1;
		int tillIndex = repairIndex;

		if(sectionBrokenUp == -1)
		{
			newWaterLevel = BuildingGenerator.sharedInstance.TopFloorWorldPositionY;
			tillIndex = tanks.Count -1;
		}
		else if(sectionBrokenUp > (repairIndex + 1))
		{
			newWaterLevel = tanks[sectionBrokenUp].BottomFloorWorldY;
			tillIndex = sectionBrokenUp - 1;
		}
		else
		{
			newWaterLevel = tanks[repairIndex].LevelToTriggerFill;
			tillIndex = repairIndex;
		}

		triggerFill(savedWaterLevel, newWaterLevel);
		waterPumpHazardManager.setUtilitySectionAndAboveFunctional(repairIndex);
		for(int i = repairIndex; i <= tillIndex; i++)
		{
			tanks[i].setSectionHealthState(true);
		}
	}

	/// <summary>
	/// Moves the level itself each frame instead of through Update's target logic. It lifts any
	/// pause first and sets savedWaterLevel once the level passes endLevel.
	/// </summary>
	private IEnumerator triggerFillAnimatedSequence(float startLevel, float endLevel)
	{
		isPumpingWater = true;
		canIncreaseWaterLevel = true;
		userPumpedWaterLevel = startLevel;
		while (userPumpedWaterLevel <= endLevel)
		{
			userPumpedWaterLevel += Time.deltaTime * waterTravelSpeed;
			yield return new WaitForEndOfFrame();
		}
		savedWaterLevel = endLevel;
		isPumpingWater = false;
		yield return new WaitForSeconds(waterTravelSpeed);
	}

	private IEnumerator triggerEmptyAnimatedSequence(float startLevel, float endLevel)
	{
		isPumpingWater = true;
		canIncreaseWaterLevel = true;
		userPumpedWaterLevel = startLevel;
		while (userPumpedWaterLevel >= endLevel)
		{
			userPumpedWaterLevel -= Time.deltaTime * waterTravelSpeed;
			yield return new WaitForEndOfFrame();
		}
		savedWaterLevel = endLevel;
		isPumpingWater = false;
	}

	private float desiredWaterLevel()
	{
		int firstBroken = -1;
		if(firstBroken == -1)
		{
			return BuildingGenerator.sharedInstance.TopFloorWorldPositionY;
		}
		else if(firstBroken > 0)
		{
			return tanks[firstBroken].BottomFloorWorldY;
		}
		
		return BuildingGenerator.sharedInstance.GroundLevel.y;
	}
	
	#endregion // Hazard Fixing
}
