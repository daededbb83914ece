/*
 * Saves and restores the pattern type of each listed ElevatorPatternChange under the keys
 * "pattern0", "pattern1" and so on, each holding an integer "type". patternTypes is a parallel
 * cache indexed like elevatorPatternChanges, so it must be at least as long.
 */
using UnityEngine;
using System.Collections.Generic;

public class SerializeStateElevatorPattern : SerializeStateAbstract {
	
	public List<ElevatorPatternChange> elevatorPatternChanges = new List<ElevatorPatternChange>();
	public List<ElevatorPatternChange.PatternType> patternTypes = new List<ElevatorPatternChange.PatternType>();

	public override void Awake() {
		base.Awake();
		matchCacheToCurrent();
	}
	
	public void matchCacheToCurrent() {
		for(int i = 0; i < elevatorPatternChanges.Count; i++) {
			// Null entries keep their cached type.
			if(elevatorPatternChanges[i] != null) {
				patternTypes[i] = elevatorPatternChanges[i].patternType;
			}
		}
	}
	public void matchCurrentToCache() {
		for(int i = 0; i < elevatorPatternChanges.Count; i++) {
			if(elevatorPatternChanges[i] != null) {
				elevatorPatternChanges[i].patternType = patternTypes[i];
			}
		}
	}
	
	public override void serialize(JSONObject obj) {
		if(serializationEnabled) {
			for(int i = 0; i < elevatorPatternChanges.Count; i++) {
				JSONObject pattern = new JSONObject();
				obj.AddField(string.Format("pattern{0}",i) ,pattern);
				matchCacheToCurrent();
				pattern.AddField("type",((int)patternTypes[i]));
			}
		}
	}
	
	public override void deserialize(JSONObject obj) {			
		if(serializationEnabled) {
			for(int i = 0; i < elevatorPatternChanges.Count; i++) {
				JSONObject pattern = obj[string.Format("pattern{0}",i)];
				if(pattern != null) {
					JSONObject typeNode = pattern["type"];
					if(typeNode != null) {
						// A missing key or "type" node leaves that slot's cached value as it is.
						// Each value read pushes the whole cache back onto every component.
						patternTypes[i] = (ElevatorPatternChange.PatternType)typeNode.i;
						matchCurrentToCache();
					}
				}
			}
		}
	}
	
}
