/*
 * One flock member. SCR_BoidSimulation calls ManualFixedUpdate each fixed step to steer Velocity.
 * Steering combines separation from neighbours within Size, weighted alignment and cohesion, a
 * pull toward TargetVelocity speed, and a push back from the simulation bounds. ManualUpdate runs
 * each frame to damp, move and turn the object toward its heading. Boids join the nearest parent
 * simulation in Start and leave it in OnDestroy. Broadcast effect forces blend into Velocity by
 * the Interact percentage.
 */
using UnityEngine;
using System.Collections.Generic;

public class SCR_Boid : MonoBehaviour
{
    public bool constrainRotation = false;
    [HideUnless("constrainRotation", false), Range(0, 90)] public float maxRotation = 45;
    [HideUnless("constrainRotation", false)] public bool matchRotationToVelocityDirection = false;
    [Header("Rotation when moving right, either 0 or 180"), HideUnless("matchRotationToVelocityDirection", false)] public float positiveVelocityRotation = 0;
    private float minRotation0to360;
    private float maxRotation0to360;
    private float negativeVelocityRotation;
    internal SCR_BoidSimulation Simulation;

    [Range(0, 360)]
    public float RotationOffset;
    public float Simulation_DistanceFromWalls = 1f;
    public float Simulation_WallRepelStrength = 5;
    [Range(0, 100)]
    public float Interact = 100;
    public float Simulation_AlignmentLerp = 0.1f;
    public float Simulation_CohesionLerp = 0.01f;
    public float Simulation_SeperationStrength = 4;
    public float Simulation_Damping = 0.99f;
    public float Simulation_TargetVelocityLerp = 0.01f;

    public bool shouldUpdateRotation = true;
    public Vector2 Velocity = Vector2.zero;

    public float Size = 1;
    public float Seperation = 1;
    public float Alignment = 1;
    public float Cohesion = 1;
    public float TargetVelocity = 2;

    private float rotationVelocity;

    public void Awake()
    {
        // A boid with no preset velocity starts in a random direction at the target speed.
        if(Velocity == Vector2.zero)
        {
            Velocity = Random.insideUnitCircle.normalized * TargetVelocity;
        }

        if(constrainRotation)
        {
            // These bound an allowed window around 0 degrees: maxRotation 45 accepts z angles
            // below 45 or above 315.
            minRotation0to360 = Mathf.Abs(maxRotation);
            maxRotation0to360 = 360 - minRotation0to360;
            // The leftward Y rotation mirrors the rightward one: 0 gives 180 and 180 gives 0.
            negativeVelocityRotation = 180 - positiveVelocityRotation;
        }
    }

    public void Start()
    {
       
        // A Simulation assigned before Start is kept; otherwise the nearest parent simulation is
        // used.
        Simulation = Simulation ?? GetComponentInParent<SCR_BoidSimulation>();

        if (Simulation)
        {
            Simulation.Boids.TryAdd(this);
            // Purging null entries clears boids destroyed without removing themselves.
            Simulation.Boids.RemoveAll(a => a == null);
        }
    }

    // Position in WORLD space
    public Vector2 Position
    {
        get
        {
            // A destroyed boid reads as the origin instead of throwing when touched through
            // Unity's null check.
            if(this == null || gameObject == null || transform == null)
            {
                return Vector2.zero;
            }

            return transform.position;
        }
        set
        {
            if (this == null || gameObject == null || transform == null)
            {
                return;
            }

            transform.position = value;
        }
    }

    // Angle in degrees, frame of reference doesn't matter, consistent internally
    public float Angle
    {
        get
        {
            float angle = 0;            
            angle = Velocity.Angle();
            return angle;
        }
    }

    public const float Simulation_WallHitBouncePosMoveSpeed = 0.3f;
    public const float Simulation_WallHitBounceRestitution = 0.25f;
    public const float Simulation_WallDistancePositionClamp = 0.3f;
    public const float Simulation_WallDistancePositionClampBasedOnSize = 1.5f;

    public void ManualFixedUpdate()
    {
        float alignmentStrengthSum = 0;
        float cohesionStrengthSum = 0;
        Vector2 alignmentPosition = Vector2.zero;
        Vector2 cohesionPosition = Vector2.zero;

        // Squared distances avoid a square root per neighbour.
        var interactionMag2 = Size * Size;

        if (Simulation != null)
        {
            foreach (var other in Simulation.Boids)
            {
                if(other == null)
                {
                    continue;
                }

                if ((other.Position - Position).sqrMagnitude >= interactionMag2) continue;

                // The weight t is the distance IterateSpring returns. The boid meets itself in the
                // list at distance 0 and so adds nothing, and farther neighbours within Size
                // outweigh nearer ones.
                var t = IterateSpring(other);

                alignmentPosition += other.Velocity * t * other.Alignment;
                cohesionPosition += other.Position * t * other.Cohesion;

                alignmentStrengthSum += t * other.Alignment;
                cohesionStrengthSum += t * other.Cohesion;
            }
        }

        if(alignmentStrengthSum > 0)
        {
            var finalAlignmentPosition = alignmentPosition / alignmentStrengthSum;
            var alignLerp = Simulation_AlignmentLerp * Alignment;
            Velocity = Vector2.Lerp(Velocity, finalAlignmentPosition, alignLerp);
        }

        if (cohesionStrengthSum > 0)
        {
            var finalCohesionPosition = cohesionPosition / cohesionStrengthSum;
            var cohesionLerp = Simulation_CohesionLerp * Cohesion;
            // Cohesion steers toward the offset from this boid to the weighted centre, not toward
            // the centre point itself.
            Velocity = Vector2.Lerp(Velocity, finalCohesionPosition - Position, cohesionLerp);
        }

        // The lerp amount grows with TargetVelocity: 0.01 times 2 gives 0.02. A zero velocity
        // stays zero, since its normalized form is zero.
        Velocity = Vector2.Lerp(Velocity, Velocity.normalized * TargetVelocity, Simulation_TargetVelocityLerp * TargetVelocity);

        UpdateBoundsSpring();
    }

    public void ManualUpdate()
    {
        // Damping is applied per frame, so the slowdown depends on frame rate.
        Velocity *= Simulation_Damping;

        Position += Velocity * Time.deltaTime;

        if(shouldUpdateRotation && Velocity != Vector2.zero)
        {
            // SmoothDampAngle eases the current z rotation toward the heading plus RotationOffset
            // over about 0.2 seconds.
            var angle = Mathf.SmoothDampAngle(transform.rotation.eulerAngles.z, Angle + RotationOffset, ref rotationVelocity, 0.2f);
            
            if (constrainRotation)
            {
                // A new z angle is applied only inside the allowed window; otherwise the previous
                // z is kept.
                bool isOutsideOfBoundaries = angle > maxRotation0to360 || angle < minRotation0to360;
                if (isOutsideOfBoundaries)
                {
                    transform.rotation = Quaternion.Euler(0, 0, angle);
                }

                var before = transform.rotation.eulerAngles;
                bool isMovingRightDirection = Velocity.x > 0;
                float yRotation = isMovingRightDirection ? positiveVelocityRotation : negativeVelocityRotation;

                // Facing is flipped about Y by movement direction while z keeps the constrained
                // tilt.
                transform.rotation = Quaternion.Euler(0, yRotation, before.z);
            }
            else
            {
                transform.rotation = Quaternion.Euler(0, 0, angle);
            }
        }
    }

    public void UpdateBoundsSpring()
    {
        var bounds = new Bounds(Simulation.transform.position, Simulation.Size);
        // The box is the simulation's Size centred on its transform, shrunk by the wall distance
        // plus this boid's Size, so larger boids turn back earlier.
        var clampBounds = bounds.Inset(Simulation_DistanceFromWalls + Size);

        Velocity += -clampBounds.ProjectOutset(Position) * Simulation_WallRepelStrength * Time.deltaTime;
    }

    // Returns distance
    public float IterateSpring(SCR_Boid other)
    {
        var delta = Position - other.Position;
        var distance = delta.magnitude;
        // Example: Size 1 and distance 0.25 give strength 0.75; strength is 1 at the same spot and
        // 0 at distance Size or more.
        var strength = (Size - distance) / Size;

        if (strength > 0)
        {
            // delta is not normalized, so within range the push also scales with distance.
            Velocity += delta * strength * other.Seperation * Simulation_SeperationStrength * Time.deltaTime;
        }

        return distance;
    }

    public void OnDestroy()
    {
        if(Simulation)
        {
            Simulation.Boids.Remove(this);
            Simulation.Boids.RemoveAll(a => a == null);
        }
    }

    public void AddEffectPhysicsForce(EvaulateForce evaulateForce)
    {
        // Interact 100 replaces Velocity with the force result, and 50 moves it halfway.
        Velocity = Vector2.Lerp(Velocity, evaulateForce((Vector2)transform.position, Velocity), Interact * 0.01f);
    }
}
