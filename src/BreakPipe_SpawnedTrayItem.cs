/*
 * Spawns the tray item's prefab where it was released and parents it to the floor under that
 * point. A building floor found by world position takes priority. Only when none is found does a
 * circle overlap on the basement layer look for a basement floor. In both branches the spawned
 * object is placed by local position relative to its new parent, with z taken from that parent so
 * it sits in the floor's depth plane.
 */
using UnityEngine;
public class BreakPipe_SpawnedTrayItem : SpawnedTrayItem
{
    [Header("Which layer to raycast?")]
    public LayerMask basementLayer;
    [Range(0, 5f)]
    public float raycastRadius = 1f;

    /// <summary>
    /// Reused buffer for the overlap query; at most 40 colliders are reported and any beyond that
    /// are dropped.
    /// </summary>
    Collider2D[] _raycastCache = new Collider2D[40];

    protected override void SpawnPrefabOnFloor(Vector3 releasedPosition)
    {
        SingleFloor landingFloor = BuildingGenerator.sharedInstance.floorAtWorldPosition(releasedPosition);
        if (landingFloor != null)
        {

            Vector3 localPosForSpawn;
            if (snapToFloorOnDrop)
            {
                // A snapped drop keeps only the release x. After the conversion to local space, y
                // is replaced by the offset from the floor bottom.
                Vector3 posBottomOfFloor = new Vector3(releasedPosition.x, 0, landingFloor.transform.position.z);
                localPosForSpawn = landingFloor.transform.InverseTransformPoint(posBottomOfFloor);
                localPosForSpawn.y = LocalOffsetYWithFloorBottom;
            }
            else
            {
                Vector3 posAtReleasedPos = new Vector3(releasedPosition.x, releasedPosition.y, landingFloor.transform.position.z);
                localPosForSpawn = landingFloor.transform.InverseTransformPoint(posAtReleasedPos);
            }

            GameObject spawned_obj = Instantiate(PrefabToSpawn, Vector3.zero, Quaternion.identity) as GameObject;
            // Parenting first and then setting localPosition makes the computed position relative
            // to the floor rather than the world.
            spawned_obj.transform.parent = landingFloor.transform;
            spawned_obj.transform.localPosition = localPosForSpawn;
            FloorOccupant occupant = spawned_obj.GetComponent<FloorOccupant>();
            if (occupant != null)
            {
                occupant.FloorIndex = landingFloor.indexOfFloor;
            }
        }
        else
        {
            // Only the first collider carrying a BasementFloor gets the spawn, because of the
            // break. If none in the radius has one, nothing is spawned, and no FloorIndex is set
            // in this branch.
            int numCols = Physics2D.OverlapCircleNonAlloc(releasedPosition, raycastRadius, _raycastCache, basementLayer);
            if (numCols > 0)
            {
                for (int i = 0; i < numCols; i++)
                {
                    Collider2D col = _raycastCache[i];
                    BasementFloor basementFloor = col.GetComponent<BasementFloor>();
                    if (basementFloor != null)
                    {
                        Vector3 posAtReleasedPos = new Vector3(releasedPosition.x, releasedPosition.y, basementFloor.transform.position.z);
                        Vector3 localPosForSpawn2 = basementFloor.gameObject.transform.InverseTransformPoint(posAtReleasedPos);

                        GameObject spawned_obj = Instantiate(PrefabToSpawn, Vector3.zero, Quaternion.identity) as GameObject;
                        spawned_obj.transform.parent = basementFloor.transform;
                        spawned_obj.transform.localPosition = localPosForSpawn2;
                        break;
                    }
                }
            }
        }
    }
}
