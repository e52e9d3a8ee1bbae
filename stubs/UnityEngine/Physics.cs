// Stand-in for Unity's physics, plain: bodies move by their velocity each fixed step (forces
// change the velocity; gravity is stored, not simulated; no collision response). Colliders
// whose world bounds start to overlap get OnTriggerEnter or OnCollisionEnter, and OnTriggerExit
// when they part. Raycast and OverlapSphere work over the same bounds.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }
    public enum CollisionDetectionMode { Discrete, Continuous, ContinuousDynamic, ContinuousSpeculative }

    public class Rigidbody : Component
    {
        [SerializeField] internal bool m_IsKinematic;
        [SerializeField] internal bool m_UseGravity = true;
        [SerializeField] internal float m_Mass = 1f;
        [SerializeField] internal CollisionDetectionMode m_CollisionDetection;
        internal Vector3? moveTo;

        public bool isKinematic { get => m_IsKinematic; set => m_IsKinematic = value; }
        public bool useGravity { get => m_UseGravity; set => m_UseGravity = value; }
        public float mass { get => m_Mass; set => m_Mass = value; }
        public CollisionDetectionMode collisionDetectionMode { get => m_CollisionDetection; set => m_CollisionDetection = value; }
        public Vector3 velocity { get; set; }

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            if (isKinematic) return;
            velocity += mode switch
            {
                ForceMode.Force => force / mass * Time.fixedDeltaTime,
                ForceMode.Acceleration => force * Time.fixedDeltaTime,
                ForceMode.Impulse => force / mass,
                _ => force,
            };
        }

        /// <summary>Pushes away from the point, less with distance, none past the radius; the upward modifier lowers the point.</summary>
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier = 0f, ForceMode mode = ForceMode.Force)
        {
            float distance = Vector3.Distance(transform.position, explosionPosition);
            if (explosionRadius > 0 && distance > explosionRadius) return;
            float falloff = explosionRadius > 0 ? 1 - distance / explosionRadius : 1;
            var direction = (transform.position - (explosionPosition + Vector3.down * upwardsModifier)).normalized;
            AddForce(direction * (explosionForce * falloff), mode);
        }

        public void MovePosition(Vector3 position) => moveTo = position;
    }

    public abstract class Collider : Component
    {
        [SerializeField] internal bool m_Enabled = true;
        [SerializeField] internal bool m_IsTrigger;

        public bool enabled { get => m_Enabled; set => m_Enabled = value; }
        public bool isTrigger { get => m_IsTrigger; set => m_IsTrigger = value; }
        public abstract Bounds bounds { get; }
        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();
    }

    public class BoxCollider : Collider
    {
        [SerializeField] internal Vector3 m_Center;
        [SerializeField] internal Vector3 m_Size = Vector3.one;

        public Vector3 center { get => m_Center; set => m_Center = value; }
        public Vector3 size { get => m_Size; set => m_Size = value; }

        public override Bounds bounds
        {
            get
            {
                var b = new Bounds(transform.TransformPoint(m_Center), Vector3.zero);
                for (int i = 0; i < 8; i++)
                    b.Encapsulate(transform.TransformPoint(m_Center + Vector3.Scale(m_Size * 0.5f,
                        new Vector3((i & 1) == 0 ? -1 : 1, (i & 2) == 0 ? -1 : 1, (i & 4) == 0 ? -1 : 1))));
                return b;
            }
        }
    }

    public class SphereCollider : Collider
    {
        [SerializeField] internal Vector3 m_Center;
        [SerializeField] internal float m_Radius = 0.5f;

        public float radius { get => m_Radius; set => m_Radius = value; }

        public override Bounds bounds
        {
            get
            {
                var s = transform.lossyScale;
                float r = m_Radius * System.Math.Max(System.Math.Abs(s.x), System.Math.Max(System.Math.Abs(s.y), System.Math.Abs(s.z)));
                return new Bounds(transform.TransformPoint(m_Center), Vector3.one * (2 * r));
            }
        }
    }

    public class Collision
    {
        internal Collision(Collider other) { collider = other; }

        public Collider collider { get; }
        public GameObject gameObject => collider.gameObject;
        public Transform transform => collider.transform;
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Vector3 point { get; internal set; }
        public float distance { get; internal set; }
        public Transform transform => collider.transform;
    }

    public static class Physics
    {
        static HashSet<(Collider, Collider)> contacts = new HashSet<(Collider, Collider)>();

        public static Vector3 gravity { get; set; } = new Vector3(0, -9.81f, 0);

        static List<Collider> Live() =>
            Runtime.objects.Where(go => go.activeInHierarchy).SelectMany(go => go.components.OfType<Collider>()).Where(c => c.enabled && !c.destroyed).ToList();

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default;
            var d = direction.normalized;
            float best = float.MaxValue;
            foreach (var c in Live())
            {
                // Each collider is tested by its axis-aligned world bounds, so a sphere or a
                // rotated box is hit on the face of its enclosing box, while Unity tests the
                // collider's true shape.
                var b = c.bounds;
                if (b.Contains(origin)) continue;
                float near = 0, far = maxDistance;
                bool miss = false;
                for (int axis = 0; axis < 3 && !miss; axis++)
                {
                    float o = axis == 0 ? origin.x : axis == 1 ? origin.y : origin.z;
                    float dir = axis == 0 ? d.x : axis == 1 ? d.y : d.z;
                    float lo = axis == 0 ? b.min.x : axis == 1 ? b.min.y : b.min.z;
                    float hi = axis == 0 ? b.max.x : axis == 1 ? b.max.y : b.max.z;
                    if (System.Math.Abs(dir) < 1e-8f) { miss = o < lo || o > hi; continue; }
                    float t1 = (lo - o) / dir, t2 = (hi - o) / dir;
                    near = System.Math.Max(near, System.Math.Min(t1, t2));
                    far = System.Math.Min(far, System.Math.Max(t1, t2));
                    miss = near > far;
                }
                if (miss || near >= best) continue;
                best = near;
                hitInfo = new RaycastHit { collider = c, distance = near, point = origin + d * near };
            }
            return best < float.MaxValue;
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius) => Live().Where(c =>
        {
            var b = c.bounds;
            // The distance is measured to the axis-aligned bounds, not to the collider's own shape
            // as in Unity, so a sphere's corners can count as overlapping.
            var closest = new Vector3(Mathf.Clamp(position.x, b.min.x, b.max.x), Mathf.Clamp(position.y, b.min.y, b.max.y), Mathf.Clamp(position.z, b.min.z, b.max.z));
            return (closest - position).sqrMagnitude <= radius * radius;
        }).ToArray();

        internal static void Step(float dt)
        {
            foreach (var body in Runtime.objects.Where(go => go.activeInHierarchy).SelectMany(go => go.components.OfType<Rigidbody>()).ToArray())
            {
                if (body.moveTo.HasValue) { body.transform.position = body.moveTo.Value; body.moveTo = null; }
                if (!body.isKinematic) body.transform.position += body.velocity * dt;
            }
            var live = Live();
            var bounds = live.Select(c => c.bounds).ToArray();
            var bodies = live.Select(c => c.attachedRigidbody).ToArray();
            var now = new HashSet<(Collider, Collider)>();
            var entered = new List<(Collider, Collider)>();
            for (int i = 0; i < live.Count; i++)
                for (int j = i + 1; j < live.Count; j++)
                {
                    if ((bodies[i] is null && bodies[j] is null) || (bodies[i] is object && ReferenceEquals(bodies[i], bodies[j]))) continue;
                    if (!bounds[i].Intersects(bounds[j])) continue;
                    var pair = (live[i], live[j]);
                    now.Add(pair);
                    if (!contacts.Contains(pair) && !contacts.Contains((live[j], live[i]))) entered.Add(pair);
                }
            var exited = contacts.Where(p => !now.Contains(p) && !now.Contains((p.Item2, p.Item1)) && live.Contains(p.Item1) && live.Contains(p.Item2)).ToArray();
            contacts = now;
            foreach (var (a, b) in entered)
            {
                // Any non-trigger pair that has a body gets OnCollisionEnter here, even a
                // kinematic body against a static or another kinematic collider, for which Unity
                // sends no collision message.
                if (a.isTrigger || b.isTrigger) { Notify(a, "OnTriggerEnter", b); Notify(b, "OnTriggerEnter", a); }
                else { Notify(a, "OnCollisionEnter", new Collision(b)); Notify(b, "OnCollisionEnter", new Collision(a)); }
            }
            // Only trigger pairs get an exit message. Unity also sends OnCollisionExit, and sends
            // the Stay messages every step, which this stub never does.
            foreach (var (a, b) in exited)
                if (a.isTrigger || b.isTrigger) { Notify(a, "OnTriggerExit", b); Notify(b, "OnTriggerExit", a); }
        }

        static void Notify(Collider target, string message, object argument)
        {
            if (target.destroyed || !target.gameObject.activeInHierarchy) return;
            foreach (var mb in target.gameObject.components.OfType<MonoBehaviour>().ToArray())
                if (!mb.destroyed) Runtime.Send(mb, message, argument);
        }

        internal static void Reset()
        {
            contacts.Clear();
            gravity = new Vector3(0, -9.81f, 0);
        }
    }
}
