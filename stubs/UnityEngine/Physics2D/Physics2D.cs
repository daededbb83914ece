// Stand-in for UnityEngine.Physics2D (world step, collision/trigger messages, queries) on an Aether.Physics2D world: only what src/ calls.
using System;
using System.Collections.Generic;
using System.Linq;
using nkast.Aether.Physics2D.Collision;
using nkast.Aether.Physics2D.Collision.Shapes;
using nkast.Aether.Physics2D.Common;
using nkast.Aether.Physics2D.Dynamics;
using nkast.Aether.Physics2D.Dynamics.Contacts;
using AV = nkast.Aether.Physics2D.Common.Vector2;
using ATransform = nkast.Aether.Physics2D.Common.Transform;

namespace UnityEngine
{
    public static class Physics2D
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;

        static World world;
        static Vector2 gravityValue = new Vector2(0, -9.81f);
        static int nextId;
        static readonly List<Rigidbody2D> bodies = new List<Rigidbody2D>();
        static readonly List<Collider2D> colliders = new List<Collider2D>();
        static readonly List<Joint2D> joints = new List<Joint2D>();
        static readonly HashSet<long> ignored = new HashSet<long>();
        static readonly bool[,] ignoredLayers = new bool[32, 32]; // the project's layer collision matrix
        static readonly Dictionary<long, Vector2[]> beginVelocities = new Dictionary<long, Vector2[]>();
        static Dictionary<long, Pair> touching = new Dictionary<long, Pair>(), overlapping = new Dictionary<long, Pair>();

        public static Vector2 gravity
        {
            get { return gravityValue; }
            set { gravityValue = value; World.Gravity = new AV(value.x, value.y); }
        }
        public static int velocityIterations { get; set; } = 8;
        public static int positionIterations { get; set; } = 3;

        internal static World World
        {
            get
            {
                if (world == null)
                {
                    world = new World(new AV(gravityValue.x, gravityValue.y));
                    world.ContactManager.ContactFilter = (a, b) => !a.IsSensor && !b.IsSensor && !ignored.Contains(Key((Collider2D)a.Tag, (Collider2D)b.Tag)) && !LayersIgnored((Collider2D)a.Tag, (Collider2D)b.Tag);
                    world.ContactManager.BeginContact = contact =>
                    {
                        Collider2D a = (Collider2D)contact.FixtureA.Tag, b = (Collider2D)contact.FixtureB.Tag;
                        beginVelocities[Key(a, b)] = a.id < b.id ? new[] { Velocity(a), Velocity(b) } : new[] { Velocity(b), Velocity(a) };
                        return true;
                    };
                }
                return world;
            }
        }

        internal static void Register(Rigidbody2D rb) { if (!bodies.Contains(rb)) bodies.Add(rb); }
        internal static void Register(Collider2D c) { if (!colliders.Contains(c)) { c.id = ++nextId; colliders.Add(c); } }
        internal static void Register(Joint2D j) { if (!joints.Contains(j)) joints.Add(j); }
        internal static void Unregister(Rigidbody2D rb)
        {
            bodies.Remove(rb);
            if (rb.body != null && rb.body.World != null) rb.body.World.Remove(rb.body);
            rb.body = null;
        }
        internal static void Unregister(Collider2D c) { colliders.Remove(c); c.Clear(); }
        internal static void Unregister(Joint2D j) { joints.Remove(j); j.Remove(); }

        static long Key(Collider2D a, Collider2D b) => a.id < b.id ? ((long)a.id << 32) | (uint)b.id : ((long)b.id << 32) | (uint)a.id;
        static Vector2 Velocity(Collider2D c) => c.owner != null ? new Vector2(c.owner.LinearVelocity.X, c.owner.LinearVelocity.Y) : Vector2.zero;
        static bool Moving(Collider2D c) => c.owner != null && c.owner.BodyType != BodyType.Static && c.owner.Awake;

        // Mirror the scene into the world: bodies first (their poses are the colliders' frames), then shapes, then joints.
        internal static void SyncWorld()
        {
            World.Gravity = new AV(gravityValue.x, gravityValue.y);
            for (int i = 0; i < bodies.Count; i++) bodies[i].Sync();
            for (int i = 0; i < colliders.Count; i++) colliders[i].Sync();
            for (int i = 0; i < joints.Count; i++) joints[i].Sync();
        }

        internal static void StepWorld(float dt)
        {
            if (dt <= 0) return;
            SyncWorld();
            var g = new AV(gravityValue.x, gravityValue.y);
            foreach (var rb in bodies) rb.ApplyGravityScale(g);
            var iterations = new SolverIterations
            {
                VelocityIterations = velocityIterations, PositionIterations = positionIterations,
                TOIVelocityIterations = velocityIterations, TOIPositionIterations = 20, AutoClearForces = true
            };
            beginVelocities.Clear();
            World.Step(dt, ref iterations);
            foreach (var rb in bodies) rb.WriteBack();
            SendMessages();
        }

        sealed class Pair
        {
            public Collider2D a, b;   // a has the lower id
            public readonly List<ContactPoint2D> contacts = new List<ContactPoint2D>();   // as seen by a
        }

        static void SendMessages()
        {
            var nowTouching = new Dictionary<long, Pair>();
            foreach (Contact c in World.ContactList)
            {
                if (!c.IsTouching || c.FixtureA.IsSensor || c.FixtureB.IsSensor) continue;
                Collider2D fa = (Collider2D)c.FixtureA.Tag, fb = (Collider2D)c.FixtureB.Tag;
                long k = Key(fa, fb);
                if (!nowTouching.TryGetValue(k, out var p)) nowTouching[k] = p = fa.id < fb.id ? new Pair { a = fa, b = fb } : new Pair { a = fb, b = fa };
                c.GetWorldManifold(out var n, out var points);
                // Aether's normal points from fixture A to B; Unity's points from the other collider to the receiver.
                var normal = p.a == fa ? new Vector2(-n.X, -n.Y) : new Vector2(n.X, n.Y);
                for (int i = 0; i < c.Manifold.PointCount; i++)
                    p.contacts.Add(new ContactPoint2D { point = new Vector2(points[i].X, points[i].Y), normal = normal, collider = p.b, otherCollider = p.a });
            }

            var nowOverlapping = new Dictionary<long, Pair>();
            foreach (var t in colliders)
            {
                if (t.fixtures == null || t.fixtures.Count == 0 || !t.fixtures[0].IsSensor || !t.owner.Enabled) continue;
                foreach (var f in t.fixtures)
                {
                    f.Body.GetTransform(out var xa);
                    f.Shape.ComputeAABB(out var box, ref xa, 0);
                    World.QueryAABB(g =>
                    {
                        var o = (Collider2D)g.Tag;
                        if (o == t || g.Body == f.Body || (f.Body.BodyType == BodyType.Static && g.Body.BodyType == BodyType.Static)) return true;
                        long k = Key(t, o);
                        if (ignored.Contains(k) || LayersIgnored(t, o) || nowOverlapping.ContainsKey(k)) return true;
                        g.Body.GetTransform(out var xb);
                        if (Collision.TestOverlap(f.Shape, 0, g.Shape, 0, ref xa, ref xb))
                            nowOverlapping[k] = t.id < o.id ? new Pair { a = t, b = o } : new Pair { a = o, b = t };
                        return true;
                    }, ref box);
                }
            }

            var sends = new List<Action>();
            foreach (var kv in nowTouching)
            {
                var p = kv.Value;
                bool enter = !touching.ContainsKey(kv.Key);
                if (!enter && !Moving(p.a) && !Moving(p.b)) continue;
                beginVelocities.TryGetValue(kv.Key, out var v);
                if (v == null) v = new[] { Velocity(p.a), Velocity(p.b) };
                sends.Add(() => SendCollision(enter ? "OnCollisionEnter2D" : "OnCollisionStay2D", p, v));
            }
            foreach (var kv in touching)
                if (!nowTouching.ContainsKey(kv.Key)) { var p = kv.Value; p.contacts.Clear(); sends.Add(() => SendCollision("OnCollisionExit2D", p, new[] { Vector2.zero, Vector2.zero })); }
            foreach (var kv in nowOverlapping)
            {
                var p = kv.Value;
                bool enter = !overlapping.ContainsKey(kv.Key);
                if (!enter && !Moving(p.a) && !Moving(p.b)) continue;
                sends.Add(() => SendTrigger(enter ? "OnTriggerEnter2D" : "OnTriggerStay2D", p));
            }
            foreach (var kv in overlapping)
                if (!nowOverlapping.ContainsKey(kv.Key)) { var p = kv.Value; sends.Add(() => SendTrigger("OnTriggerExit2D", p)); }
            touching = nowTouching;
            overlapping = nowOverlapping;
            foreach (var send in sends) send();
        }

        static void SendCollision(string message, Pair p, Vector2[] v)
        {
            var forA = p.contacts.ToArray();
            var forB = p.contacts.Select(c => new ContactPoint2D { point = c.point, normal = -c.normal, collider = p.a, otherCollider = p.b }).ToArray();
            Send(p.a, message, MakeCollision(p.b, p.a, forA, v[1] - v[0]));
            Send(p.b, message, MakeCollision(p.a, p.b, forB, v[0] - v[1]));
        }

        static Collision2D MakeCollision(Collider2D other, Collider2D self, ContactPoint2D[] contacts, Vector2 relativeVelocity) => new Collision2D
        {
            collider = other, otherCollider = self,
            rigidbody = other != null ? other.attachedRigidbody : null, otherRigidbody = self != null ? self.attachedRigidbody : null,
            gameObject = other != null ? other.gameObject : null, transform = other != null ? other.transform : null,
            contacts = contacts, relativeVelocity = relativeVelocity
        };

        static void SendTrigger(string message, Pair p)
        {
            Send(p.a, message, p.b);
            Send(p.b, message, p.a);
        }

        // To the collider's game object and, when it is another one, to its Rigidbody2D's.
        static void Send(Collider2D receiver, string message, object arg)
        {
            if (receiver == null) return;
            var go = receiver.gameObject;
            var rb = receiver.attachedRigidbody;
            go.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
            if (rb != null && rb.gameObject != go) rb.gameObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
        }

        public static void IgnoreCollision(Collider2D collider1, Collider2D collider2, bool ignore = true)
        {
            if (collider1 == null || collider2 == null) return;
            long k = Key(collider1, collider2);
            if (ignore ? ignored.Add(k) : ignored.Remove(k)) collider1.dirty = collider2.dirty = true;
        }

        /// <summary>A cell of the project's layer collision matrix (Physics 2D settings): the scenes set it.</summary>
        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            ignoredLayers[layer1, layer2] = ignoredLayers[layer2, layer1] = ignore;
            foreach (var c in colliders) c.dirty = true;
        }

        static bool LayersIgnored(Collider2D a, Collider2D b) => ignoredLayers[a.gameObject.layer, b.gameObject.layer];

        // ---- Queries: on the current transforms; triggers are hit too (Unity's default). ----

        static bool Accept(Collider2D c, int layerMask) => c != null && (layerMask & (1 << c.gameObject.layer)) != 0;

        // Overlap results come sorted by increasing z, as Unity documents.
        static List<Collider2D> Sorted(List<Collider2D> found) => found.OrderBy(c => c.transform.position.z).ThenBy(c => c.id).ToList();

        static List<Collider2D> OverlapShape(Shape shape, Vector2 at, int layerMask)
        {
            SyncWorld();
            var xf = new ATransform(new AV(at.x, at.y), 0f);
            shape.ComputeAABB(out var box, ref xf, 0);
            var found = new List<Collider2D>();
            World.QueryAABB(f =>
            {
                var c = (Collider2D)f.Tag;
                if (found.Contains(c) || !Accept(c, layerMask)) return true;
                f.Body.GetTransform(out var fx);
                if (Collision.TestOverlap(shape, 0, f.Shape, 0, ref xf, ref fx)) found.Add(c);
                return true;
            }, ref box);
            return Sorted(found);
        }

        static List<Collider2D> PointList(Vector2 point, int layerMask)
        {
            SyncWorld();
            var p = new AV(point.x, point.y);
            var box = new AABB(p - new AV(1e-4f), p + new AV(1e-4f));
            var found = new List<Collider2D>();
            World.QueryAABB(f =>
            {
                var c = (Collider2D)f.Tag;
                if (!found.Contains(c) && Accept(c, layerMask) && f.TestPoint(ref p)) found.Add(c);
                return true;
            }, ref box);
            return Sorted(found);
        }

        static List<Collider2D> CircleList(Vector2 point, float radius, int layerMask) => OverlapShape(new CircleShape(Math.Max(radius, 1e-5f), 1f), point, layerMask);

        static List<Collider2D> AreaList(Vector2 pointA, Vector2 pointB, int layerMask)
        {
            Vector2 min = Vector2.Min(pointA, pointB), max = Vector2.Max(pointA, pointB), h = (max - min) * 0.5f;
            if (h.x < 1e-5f || h.y < 1e-5f) return PointList(min + h, layerMask);
            var v = new Vertices { new AV(-h.x, -h.y), new AV(h.x, -h.y), new AV(h.x, h.y), new AV(-h.x, h.y) };
            return OverlapShape(new PolygonShape(v, 1f), min + h, layerMask);
        }

        static int Fill<T>(List<T> found, T[] results)
        {
            int n = Math.Min(found.Count, results.Length);
            for (int i = 0; i < n; i++) results[i] = found[i];
            return n;
        }

        public static Collider2D OverlapPoint(Vector2 point, int layerMask = DefaultRaycastLayers) => PointList(point, layerMask).FirstOrDefault();
        public static Collider2D[] OverlapPointAll(Vector2 point, int layerMask = DefaultRaycastLayers) => PointList(point, layerMask).ToArray();
        public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask = DefaultRaycastLayers) => CircleList(point, radius, layerMask).FirstOrDefault();
        public static int OverlapCircleNonAlloc(Vector2 point, float radius, Collider2D[] results, int layerMask = DefaultRaycastLayers) => Fill(CircleList(point, radius, layerMask), results);
        public static Collider2D[] OverlapAreaAll(Vector2 pointA, Vector2 pointB, int layerMask = DefaultRaycastLayers) => AreaList(pointA, pointB, layerMask).ToArray();
        public static int OverlapAreaNonAlloc(Vector2 pointA, Vector2 pointB, Collider2D[] results, int layerMask = DefaultRaycastLayers) => Fill(AreaList(pointA, pointB, layerMask), results);

        // Hits sorted by distance; a ray starting inside a collider hits it at the origin with the normal against the ray.
        static List<RaycastHit2D> RayList(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            var hits = new List<RaycastHit2D>();
            var dir = direction.normalized;
            foreach (var c in PointList(origin, layerMask))
                hits.Add(new RaycastHit2D { collider = c, point = origin, centroid = origin, normal = -dir, distance = 0, fraction = 0 });
            if (dir == Vector2.zero || distance <= 0) return hits;
            // Longer or infinite rays are cut to 1e6 units here, so colliders beyond that are
            // never hit, unlike Unity, which accepts an infinite ray distance.
            if (float.IsInfinity(distance) || distance > 1e6f) distance = 1e6f;
            var end = origin + dir * distance;
            World.RayCast((f, point, normal, fraction) =>
            {
                var c = (Collider2D)f.Tag;
                if (!Accept(c, layerMask)) return -1;
                int i = hits.FindIndex(h => h.collider == c);
                if (i >= 0 && hits[i].fraction <= fraction) return 1;
                var hit = new RaycastHit2D { collider = c, point = new Vector2(point.X, point.Y), centroid = new Vector2(point.X, point.Y), normal = new Vector2(normal.X, normal.Y), distance = fraction * distance, fraction = fraction };
                if (i >= 0) hits[i] = hit; else hits.Add(hit);
                return 1;
            }, new AV(origin.x, origin.y), new AV(end.x, end.y));
            return hits.OrderBy(h => h.fraction).ThenBy(h => h.collider.id).ToList();
        }

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) =>
            RayList(origin, direction, distance, layerMask).FirstOrDefault();
        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) =>
            RayList(origin, direction, distance, layerMask).ToArray();
        public static int LinecastNonAlloc(Vector2 start, Vector2 end, RaycastHit2D[] results, int layerMask = DefaultRaycastLayers) =>
            Fill(RayList(start, end - start, (end - start).magnitude, layerMask), results);

        // The circle is moved along the path in steps of half its radius; each collider is reported where first touched.
        static List<RaycastHit2D> CircleCastList(Vector2 origin, float radius, Vector2 direction, float distance, int layerMask)
        {
            var hits = new List<RaycastHit2D>();
            var dir = direction.normalized;
            // An infinite circle cast is cut to 1e4 units, and the path is sampled with at most
            // 1000 overlap tests, so on a long path one step can exceed the circle's size and skip
            // thin colliders between samples; Unity sweeps the circle continuously.
            if (float.IsInfinity(distance)) distance = 1e4f;
            int steps = dir == Vector2.zero || distance <= 0 ? 0 : Math.Min(1000, Mathf.CeilToInt(distance / Math.Max(radius * 0.5f, 1e-3f)));
            for (int s = 0; s <= steps; s++)
            {
                float d = steps == 0 ? 0 : distance * s / steps;
                var centre = origin + dir * d;
                foreach (var c in CircleList(centre, radius, layerMask))
                {
                    if (hits.Any(h => h.collider == c)) continue;
                    // The hit point is the nearest point of the collider's bounding box rather
                    // than of its shape, and distance and fraction are those of the sample
                    // position, so both are approximate, unlike Unity, which reports the exact
                    // first contact on the collider's surface.
                    Vector2 point = c.bounds.ClosestPoint(centre), away = centre - point;
                    hits.Add(new RaycastHit2D { collider = c, point = point, centroid = centre, normal = away == Vector2.zero ? -dir : away.normalized, distance = d, fraction = steps == 0 ? 0 : d / distance });
                }
            }
            return hits;
        }

        public static int CircleCastNonAlloc(Vector2 origin, float radius, Vector2 direction, RaycastHit2D[] results, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) =>
            Fill(CircleCastList(origin, radius, direction, distance, layerMask), results);
    }
}
