// Stand-in for the Unity engine's physics: rigidbodies integrate forces and velocity (no gravity,
// no collision response); colliders are world boxes, rotation ignored, that send trigger and
// collision messages when they start or stop overlapping; Raycast and OverlapSphere test the same boxes.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public float mass = 1;
        public bool isKinematic;
        public Vector3 centerOfMass;
        Vector3 acceleration;

        public Vector3 position { get { return transform.position; } set { transform.position = value; } }

        public void AddForce(Vector3 force, ForceMode mode)
        {
            acceleration += mode == ForceMode.Force ? force / mass : force;
        }
        public void AddRelativeForce(Vector3 force, ForceMode mode) { AddForce(transform.rotation * force, mode); }
        public void AddRelativeForce(Vector3 force) { AddRelativeForce(force, ForceMode.Force); }

        /// <summary>
        /// Only position moves: unlike Unity, no angular velocity is integrated, so forces never
        /// turn the body and centerOfMass has no effect.
        /// </summary>
        internal void Integrate(float dt)
        {
            if (!isKinematic)
            {
                velocity += acceleration * dt;
                transform.position += velocity * dt;
            }
            acceleration = Vector3.zero;
        }
    }

    public class Collision
    {
        public Collider collider;
        public GameObject gameObject { get { return collider.gameObject; } }
    }

    public class Collider : Component
    {
        public bool isTrigger;
        public bool enabled = true;
        public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
        internal virtual void FitRenderer() { }

        /// <summary>The rigidbody on this object or the nearest parent.</summary>
        public Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody rb = t.gameObject.GetComponent<Rigidbody>();
                    if (rb != null) return rb;
                }
                return null;
            }
        }

        internal Bounds World(Vector3 localCenter, Vector3 localSize)
        {
            Vector3 s = transform.lossyScale;
            Vector3 size = Vector3.Scale(localSize, new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)));
            return new Bounds(transform.TransformPoint(localCenter), size);
        }

        /// <summary>The renderer's bounds in this object's own space, or null when there is none.</summary>
        internal Bounds? LocalRendererBounds()
        {
            Renderer r = GetComponent<Renderer>();
            if (r == null) return null;
            Vector3 s = transform.lossyScale;
            Bounds w = r.bounds;
            return new Bounds(transform.InverseTransformPoint(w.center), new Vector3(w.size.x / s.x, w.size.y / s.y, w.size.z / s.z));
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
        public override Bounds bounds { get { return World(center, size); } }
        internal override void FitRenderer()
        {
            Bounds? b = LocalRendererBounds();
            if (b != null) { center = b.Value.center; size = b.Value.size; }
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        public override Bounds bounds { get { return World(center, Vector3.one * radius * 2); } }
        internal override void FitRenderer()
        {
            Bounds? b = LocalRendererBounds();
            if (b != null) { center = b.Value.center; radius = Math.Max(b.Value.extents.x, Math.Max(b.Value.extents.y, b.Value.extents.z)); }
        }
    }

    public class WheelCollider : Collider
    {
        /// <summary>
        /// A fixed box, unlike Unity's WheelCollider with its radius, suspension and tyre forces.
        /// </summary>
        public override Bounds bounds { get { return World(Vector3.zero, Vector3.one * 0.2f); } }
    }

    public static class Physics
    {
        static HashSet<Tuple<Collider, Collider>> touching = new HashSet<Tuple<Collider, Collider>>();
        const int DefaultMask = ~(1 << 2);

        internal static void Clear() { touching.Clear(); }

        static List<Collider> Colliders()
        {
            var all = new List<Collider>();
            foreach (GameObject go in Engine.objects)
                if (go.activeInHierarchy)
                    foreach (Component c in go.components)
                        if (c is Collider && !c.destroyed && ((Collider)c).enabled) all.Add((Collider)c);
            return all;
        }

        internal static void Step(float dt)
        {
            foreach (GameObject go in Engine.objects.ToArray())
                if (go.activeInHierarchy)
                {
                    Rigidbody rb = go.GetComponent<Rigidbody>();
                    if (rb != null) rb.Integrate(dt);
                }

            var now = new HashSet<Tuple<Collider, Collider>>();
            var cols = Colliders();
            var boxes = new Bounds[cols.Count];
            var bodies = new Rigidbody[cols.Count];
            for (int i = 0; i < cols.Count; i++) { boxes[i] = cols[i].bounds; bodies[i] = cols[i].attachedRigidbody; }
            for (int i = 0; i < cols.Count; i++)
                for (int j = i + 1; j < cols.Count; j++)
                {
                    if ((bodies[i] == null && bodies[j] == null) || bodies[i] == bodies[j]) continue;
                    if (!boxes[i].Intersects(boxes[j])) continue;
                    var pair = Tuple.Create(cols[i], cols[j]);
                    now.Add(pair);
                    // A pair that was already touching sends nothing more, so unlike Unity there
                    // are no OnTriggerStay or OnCollisionStay messages.
                    if (touching.Contains(pair)) continue;
                    if (cols[i].isTrigger || cols[j].isTrigger)
                    {
                        Tell(cols[i], "OnTriggerEnter", cols[j]);
                        Tell(cols[j], "OnTriggerEnter", cols[i]);
                    }
                    else
                    {
                        // Only the other collider is filled in; Unity's Collision also carries
                        // contact points and relative velocity.
                        Tell(cols[i], "OnCollisionEnter", new Collision { collider = cols[j] });
                        Tell(cols[j], "OnCollisionEnter", new Collision { collider = cols[i] });
                    }
                }
            // Only trigger pairs get an exit message; Unity would also send OnCollisionExit for
            // solid pairs.
            foreach (var pair in touching)
                if (!now.Contains(pair) && Alive(pair.Item1) && Alive(pair.Item2) && (pair.Item1.isTrigger || pair.Item2.isTrigger))
                {
                    Tell(pair.Item1, "OnTriggerExit", pair.Item2);
                    Tell(pair.Item2, "OnTriggerExit", pair.Item1);
                }
            touching = now;
        }

        static bool Alive(Collider c) { return !c.destroyed && c.enabled && c.gameObject.activeInHierarchy; }

        /// <summary>To the collider's object and, when it differs, its rigidbody's.</summary>
        static void Tell(Collider c, string message, object arg)
        {
            if (!Alive(c)) return;
            c.gameObject.SendMessage(message, arg);
            Rigidbody rb = c.attachedRigidbody;
            if (rb != null && rb.gameObject != c.gameObject) rb.gameObject.SendMessage(message, arg);
        }

        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance, int layerMask)
        {
            hit = new RaycastHit();
            float best = maxDistance;
            bool found = false;
            foreach (Collider c in Colliders())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
                float d;
                if (Slab(ray, c.bounds, out d) && d <= best)
                {
                    best = d; found = true;
                    hit = new RaycastHit { collider = c, distance = d, point = ray.GetPoint(d) };
                }
            }
            return found;
        }
        public static bool Raycast(Ray ray, out RaycastHit hit) { return Raycast(ray, out hit, Mathf.Infinity, DefaultMask); }
        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask)
        {
            RaycastHit hit;
            return Raycast(new Ray(origin, direction), out hit, maxDistance, layerMask);
        }
        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance) { return Raycast(origin, direction, maxDistance, DefaultMask); }

        /// <summary>Entry distance of the ray into the box; a ray that starts inside does not hit it.</summary>
        static bool Slab(Ray ray, Bounds b, out float enter)
        {
            float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
            float[] o = { ray.origin.x, ray.origin.y, ray.origin.z }, d = { ray.direction.x, ray.direction.y, ray.direction.z };
            float[] lo = { b.min.x, b.min.y, b.min.z }, hi = { b.max.x, b.max.y, b.max.z };
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(d[i]) < 1e-9f)
                {
                    if (o[i] < lo[i] || o[i] > hi[i]) { enter = 0; return false; }
                    continue;
                }
                float t1 = (lo[i] - o[i]) / d[i], t2 = (hi[i] - o[i]) / d[i];
                tmin = Math.Max(tmin, Math.Min(t1, t2));
                tmax = Math.Min(tmax, Math.Max(t1, t2));
            }
            enter = tmin;
            return tmax >= tmin && tmin >= 0;
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius)
        {
            var found = new List<Collider>();
            foreach (Collider c in Colliders())
            {
                Bounds b = c.bounds;
                Vector3 lo = b.min, hi = b.max;
                Vector3 q = new Vector3(Mathf.Clamp(position.x, lo.x, hi.x), Mathf.Clamp(position.y, lo.y, hi.y), Mathf.Clamp(position.z, lo.z, hi.z));
                if (Vector3.Distance(q, position) <= radius) found.Add(c);
            }
            return found.ToArray();
        }
    }
}
