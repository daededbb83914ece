using UnityEngine;
using System.Collections.Generic;

public class PlumbingHazardController : HazardController {

	public GlobalWaterPump globalWaterPump;

	private List<WaterPump> allPossiblePumps = new List<WaterPump>();
	public GameObject wrench;
	public bool debug;

	private class WaterPump {
		public int index;
		public bool isInitialized;
		public bool isFunctional;

		public bool hasHazard;
		public WaterPump (int _index) {
			index = _index;
			isInitialized = false;
			isFunctional = true;
			hasHazard = false;
		}
	}

	public int currentLowestBrokenPumpIndex {
		get;private set;
	}


	


#region Overridden Methods for the interval / update loop
	protected override void triggerHazard() {
		// find the first functional smallest pump index
		int lowestFunctationalPumpIndex = -1;
		for (int i=0; i<allPossiblePumps.Count; i++) {
			WaterPump pump = allPossiblePumps [i];
			if (pump.isInitialized && pump.isFunctional) {
				lowestFunctationalPumpIndex = i;
			}
		}

		// bail if we cannot break
		if (lowestFunctationalPumpIndex == -1) {
			return;
		}

		// get randomly (inclusive broken indices)
		int brokenPumpIndex = Random.Range (0, lowestFunctationalPumpIndex + 1);
		
		// everything from this index on is broken
		for (int i=0; i<allPossiblePumps.Count; i++) {
			allPossiblePumps [i].isFunctional = (i < brokenPumpIndex);
		}
		
		globalWaterPump.breakAtUtilitySection (brokenPumpIndex);
		
		// set current index towards the index of the lowest broken pump
		currentLowestBrokenPumpIndex = brokenPumpIndex;
	}

	public override void Start() {
		base.Start ();
		
		
		
		{
			// Initialize all possible pumps
			for (int i=0; i<(BuildingGenerator.sharedInstance.maxFloorCount / BuildingGenerator.sharedInstance.NumFloorsPerUtilitySection); i++) {
				WaterPump pump = new WaterPump(i);
				allPossiblePumps.Add(pump);
			}
			
			// init
			currentLowestBrokenPumpIndex = -1;

			// Debug the time interval etc
			if (debug) {
				intervalRange = new Vector2(10f, 20f);
			}
		}
	}

	public override void Update() {
		base.Update ();
		{// check whether we have a wrench to display
			bool hasHazard = false;
			for (int i=0; i<allPossiblePumps.Count; i++) {
				if (allPossiblePumps[i].hasHazard) {
					hasHazard = true;
					break;
				}
			}

			wrench.SetActive(hasHazard);
		}
	}
#endregion

#region Layer handling
	protected override void HandleLayerEnabled (int stateIndex)
	{
		base.HandleLayerEnabled (stateIndex);
		
		int numInitializedPumps = globalWaterPump.tanksCount;
		for (int i=0; i<allPossiblePumps.Count; i++) {
			allPossiblePumps [i].isInitialized = (i < numInitializedPumps);
		}
	}
#endregion

	public void setUtilitySectionFunctional (int sectionIndex, bool isFunctional) {
		if (sectionIndex < allPossiblePumps.Count) {
			allPossiblePumps [sectionIndex].isFunctional = isFunctional;
		}
	}
	
	public void setUtilitySectionHasHazard (int sectionIndex, bool hasHazard) {
		if (sectionIndex < allPossiblePumps.Count) {
			allPossiblePumps [sectionIndex].hasHazard = hasHazard;
		}
	}

	public int nextBrokenByHazardSectionIndex (int fromIndex) {
		for (int i=fromIndex+1; i<allPossiblePumps.Count; i++) {
			WaterPump pump = allPossiblePumps [i];
			if (pump.isInitialized && pump.hasHazard) {
				return i;
			}
		}

		return -1;
	}

	/// <summary>
	/// Used to start/stop the hazard controller from triggering anything. Useful if we are auto showing the wrench
	/// </summary>
	/// <param name="toEnable">If set to <c>true</c> to enable.</param>
	public void enableTimer(bool toEnable) {
		_isControllerEnabled = toEnable;
	}
}
