// Stand-in for Unity's engine (physics, camera, renderers and assets), not Unity: box colliders,
// trigger enter messages, rays, plain gravity for non-kinematic bodies and a pinhole camera.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider : Component
    {
        [SerializeField] bool _enabled = true;
        public bool isTrigger;

        public bool enabled
        {
            get => _enabled;
            set => _enabled = value;
        }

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

        internal virtual (Vector3 min, Vector3 max) Bounds() => (transform.position, transform.position);

        /// <summary>The world corners of the collider as its transforms turn and scale it.</summary>
        internal virtual Vector3[] Corners() => new[] { transform.position };

        internal virtual bool Raycast(Ray ray, out float distance)
        {
            distance = 0;
            return false;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        /// <summary>Corner i has bit 0 for +x, bit 1 for +y and bit 2 for +z.</summary>
        internal override Vector3[] Corners() => Enumerable.Range(0, 8)
            .Select(i => transform.TransformPoint(center + Vector3.Scale(new Vector3((i & 1) - 0.5f, (i >> 1 & 1) - 0.5f, (i >> 2 & 1) - 0.5f), size)))
            .ToArray();

        /// <summary>The world box: the bounds of the collider's corners under its transform.</summary>
        internal override (Vector3 min, Vector3 max) Bounds()
        {
            Vector3[] c = Corners();
            return (c.Aggregate(Vector3.Min), c.Aggregate(Vector3.Max));
        }

        internal override bool Raycast(Ray ray, out float distance)
        {
            Vector3 o = transform.InverseTransformPoint(ray.origin);
            Vector3 d = transform.InverseTransformPoint(ray.origin + ray.direction) - o;
            float near = float.MinValue, far = float.MaxValue;
            for (int i = 0; i < 3; i++)
            {
                float lo = center[i] - size[i] / 2, hi = center[i] + size[i] / 2;
                if (Math.Abs(d[i]) < 1e-7f)
                {
                    if (o[i] < lo || o[i] > hi)
                    {
                        distance = 0;
                        return false;
                    }
                    continue;
                }
                float t1 = (lo - o[i]) / d[i], t2 = (hi - o[i]) / d[i];
                near = Math.Max(near, Math.Min(t1, t2));
                far = Math.Min(far, Math.Max(t1, t2));
            }
            // A ray that starts inside the box hits at distance 0 here, while Unity's
            // Physics.Raycast does not report colliders that contain the ray's origin.
            distance = Math.Max(near, 0);
            return near <= far && far >= 0;
        }
    }

    public enum ForceMode
    {
        Force
    }

    /// <summary>Only a non-kinematic body moves: gravity and AddForce change its velocity.</summary>
    public class Rigidbody : Component
    {
        public float mass = 1;
        public bool useGravity = true;
        [SerializeField] bool _isKinematic;
        public Vector3 velocity;

        public bool isKinematic
        {
            get => _isKinematic;
            set
            {
                _isKinematic = value;
                if (value) velocity = Vector3.zero;
            }
        }

        public void AddForce(Vector3 force) => velocity += force / mass * 0.02f;

        internal void Step()
        {
            if (_isKinematic || !gameObject.activeInHierarchy) return;
            if (useGravity) velocity += new Vector3(0, -9.81f, 0) * Time.deltaTime;
            // The body moves straight through solid colliders here, unlike Unity, which resolves
            // contacts and sends OnCollisionEnter, so the empty Collision class is never filled or
            // delivered.
            transform.position += velocity * Time.deltaTime;
        }
    }

    public class Collision
    {
    }

    public struct RaycastHit
    {
        public Collider collider;
        public Vector3 point;
        public float distance;
        public Transform transform => collider.transform;
    }

    public static class Physics
    {
        static HashSet<(Collider, Collider)> _touching = new HashSet<(Collider, Collider)>();

        static List<Collider> Live() => Host.tracked.OfType<Collider>()
            .Where(c => !c.destroyed && c.enabled && c.gameObject.activeInHierarchy && c.gameObject.inWorld).ToList();

        public static bool Raycast(Ray ray, out RaycastHit hit)
        {
            hit = default;
            float best = float.MaxValue;
            foreach (Collider c in Live())
            {
                if (c.Raycast(ray, out float d) && d < best)
                {
                    best = d;
                    hit = new RaycastHit { collider = c, distance = d, point = ray.origin + ray.direction * d };
                }
            }
            return hit.collider != null;
        }

        /// <summary>
        /// Moves the free bodies, then sends OnTriggerEnter to both sides of each trigger box that
        /// starts to overlap another box, where one side has a Rigidbody.
        /// </summary>
        internal static void Step()
        {
            foreach (Rigidbody rb in Host.tracked.OfType<Rigidbody>().Where(r => !r.destroyed && r.gameObject.inWorld).ToList())
            {
                rb.Step();
            }
            List<Collider> live = Live();
            var boxes = live.Select(c => c.Corners()).ToList();
            var bodies = live.Select(c => c.attachedRigidbody).ToList();
            var touching = new HashSet<(Collider, Collider)>();
            var entered = new List<(Collider, Collider)>();
            for (int i = 0; i < live.Count; i++)
            {
                for (int j = i + 1; j < live.Count; j++)
                {
                    if (!live[i].isTrigger && !live[j].isTrigger) continue;
                    if (bodies[i] == null && bodies[j] == null || bodies[i] == bodies[j]) continue;
                    if (!Overlap(boxes[i], boxes[j])) continue;
                    var pair = (live[i], live[j]);
                    touching.Add(pair);
                    if (!_touching.Contains(pair)) entered.Add(pair);
                }
            }
            // Only the first frame of an overlap produces a message here, unlike Unity, which also
            // sends OnTriggerStay while the pair keeps touching and OnTriggerExit when it
            // separates.
            _touching = touching;
            foreach (var (a, b) in entered)
            {
                if (!a.destroyed && !b.destroyed) Host.SendMessage(a.gameObject, "OnTriggerEnter", b);
                if (!a.destroyed && !b.destroyed) Host.SendMessage(b.gameObject, "OnTriggerEnter", a);
            }
        }

        /// <summary>
        /// Separating-axis test of two boxes as they are turned (a lone point has no edges): they overlap
        /// unless their corners fall apart along a world axis (the quick test), a face normal of either
        /// or a cross of their edges.
        /// </summary>
        static bool Overlap(Vector3[] a, Vector3[] b)
        {
            Vector3[] ea = Edges(a), eb = Edges(b);
            IEnumerable<Vector3> axes = new[] { Vector3.right, Vector3.up, Vector3.forward }.Concat(Normals(ea)).Concat(Normals(eb)).Concat(ea.SelectMany(e => eb.Select(f => Vector3.Cross(e, f))));
            foreach (Vector3 axis in axes.Where(n => n.magnitude > 1e-6f))
            {
                float Dot(Vector3 p) => p.x * axis.x + p.y * axis.y + p.z * axis.z;
                if (a.Max(Dot) < b.Min(Dot) || b.Max(Dot) < a.Min(Dot)) return false;
            }
            return true;
        }

        static Vector3[] Edges(Vector3[] c) => c.Length < 8 ? new Vector3[0] : new[] { c[1] - c[0], c[2] - c[0], c[4] - c[0] };

        static IEnumerable<Vector3> Normals(Vector3[] e) => e.Select((v, i) => Vector3.Cross(v, e[(i + 1) % 3]));
    }

    /// <summary>A pinhole camera on a 1080x1920 screen.</summary>
    public class Camera : Behaviour
    {
        public float fieldOfView = 60;
        public bool orthographic;
        public float orthographicSize = 5;
        public Color backgroundColor;

        public static Camera main => Host.World
            .SelectMany(o => o.components.OfType<Camera>())
            .FirstOrDefault(c => c.isActiveAndEnabled && c.CompareTag("MainCamera"));

        float Aspect => (float)Screen.width / Screen.height;
        float TanHalf => (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2);

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 v = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            float x, y;
            if (orthographic)
            {
                x = v.x / (orthographicSize * Aspect);
                y = v.y / orthographicSize;
            }
            else
            {
                x = v.x / (v.z * TanHalf * Aspect);
                y = v.y / (v.z * TanHalf);
            }
            return new Vector3((x + 1) / 2 * Screen.width, (y + 1) / 2 * Screen.height, v.z);
        }

        public Ray ScreenPointToRay(Vector3 s)
        {
            float x = s.x / Screen.width * 2 - 1, y = s.y / Screen.height * 2 - 1;
            if (orthographic)
            {
                Vector3 o = transform.position + transform.rotation * new Vector3(x * orthographicSize * Aspect, y * orthographicSize, 0);
                return new Ray(o, transform.forward);
            }
            return new Ray(transform.position, transform.rotation * new Vector3(x * TanHalf * Aspect, y * TanHalf, 1));
        }
    }

    public class Texture : Object
    {
    }

    public class Texture2D : Texture
    {
    }

    public sealed class Sprite : Object
    {
    }

    public class Material : Object
    {
        readonly Dictionary<string, Texture> _textures = new Dictionary<string, Texture>();
        readonly Dictionary<string, Vector2> _scales = new Dictionary<string, Vector2>();

        public Texture mainTexture
        {
            get => GetTexture("_MainTex");
            set => SetTexture("_MainTex", value);
        }

        public Texture GetTexture(string name) => _textures.TryGetValue(name, out Texture t) ? t : null;
        public void SetTexture(string name, Texture t) => _textures[name] = t;
        public void SetTextureScale(string name, Vector2 scale) => _scales[name] = scale;
    }

    public class Renderer : Component
    {
        [SerializeField] bool _enabled = true;
        /// <summary>
        /// This is a plain field that shares the assigned Material by reference, while Unity's
        /// Renderer.material is a property that clones the shared material on first access, so
        /// edits there touch only that renderer.
        /// </summary>
        public Material material;

        public bool enabled
        {
            get => _enabled;
            set => _enabled = value;
        }
    }

    public class MeshRenderer : Renderer
    {
    }
}
