// Stand-in for the Unity engine's physics (not Unity's code), kept plain: colliders are world
// boxes, rigidbodies integrate their velocity, trigger and controller contacts reach the scripts.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public enum RigidbodyInterpolation { None, Interpolate, Extrapolate }
    public enum CollisionFlags { None = 0, Sides = 1, Above = 2, Below = 4 }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        public Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody r = t.GetComponent<Rigidbody>();
                    if (r) return r;
                }
                return null;
            }
        }

        internal virtual Bounds LocalBox { get { return new Bounds(Vector3.zero, Vector3.one); } }

        /// <summary>The world box around the collider, turned and scaled with its object.</summary>
        public Bounds bounds
        {
            get
            {
                Bounds local = LocalBox;
                Vector3 e = Vector3.Scale(local.extents, transform.lossyScale);
                // A character controller's capsule stays upright.
                Quaternion r = this is CharacterController ? Quaternion.identity : transform.rotation;
                Vector3 size = Abs(r * new Vector3(e.x, 0, 0)) + Abs(r * new Vector3(0, e.y, 0)) + Abs(r * new Vector3(0, 0, e.z));
                return new Bounds(transform.TransformPoint(local.center), size * 2);
            }
        }

        static Vector3 Abs(Vector3 v) { return new Vector3(Math.Abs(v.x), Math.Abs(v.y), Math.Abs(v.z)); }

        internal bool Live
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return enabled && !destroyed && gameObject.activeInHierarchy && s.x != 0 && s.y != 0 && s.z != 0;
            }
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
        internal override Bounds LocalBox { get { return new Bounds(center, size); } }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        /// <summary>
        /// Sphere contacts and rays use this axis-aligned box, where Unity tests the true sphere,
        /// so the box's corners can touch or be hit where Unity's sphere would not.
        /// </summary>
        internal override Bounds LocalBox { get { return new Bounds(center, Vector3.one * radius * 2); } }
    }

    public class CharacterController : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        public float height = 2f;
        [NonSerialized] Vector3 lastVelocity;

        internal override Bounds LocalBox { get { return new Bounds(center, new Vector3(radius * 2, height, radius * 2)); } }

        public Vector3 velocity { get { return lastVelocity; } }

        /// <summary>
        /// Moves without being blocked, and tells the scripts of every solid collider that it runs
        /// into with this move.
        /// </summary>
        public CollisionFlags Move(Vector3 motion)
        {
            Bounds was = bounds;
            // Unity's Move stops and slides the controller against solid colliders and returns the
            // sides touched; here the whole motion is always applied, the hit message goes only on
            // the move where an overlap begins, and None is returned.
            transform.position += motion;
            lastVelocity = motion / Time.deltaTime;
            Bounds me = bounds;
            foreach (Collider other in Scene.colliders.ToArray())
            {
                if (other == this || other.isTrigger || !other.Live || other.transform.root == transform.root || !Physics.Touch(this, other)) continue;
                Bounds box = other.bounds;
                if (!Physics.Overlap(me, box) || Physics.Overlap(was, box)) continue;
                Vector3 point = new Vector3(Mathf.Clamp(me.center.x, box.min.x, box.max.x),
                    Mathf.Clamp(me.center.y, box.min.y, box.max.y), Mathf.Clamp(me.center.z, box.min.z, box.max.z));
                Vector3 normal = (me.center - point).normalized;
                if (normal == Vector3.zero) normal = (me.center - box.center).normalized;
                ControllerColliderHit hit = new ControllerColliderHit
                {
                    collider = other, point = point, normal = normal, moveDirection = motion.normalized
                };
                Physics.Send(gameObject, "OnControllerColliderHit", hit);
            }
            return CollisionFlags.None;
        }
    }

    public class ControllerColliderHit
    {
        public Collider collider;
        public Vector3 point, normal, moveDirection;
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public Vector3 angularVelocity;
        public bool isKinematic;
        public bool useGravity = true;
        public float drag;
        public RigidbodyInterpolation interpolation;

        /// <summary>
        /// Unity's default force mode scales the torque by the body's inertia and the fixed step;
        /// here the torque is added straight to the angular velocity.
        /// </summary>
        public void AddTorque(Vector3 torque) { angularVelocity += torque; }
        /// <summary>
        /// Empty here, since bodies never sleep in this stub.
        /// </summary>
        public void WakeUp() { }
    }

    public struct RaycastHit
    {
        public Collider collider;
        public Vector3 point;
        public float distance;
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);
        static HashSet<long> touching = new HashSet<long>();
        static readonly HashSet<int> ignored = new HashSet<int>();

        /// <summary>The project's layer collision settings: these two layers never touch.</summary>
        public static void IgnoreLayerCollision(int layer1, int layer2)
        {
            ignored.Add(layer1 * 32 + layer2);
            ignored.Add(layer2 * 32 + layer1);
        }

        internal static bool Touch(Collider a, Collider b) { return !ignored.Contains(a.gameObject.layer * 32 + b.gameObject.layer); }

        internal static void Clear() { touching.Clear(); }

        internal static bool Overlap(Bounds a, Bounds b)
        {
            return a.min.x <= b.max.x && a.max.x >= b.min.x && a.min.y <= b.max.y && a.max.y >= b.min.y
                && a.min.z <= b.max.z && a.max.z >= b.min.z;
        }

        /// <summary>The nearest live collider on the layers of the mask that the ray meets within the distance.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance, int layerMask)
        {
            hit = new RaycastHit();
            float best = maxDistance;
            foreach (Collider c in Scene.colliders)
            {
                if (!c.Live || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
                float distance;
                // A ray that starts inside a box hits it at distance 0 here, while Unity's raycast
                // does not report a collider that contains the ray's origin.
                if (Hits(ray, c.bounds, out distance) && distance <= best)
                {
                    best = distance;
                    hit = new RaycastHit { collider = c, distance = distance, point = ray.origin + ray.direction * distance };
                }
            }
            return hit.collider != null;
        }

        static bool Hits(Ray ray, Bounds box, out float distance)
        {
            float near = 0, far = float.MaxValue;
            float[] o = { ray.origin.x, ray.origin.y, ray.origin.z }, d = { ray.direction.x, ray.direction.y, ray.direction.z };
            float[] min = { box.min.x, box.min.y, box.min.z }, max = { box.max.x, box.max.y, box.max.z };
            distance = 0;
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(d[i]) < 1e-8f)
                {
                    if (o[i] < min[i] || o[i] > max[i]) return false;
                    continue;
                }
                float t1 = (min[i] - o[i]) / d[i], t2 = (max[i] - o[i]) / d[i];
                near = Math.Max(near, Math.Min(t1, t2));
                far = Math.Min(far, Math.Max(t1, t2));
                if (near > far) return false;
            }
            distance = near;
            return true;
        }

        internal static void Send(GameObject go, string message, object value)
        {
            foreach (Component c in go.components.ToArray())
            {
                MonoBehaviour b = c as MonoBehaviour;
                if (b == null || b.destroyed || !b.awoken) continue;
                MethodInfo m = Scene.Method(b.GetType(), message);
                if (m != null) Scene.Call(b, m, value);
            }
        }

        /// <summary>Moves the rigidbodies, then sends OnTriggerEnter for each trigger contact that begins.</summary>
        internal static void Step()
        {
            float dt = Time.deltaTime;
            foreach (Rigidbody r in Scene.rigidbodies)
            {
                if (r.isKinematic || !r.gameObject.activeInHierarchy) continue;
                if (r.useGravity) r.velocity += gravity * dt;
                if (r.drag > 0) r.velocity *= 1f / (1f + r.drag * dt);
                r.transform.position += r.velocity * dt;
                if (r.angularVelocity != Vector3.zero)
                    r.transform.Rotate(r.angularVelocity * dt * Mathf.Rad2Deg, Space.World);
            }
            // Only trigger entries are sent, with no OnTriggerStay, OnTriggerExit or
            // OnCollisionEnter as in Unity, and solid bodies are never pushed apart.
            List<Collider> live = Scene.colliders.FindAll(c => c.Live);
            HashSet<long> now = new HashSet<long>();
            List<Collider[]> begun = new List<Collider[]>();
            for (int i = 0; i < live.Count; i++)
            {
                Collider a = live[i];
                bool aMoves = a is CharacterController || a.attachedRigidbody;
                Bounds ab = a.bounds;
                for (int j = i + 1; j < live.Count; j++)
                {
                    Collider b = live[j];
                    if (!a.isTrigger && !b.isTrigger) continue;
                    if (!aMoves && !(b is CharacterController || b.attachedRigidbody) || !Touch(a, b)) continue;
                    if (!Overlap(ab, b.bounds)) continue;
                    long key = ((long)a.GetHashCode() << 32) ^ (uint)b.GetHashCode();
                    now.Add(key);
                    if (!touching.Contains(key)) begun.Add(new[] { a, b });
                }
            }
            touching = now;
            foreach (Collider[] pair in begun)
            {
                Enter(pair[0], pair[1]);
                Enter(pair[1], pair[0]);
            }
        }

        static void Enter(Collider self, Collider other)
        {
            if (!self.Live || !other.Live) return;
            Send(self.gameObject, "OnTriggerEnter", other);
            Rigidbody body = self.attachedRigidbody;
            if (body && body.gameObject != self.gameObject)
                Send(body.gameObject, "OnTriggerEnter", other);
        }
    }
}
