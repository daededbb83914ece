/*
 * Saves the building generator's floor count under "building"/"floors", which
 * SerializeStateMinatureBuilding reads back; deserialize leaves the building alone. The cache is
 * filled in Awake and again before each write, and shouldUpdate compares it with the live floor
 * count.
 */
using UnityEngine;

public class SerializeStateBuilding : SerializeStateAbstract
{
	public BuildingGenerator serializeObject;

	private int _floorCount;
	
	public override void Awake() {
		base.Awake();
		if(serializeObject == null) {
			serializeObject = GetComponent<BuildingGenerator>();
		}
		matchCacheToCurrent();
	}
	
	public void matchCacheToCurrent() {
		if(serializeObject != null) {
			_floorCount = serializeObject.floorCount;
		}
	}

	public override void serialize(JSONObject obj) {
		if(serializationEnabled) {
			JSONObject building = new JSONObject();
			obj.AddField("building",building);
			matchCacheToCurrent();
			building.AddField("floors",_floorCount);
		}
	}
	
	public override void deserialize(JSONObject obj) {			
	}
	
	public override bool shouldUpdate() {
		return (_floorCount != serializeObject.floorCount);
	}
}
