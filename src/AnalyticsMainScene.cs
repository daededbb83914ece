/*
 * Records first-time discoveries in the main scene: each feature event maps to a fixed key that
 * doEventOnce logs once per stored flag, while opening the tray is logged every time. Rotating a
 * settings gear marks the settings as edited. On disable, after all handlers are removed, the
 * current sound, language, label and color settings are logged together as a single event.
 */
using System.Collections.Generic;

public class AnalyticsMainScene : AnalyticsAbstractScene
{
	public TBTraySlideAndToggle trayLogic;
	public SpawnBuildingTopOnPan cycleBuildingTops;
	public CycleThroughFacades cycleFacades;
	public CrossSectionControl crossSectionSlider;
	/// <summary>
	/// Set only by gear rotation and never cleared, so once it is set, every later disable of this
	/// instance logs the settings.
	/// </summary>
	private bool _settingsEdited = false;
	
	/// <summary>
	/// Every referenced component must be assigned, since their events are subscribed without null
	/// checks. The static events are removed in OnDisable because they would otherwise keep calling
	/// this component after it is gone.
	/// </summary>
	protected override void OnEnable ()
	{
		trayLogic.TrayMoved += TrayLogic_TrayMoved;
		cycleBuildingTops.BuildingTopChanged += SpawnBuildingTops_BuildingTopChanged;
		cycleFacades.BuildingFacadeChanged += CycleFacades_BuildingFacadeChanged;
		crossSectionSlider.CrossSectionControlValueChanged += CrossSectionSlider_CrossSectionControlValueChanged;
		FireHazard.FireSpreadGlobal += FireHazard_FireSpreadGlobal;
		WaterBreakHazard.WaterPipeBreakGlobal += WaterBreakHazard_WaterPipeBreakGlobal;
		WaterBreakHazard.WaterPumpRepairGlobal += WaterBreakHazard_WaterPumpRepairGlobal;
		PeopleManager.TappedPersonForElevator += PeopleManager_TappedPersonForElevator;
		Elevator.ElevatorTappedFirstTimeAnalytics += Elevator_ElevatorTappedFirstTimeAnalytics;
		CONTENT_TopperTapAction.TapBuildingTopFirstTimeAnalytics += CONTENT_TopperTapAction_TapBuildingTopFirstTimeAnalytics;
		ParticleAndRoomInteractionOnTap.TapLightOnAnlytics += ParticleAndRoomInteractionOnTap_TapLightOnAnlytics;
		GlobalElectricityController.BlackoutAnimationFinished += GlobalElectricityController_BlackoutAnimationFinished;
		ThemeChangeButton.TapNewColorAnalytics += ThemeChangeButton_TapNewColorAnalytics;
		TBTrayGearAnimate.GearRotated += TBTrayGearAnimate_GearRotated;
	}

	protected override void OnDisable ()
	{
		trayLogic.TrayMoved -= TrayLogic_TrayMoved;
		cycleBuildingTops.BuildingTopChanged -= SpawnBuildingTops_BuildingTopChanged;
		cycleFacades.BuildingFacadeChanged -= CycleFacades_BuildingFacadeChanged;
		crossSectionSlider.CrossSectionControlValueChanged -= CrossSectionSlider_CrossSectionControlValueChanged;
		FireHazard.FireSpreadGlobal -= FireHazard_FireSpreadGlobal;
		WaterBreakHazard.WaterPipeBreakGlobal -= WaterBreakHazard_WaterPipeBreakGlobal;
		WaterBreakHazard.WaterPumpRepairGlobal -= WaterBreakHazard_WaterPumpRepairGlobal;
		PeopleManager.TappedPersonForElevator -= PeopleManager_TappedPersonForElevator;
		Elevator.ElevatorTappedFirstTimeAnalytics -= Elevator_ElevatorTappedFirstTimeAnalytics;
		CONTENT_TopperTapAction.TapBuildingTopFirstTimeAnalytics -= CONTENT_TopperTapAction_TapBuildingTopFirstTimeAnalytics;
		ParticleAndRoomInteractionOnTap.TapLightOnAnlytics -= ParticleAndRoomInteractionOnTap_TapLightOnAnlytics;
		GlobalElectricityController.BlackoutAnimationFinished -= GlobalElectricityController_BlackoutAnimationFinished;
		ThemeChangeButton.TapNewColorAnalytics -= ThemeChangeButton_TapNewColorAnalytics;
		TBTrayGearAnimate.GearRotated -= TBTrayGearAnimate_GearRotated;
		//Put this last to capture settings edited after moving sliders
		exitAnalytics();
	}

	void CrossSectionSlider_CrossSectionControlValueChanged (CrossSectionControl control, float left, float right, bool byUser)
	{
	}
	
	void TBTrayGearAnimate_GearRotated ()
	{
		_settingsEdited = true;
	}
	
	void exitAnalytics ()
	{
		// Settings are logged only if a gear was rotated while this component was enabled. The
		// values are read at disable time, so the final values are sent, not the ones current when
		// the gear turned.
		if (_settingsEdited) {
			TBSettingsManager settings = TBSettingsManager.sharedInstance;
			Dictionary<string,object> eventProperties = new Dictionary<string, object> {
				{ "Sound Setting", settings.audioOn() },
				{ "Language Setting", settings.language() },
				{ "Label Setting", settings.labelsOn() },
				{ "Color Setting", settings.color }
			};
			Amplitude.Instance.logEvent ("Gear Settings", eventProperties);
		}
	}

	void TrayLogic_TrayMoved (TBTraySlideAndToggle logic, bool open, float duration)
	{
		// Only opening is logged, and every opening counts, not just the first; closing the tray
		// sends nothing.
		if (open) Amplitude.Instance.logEvent("Open Tray");
	}
	

	void WaterBreakHazard_WaterPipeBreakGlobal (UnityEngine.Vector3 hazardPosition, float spreadRadius)
	{
		doEventOnce ("Discovery - Water Breaks");
	}
	
	void FireHazard_FireSpreadGlobal (FireHazard hazard, float spreadRadius)
	{
		doEventOnce ("Discovery - Fire");
	}
	
	void SpawnBuildingTops_BuildingTopChanged ( UnityEngine.GameObject currentTop, bool byUser)
	{
		// A change the event reports with byUser false does not count as a discovery.
		if (byUser) {
			doEventOnce ("Discovery - Change Top");
		}
	}
	
	void CycleFacades_BuildingFacadeChanged (UnityEngine.GameObject currentTop, bool byUser)
	{
		if (byUser) {
			doEventOnce ("Discovery - Change Facade");
		}
	}
	
	void WaterBreakHazard_WaterPumpRepairGlobal (int utilityFloorNumber)
	{
		doEventOnce ("Discovery - Fix water break");
	}
	
	/// <summary>
	/// The elevator's first tap and tapping a person for the elevator share one key, so whichever
	/// happens first sets the flag and the other never logs.
	/// </summary>
	void LogElevatorEvent ()
	{
		doEventOnce ("Discovery - Elevator Person Load");
	}

	void Elevator_ElevatorTappedFirstTimeAnalytics (Elevator elevator, int floorIndex)
	{
		LogElevatorEvent ();
	}

	void PeopleManager_TappedPersonForElevator ()
	{
		LogElevatorEvent ();
	}

	void CONTENT_TopperTapAction_TapBuildingTopFirstTimeAnalytics ()
	{
		doEventOnce ("Discovery - Tap Top");
	}

	void ParticleAndRoomInteractionOnTap_TapLightOnAnlytics ()
	{
		doEventOnce ("Discovery - Electricity Rooms");
	}

	void GlobalElectricityController_BlackoutAnimationFinished ()
	{
		doEventOnce ("Discovery - Blackout");
	}

	void ThemeChangeButton_TapNewColorAnalytics ()
	{
		doEventOnce ("Discovery - Change Color");
	}
}
