/*
 * Simulates and draws a 2D rope as a mesh strip. It lays Segments+3 points between an anchor on
 * this object and one on ConnectedTransform: Segments+1 points from anchor to anchor, plus an
 * outer control point at each end. Each LateUpdate pulls together neighbours that are farther
 * apart than the spacing, moves and damps the points, adds gravity and re-pins them to the
 * anchors. The Visual base builds the mesh from SetPoints, SetTriangles and SetUVs, which sample
 * Spline and widen the strip where the rope is slack. An optional DistanceJoint2D caps how far the
 * two bodies can separate.
 */
using System.Collections.Generic;
using UnityEngine;

public class SCR_Rope : Visual
{
    /// <summary>
    /// Compared with a squared distance, so a point counts as moving once it is about 0.0158 units
    /// from its snapshot.
    /// </summary>
    private const float Render_SleepThreshold = 0.00025f;
    private const float Simulation_Strength   = 0.1f;
    private const float Simulation_Gravity    = -0.002f;
    private const float Interact_Radius       = 1.2f;
    private const float Interact_Strength     = 0.03f;
    private const float Interact_MaxImpulse   = 0.1f;
    private const string Render_DefaultTexture = "DefaultRopeTexture";
    private const float Render_BaseThickness = 0.05f;

    public Vector2          Anchor;
    public Transform        ConnectedTransform;
    public Vector2          ConnectedAnchor;
    private Vector2[]       LastPositions;
    private Vector2[]       Positions;
    private Vector2[]       Velocities;
    [System.NonSerialized]
    public float            InitalLength;
    internal CatmullRomSpline2D Spline;
    public bool             MakeUvHorizontal;

    public bool          GenerateJoint = true;
    [Range(1, 8)]
    public int           Segments = 4;
    [Range(1, 8)]
    public int           RenderQuality = 3;
    public float        Thickness = 1f;
    [Range(1f, 5f)]
    public float Looseness = 1.2f;
    public float Gravity = 1f;

    internal float CurrentLengthRatio = 1;

    public virtual float Simulation_Damping
    {
        get
        {
            return 0.96f;
        }
    }
    public virtual float Render_MinThicknessRatio
    {
        get
        {
            return 0.005f;
        }
    }
    public virtual float Render_MaxThicknessRatio
    {
        get
        {
            return 2f;
        }
    }
    public int SplinePoints
    {
        get
        {
            return Segments + 3;
        }
    }

    public void SetCurrentLength(float value)
    {
        // Example: InitalLength 4 and value 6 give ratio 1.5 and a joint distance of 6; negative
        // values clamp to 0.
        CurrentLengthRatio = Mathf.Max(0, value / InitalLength);
        SetJointLength(CurrentLength);
    }
    public override void Awake()
    {
        Spline = new CatmullRomSpline2D(new Vector2[0]);
        
        LastPositions = new Vector2[SplinePoints];
        Positions = new Vector2[SplinePoints];
        Velocities = new Vector2[SplinePoints];

        for (int i = 0; i < Positions.Length; i++)
        {
            // With Segments 4 (7 points) the offsets are -0.25, 0, 0.25 … 1, 1.25, so index 1 and
            // index Length-2 sit on the anchors.
            var offset = (i - 1) / (Positions.Length - 3f);

            Positions[i] = CaculateInitalPoint(offset);
            Velocities[i] = new Vector2(0, 0);
        }

        Spline.Points = Positions;

        if (InitalLength == 0)
        {
            InitalLength = CaculateInitalLength();
        }
        else
        {
            // For a preset length, the measured anchor span becomes a ratio of it: preset 4 with
            // anchors 2 apart gives 0.5.
            CurrentLengthRatio = CaculateInitalLength() / InitalLength;
        }

        if (GenerateJoint)
        {
            InitalGenerateJoint();
        }

        // Runs last because Visual.Awake builds the mesh by calling SetPoints, which needs the
        // arrays and length set.
        base.Awake();
    }

    protected virtual void InitalGenerateJoint()
    {
        if (GetComponent<Rigidbody2D>() && ConnectedTransform && ConnectedTransform.GetComponent<Rigidbody2D>())
        {
            var joint = gameObject.AddComponent<DistanceJoint2D>();

            joint.connectedBody = ConnectedTransform.GetComponent<Rigidbody2D>();
            joint.connectedAnchor = ConnectedAnchor;
            joint.anchor = Anchor;
            // Bodies may come closer but not farther than distance, which is CurrentLength without
            // Looseness, so the drawn rope can still sag.
            joint.maxDistanceOnly = true;
            joint.enableCollision = true;

            SetJointLength(CurrentLength);
        }
    }

    protected virtual void SetJointLength(float value)
    {
        // Takes the first DistanceJoint2D on the object, whether or not this script added it.
        var joint = GetComponent<DistanceJoint2D>();

        if (joint)
        {
            joint.distance = value;
        }
    }


    //-----------------------------------------------------------
    // Visual
    //-----------------------------------------------------------
    public override IEnumerable<Vector3> SetPoints()
    {
        // A virtual previous sample mirrored behind the start, so the first sample already has a
        // direction.
        var last = Spline.Interpolate(0) - (Spline.Interpolate(1f / RenderSubdivisions) - Spline.Interpolate(0));

        for (var i = 0; i < RenderSubdivisions; i++)
        {
            float t = i / (RenderSubdivisions - 1f);

            var current = Spline.Interpolate(t);
            var diff = current - last;

            // Scaling by the sample count makes the length approximate the whole drawn rope, as if
            // every step were this long.
            var perp = new Vector2(-diff.y, diff.x) * RenderSubdivisions;
            var dist = perp.magnitude;

            // Slack widens the strip and stretch narrows it: desired 6 with dist 3 gives ratio 2
            // and dist 12 gives 0.5, and the result is then clamped to 0.005..2.
            var ratio = DesiredRopeLength / dist;

            ratio = CaculateRopeThickness(ratio);

            perp = perp / dist * ratio * Render_BaseThickness * Thickness;

            // Converted to local space for the mesh; sample i gives vertex 2i on the +perp side
            // and 2i+1 on the -perp side.
            yield return transform.worldToLocalMatrix.MultiplyPoint(current + perp);
            yield return transform.worldToLocalMatrix.MultiplyPoint(current - perp);

            last = current;
        }
    }

    public override IEnumerable<int> SetTriangles()
    {
        // Each sample after the first adds two triangles joining pair i-1 to pair i, e.g. i = 1
        // gives 2,1,0 and 1,2,3.
        for (var i = 0; i < RenderSubdivisions; i++)
        {
            if (i != 0)
            {
                yield return (i - 1) * 2 + 2;
                yield return (i - 1) * 2 + 1;
                yield return (i - 1) * 2;

                yield return (i - 1) * 2 + 1;
                yield return (i - 1) * 2 + 2;
                yield return (i - 1) * 2 + 3;
            }
        }
    }

    public override IEnumerable<Vector2> SetUVs()
    {
        for (var i = 0; i < RenderSubdivisions; i++)
        {
            float t = (float)i / (RenderSubdivisions - 1f);
            // U runs along the rope and V across it, with the +perp side at 1; MakeUvHorizontal
            // swaps the axes.
            if (!MakeUvHorizontal)
            {
                yield return new Vector2(t, 1);
                yield return new Vector2(t, 0);
            }
            else
            {
                yield return new Vector2(1, t);
                yield return new Vector2(0, t);
            }
        }
    }

    public override void LateUpdate()
    {
        var sleep = IsSleeping();

        // Static makes Visual.UpdateVisual skip rewriting vertices while the rope rests.
        UpdateStyle = sleep ? VisualUpdateStyle.Static : VisualUpdateStyle.Dynamic;

        base.LateUpdate();

        // Stepped after drawing, so the mesh shows the previous step; it also runs when the
        // renderer is disabled.
        UpdateSimulation();
    }
    private bool IsSleeping()
    {
        var sleep = true;

        for (var i = 0; i < Positions.Length; i++)
        {
            // Measured against the last snapshot rather than the last frame, so slow drift adds up
            // until it passes the threshold.
            if ((LastPositions[i] - Positions[i]).sqrMagnitude > Render_SleepThreshold)
            {
                sleep = false;
                break;
            }
        }

        if (sleep == false)
        {
            for (var i = 0; i < Positions.Length; i++)
            {
                LastPositions[i] = Positions[i];
            }
        }

        return sleep;
    }
    public void UpdateSimulation()
    {
        // Divided by every point, outer control points included: desired 6 over 7 points gives
        // about 0.857.
        float spacing = DesiredRopeLength / SplinePoints;
        var start = CaculateInitalPoint(0); //Stick to Anchor
        var end = CaculateInitalPoint(1);
        var diff = end - start;
        var dist = diff.magnitude;
        var direction = diff / dist;
        var gravity = new Vector2(0, Simulation_Gravity * Gravity);

        for (var i = 1; i < Positions.Length; i++)
        {
            // Coincident neighbours are nudged 0.001 apart along the anchor direction so the pair
            // has a direction next step.
            if (Positions[i] - Positions[i - 1] == Vector2.zero)
            {
                Positions[i - 1] += direction * -0.001f;
                Positions[i] += direction * 0.001f;
            }
            else
            {
                var pairOffset = Positions[i] - Positions[i - 1];
                var pairDist = pairOffset.magnitude;

                // Only stretched pairs pull and shorter pairs get no push, so the rope bunches
                // like a chain.
                if (pairDist > spacing)
                {
                    var pairDir = pairOffset / pairDist;
                    // Example: pairDist 1.057 with spacing 0.857 adds 0.02 to each velocity,
                    // toward each other.
                    var move = Mathf.Max(0, pairDist - spacing) * Simulation_Strength;

                    Velocities[i - 1] += pairDir * move;
                    Velocities[i] += -pairDir * move;
                }
            }
        }

        var simulationDamping = Simulation_Damping;

        for (var i = 0; i < Positions.Length; i++)
        {
            // A per-frame step with no time scaling; gravity is added after the move, so it acts
            // from the next frame.
            Positions[i] += Velocities[i] * 2;
            Velocities[i] = Velocities[i] * simulationDamping + gravity;
        }

        if (ConstrainStart == true)
        {
            // Pins index 1 to the anchor and mirrors index 2 through it into the outer control
            // point.
            Positions[0] = start - (Positions[2] - start);
            Positions[1] = start;
        }

        // The end is pinned only with a ConnectedTransform; otherwise it hangs free.
        if (ConstrainEnd == true)
        {
            Positions[Positions.Length - 1] = end - (Positions[Positions.Length - 3] - end);
            Positions[Positions.Length - 2] = end;
        }
    }
    protected virtual float CaculateRopeThickness(float ratio)
    {
        return Mathf.Clamp(ratio, Render_MinThicknessRatio, Render_MaxThicknessRatio);
    }

    public virtual void AddInteractForce(Vector2 position)
    {
        for (var i = 0; i < Positions.Length; i++)
        {
            if ((Positions[i] - position).sqrMagnitude < Interact_Radius * Interact_Radius)
            {
                var diff = Positions[i] - position;
                var dist = diff.magnitude;
                var dir = diff / dist;
                // Falls with distance and is capped: dist 1.2 gives 0.03, 0.6 gives 0.06, and 0.36
                // or closer gives 0.1.
                float interactStength = (dist == 0 ? Interact_MaxImpulse : Mathf.Min(Interact_Radius / dist * Interact_Strength, Interact_MaxImpulse));

                Velocities[i] += dir * interactStength;
            }
        }
    }
    public float CaculateInitalLength()
    {
        return (CaculateInitalPoint(0) - CaculateInitalPoint(1)).magnitude;
    }
    public Vector2 CaculateInitalPoint(float t)
    {
        var start = (Vector2)transform.localToWorldMatrix.MultiplyPoint(Anchor); //Stick to Anchor
        // Without ConnectedTransform, the far end is 5 units up plus ConnectedAnchor in this
        // object's own space.
        var end = ConnectedTransform ? (Vector2)ConnectedTransform.localToWorldMatrix.MultiplyPoint(ConnectedAnchor) : (Vector2)transform.localToWorldMatrix.MultiplyPoint(Vector2.up * 5f + ConnectedAnchor);

        return BasicExtensions.UnconstrainedLerp(start, end, t);
    }

    protected int RenderSubdivisions
    {
        get
        {
            // For example, 7 points at quality 3 give 21 samples and 42 vertices.
            return SplinePoints * RenderQuality;
        }
    }
    public float DesiredRopeLength
    {
        get
        {
            return CurrentLength * Looseness;
        }
    }
    public float CurrentLength
    {
        get
        {
            return InitalLength * CurrentLengthRatio;
        }
    }
    public bool ConstrainStart
    {
        get
        {
            return true;
        }
    }
    public bool ConstrainEnd
    {
        get
        {
            return ConnectedTransform ? true : false;
        }
    }
    public float Spacing
    {
        get
        {
            return DesiredRopeLength / SplinePoints;
        }
    }
    public Vector3 StartPoint
    {
        get
        {
            // Index 1 and Length-2 are the pinned anchor points, not the outer control points.
            return Positions[1];
        }
    }
    public Vector3 EndPoint
    {
        get
        {
            return Positions[Positions.Length - 2];
        }
    }
}
