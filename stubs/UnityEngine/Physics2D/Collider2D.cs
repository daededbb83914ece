// Stand-in for UnityEngine.Collider2D, BoxCollider2D, CircleCollider2D and EdgeCollider2D, mirrored as Aether.Physics2D fixtures: only what src/ calls.
using System;
using System.Collections.Generic;
using nkast.Aether.Physics2D.Collision.Shapes;
using nkast.Aether.Physics2D.Common;
using nkast.Aether.Physics2D.Dynamics;
using AV = nkast.Aether.Physics2D.Common.Vector2;

namespace UnityEngine
{
    public abstract class Collider2D : Behaviour
    {
        [SerializeField] bool m_IsTrigger;
        [SerializeField] Vector2 m_Offset;
        [SerializeField] PhysicsMaterial2D m_Material;
        [NonSerialized] internal int id;
        [NonSerialized] internal List<Fixture> fixtures;
        [NonSerialized] internal Body owner;
        [NonSerialized] Body staticBody;
        [NonSerialized] internal bool dirty;
        [NonSerialized] AV[] builtPoints;
        [NonSerialized] bool builtTrigger;
        [NonSerialized] float builtFriction, builtBounce;
        [NonSerialized] internal int version;
        [NonSerialized] int builtVersion;
        [NonSerialized] Vector3 seenPos, seenScale, seenBodyPose;
        [NonSerialized] Quaternion seenRot;

        internal override void OnComponentAdded() => Physics2D.Register(this);
        internal override void OnComponentDestroyed() => Physics2D.Unregister(this);

        public bool isTrigger { get { return m_IsTrigger; } set { m_IsTrigger = value; } }
        public Vector2 offset { get { return m_Offset; } set { m_Offset = value; version++; } }
        public PhysicsMaterial2D sharedMaterial { get { return m_Material; } set { m_Material = value; } }

        public Rigidbody2D attachedRigidbody
        {
            get
            {
                for (var t = transform; t != null; t = t.parent)
                {
                    var rb = t.gameObject.GetComponent<Rigidbody2D>();
                    if (rb != null) return rb;
                }
                return null;
            }
        }

        // The shape's points in the collider transform's local space (offset included).
        internal abstract Vector2[] LocalPoints();
        internal abstract void CreateFixtures(Body b, AV[] pts);

        // World points from position, rotation and lossy scale (no matrices: they are slow in the stand-in).
        internal Vector2[] WorldPoints()
        {
            var t = transform;
            Vector3 p = t.position, s = t.lossyScale;
            var r = t.rotation;
            Vector3 ax = r * new Vector3(s.x, 0, 0), ay = r * new Vector3(0, s.y, 0);
            var pts = LocalPoints();
            for (int i = 0; i < pts.Length; i++)
                pts[i] = new Vector2(p.x + ax.x * pts[i].x + ay.x * pts[i].y, p.y + ax.y * pts[i].x + ay.y * pts[i].y);
            return pts;
        }

        public Bounds bounds
        {
            get
            {
                if (!isActiveAndEnabled) return default(Bounds);
                float minX = float.MaxValue, minY = float.MaxValue, maxX = float.MinValue, maxY = float.MinValue;
                foreach (var w in WorldPoints())
                {
                    minX = Math.Min(minX, w.x); minY = Math.Min(minY, w.y); maxX = Math.Max(maxX, w.x); maxY = Math.Max(maxY, w.y);
                }
                return new Bounds(new Vector3((minX + maxX) / 2, (minY + maxY) / 2, transform.position.z), new Vector3(maxX - minX, maxY - minY, 0));
            }
        }

        public bool OverlapPoint(Vector2 point)
        {
            Physics2D.SyncWorld();
            if (fixtures == null) return false;
            var p = new AV(point.x, point.y);
            foreach (var f in fixtures) if (f.TestPoint(ref p)) return true;
            return false;
        }

        // Before a step or query: put the fixtures on the right body, rebuilt when the shape, as seen from that body, changed.
        internal void Sync()
        {
            if (!isActiveAndEnabled) { Clear(); return; }
            var rb = attachedRigidbody;
            if (rb != null && !rb.Active) { Clear(); return; }
            var t = transform;
            Vector3 wp = t.position, ws = t.lossyScale, bodyPose = rb != null ? new Vector3(rb.posSeen.x, rb.posSeen.y, rb.degSeen) : Vector3.zero;
            var wr = t.rotation;
            float friction = m_Material != null ? m_Material.friction : 0.4f, bounce = m_Material != null ? m_Material.bounciness : 0f;
            // Nothing moved or changed since the last build: keep the fixtures.
            if (!dirty && owner != null && owner == (rb != null ? rb.body : staticBody) && version == builtVersion && builtTrigger == m_IsTrigger
                && builtFriction == friction && builtBounce == bounce && Eq(wp, seenPos) && Eq(ws, seenScale) && Eq(bodyPose, seenBodyPose)
                && wr.x == seenRot.x && wr.y == seenRot.y && wr.z == seenRot.z && wr.w == seenRot.w) return;
            seenPos = wp; seenScale = ws; seenBodyPose = bodyPose; seenRot = wr;
            Body b;
            Vector2 bpos;
            float bdeg;
            if (rb != null)
            {
                if (staticBody != null) { RemoveFixtures(); Physics2D.World.Remove(staticBody); staticBody = null; }
                b = rb.body; bpos = rb.posSeen; bdeg = rb.degSeen;
            }
            else
            {
                bpos = wp; bdeg = t.eulerAngles.z;
                if (staticBody == null) staticBody = Physics2D.World.CreateBody(new AV(bpos.x, bpos.y), bdeg * Mathf.Deg2Rad, BodyType.Static);
                else if (staticBody.Position.X != bpos.x || staticBody.Position.Y != bpos.y || staticBody.Rotation != bdeg * Mathf.Deg2Rad)
                {
                    staticBody.SetTransform(new AV(bpos.x, bpos.y), bdeg * Mathf.Deg2Rad);
                    WakeTouching(staticBody);
                }
                b = staticBody;
            }
            var world = WorldPoints();
            var pts = new AV[world.Length];
            float rad = -bdeg * Mathf.Deg2Rad, c = (float)Math.Cos(rad), s = (float)Math.Sin(rad);
            for (int i = 0; i < world.Length; i++)
            {
                var w = world[i];
                float dx = w.x - bpos.x, dy = w.y - bpos.y;
                pts[i] = new AV(c * dx - s * dy, s * dx + c * dy);
            }
            if (!dirty && owner == b && version == builtVersion && builtTrigger == m_IsTrigger && builtFriction == friction && builtBounce == bounce && Same(pts, builtPoints, bpos)) return;
            RemoveFixtures();
            dirty = false;
            owner = b; builtPoints = pts; builtTrigger = m_IsTrigger; builtFriction = friction; builtBounce = bounce; builtVersion = version;
            if (fixtures == null) fixtures = new List<Fixture>();
            CreateFixtures(b, pts);
            foreach (var f in fixtures)
            {
                f.Tag = this;
                f.IsSensor = m_IsTrigger;
                f.Friction = friction;
                f.Restitution = bounce;
            }
            rb?.ApplyMass();
        }

        static bool Eq(Vector3 a, Vector3 b) => a.x == b.x && a.y == b.y && a.z == b.z;

        // Matrix round-off grows with the distance from the origin: compare with a tolerance that follows it.
        static bool Same(AV[] a, AV[] b, Vector2 origin)
        {
            if (b == null || a.Length != b.Length) return false;
            float tol = 1e-5f * (1 + Math.Abs(origin.x) + Math.Abs(origin.y));
            for (int i = 0; i < a.Length; i++)
                if (Math.Abs(a[i].X - b[i].X) > tol + 1e-5f * Math.Abs(b[i].X) || Math.Abs(a[i].Y - b[i].Y) > tol + 1e-5f * Math.Abs(b[i].Y)) return false;
            return true;
        }

        void RemoveFixtures()
        {
            if (fixtures != null && owner != null && owner.World != null)
            {
                WakeTouching(owner);
                foreach (var f in fixtures) owner.Remove(f);
                (owner.Tag as Rigidbody2D)?.ApplyMass();
            }
            fixtures?.Clear();
            owner = null;
            builtPoints = null;
        }

        static void WakeTouching(Body b)
        {
            if (b.BodyType != BodyType.Static) b.Awake = true;
            for (var e = b.ContactList; e != null; e = e.Next)
                if (e.Other.BodyType != BodyType.Static) e.Other.Awake = true;
        }

        internal void Clear()
        {
            RemoveFixtures();
            if (staticBody != null) { if (staticBody.World != null) staticBody.World.Remove(staticBody); staticBody = null; }
        }
    }

    public class BoxCollider2D : Collider2D
    {
        [SerializeField] Vector2 m_Size = Vector2.one;
        public Vector2 size { get { return m_Size; } set { m_Size = value; version++; } }

        internal override Vector2[] LocalPoints()
        {
            Vector2 o = offset, h = m_Size * 0.5f;
            return new[] { new Vector2(o.x - h.x, o.y - h.y), new Vector2(o.x + h.x, o.y - h.y), new Vector2(o.x + h.x, o.y + h.y), new Vector2(o.x - h.x, o.y + h.y) };
        }

        internal override void CreateFixtures(Body b, AV[] pts)
        {
            var v = new Vertices(pts);
            if (Math.Abs(v.GetSignedArea()) < 1e-8f) return;
            v.ForceCounterClockWise();
            fixtures.Add(b.CreateFixture(new PolygonShape(v, 1f)));
        }
    }

    public class EdgeCollider2D : Collider2D
    {
        [SerializeField] Vector2[] m_Points = { new Vector2(-0.5f, 0), new Vector2(0.5f, 0) };
        public Vector2[] points { get { return (Vector2[])m_Points.Clone(); } set { m_Points = value != null ? (Vector2[])value.Clone() : new Vector2[0]; version++; } }

        internal override Vector2[] LocalPoints()
        {
            var r = new Vector2[m_Points.Length];
            for (int i = 0; i < r.Length; i++) r[i] = m_Points[i] + offset;
            return r;
        }

        internal override void CreateFixtures(Body b, AV[] pts)
        {
            for (int i = 0; i + 1 < pts.Length; i++)
                if ((pts[i + 1] - pts[i]).LengthSquared() > 1e-10f) fixtures.Add(b.CreateFixture(new EdgeShape(pts[i], pts[i + 1])));
        }
    }

    public class CircleCollider2D : Collider2D
    {
        [SerializeField] float m_Radius = 0.5f;
        public float radius { get { return m_Radius; } set { m_Radius = value; version++; } }

        // Four points on the rim (so the bounds come out right); the fixture takes back the centre and radius from them.
        internal override Vector2[] LocalPoints()
        {
            Vector2 o = offset;
            float r = m_Radius;
            return new[] { new Vector2(o.x + r, o.y), new Vector2(o.x, o.y + r), new Vector2(o.x - r, o.y), new Vector2(o.x, o.y - r) };
        }

        internal override void CreateFixtures(Body b, AV[] pts)
        {
            // The radius is taken from the two rim points on the local x axis, so it follows the x
            // scale alone; Unity scales a circle's radius by the larger of the x and y scales.
            var radius = (pts[0] - pts[2]).Length() / 2;
            if (radius < 1e-5f) return;
            fixtures.Add(b.CreateFixture(new CircleShape(radius, 1f) { Position = (pts[0] + pts[2]) * 0.5f }));
        }
    }
}
