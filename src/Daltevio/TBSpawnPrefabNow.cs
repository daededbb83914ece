using UnityEngine;

namespace Daltevio
{
public class TBSpawnPrefabNow : MonoBehaviour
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
		if (_spawned == null){
			//NOTE! has to be spawned now to do prior to Showables state change and OnLoad of showables.
			//we have a case where spawn cannot be awaken, so this caused a crash.
			SpawnNow ();
		}
	}

	public GameObject SpawnNow(){
		if (_spawned == null){
			Quaternion rotAngles = Quaternion.Euler(rotation);
			_spawned = Instantiate(prefab, position, rotAngles) as GameObject;
			_spawned.transform.parent = parent;
			if (localPosition) {
				_spawned.transform.localPosition = position;
			}
			if (localRotation) {
				_spawned.transform.localRotation = rotAngles;
			}
			_spawned.transform.localScale = scale;
		}
		return _spawned;
	}
}
}
