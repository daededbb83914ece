/*
 * Saves and restores the global 2D physics gravity as the floats "gx" and "gy" under "physics".
 */
using UnityEngine;

public class SerializeStateGravity : SerializeStateAbstract {
	
	private Vector2 _gravity;
	
	public override void Awake() {
		base.Awake();
		matchCacheToCurrent();
	}
	
	public void matchCacheToCurrent() {
		_gravity = Physics2D.gravity;
	}
	public void matchCurrentToCache() {
		Physics2D.gravity = _gravity;
	}
	
	public override void serialize(JSONObject obj) {
		if(serializationEnabled) {
			JSONObject physics = new JSONObject();
			obj.AddField("physics",physics);
			matchCacheToCurrent();
			physics.AddField("gx",_gravity.x);
			physics.AddField("gy",_gravity.y);
		}
	}
	
	public override void deserialize(JSONObject obj) {			
		if(serializationEnabled) {
			JSONObject physics = obj["physics"];
			if(physics != null) {
				JSONObject gravityX = physics["gx"];
				JSONObject gravityY = physics["gy"];
				// Both values must be present; if only one is, gravity keeps its current value and
				// the cache does not change.
				if(gravityX != null && gravityY != null) {
					_gravity.x = gravityX.f;
					_gravity.y = gravityY.f;
					matchCurrentToCache();
				}
			}
		}
	}
	
	public override bool shouldUpdate() {
		// Compares the live gravity with the value cached in Awake, at the last write or at the
		// last load.
		return (Physics2D.gravity != _gravity);
	}
}
