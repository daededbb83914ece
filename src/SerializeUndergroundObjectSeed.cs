/*
 * Saves and restores the seed number of a SpawnUndergroundObjects as "seed"/"number", so a reload
 * gives the spawner the seed it had when saved. The seed is cached in Awake, refreshed before each
 * write and pushed back onto the spawner on load.
 */
using UnityEngine;

public class SerializeUndergroundObjectSeed : SerializeStateAbstract {
	public SpawnUndergroundObjects spawnUndergroundObjects;
	
	private int _seedNumber;
	
	public override void Awake() {
		base.Awake();
		if(spawnUndergroundObjects == null) {
			spawnUndergroundObjects = GetComponent<SpawnUndergroundObjects>();
		}
		matchCacheToCurrent();
	}
	
	public void matchCacheToCurrent() {
		if(spawnUndergroundObjects != null) {
			_seedNumber = spawnUndergroundObjects.seedNumber;
		}
	}
	
	public void matchCurrentToCache() {
		if(spawnUndergroundObjects != null) {
			spawnUndergroundObjects.seedNumber = _seedNumber;
		}
	}
	
	public override void serialize(JSONObject obj) {
		if(serializationEnabled) {
			JSONObject seed = new JSONObject();
			obj.AddField("seed",seed);
			matchCacheToCurrent();
			seed.AddField("number",_seedNumber);
		}
	}
	
	public override void deserialize(JSONObject obj) {			
		if(serializationEnabled) {
			JSONObject seed = obj["seed"];
			if(seed != null) {
				JSONObject i = seed["number"];
				if(i != null) {
					_seedNumber = i.i;
					matchCurrentToCache();
				}
			}
		}
	}
	
	public override bool shouldUpdate() {
		// Reports a change when the spawner's seed differs from the cached or loaded one.
		return (_seedNumber != spawnUndergroundObjects.seedNumber);
	}
}
