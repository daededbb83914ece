/*
 * After floors finish generating, seeds Unity's random generator and spawns a few underground
 * prefabs at shuffled local positions under this object. This happens once, since the spawned list
 * is checked first. A seed of -1 is replaced by a random one from 0 to 98, and a fixed seed
 * repeats the same layout for the same lists.
 */
using UnityEngine;
using System.Collections.Generic;

public class SpawnUndergroundObjects : MonoBehaviour
{
    public NavigationController                         navigationController;

    public List<Vector3>                                spawnPositions = new List<Vector3>();

    public List<GameObject>                             spawnableUndergroundObjects = new List<GameObject>();

    public int                                          seedNumber = -1;

    List<GameObject>                                    _objectsToSpawn = new List<GameObject>();

    void OnEnable()
    {
        if (navigationController)
        {
            navigationController.BuildingFloorsFinishedGenerating += NavigationController_BuildingFloorsFinishedGenerating;
        }
    }

    void OnDisable()
    {
        if (navigationController)
        {
            navigationController.BuildingFloorsFinishedGenerating -= NavigationController_BuildingFloorsFinishedGenerating;
        }
    }


    void NavigationController_BuildingFloorsFinishedGenerating(NavigationController navigationController)
    {
        if (seedNumber == -1)
        {
            seedNumber = Random.Range(0, 99);
        }

        // Seeding here also affects every later UnityEngine.Random call.
        Random.seed = seedNumber;

        this.getObjectToSpawn();
    }

    void getObjectToSpawn()
    {
        if (_objectsToSpawn.Count == 0)
        {
            // Integer Random.Range excludes its upper bound, so this is 3. Both lists need at
            // least that many entries.
            int numberToSpawn = Random.Range(3,4);

            // Shuffling both lists pairs random prefabs with random positions. The shuffles
            // reorder the serialized lists in place.
            SpawnUndergroundObjects.shuffleList(this.spawnPositions);
            SpawnUndergroundObjects.shuffleList(this.spawnableUndergroundObjects);

            for(int i = 0; i < numberToSpawn; i++)
            {                
                GameObject undergroundObject = Instantiate(
                    this.spawnableUndergroundObjects[i],
                    transform.TransformPoint(this.spawnPositions[i]), Quaternion.identity) as GameObject;

                undergroundObject.transform.parent = this.transform;
                
                _objectsToSpawn.Add(undergroundObject);
            }
        }
    }

    /// <summary>
    /// Fisher-Yates shuffle: each step swaps position n with a random index from 0 to n inclusive.
    /// Lists of 0 or 1 items are left unchanged.
    /// </summary>
    internal static void shuffleList<T> (IList<T> list)
    {
        int n = list.Count;
        while (n > 1)
        {
            n--;
            int k = Random.Range(0, n + 1);
            T value = list[k];
            list[k] = list[n];
            list[n] = value;
        }
    }

    void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.green;
        for(int i = 0; i < spawnPositions.Count; i++)
        {
            Gizmos.DrawSphere(transform.TransformPoint(spawnPositions[i]), 0.25f);
        }
    }
}
