using UnityEngine;

public class WaterCloseupSetup : MonoBehaviour {
	public FloorVisibility floorVisibility;
	
	// Use this for initialization
	void Start () {
		BuildingGenerator.sharedInstance.addDefaultFloors();
	}
}
