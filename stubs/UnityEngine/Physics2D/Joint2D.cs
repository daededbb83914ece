// Stand-in for UnityEngine.Joint2D and DistanceJoint2D, mirrored as an Aether.Physics2D distance or rope joint: only what src/ calls.
using System;
using nkast.Aether.Physics2D.Dynamics;
using nkast.Aether.Physics2D.Dynamics.Joints;
using AV = nkast.Aether.Physics2D.Common.Vector2;

namespace UnityEngine
{
    [RequireComponent(typeof(Rigidbody2D))]
    public abstract class Joint2D : Behaviour
    {
        [SerializeField] Rigidbody2D m_ConnectedRigidBody;
        [SerializeField] bool m_EnableCollision;
        [NonSerialized] internal Joint joint;

        internal override void OnComponentAdded() => Physics2D.Register(this);
        internal override void OnComponentDestroyed() => Physics2D.Unregister(this);

        public Rigidbody2D connectedBody { get { return m_ConnectedRigidBody; } set { m_ConnectedRigidBody = value; } }
        public bool enableCollision { get { return m_EnableCollision; } set { m_EnableCollision = value; } }

        internal abstract void Sync();

        internal void Remove()
        {
            if (joint != null && joint.World != null) joint.World.Remove(joint);
            joint = null;
        }
    }

    public abstract class AnchoredJoint2D : Joint2D
    {
        [SerializeField] Vector2 m_Anchor, m_ConnectedAnchor;
        public Vector2 anchor { get { return m_Anchor; } set { m_Anchor = value; } }
        public Vector2 connectedAnchor { get { return m_ConnectedAnchor; } set { m_ConnectedAnchor = value; } }
    }

    public sealed class DistanceJoint2D : AnchoredJoint2D
    {
        [SerializeField] float m_Distance = -1f;
        [SerializeField] bool m_MaxDistanceOnly;
        [NonSerialized] Vector2 builtAnchor, builtConnectedAnchor;

        public bool maxDistanceOnly { get { return m_MaxDistanceOnly; } set { m_MaxDistanceOnly = value; } }
        // Until set, the distance is the one between the anchors when the joint is made (Unity's autoConfigureDistance).
        public float distance
        {
            get { return m_Distance >= 0 ? m_Distance : Vector2.Distance(transform.TransformPoint(anchor), ConnectedWorldAnchor()); }
            set { m_Distance = value; }
        }

        Vector2 ConnectedWorldAnchor() => connectedBody != null ? (Vector2)connectedBody.transform.TransformPoint(connectedAnchor) : connectedAnchor;

        internal override void Sync()
        {
            if (joint != null && joint.World == null) joint = null;
            var rb = GetComponent<Rigidbody2D>();
            var other = connectedBody;
            // With no connected body this stub builds no joint at all, unlike Unity, where a joint
            // without a connectedBody ties the body to connectedAnchor as a fixed point in world
            // space.
            if (!isActiveAndEnabled || rb == null || !rb.Active || other == null || !other.Active) { Remove(); return; }
            if (joint != null && (joint.BodyA != rb.body || joint.BodyB != other.body || (joint is RopeJoint) != m_MaxDistanceOnly
                || joint.CollideConnected != enableCollision || builtAnchor != anchor || builtConnectedAnchor != connectedAnchor)) Remove();
            if (joint == null)
            {
                Vector2 wa = transform.TransformPoint(anchor), wb = ConnectedWorldAnchor();
                if (m_Distance < 0) m_Distance = Vector2.Distance(wa, wb);
                AV a = new AV(wa.x, wa.y), b = new AV(wb.x, wb.y);
                joint = m_MaxDistanceOnly ? (Joint)new RopeJoint(rb.body, other.body, a, b, true) : new DistanceJoint(rb.body, other.body, a, b, true);
                joint.CollideConnected = enableCollision;
                builtAnchor = anchor; builtConnectedAnchor = connectedAnchor;
                Physics2D.World.Add(joint);
            }
            if (joint is RopeJoint rope) { if (rope.MaxLength != m_Distance) { rope.MaxLength = m_Distance; rb.body.Awake = true; } }
            else if (((DistanceJoint)joint).Length != m_Distance) { ((DistanceJoint)joint).Length = m_Distance; rb.body.Awake = true; }
        }
    }
}
