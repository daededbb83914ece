/*
 * Saves and restores the facade index of a CycleThroughFacades as "facade"/"index", the same node
 * SerializeStateMinatureBuilding reads. The component is taken from this object when unassigned,
 * and the cache is filled in Awake and refreshed before each write.
 */
using UnityEngine;

public class SerializeStateFacade : SerializeStateAbstract {

	public CycleThroughFacades cycleThroughFacades;

	private int _currentIndex;

	public override void Awake() {
		base.Awake();
		if(cycleThroughFacades == null) {
			cycleThroughFacades = GetComponent<CycleThroughFacades>();
		}
		matchCacheToCurrent();
	}

	public void matchCacheToCurrent() {
		if(cycleThroughFacades != null) {
			_currentIndex = cycleThroughFacades.currentIndex;
		}
	}
	public void matchCurrentToCache() {
		if(cycleThroughFacades != null) {
			cycleThroughFacades.currentIndex = _currentIndex;
		}
	}
	
	public override void serialize(JSONObject obj) {
		if(serializationEnabled) {
			JSONObject facade = new JSONObject();
			obj.AddField("facade",facade);
			matchCacheToCurrent();
			facade.AddField("index",_currentIndex);
		}
	}
	
	public override void deserialize(JSONObject obj) {			
		if(serializationEnabled) {
			JSONObject facade = obj["facade"];
			if(facade != null) {
				JSONObject i = facade["index"];
				if(i != null) {
					_currentIndex = i.i;
					matchCurrentToCache();
				}
			}
		}
	}
	
	/// <summary>
	/// True when the live index has moved away from the last cached or loaded value.
	/// </summary>
	public override bool shouldUpdate() {
		return (_currentIndex != cycleThroughFacades.currentIndex);
	}
}
