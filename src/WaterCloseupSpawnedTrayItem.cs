/*
 * Handles the release of a tray item: a spawning item fades out when seen near the right edge of
 * the view, or else spawns a prefab on the floor, nudged off a fixed x position.
 */
using UnityEngine;

/// <summary>
/// ActionOnRelease for the SpawnedTrayItem containted in the Water Closeup
/// When the character is in zoom on the pipes, fade the item away; otherwise drop it on the ground, away from the pipes
/// </summary>
public class WaterCloseupSpawnedTrayItem : SpawnedTrayItem {
	public EFFECT_Fade fadeComponent;
	private float _pipesXPos = -2.107F;
	
	public override void ActionOnRelease () {
		if(WillSpawnPrefabOnRelease) {
			Vector3 viewportTransform = Camera.main.WorldToViewportPoint(transform.position);

			// check if the character was in the zoom at this time
			if(viewportTransform.x > 0.88F) { 
				// fade away the item
				fadeComponent.SetTargetColor(new Color(1,1,1,0));
				fadeComponent.Fade(fadeComponent.duration);
				// Invoke calls FadeThenDestroy by name after 1.5 times the fade duration, so the
				// fade runs first.
				Invoke("FadeThenDestroy", fadeComponent.duration*1.5F);
			} else { // spawn it on the floor
				Vector3 spawnPosition = transform.position;
				float xDiff = spawnPosition.x - _pipesXPos;
				
				// only shift if the position is too close to the pipes
				if(Mathf.Abs(xDiff) < 0.1F) {
					// Example: at x -2.05, xDiff is 0.057, so x moves to -1.94. At exactly -2.107,
					// Mathf.Sign(0) is 1 and the item moves right.
					spawnPosition = spawnPosition.SetX(spawnPosition.x + Mathf.Sign(xDiff)*0.11F);
				}

				SpawnPrefabOnFloor(spawnPosition);
				FadeThenDestroy();
			}
			
		} else {
			FadeThenDestroy();
		}
	}
}
