/*
 * Collects the world positions of the SCR_Path's control points, leaving out the first and last,
 * into a reused list.
 */
using System.Collections.Generic;
using UnityEngine;

public class SpireTop : MonoBehaviour
{
    private SCR_Path pathMaker;
    [HideInInspector]
    public List<Vector3> pathPoints = new List<Vector3>();

    public void Awake()
    {
        pathMaker = GetComponent<SCR_Path>();
    }

    public List<Vector3> currentPathPoints()
    {
        if(pathMaker != null)
        {
            // The same list is returned each time, so callers holding it see it cleared and
            // refilled; without an SCR_Path, it keeps its old contents.
            pathPoints.Clear();
            var m = pathMaker.ControlPoints;
            for (int i = 1; i < m.Length - 1; i++)
            {
                pathPoints.Add(m[i].gameObject.transform.position);
            }
        }
        return pathPoints;
    }
}
