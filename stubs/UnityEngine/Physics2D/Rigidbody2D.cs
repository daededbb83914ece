// Stand-in for UnityEngine.Rigidbody2D, driving an Aether.Physics2D body: only what src/ calls.
using System;
using nkast.Aether.Physics2D.Dynamics;
using AV = nkast.Aether.Physics2D.Common.Vector2;

namespace UnityEngine
{
    public sealed class Rigidbody2D : Component
    {
        [SerializeField] RigidbodyType2D m_BodyType;
        [SerializeField] float m_Mass = 1f, m_LinearDrag, m_AngularDrag = 0.05f, m_GravityScale = 1f;
        [SerializeField] RigidbodyConstraints2D m_Constraints;
        [SerializeField] bool m_Simulated = true;
        [NonSerialized] internal Body body;
        [NonSerialized] bool hasInertia, hasCenter;
        [NonSerialized] float inertiaValue;
        [NonSerialized] Vector2 centerValue;
        // The transform pose as last read or written, and the body pose as last written to the transform.
        [NonSerialized] internal Vector2 posSeen;
        [NonSerialized] internal float degSeen;
        [NonSerialized] AV bodyPosSeen;
        [NonSerialized] float bodyRotSeen;

        internal override void OnComponentAdded() => Physics2D.Register(this);
        internal override void OnComponentDestroyed() => Physics2D.Unregister(this);

        internal Body Body
        {
            get
            {
                if (body == null)
                {
                    var t = transform;
                    posSeen = t.position;
                    degSeen = t.eulerAngles.z;
                    body = Physics2D.World.CreateBody(new AV(posSeen.x, posSeen.y), degSeen * Mathf.Deg2Rad, BodyType.Dynamic);
                    body.Tag = this;
                    bodyPosSeen = body.Position;
                    bodyRotSeen = body.Rotation;
                    ApplySettings();
                }
                return body;
            }
        }

        internal bool Active => body != null && body.Enabled;

        internal void ApplySettings()
        {
            if (body == null) return;
            var type = m_BodyType == RigidbodyType2D.Dynamic ? BodyType.Dynamic : m_BodyType == RigidbodyType2D.Kinematic ? BodyType.Kinematic : BodyType.Static;
            if (body.BodyType != type)
            {
                // A body made kinematic stops where it is (the game's dragged and "frozen" bodies rely on it).
                if (type == BodyType.Kinematic) { body.LinearVelocity = AV.Zero; body.AngularVelocity = 0; }
                body.BodyType = type;
            }
            body.LinearDamping = m_LinearDrag;
            body.AngularDamping = m_AngularDrag;
            bool fixedRot = (m_Constraints & RigidbodyConstraints2D.FreezeRotation) != 0;
            if (body.FixedRotation != fixedRot) body.FixedRotation = fixedRot;
            body.IgnoreGravity = m_GravityScale == 0;
            ApplyMass();
        }

        // Unity keeps the mass the user set: spread it over the fixtures' area so inertia follows the shapes.
        internal void ApplyMass()
        {
            if (body == null || body.BodyType != BodyType.Dynamic) return;
            float area = 0;
            foreach (var f in body.FixtureList) area += f.Shape.MassData.Area;
            if (area > 0)
            {
                foreach (var f in body.FixtureList) f.Shape.Density = m_Mass / area;
                body.ResetMassData();
            }
            else body.Mass = m_Mass;
            if (hasCenter) body.LocalCenter = new AV(centerValue.x, centerValue.y);
            if (hasInertia) body.Inertia = inertiaValue;
        }

        // Before a step or query: follow the game object's activity, and take over a transform the game moved.
        internal void Sync()
        {
            bool active = gameObject.activeInHierarchy && m_Simulated;
            if (!active)
            {
                if (body != null && body.Enabled) body.Enabled = false;
                return;
            }
            var b = Body;
            if (!b.Enabled) b.Enabled = true;
            var t = transform;
            Vector2 p = t.position;
            float deg = t.eulerAngles.z;
            if (p.x != posSeen.x || p.y != posSeen.y || deg != degSeen)
            {
                b.SetTransform(new AV(p.x, p.y), b.Rotation + Mathf.DeltaAngle(b.Rotation * Mathf.Rad2Deg, deg) * Mathf.Deg2Rad);
                if (b.BodyType == BodyType.Dynamic) b.Awake = true;
                posSeen = p; degSeen = deg;
                bodyPosSeen = b.Position; bodyRotSeen = b.Rotation;
            }
        }

        /// <summary>
        /// Aether has only an on/off gravity flag per body, so a scale other than 0 or 1 is made up
        /// by adding (scale − 1) × mass × world gravity as a force on each call, and only for an
        /// awake dynamic body. For example, scale 3 adds twice the world gravity and scale 0.5
        /// takes half of it away.
        /// </summary>
        internal void ApplyGravityScale(AV g)
        {
            if (body == null || !body.Enabled || !body.Awake || body.BodyType != BodyType.Dynamic) return;
            if (m_GravityScale != 0 && m_GravityScale != 1) body.ApplyForce(g * ((m_GravityScale - 1) * body.Mass));
        }

        // After a step: write the body's pose into the transform (x, y and the angle about z; z is kept).
        internal void WriteBack()
        {
            if (body == null || !body.Enabled || body.BodyType == BodyType.Static) return;
            // Frozen axes are not held by the solver as they are in Unity. The step may move the
            // body, and the axis is then put back to its last written value with its velocity on
            // that axis set to 0.
            if ((m_Constraints & RigidbodyConstraints2D.FreezePosition) != 0)
            {
                var pos = body.Position; var v = body.LinearVelocity;
                if ((m_Constraints & RigidbodyConstraints2D.FreezePositionX) != 0) { pos.X = bodyPosSeen.X; v.X = 0; }
                if ((m_Constraints & RigidbodyConstraints2D.FreezePositionY) != 0) { pos.Y = bodyPosSeen.Y; v.Y = 0; }
                body.LinearVelocity = v;
                if (pos != body.Position) body.SetTransform(pos, body.Rotation);
            }
            if (body.Position == bodyPosSeen && body.Rotation == bodyRotSeen) return;
            var t = transform;
            t.position = new Vector3(body.Position.X, body.Position.Y, t.position.z);
            var e = t.eulerAngles;
            t.rotation = Quaternion.Euler(e.x, e.y, body.Rotation * Mathf.Rad2Deg);
            posSeen = t.position; degSeen = t.eulerAngles.z;
            bodyPosSeen = body.Position; bodyRotSeen = body.Rotation;
        }

        public RigidbodyType2D bodyType { get { return m_BodyType; } set { m_BodyType = value; ApplySettings(); } }
        public bool isKinematic
        {
            get { return m_BodyType == RigidbodyType2D.Kinematic; }
            set { bodyType = value ? RigidbodyType2D.Kinematic : RigidbodyType2D.Dynamic; }
        }
        /// <summary>
        /// Only the flag is stored here, and the body is enabled or disabled at the next Sync.
        /// Unity takes the body out of, or puts it back into, the simulation at once.
        /// </summary>
        public bool simulated { get { return m_Simulated; } set { m_Simulated = value; } }
        public float mass { get { return m_Mass; } set { m_Mass = value; ApplyMass(); } }
        public float drag { get { return m_LinearDrag; } set { m_LinearDrag = value; ApplySettings(); } }
        public float angularDrag { get { return m_AngularDrag; } set { m_AngularDrag = value; ApplySettings(); } }
        public float gravityScale { get { return m_GravityScale; } set { m_GravityScale = value; ApplySettings(); } }
        public RigidbodyConstraints2D constraints { get { return m_Constraints; } set { m_Constraints = value; ApplySettings(); } }
        public float inertia
        {
            get { return hasInertia ? inertiaValue : body != null && body.BodyType == BodyType.Dynamic ? body.Inertia : 0f; }
            set { hasInertia = true; inertiaValue = value; ApplyMass(); }
        }
        public Vector2 centerOfMass
        {
            get { return hasCenter ? centerValue : body != null ? new Vector2(body.LocalCenter.X, body.LocalCenter.Y) : Vector2.zero; }
            set { hasCenter = true; centerValue = value; ApplyMass(); }
        }
        public Vector2 worldCenterOfMass => body != null ? new Vector2(body.WorldCenter.X, body.WorldCenter.Y) : (Vector2)transform.TransformPoint(centerOfMass);

        public Vector2 velocity
        {
            get { return body != null ? new Vector2(body.LinearVelocity.X, body.LinearVelocity.Y) : Vector2.zero; }
            set { Body.LinearVelocity = new AV(value.x, value.y); }
        }
        // Degrees per second, as in Unity; Aether works in radians.
        public float angularVelocity
        {
            get { return body != null ? body.AngularVelocity * Mathf.Rad2Deg : 0f; }
            set { Body.AngularVelocity = value * Mathf.Deg2Rad; }
        }
        public Vector2 position => body != null ? new Vector2(body.Position.X, body.Position.Y) : (Vector2)transform.position;
        public float rotation => body != null ? body.Rotation * Mathf.Rad2Deg : transform.eulerAngles.z;

        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
        {
            var f = new AV(force.x, force.y);
            if (mode == ForceMode2D.Force) Body.ApplyForce(f); else Body.ApplyLinearImpulse(f);
        }
        public void AddRelativeForce(Vector2 relativeForce, ForceMode2D mode = ForceMode2D.Force)
        {
            var w = Body.GetWorldVector(new AV(relativeForce.x, relativeForce.y));
            AddForce(new Vector2(w.X, w.Y), mode);
        }
        // Radians, as in Unity.
        public void AddTorque(float torque, ForceMode2D mode = ForceMode2D.Force)
        {
            if (mode == ForceMode2D.Force) Body.ApplyTorque(torque); else Body.ApplyAngularImpulse(torque);
        }
        public void Sleep() => Body.Awake = false;
    }
}
