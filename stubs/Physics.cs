// Stand-in for the Unity engine, written from what src/ calls: physics and navigation. Not Unity's code.
using System.Collections.Generic;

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

        public static int NameToLayer(string layerName) => layers.TryGetValue(layerName, out var layer) ? layer : -1;

        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };
    }

    public static class Physics
    {
        internal static readonly HashSet<(Collider, Collider)> overlaps = new HashSet<(Collider, Collider)>();

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            hitInfo = default;
            return false;
        }

        internal static void Step()
        {
        }
    }

    public class Collider : Behaviour
    {
        public bool isTrigger { get; set; }
        public Rigidbody attachedRigidbody => null;

        public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default;
            return false;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
    }

    public class Rigidbody : Component
    {
        public Vector3 position => transform.position;
        public Quaternion rotation => transform.rotation;
        public bool isKinematic { get; set; }
        public bool detectCollisions { get; set; } = true;

        public void MovePosition(Vector3 position)
        {
            transform.position = position;
        }

        public void AddForce(Vector3 force)
        {
        }
    }
}

namespace UnityEngine.AI
{
    public class NavMeshAgent : Behaviour
    {
        public float speed { get; set; }
        public float acceleration { get; set; }
        public bool isStopped { get; set; }
        public bool updatePosition { get; set; } = true;
        public Vector3 velocity { get; set; }
        public Vector3 destination { get; set; }
        public Vector3 nextPosition { get; set; }
        public float remainingDistance => 0;
        public bool pathPending => false;
    }
}
