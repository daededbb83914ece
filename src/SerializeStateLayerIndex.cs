/*
 * Saves and restores StateBehaviorManager's current state index as "layer"/"state". On load, it
 * also selects that state's UUID in the layers controller.
 */
using UnityEngine;

public class SerializeStateLayerIndex : SerializeStateAbstract
{	
	public BuildingLayersController layersController;
	
	private int _stateIndex;
	
	public bool allowNavigationStateToOverride = true;

	public override void Awake() {
		base.Awake();
		matchCacheToCurrent();
	}
	
	public void matchCacheToCurrent() {
		if(StateBehaviorManager.sharedInstance != null) {
			_stateIndex = StateBehaviorManager.sharedInstance.currentStateIndex;
		}
	}
	public void matchCurrentToCache() {
		if(StateBehaviorManager.sharedInstance != null) {
			// The UUID is read after setStateIndex, so the layers controller gets the state just
			// restored.
			StateBehaviorManager.sharedInstance.setStateIndex(_stateIndex);
			layersController.setSelectedStateUUID(StateBehaviorManager.sharedInstance.currentStateUUID,true);
		}
	}

	public override void serialize(JSONObject obj) {
		if(serializationEnabled) {
			JSONObject layer = new JSONObject();
			obj.AddField("layer",layer);
			
			matchCacheToCurrent();
			
			layer.AddField("state",_stateIndex);
		}
	}
	
	public override void deserialize(JSONObject obj) {			
		if(serializationEnabled) {
			// With allowNavigationStateToOverride set, the saved layer is applied only when
			// NavigationState.deserializeSelectedLayer is true; when it is cleared, the saved
			// layer is always applied.
			if(!allowNavigationStateToOverride || NavigationState.deserializeSelectedLayer) {
				JSONObject layer = obj["layer"];
				if(layer != null) {
					JSONObject state = layer["state"];
					if(state != null) {
						_stateIndex = state.i;
						matchCurrentToCache();
					}
				}
			}
		}
	}
	
	public override bool shouldUpdate() {
		return (_stateIndex != StateBehaviorManager.sharedInstance.currentStateIndex);
	}
}
