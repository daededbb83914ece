/*
 * On release, drops a Prefab copy onto the floor under this object, then shrinks and destroys this
 * object whether or not a floor was found.
 */
using UnityEngine;

public class DragSpawnObject : SpawnedTrayItem {

	public GameObject Prefab;

	public override void ActionOnRelease ()
	{
		
		SingleFloor build = BuildingGenerator.sharedInstance.floorAtWorldPosition (this.transform.position, .005f);

		if (build != null) {
			// The point is converted before parenting so the spawned object ends up at the same
			// world point.
			Vector3 pos = build.transform.InverseTransformPoint (this.transform.position);

			GameObject spawned = Instantiate (Prefab, Vector3.zero, Quaternion.identity) as GameObject;
			spawned.transform.parent = build.transform;
			spawned.transform.localPosition = pos;
		}

		ShrinkThenDestroy (1f);
	}
}
