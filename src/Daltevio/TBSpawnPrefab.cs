/*
 * Instantiates prefab once in Awake using the configured transform values and exposes the copy
 * through spawnedObject, which stays null until Awake has run.
 */
using UnityEngine;

namespace Daltevio
{
public class TBSpawnPrefab : MonoBehaviour
{	
	public GameObject prefab;
	public Transform parent;
	public bool localPosition = true;
	public bool localRotation = true;
	public Vector3 position;
	public Vector3 rotation;
	public Vector3 scale = Vector3.one;

	protected GameObject _spawned;

	public GameObject spawnedObject {
		get {
			return _spawned;
		}
	}

	virtual protected void Awake(){
		Quaternion rotAngles = Quaternion.Euler(rotation);
		GameObject go = Instantiate(prefab, position, rotAngles) as GameObject;
		// Reparenting keeps the world pose, so the lines that follow reapply position and rotation
		// as local values when those flags are set.
		go.transform.parent = parent;
		if (localPosition) {
			go.transform.localPosition = position;
		}
		if (localRotation) {
			go.transform.localRotation = rotAngles;
		}
		go.transform.localScale = scale;
		_spawned = go;
	}
}
}
