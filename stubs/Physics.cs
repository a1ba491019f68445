// Stand-in for the engine's physics, plain: colliders as world boxes, gravity and integration of
// free bodies, push-out against static colliders, trigger messages and raycasts.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

    public enum RigidbodyConstraints { None = 0, FreezeAll = 126 }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);

        /// <summary>The nearest moving body at or above this collider; a kinematic part rides with it.</summary>
        public Rigidbody attachedRigidbody
        {
            get
            {
                // Kinematic bodies are passed over and the search goes on up the parents in this
                // stub, unlike Unity, whose attachedRigidbody returns the nearest Rigidbody even
                // when it is kinematic.
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody body = t.gameObject.GetComponent<Rigidbody>();
                    if (body != null && !body.isKinematic) return body;
                }
                return null;
            }
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;

        public override Bounds bounds
        {
            get
            {
                Vector3 half = Vector3.Scale(size, transform.lossyScale) / 2f;
                Quaternion r = transform.rotation;
                Vector3 a = r * Vector3.right, b = r * Vector3.up, c = r * Vector3.forward;
                Vector3 extents = new Vector3(
                    Math.Abs(a.x * half.x) + Math.Abs(b.x * half.y) + Math.Abs(c.x * half.z),
                    Math.Abs(a.y * half.x) + Math.Abs(b.y * half.y) + Math.Abs(c.y * half.z),
                    Math.Abs(a.z * half.x) + Math.Abs(b.z * half.y) + Math.Abs(c.z * half.z));
                return new Bounds(transform.TransformPoint(center), extents * 2f);
            }
        }
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;

        public override Bounds bounds
        {
            get
            {
                Vector3 s = transform.lossyScale;
                float r = radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
                return new Bounds(transform.position, new Vector3(r, r, r) * 2f);
            }
        }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity, angularVelocity;
        public float mass = 1f;
        public bool isKinematic;
        public RigidbodyConstraints constraints;
        public Vector3 position => transform.position;
        internal bool free => !isKinematic && constraints != RigidbodyConstraints.FreezeAll;

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            if (!free) return;
            float dt = Time.fixedDeltaTime;
            velocity += mode == ForceMode.Force ? force * (dt / mass) : mode == ForceMode.Acceleration ? force * dt
                : mode == ForceMode.Impulse ? force / mass : force;
        }
    }

    public static class Physics
    {
        static readonly Vector3 gravity = new Vector3(0f, -9.81f, 0f);
        static readonly HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        static List<Collider> Colliders() => Engine.Live<Collider>().Where(c => c.enabled).ToList();

        static bool Overlap(Bounds a, Bounds b, out Vector3 push)
        {
            push = Vector3.zero;
            float best = float.MaxValue;
            for (int i = 0; i < 3; i++)
            {
                float depth = a.extents[i] + b.extents[i] - Math.Abs(a.center[i] - b.center[i]);
                if (depth <= 0f) return false;
                if (depth < best)
                {
                    best = depth;
                    push = Vector3.zero;
                    push[i] = a.center[i] < b.center[i] ? -depth : depth;
                }
            }
            return true;
        }

        internal static void Step()
        {
            float dt = Time.fixedDeltaTime;
            List<Collider> all = Colliders();
            foreach (Rigidbody body in Engine.Live<Rigidbody>().Where(b => b.free).ToList())
            {
                body.velocity += gravity * dt;
                body.transform.position += body.velocity * dt;
                float turn = body.angularVelocity.magnitude * dt * Mathf.Rad2Deg;
                if (turn > 0f) body.transform.rotation = Quaternion.AngleAxis(turn, body.angularVelocity) * body.transform.rotation;
                // A body is pushed out only from solid colliders that have no moving body of their
                // own. Two free bodies therefore pass through each other, and no OnCollision
                // messages are sent, unlike Unity, which resolves contacts between dynamic bodies
                // and reports them.
                foreach (Collider mine in all.Where(c => !c.isTrigger && c.attachedRigidbody == body))
                    foreach (Collider other in all.Where(c => !c.isTrigger && c.attachedRigidbody == null && c.transform.root != body.transform.root))
                        if (Overlap(mine.bounds, other.bounds, out Vector3 push))
                        {
                            body.transform.position += push;
                            Vector3 n = push.normalized;
                            float into = Vector3.Dot(body.velocity, n);
                            if (into < 0f) body.velocity -= n * into;
                        }
            }
            HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < all.Count; i++)
                for (int j = i + 1; j < all.Count; j++)
                {
                    Collider a = all[i], b = all[j];
                    if ((a.isTrigger || b.isTrigger) && (a.attachedRigidbody != null || b.attachedRigidbody != null)
                        && a.transform.root != b.transform.root && Overlap(a.bounds, b.bounds, out _))
                        now.Add((a, b));
                }
            foreach ((Collider a, Collider b) in now) Tell(a, b, touching.Contains((a, b)) ? "OnTriggerStay" : "OnTriggerEnter");
            foreach ((Collider a, Collider b) in touching)
                if (!now.Contains((a, b)) && a && b && a.gameObject.activeInHierarchy && b.gameObject.activeInHierarchy) Tell(a, b, "OnTriggerExit");
            touching.Clear();
            touching.UnionWith(now);
        }

        static void Tell(Collider a, Collider b, string message)
        {
            foreach (Component c in a.gameObject.components.ToArray()) if (c is MonoBehaviour m && m.running) Engine.Send(m, message, b);
            foreach (Component c in b.gameObject.components.ToArray()) if (c is MonoBehaviour m && m.running) Engine.Send(m, message, a);
        }

        public static bool Raycast(Ray ray, out RaycastHit hit) => Raycast(ray.origin, ray.direction, out hit, float.MaxValue);

        /// <summary>
        /// Trigger colliders are always skipped, and no layer mask is taken, in this stub. By
        /// default Unity raycasts also hit triggers, since Physics.queriesHitTriggers is true.
        /// </summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance)
        {
            hit = new RaycastHit();
            Vector3 d = direction.normalized;
            float nearest = maxDistance;
            foreach (Collider c in Colliders().Where(c => !c.isTrigger))
            {
                Bounds b = c.bounds;
                float enter = 0f, exit = float.MaxValue;
                bool inside = true, missed = false;
                for (int i = 0; i < 3 && !missed; i++)
                {
                    float lo = b.min[i] - origin[i], hi = b.max[i] - origin[i];
                    if (lo > 0f || hi < 0f) inside = false;
                    if (Math.Abs(d[i]) < 1e-9f) { missed = lo > 0f || hi < 0f; continue; }
                    float t1 = lo / d[i], t2 = hi / d[i];
                    enter = Math.Max(enter, Math.Min(t1, t2));
                    exit = Math.Min(exit, Math.Max(t1, t2));
                }
                if (missed || inside || enter > exit || enter > nearest) continue;
                nearest = enter;
                hit = new RaycastHit { collider = c, distance = enter, point = origin + d * enter };
            }
            return hit.collider != null;
        }
    }
}
