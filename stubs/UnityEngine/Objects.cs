// Stand-in for Unity's engine (object model), not Unity: GameObjects, components, transforms and
// behaviours with Unity's lifecycle rules, driven by Host.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : Attribute
    {
        /// <summary>
        /// The header text is dropped here, while Unity's HeaderAttribute keeps it in its public
        /// header field.
        /// </summary>
        public HeaderAttribute(string header)
        {
        }
    }

    public class Object
    {
        internal bool destroyed;
        string _name = "";

        public virtual string name
        {
            get => _name;
            set => _name = value;
        }

        static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;

        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);
        public override bool Equals(object o) => o is Object u ? this == u : o == null && destroyed;
        public override int GetHashCode() => base.GetHashCode();
        public override string ToString() => $"{name} ({GetType().Name})";

        public static T Instantiate<T>(T original) where T : Object => (T)Cloner.Clone(original, null, null);

        public static T Instantiate<T>(T original, Transform parent) where T : Object =>
            (T)Cloner.Clone(original, parent, null);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object =>
            (T)Cloner.Clone(original, null, (position, rotation));

        /// <summary>Takes effect at the end of the frame.</summary>
        public static void Destroy(Object o)
        {
            if (!IsNull(o)) Host.destroyQueue.Add(o);
        }

        public static void DontDestroyOnLoad(Object o)
        {
            GameObject go = o is Component c ? c.gameObject : o as GameObject;
            if (go == null) return;
            if (go.transform.parent != null)
            {
                Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
                return;
            }
            go.sceneData = Host.dontDestroy;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal static int count;
        internal readonly int id = ++count;
        internal SceneData sceneData;
        bool _active = true;
        /// <summary>
        /// Any string is accepted as a tag here, unlike Unity, where setting a tag that is not
        /// defined in the project's tag list throws.
        /// </summary>
        public string tag = "Untagged";

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name)
        {
            this.name = name;
            sceneData = Host.buildScene;
            components.Add(new Transform { gameObject = this });
            Host.objects.Add(this);
        }

        public Transform transform => (Transform)components[0];
        public GameObject gameObject => this;
        public bool activeSelf => _active;

        /// <summary>Null for prefabs and other assets, which never run.</summary>
        internal SceneData scene => transform.root.gameObject.sceneData;
        internal bool inWorld => !destroyed && scene != null;

        public bool activeInHierarchy =>
            _active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (value == _active) return;
            _active = value;
            Host.Refresh(this, !value);
        }

        public bool CompareTag(string t) => tag == t;

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));

        public Component GetComponent(Type t) => components.FirstOrDefault(c => t.IsInstanceOfType(c) && !c.destroyed);

        public T[] GetComponents<T>() => components.OfType<T>().ToArray();

        public T GetComponentInChildren<T>(bool includeInactive = false) =>
            GetComponentsInChildren<T>(includeInactive).FirstOrDefault();

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var found = new List<T>();
            foreach (GameObject go in transform.Walk())
            {
                if (includeInactive || go.activeInHierarchy)
                {
                    found.AddRange(go.components.Where(c => !c.destroyed).OfType<T>());
                }
            }
            return found.ToArray();
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type t)
        {
            if (t == typeof(RectTransform) || t == typeof(Transform))
            {
                if (t == typeof(RectTransform) && !(transform is RectTransform))
                {
                    var rect = new RectTransform { gameObject = this };
                    rect.CopyFrom(transform);
                    components[0] = rect;
                }
                return transform;
            }
            var c = (Component)Activator.CreateInstance(t, true);
            c.gameObject = this;
            Serializer.FillDefaults(c);
            components.Add(c);
            Host.Refresh(this, false);
            return c;
        }

        public void SendMessage(string method, object arg = null) => Host.SendMessage(this, method, arg);
    }

    public class Component : Object
    {
        internal bool tracked;
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public override string name
        {
            get => gameObject.name;
            set => gameObject.name = value;
        }

        public string tag
        {
            get => gameObject.tag;
            set => gameObject.tag = value;
        }

        public bool CompareTag(string t) => gameObject.tag == t;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => gameObject.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => gameObject.GetComponentsInChildren<T>(includeInactive);
    }

    public class Behaviour : Component
    {
        bool _enabled = true;

        public bool enabled
        {
            get => _enabled;
            set
            {
                if (_enabled == value) return;
                _enabled = value;
                Host.Refresh(gameObject, false);
            }
        }

        public bool isActiveAndEnabled => _enabled && gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool onEnabled;
        internal bool started;
        internal Action update;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.inWorld || !gameObject.activeInHierarchy)
            {
                Debug.LogError($"Coroutine couldn't be started because the the game object '{name}' is inactive!");
                return null;
            }
            var c = new Coroutine(this, routine);
            Host.coroutines.Add(c);
            c.Step();
            return c;
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null) routine.stopped = true;
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine c in Host.coroutines)
            {
                if (c.owner == this) c.stopped = true;
            }
        }

        public void Invoke(string method, float time) => Host.invokes.Add((this, method, Time.time + time));

        public void CancelInvoke(string method) => Host.invokes.RemoveAll(i => i.target == this && i.method == method);

    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));

        public static ScriptableObject CreateInstance(Type t)
        {
            var so = (ScriptableObject)Activator.CreateInstance(t, true);
            // The new instance is named after its type here, while Unity leaves the name of an
            // instance from CreateInstance empty.
            so.name = t.Name;
            Serializer.FillDefaults(so);
            Host.Call(so, "Awake");
            Host.Call(so, "OnEnable");
            return so;
        }
    }

    public class Transform : Component
    {
        Transform _parent;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        internal void CopyFrom(Transform t)
        {
            localPosition = t.localPosition;
            localRotation = t.localRotation;
            localScale = t.localScale;
            _parent = t._parent;
            if (_parent != null) _parent.children[_parent.children.IndexOf(t)] = this;
            children.AddRange(t.children);
            foreach (Transform c in children) c._parent = this;
        }

        public Transform parent
        {
            get => _parent;
            set => SetParent(value, true);
        }

        public Transform root => _parent == null ? this : _parent.root;
        public int childCount => children.Count;

        internal IEnumerable<GameObject> Walk()
        {
            yield return gameObject;
            foreach (Transform c in children.ToList())
            {
                foreach (GameObject go in c.Walk()) yield return go;
            }
        }

        public void SetParent(Transform p) => SetParent(p, true);

        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == _parent) return;
            Vector3 pos = position;
            Quaternion rot = rotation;
            Vector3 scale = lossyScale;
            SceneData was = gameObject.scene;
            bool wasActive = gameObject.activeInHierarchy;
            _parent?.children.Remove(this);
            _parent = p;
            p?.children.Add(this);
            if (p == null) gameObject.sceneData = was;
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                Vector3 ps = p == null ? Vector3.one : p.lossyScale;
                localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
            }
            if (wasActive != gameObject.activeInHierarchy) Host.Refresh(gameObject, wasActive);
        }

        static float Div(float a, float b) => Math.Abs(b) < 1e-6f ? a : a / b;

        public void SetAsLastSibling()
        {
            // A root transform keeps its place here, unlike Unity, where SetAsLastSibling on a
            // root object also moves it to the end of its scene's root list.
            if (_parent == null) return;
            _parent.children.Remove(this);
            _parent.children.Add(this);
        }

        public Transform Find(string path)
        {
            Transform t = this;
            foreach (string part in path.Split('/'))
            {
                t = t.children.FirstOrDefault(c => c.name == part);
                if (t == null) return null;
            }
            return t;
        }

        public Vector3 TransformPoint(Vector3 v)
        {
            Vector3 local = localPosition + localRotation * Vector3.Scale(localScale, v);
            return _parent == null ? local : _parent.TransformPoint(local);
        }

        public Vector3 InverseTransformPoint(Vector3 w)
        {
            Vector3 local = (_parent == null ? w : _parent.InverseTransformPoint(w)) - localPosition;
            Vector3 v = Quaternion.Inverse(localRotation) * local;
            return new Vector3(Div(v.x, localScale.x), Div(v.y, localScale.y), Div(v.z, localScale.z));
        }

        public Vector3 position
        {
            get => _parent == null ? localPosition : _parent.TransformPoint(localPosition);
            set => localPosition = _parent == null ? value : _parent.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => _parent == null ? localRotation : _parent.rotation * localRotation;
            set => localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value;
        }

        public Vector3 lossyScale => _parent == null ? localScale : Vector3.Scale(_parent.lossyScale, localScale);

        public Vector3 eulerAngles
        {
            get => rotation.eulerAngles;
            set => rotation = Quaternion.Euler(value);
        }

        public Vector3 localEulerAngles
        {
            get => localRotation.eulerAngles;
            set => localRotation = Quaternion.Euler(value);
        }

        public Vector3 forward => rotation * Vector3.forward;
        public Vector3 up => rotation * Vector3.up;
        public Vector3 right => rotation * Vector3.right;

        public void Translate(Vector3 v, Space space = Space.Self) =>
            position += space == Space.World ? v : rotation * v;

        public void Rotate(Vector3 euler, Space space = Space.Self)
        {
            Quaternion q = Quaternion.Euler(euler);
            if (space == Space.Self) localRotation = localRotation * q;
            else rotation = q * rotation;
        }
    }

    /// <summary>Keeps its values; anchoredPosition is the local x and y.</summary>
    public sealed class RectTransform : Transform
    {
        public Vector2 sizeDelta;
        public Vector2 anchorMin = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax = new Vector2(0.5f, 0.5f);

        public Vector2 anchoredPosition
        {
            get => new Vector2(localPosition.x, localPosition.y);
            set => localPosition = new Vector3(value.x, value.y, localPosition.z);
        }
    }
}
