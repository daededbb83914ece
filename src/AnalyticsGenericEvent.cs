/*
 * Logs a configured event, with its key and value pairs attached as properties when any are set.
 */
using UnityEngine;
using System.Collections.Generic;

public class AnalyticsGenericEvent : MonoBehaviour {

	public string eventName;
	public GenericProperties[] properties;

	[System.Serializable]
	public class GenericProperties
	{
		public string key;
		public string value;
	}

	public virtual void raiseEvent(){
		if(eventName.IsNullOrEmpty()) return;
		if(properties == null || properties.Length == 0){
			Amplitude.Instance.logEvent(eventName);
		} else {
			Dictionary<string,object> dict = new Dictionary<string, object>();
			for (int i = 0 ; i < properties.Length; ++i) {
				// Dictionary.Add throws on a repeated key, so the keys must be distinct.
				dict.Add(properties[i].key, properties[i].value);
			}
			Amplitude.Instance.logEvent (eventName, dict);
		}
	}
}
