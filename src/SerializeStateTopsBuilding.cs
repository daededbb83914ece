/*
 * Saves and restores the building-top index of a SpawnBuildingTopOnPan as "top"/"index", the node
 * DeserializeStateTopsBuildingSkyline also reads. The component is taken from this object when
 * unassigned, and the cache is refreshed in Awake and before each write.
 */
using UnityEngine;

public class SerializeStateTopsBuilding : SerializeStateAbstract
{
	public SpawnBuildingTopOnPan spawnBuildingTopOnPan;
	
	private int _topIndex;
	
	public override void Awake() {
		base.Awake();
		if(spawnBuildingTopOnPan == null) {
			spawnBuildingTopOnPan = GetComponent<SpawnBuildingTopOnPan>();
		}
		matchCacheToCurrent();
	}

	public void matchCacheToCurrent() {
		if(spawnBuildingTopOnPan != null) {
			_topIndex = spawnBuildingTopOnPan.topIndex;
		}
	}

	public void matchCurrentToCache() {
		if(spawnBuildingTopOnPan != null) {
			spawnBuildingTopOnPan.topIndex = _topIndex;
		}
	}

	public override void serialize(JSONObject obj) {
		if(serializationEnabled) {
			JSONObject top = new JSONObject();
			obj.AddField("top",top);
			matchCacheToCurrent();
			top.AddField("index",_topIndex);
		}
	}
	
	public override void deserialize(JSONObject obj) {			
		if(serializationEnabled) {
			JSONObject top = obj["top"];
			if(top != null) {
				JSONObject i = top["index"];
				// A missing "top" or "index" node leaves both the cache and the spawner unchanged.
				if(i != null) {
					_topIndex = i.i;
					matchCurrentToCache();
				}
			}
		}
	}
	
	public override bool shouldUpdate() {
		return (_topIndex != spawnBuildingTopOnPan.topIndex);
	}
}
