/*
 * Reads a building-top index from the "top"/"index" node, the same node SerializeStateTopsBuilding
 * writes, and applies it to a MinatureBuilding's buildingTopIndex. serialize writes nothing, so
 * this component only loads.
 */
using UnityEngine;

public class DeserializeStateTopsBuildingSkyline : SerializeStateAbstract
{
	public MinatureBuilding serializeObject;

	private int _buildingTopIndex;
	private int _facadeIndex;

	public override void Awake() {
		base.Awake();
		if(serializeObject == null) {
			serializeObject = GetComponent<MinatureBuilding>();
		}
	}
	
	public void matchCurrentToCache() {
		if(serializeObject != null) {
			serializeObject.buildingTopIndex = _buildingTopIndex;
		}
	}

	public override void serialize(JSONObject obj) {

	}
	
	/// <summary>
	/// A missing "top" or "index" node leaves both the cache and the building untouched.
	/// </summary>
	public override void deserialize(JSONObject obj) {
		if(serializationEnabled) {			
			JSONObject top = obj["top"];	
			if(top != null) {
				JSONObject i = top["index"];
				if(i != null) {
					_buildingTopIndex = i.i;
					matchCurrentToCache();                    
				}
			}		
		}
	}
	
	public override bool shouldUpdate() {
		return (_buildingTopIndex != serializeObject.buildingTopIndex);
	}
}
