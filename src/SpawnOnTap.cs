/*
 * On each tap, instantiates a prefab at spawnLocation.
 */
using UnityEngine;
using TouchScript.Gestures;

public class SpawnOnTap : MonoBehaviour
{
    public GameObject objectToSpawn;
    public bool spawnOnFirstFloor;
    public Vector3 spawnLocation = Vector3.zero;

    void OnTap(TapGesture tapGesture)
    {
        if (spawnOnFirstFloor)
        {
            // This overwrites the serialized spawnLocation, so the ground level is kept for later
            // taps.
            spawnLocation = BuildingGenerator.sharedInstance.GroundLevel;
        }
        Instantiate(this.objectToSpawn, spawnLocation, Quaternion.identity);
    }
}
