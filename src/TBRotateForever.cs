/*
 * Spins its object about the local Z axis at angularVelocity degrees per second, resetting any
 * local X or Y rotation.
 */
using UnityEngine;

public class TBRotateForever : MonoBehaviour {
    public float angularVelocity = 5.0f;

	void Start () {
        
	}
	
	void Update () {
        float eulerZ = transform.localRotation.eulerAngles.z + angularVelocity * Time.deltaTime;
        transform.localRotation = Quaternion.Euler(new Vector3(0, 0, eulerZ));
	}
}
