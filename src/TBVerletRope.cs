/*
 * Simulates a cable between two transforms as a chain of Verlet particles, drawn by a LineRenderer
 * in this object's local space. Start creates numSegments plus one particle children with both
 * ends anchored. LateUpdate pins the ends to the cable transforms. FixedUpdate integrates free
 * particles under gravity while slack, then enforces segment lengths, or straightens the rope once
 * the ends are farther apart than cableLength.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


[RequireComponent (typeof(LineRenderer))]
public class TBVerletRope : MonoBehaviour 
{
	public Transform cableStart = null;
	public Transform cableEnd = null;
	public Vector3 gravity = Vector3.down;
	public float cableLength = 10f;
	public int numSegments = 10;
	public int solverIterations = 1;
	[Range(0f, 1f)]
	public float dampening = 0.97f;
	
	private List<TBVerletRopeParticle> _particles = new List<TBVerletRopeParticle>();
	private LineRenderer _lineRenderer;
	private bool _taut = false;
	private float _segmentLength;
	private Vector3 _lastPosition;

	void Start()
	{
		int numSegmentPoints = numSegments + 1;
		_particles.Clear();
		
		_lineRenderer = transform.GetComponent<LineRenderer>();
		_lineRenderer.SetVertexCount(numSegments + 1);
		_lineRenderer.useWorldSpace = false; // If true, creates a spike, gl origin is not rotated along.
		
		
		Vector3 localStart = transform.InverseTransformPoint(cableStart.position);
		Vector3 localEnd = transform.InverseTransformPoint(cableEnd.position);
		Vector3 localDistance = localEnd - localStart;
		
		for (int p = 0; p < numSegmentPoints; p++)
		{
			GameObject segment = new GameObject("Particle_" + p);
			TBVerletRopeParticle particle = segment.AddComponent<TBVerletRopeParticle>();
			particle.transform.parent = transform;
			
			
			// With 10 segments, the 11 particles start at fractions 0, 1/11, up to 10/11 of the
			// way.
			float delta = ((float)p)/(float)numSegmentPoints;
			Vector3 lerpedVector = localStart + (delta * localDistance);
			particle.position = lerpedVector;
			particle.oldPosition = lerpedVector;
			_particles.Add(particle);
			
			if (p == 0 || p == (numSegmentPoints - 1))
			{
				particle.anchored = true;
			}
			else
			{
				particle.anchored = false;
			}
		}
	}

	void LateUpdate()
	{
		Vector3 startPoint = transform.InverseTransformPoint(cableStart.position);
		Vector3 endPoint = transform.InverseTransformPoint(cableEnd.position);
		_lineRenderer.SetPosition(0, startPoint);
		_lineRenderer.SetPosition(numSegments, endPoint);
		
		TBVerletRopeParticle particleA = _particles[0];
		// Matching oldPosition gives the pinned ends no implicit velocity.
		particleA.position = particleA.oldPosition = startPoint;

		TBVerletRopeParticle particleB = _particles[numSegments];
		particleB.position = particleB.oldPosition = endPoint;
	}
	
	void FixedUpdate()
	{
		if (!_taut)
		{
			verletIntegrate(Time.fixedDeltaTime, gravity);
		}
		
		solveConstraints();
	}
	
	private void verletIntegrate(float InSubstepTime, Vector3 Gravity)
	{
		int segmentCount = numSegments + 1;

		for (int i = 0; i < segmentCount; i++)
		{
			TBVerletRopeParticle node = _particles[i];
			
			if (!node.anchored)
			{
				// The last step's displacement stands in for velocity. A dampening of 0.97 keeps
				// 97 percent of it, and gravity adds gravity times dt squared.
				var linearVelocity = (node.position - node.oldPosition) * dampening;
				var position = node.position + linearVelocity + (InSubstepTime*InSubstepTime) * Gravity;
				
				node.oldPosition = node.position;
				node.position = position;
			}
		}
	}

    private void solveDistanceConstraint(TBVerletRopeParticle particleA, TBVerletRopeParticle particleB, float desiredDistance)
    {
        var currentDistance = particleB.position - particleA.position;
		var currentDistanceMag = currentDistance.magnitude;
		// Positive when the segment is too long. For length 2 against 1 this gives 0.5: with both
		// ends free, each moves a quarter of the vector, leaving them 1 apart. With one end
		// anchored, the free end takes the whole correction.
		var difference = (currentDistanceMag - desiredDistance) / currentDistanceMag;

		if (!particleA.anchored && !particleB.anchored)
		{
			particleA.position += difference * 0.5f * currentDistance;
			particleB.position -= difference * 0.5f * currentDistance;
		}
		else if (!particleA.anchored)
		{
			particleA.position += difference * currentDistance;
		}
		else if (!particleB.anchored)
		{
			particleB.position -= difference * currentDistance;
		}
    }
    
	private void solveConstraints()
	{
		Vector3 point1 = transform.InverseTransformPoint(cableStart.position);
		Vector3 point2 = transform.InverseTransformPoint(cableEnd.position);
		Vector3 deltaVector = point2 - point1;
		
		Vector3 exactDistanceFromStartToEndOfCable = deltaVector;
		// Squared lengths avoid a square root. Once taut, gravity integration stops from the next
		// step.
		if (exactDistanceFromStartToEndOfCable.sqrMagnitude > cableLength * cableLength)
		{
			_taut = true;
			
			Vector3 chunkOfDistanceFromStartToEndOfCable = exactDistanceFromStartToEndOfCable/(float)numSegments;
			
			for (int i = 0; i < numSegments; i++)
			{
				TBVerletRopeParticle nodeA = _particles[i];
				Vector3 desiredPoint = point1 + chunkOfDistanceFromStartToEndOfCable * i;
				
				if (!nodeA.anchored)
				{
					// Moves each free particle a fixedDeltaTime times 9 share of the way to its
					// evenly spaced point, 18 percent at dt 0.02. Resetting oldPosition carries no
					// velocity forward.
					nodeA.position += (desiredPoint - nodeA.position) * Time.fixedDeltaTime * 9;
					nodeA.oldPosition = nodeA.position;
				}
				
				// Don't have to worry about B, it'll get move by the next particle, or be anchored already (last particle)
				// Now update the line for it.
				
				if (!nodeA.anchored)
				{
					_lineRenderer.SetPosition(i, nodeA.position);
				}
			}
		}
		else
		{
			_taut = false;
			float desiredSegmentDistance = cableLength / numSegments;
			// Each iteration sweeps all adjacent pairs again, pulling lengths closer to
			// cableLength over numSegments.
			for (int iteration = 0; iteration < solverIterations; iteration++)
			{
				for (int i = 0; i < numSegments; i++)
				{
					TBVerletRopeParticle nodeA = _particles[i];
					TBVerletRopeParticle nodeB = _particles[i + 1];
					solveDistanceConstraint(nodeA, nodeB, desiredSegmentDistance);
					
					// update the line renderer if needed.
					if (!nodeA.anchored)
					{
						_lineRenderer.SetPosition(i, nodeA.position);
					}
				}
				
				
			}
		}
	}

}
