/*
 * Walks every SerializeStateAbstract under gameContainerToSerialize, inactive ones included, and
 * calls save on each. restore calls restore only on components whose shouldUpdate reports a
 * difference between the cache and the live state.
 */
using UnityEngine;

public class GMLevelRestore : MonoBehaviour {

	public GameObject gameContainerToSerialize;
	
	
	public void save() {
		SerializeStateAbstract[] states = 
			gameContainerToSerialize.GetComponentsInChildren<SerializeStateAbstract>(true);
		
		for(int i=0; i < states.Length; i++) {
			states[i].save();
		}
	}	
	
	public void restore() {
		SerializeStateAbstract[] states = 
			gameContainerToSerialize.GetComponentsInChildren<SerializeStateAbstract>(true);
		
		for(int i=0; i < states.Length; i++) {
			if(states[i].shouldUpdate()) {	
				states[i].restore();
			}
		}
	}
}
