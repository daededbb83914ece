/*
 * Overrides tray spawning to instantiate PrefabToSpawn at the release point with identity rotation
 * and no parent.
 */
using TouchScript.Gestures.Simple;
using UnityEngine;

public class SpawnStructureCloseUpTrayItem : SpawnedTrayItem
{
  protected override void SpawnPrefabOnFloor(Vector3 releasedPosition)
  {
    Instantiate(PrefabToSpawn, releasedPosition, Quaternion.identity);
  }
}
