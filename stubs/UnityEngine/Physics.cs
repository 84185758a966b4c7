// Stand-in for Unity's physics, kept plain: BoxColliders are axis-aligned boxes, Rigidbody keeps values
// only (no simulation), Physics.Raycast hits those boxes, and boxes that begin to overlap send
// OnTriggerEnter / OnCollisionEnter after each frame's LateUpdates.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; } = Vector3.zero;
        public Vector3 size { get; set; } = Vector3.one;

        // The box around the eight corners of center +- size/2 moved by the transform.
        public Bounds bounds
        {
            get
            {
                Vector3 min = Vector3.one * float.MaxValue, max = Vector3.one * float.MinValue;
                for (int i = 0; i < 8; i++)
                {
                    var corner = center + Vector3.Scale(size * 0.5f, new Vector3(i % 2 == 0 ? -1 : 1, i / 2 % 2 == 0 ? -1 : 1, i / 4 == 0 ? -1 : 1));
                    // Transform keeps no scale here, so unlike Unity the box is never stretched by
                    // the object's scale.
                    var p = transform.TransformPoint(corner);
                    min = Vector3.Min(min, p);
                    max = Vector3.Max(max, p);
                }
                return Bounds.FromMinMax(min, max);
            }
        }
    }

    public class Rigidbody : Component
    {
        public bool isKinematic { get; set; }
        public bool useGravity { get; set; } = true;
        /// <summary>
        /// Only stored: unlike Unity, nothing here ever moves the body by its velocity or by
        /// gravity.
        /// </summary>
        public Vector3 velocity { get; set; }
    }

    public class Collision
    {
        public Collision(Collider other) { collider = other; }
        public Collider collider { get; }
        public GameObject gameObject => collider.gameObject;
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = -5;
        internal static HashSet<(int, int)> touching = new HashSet<(int, int)>();

        static List<BoxCollider> Boxes() =>
            EngineLoop.LiveComponents(typeof(BoxCollider)).Cast<BoxCollider>().Where(b => b.enabled).ToList();

        // A ray that starts inside a box does not hit it, as in Unity.
        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            Vector3 d = direction.normalized;
            if (d == Vector3.zero) return false;
            foreach (var box in Boxes())
            {
                if ((layerMask & (1 << box.gameObject.layer)) == 0) continue;
                // A rotated box is tested through its axis-aligned bounds, which can be larger
                // than the oriented box Unity would test against.
                Bounds b = box.bounds;
                float tNear = float.MinValue, tFar = float.MaxValue;
                bool miss = false;
                for (int i = 0; i < 3 && !miss; i++)
                {
                    if (Mathf.Abs(d[i]) < 1e-8f) { miss = origin[i] < b.min[i] || origin[i] > b.max[i]; continue; }
                    float t1 = (b.min[i] - origin[i]) / d[i], t2 = (b.max[i] - origin[i]) / d[i];
                    tNear = Mathf.Max(tNear, Mathf.Min(t1, t2));
                    tFar = Mathf.Min(tFar, Mathf.Max(t1, t2));
                }
                if (!miss && tNear <= tFar && tNear >= 0 && tNear <= maxDistance) return true;
            }
            return false;
        }

        // Pairs that begin to overlap: OnTriggerEnter when either box is a trigger, otherwise
        // OnCollisionEnter when one of them has a non-kinematic Rigidbody.
        internal static void Step()
        {
            var boxes = Boxes();
            var bounds = boxes.Select(b => b.bounds).ToList();
            var now = new HashSet<(int, int)>();
            var entering = new List<(BoxCollider, BoxCollider)>();
            for (int i = 0; i < boxes.Count; i++)
                for (int j = i + 1; j < boxes.Count; j++)
                {
                    BoxCollider a = boxes[i], b = boxes[j];
                    if (a.gameObject == b.gameObject || !bounds[i].Intersects(bounds[j])) continue;
                    Rigidbody ra = a.attachedRigidbody, rb = b.attachedRigidbody;
                    if (ra != null && ra == rb) continue;
                    var key = a.id < b.id ? (a.id, b.id) : (b.id, a.id);
                    now.Add(key);
                    if (!touching.Contains(key)) entering.Add((a, b));
                }
            touching = now;
            foreach (var (a, b) in entering)
            {
                if (!a || !b) continue;
                // Unlike Unity, which needs a Rigidbody on one of the pair before trigger messages
                // are sent, two boxes with no Rigidbody at all still get OnTriggerEnter here.
                if (a.isTrigger || b.isTrigger)
                {
                    SendAll(a.gameObject, "OnTriggerEnter", b);
                    SendAll(b.gameObject, "OnTriggerEnter", a);
                }
                else if (Moving(a) || Moving(b))
                {
                    SendAll(a.gameObject, "OnCollisionEnter", new Collision(b));
                    SendAll(b.gameObject, "OnCollisionEnter", new Collision(a));
                }
            }
        }

        static bool Moving(Collider c) { var r = c.attachedRigidbody; return r != null && !r.isKinematic; }

        static void SendAll(GameObject go, string message, object arg)
        {
            if (!go) return;
            foreach (var c in go.components.ToArray())
                if (c is MonoBehaviour mb && mb && mb.enabled) EngineLoop.Send(mb, message, arg);
        }
    }
}
