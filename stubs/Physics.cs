// Stand-in for the Unity engine, written from what src/ calls: physics and navigation in their plain
// form. Rays and triggers meet oriented boxes; bodies move by their velocity with no gravity and no
// collision response; the navigation agent walks a straight line with no nav mesh. Not Unity's code.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum QueryTriggerInteraction
    {
        UseGlobal,
        Ignore,
        Collide
    }

    public struct Ray
    {
        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction.normalized;
        }

        public Vector3 origin { get; }
        public Vector3 direction { get; }
    }

    public struct RaycastHit
    {
        public Vector3 point { get; internal set; }
        public Vector3 normal { get; internal set; }
        public float distance { get; internal set; }
        public Collider collider { get; internal set; }
    }

    public struct LayerMask
    {
        internal static readonly Dictionary<string, int> layers = new Dictionary<string, int>
        {
            ["Default"] = 0, ["TransparentFX"] = 1, ["Ignore Raycast"] = 2, ["Water"] = 4, ["UI"] = 5
        };

        public int value { get; set; }

        /// <summary>
        /// Only the five built-in layer names are known, so any other name gives -1, unlike Unity,
        /// which also resolves the layer names set in the project's settings.
        /// </summary>
        public static int NameToLayer(string layerName) => layers.TryGetValue(layerName, out var layer) ? layer : -1;

        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };
    }

    public static class Physics
    {
        internal static readonly HashSet<(Collider, Collider)> overlaps = new HashSet<(Collider, Collider)>();

        /// <summary>The nearest hit among the active colliders on the mask's layers.</summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            hitInfo = default;
            var found = false;
            foreach (var collider in ActiveColliders())
            {
                if ((layerMask & (1 << collider.gameObject.layer)) != 0 && !(collider.isTrigger && queryTriggerInteraction == QueryTriggerInteraction.Ignore)
                    && collider.Raycast(new Ray(origin, direction), out var hit, maxDistance) && (!found || hit.distance < hitInfo.distance))
                {
                    hitInfo = hit;
                    found = true;
                }
            }
            return found;
        }

        static List<Collider> ActiveColliders()
        {
            return EngineHost.objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<Collider>())
                .Where(c => c.enabled && (c.attachedRigidbody == null || c.attachedRigidbody.detectCollisions)).ToList();
        }

        /// <summary>After FixedUpdate: bodies move by their velocity, and a trigger that starts to overlap
        /// another collider sends OnTriggerEnter to both objects, once.</summary>
        internal static void Step()
        {
            foreach (var body in EngineHost.objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<Rigidbody>()).ToList())
            {
                if (!body.isKinematic)
                {
                    body.MovePosition(body.position + body.velocity * Time.fixedDeltaTime);
                }
            }
            var colliders = ActiveColliders();
            var bounds = colliders.Select(c => c.Bounds()).ToList();
            var now = new HashSet<(Collider, Collider)>();
            for (var i = 0; i < colliders.Count; i++)
            {
                for (var j = i + 1; j < colliders.Count; j++)
                {
                    var pair = (colliders[i], colliders[j]);
                    // A pair fires when either collider is a trigger, even when neither has a
                    // Rigidbody, unlike Unity, which sends trigger messages only when at least one
                    // of the two has a Rigidbody. Only OnTriggerEnter is sent, never
                    // OnTriggerStay, OnTriggerExit or any OnCollision message.
                    if ((colliders[i].isTrigger || colliders[j].isTrigger) && Overlap(bounds[i], bounds[j]) && now.Add(pair) && !overlaps.Contains(pair))
                    {
                        SendTriggerEnter(colliders[i], colliders[j]);
                        SendTriggerEnter(colliders[j], colliders[i]);
                    }
                }
            }
            overlaps.Clear();
            overlaps.UnionWith(now);
        }

        /// <summary>
        /// Two rotated boxes are tested by their world-space axis-aligned bounds, so they can count
        /// as overlapping while their actual volumes do not touch, unlike Unity, which tests the
        /// true shapes.
        /// </summary>
        static bool Overlap((Vector3 min, Vector3 max) a, (Vector3 min, Vector3 max) b)
        {
            for (var axis = 0; axis < 3; axis++)
            {
                if (a.min[axis] > b.max[axis] || b.min[axis] > a.max[axis])
                {
                    return false;
                }
            }
            return true;
        }

        static void SendTriggerEnter(Collider receiver, Collider other)
        {
            if (!receiver.destroyed && !other.destroyed)
            {
                foreach (var behaviour in receiver.gameObject.components.OfType<MonoBehaviour>().ToArray())
                {
                    EngineHost.Send(behaviour, "OnTriggerEnter", other);
                }
            }
        }
    }

    public abstract class Collider : Behaviour
    {
        [field: SerializeField] public bool isTrigger { get; set; }

        /// <summary>The Rigidbody on this object or its nearest parent.</summary>
        public Rigidbody attachedRigidbody
        {
            get
            {
                for (var node = transform; node != null; node = node.parent)
                {
                    if (node.TryGetComponent(out Rigidbody body))
                    {
                        return body;
                    }
                }
                return null;
            }
        }

        /// <summary>A ray that starts inside the collider does not hit it.</summary>
        public abstract bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance);

        /// <summary>World-space axis-aligned bounds.</summary>
        internal abstract (Vector3 min, Vector3 max) Bounds();
    }

    /// <summary>An oriented box: center and size in its transform's space, scaled by it.</summary>
    public class BoxCollider : Collider
    {
        [field: SerializeField] public Vector3 center { get; set; }
        [field: SerializeField] public Vector3 size { get; set; } = Vector3.one;

        public override bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default;
            var scale = transform.lossyScale;
            var toLocal = Quaternion.Inverse(transform.rotation);
            var origin = Divide(toLocal * (ray.origin - transform.position), scale) - center;
            var direction = Divide(toLocal * ray.direction, scale);
            float enter = float.NegativeInfinity, exit = float.PositiveInfinity;
            var enterAxis = 0;
            for (var axis = 0; axis < 3; axis++)
            {
                var half = size[axis] / 2;
                if (MathF.Abs(direction[axis]) < 1e-9f)
                {
                    if (MathF.Abs(origin[axis]) > half)
                    {
                        return false;
                    }
                    continue;
                }
                var near = (-MathF.Sign(direction[axis]) * half - origin[axis]) / direction[axis];
                var far = (MathF.Sign(direction[axis]) * half - origin[axis]) / direction[axis];
                if (near > enter)
                {
                    enter = near;
                    enterAxis = axis;
                }
                exit = MathF.Min(exit, far);
            }
            if (enter < 0 || enter > exit || enter > maxDistance)
            {
                return false;
            }
            var normal = Vector3.zero;
            normal[enterAxis] = -MathF.Sign(direction[enterAxis]) / scale[enterAxis];
            hitInfo = new RaycastHit { point = ray.origin + ray.direction * enter, normal = (transform.rotation * normal).normalized, distance = enter, collider = this };
            return true;
        }

        static Vector3 Divide(Vector3 a, Vector3 b) => new Vector3(a.x / b.x, a.y / b.y, a.z / b.z);

        internal override (Vector3 min, Vector3 max) Bounds()
        {
            Vector3 min = Vector3.one * float.PositiveInfinity, max = -min;
            for (var corner = 0; corner < 8; corner++)
            {
                var local = center + Vector3.Scale(size / 2, new Vector3(corner & 1, corner >> 1 & 1, corner >> 2 & 1) * 2 - Vector3.one);
                var world = transform.TransformPoint(local);
                for (var axis = 0; axis < 3; axis++)
                {
                    min[axis] = MathF.Min(min[axis], world[axis]);
                    max[axis] = MathF.Max(max[axis], world[axis]);
                }
            }
            return (min, max);
        }
    }

    /// <summary>No gravity and no collision response: a non-kinematic body keeps the velocity forces give it.</summary>
    public class Rigidbody : Component
    {
        public Vector3 position => transform.position;
        public Quaternion rotation => transform.rotation;
        public Vector3 velocity { get; set; }
        [field: SerializeField] public bool isKinematic { get; set; }
        public bool detectCollisions { get; set; } = true;

        public void MovePosition(Vector3 position)
        {
            // The transform moves at once, unlike Unity, where MovePosition takes effect in the
            // next physics step and, for a kinematic body, interpolates there.
            transform.position = position;
        }

        /// <summary>A force over one physics step, on a body of mass 1.</summary>
        public void AddForce(Vector3 force)
        {
            if (!isKinematic)
            {
                velocity += force * Time.fixedDeltaTime;
            }
        }
    }
}

namespace UnityEngine.AI
{
    /// <summary>A straight-line agent with no nav mesh: while not stopped, each frame its simulated position
    /// moves toward the destination at its speed. With updatePosition off it leaves the transform alone.</summary>
    public class NavMeshAgent : MonoBehaviour
    {
        public float speed { get; set; }
        /// <summary>
        /// The acceleration is stored but never used: the agent moves at its full speed from the
        /// first frame, unlike Unity, which speeds up at this rate.
        /// </summary>
        public float acceleration { get; set; }
        public bool isStopped { get; set; }
        public bool updatePosition { get; set; } = true;
        public Vector3 velocity { get; set; }
        public Vector3 destination { get; set; }
        public Vector3 nextPosition { get; set; }
        public float remainingDistance => Vector3.Distance(nextPosition, destination);
        /// <summary>
        /// This is always false here, unlike Unity, where it is true while a path is still being
        /// computed.
        /// </summary>
        public bool pathPending => false;

        void Awake()
        {
            nextPosition = destination = transform.position;
        }

        void Update()
        {
            var next = isStopped ? nextPosition : Vector3.MoveTowards(nextPosition, destination, speed * Time.deltaTime);
            velocity = (next - nextPosition) / Time.deltaTime;
            nextPosition = next;
            if (updatePosition)
            {
                transform.position = next;
            }
        }
    }
}
