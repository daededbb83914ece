/*
 * Keeps the list of boids that registered themselves and drives them. FixedUpdate runs each boid's
 * steering, and Update moves and rotates them. Size is the box, centred on this transform, that
 * boids keep inside.
 */
using UnityEngine;
using System.Collections.Generic;

public class SCR_BoidSimulation : MonoBehaviour
{
    internal List<SCR_Boid> Boids = new List<SCR_Boid>();
    public Vector2 Size = new Vector2(10, 10);

    public void FixedUpdate()
    {
        for (int i = 0; i < Boids.Count; i++)
        {
            Boids[i].ManualFixedUpdate();
        }
    }

    public void Update()
    {
        foreach (var it in Boids)
        {
            it.ManualUpdate();
        }
    }
}
