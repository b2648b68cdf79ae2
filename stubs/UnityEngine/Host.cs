// Stand-in for Unity's engine (player loop), not Unity: runs one frame of 1/60 s per call, with
// Awake/OnEnable/Start/Update/OnDisable/OnDestroy, coroutines, Invoke, physics triggers, clip clocks
// and end-of-frame destroys; loads the scenes the Player registers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    internal sealed class SceneData
    {
        public string name;
        public bool loaded = true;
    }

    internal interface ITick
    {
        void Tick();
    }

    internal static class Host
    {
        internal static int frame;
        internal static bool quit;
        internal static int loading;
        internal static bool buildingAsset;
        internal static SceneData building;
        internal static SceneData activeScene = new SceneData { name = "Boot" };
        internal static readonly SceneData dontDestroy = new SceneData { name = "DontDestroyOnLoad" };
        internal static readonly List<SceneData> scenes = new List<SceneData> { activeScene };
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Component> tracked = new List<Component>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<(MonoBehaviour target, string method, float at)> invokes = new List<(MonoBehaviour, string, float)>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        internal static readonly Dictionary<string, Action> sceneBuilders = new Dictionary<string, Action>();
        internal static readonly Dictionary<string, List<Object>> resources = new Dictionary<string, List<Object>>();
        internal static readonly List<Action> frameHooks = new List<Action>();
        static readonly List<Action> _posted = new List<Action>();
        static readonly List<Action> _pendingLoads = new List<Action>();

        internal static SceneData buildScene => buildingAsset ? null : building ?? activeScene;

        internal static IEnumerable<GameObject> World => objects.Where(o => o.inWorld).ToList();

        /// <summary>Builds objects with their lifecycle held back, as a scene or prefab is loaded.</summary>
        internal static void Build(SceneData target, bool asset, Action build)
        {
            SceneData was = building;
            bool wasAsset = buildingAsset;
            int before = GameObject.count;
            building = target;
            buildingAsset = asset;
            loading++;
            try
            {
                build();
            }
            finally
            {
                loading--;
                building = was;
                buildingAsset = wasAsset;
            }
            if (loading == 0 && !asset)
            {
                foreach (GameObject go in objects.Where(o => o.id > before).ToList()) RefreshOne(go, false);
            }
        }

        internal static void Post(Action a) => _posted.Add(a);

        /// <summary>Brings each behaviour's Awake/OnEnable/OnDisable in line with its object's state.</summary>
        internal static void Refresh(GameObject root, bool stopCoroutines)
        {
            if (loading > 0 || !root.inWorld) return;
            foreach (GameObject go in root.transform.Walk().ToList()) RefreshOne(go, stopCoroutines);
        }

        static void RefreshOne(GameObject go, bool stopCoroutines)
        {
            bool active = go.activeInHierarchy && go.inWorld;
            foreach (Component c in go.components.ToList())
            {
                if (c.destroyed) continue;
                if (!c.tracked && (c is ITick || c is Collider || c is Rigidbody))
                {
                    c.tracked = true;
                    tracked.Add(c);
                }
                if (c is Animator animator) animator.Enable(active && animator.enabled);
                if (!(c is MonoBehaviour mb)) continue;
                if (active && !mb.awoken)
                {
                    mb.awoken = true;
                    behaviours.Add(mb);
                    MethodInfo update = FindMethod(mb.GetType(), "Update", 0);
                    if (update != null) mb.update = (Action)Delegate.CreateDelegate(typeof(Action), mb, update);
                    Call(mb, "Awake");
                }
                bool should = active && mb.enabled && !mb.destroyed;
                if (should && !mb.onEnabled)
                {
                    mb.onEnabled = true;
                    Call(mb, "OnEnable");
                }
                else if (!should && mb.onEnabled)
                {
                    mb.onEnabled = false;
                    Call(mb, "OnDisable");
                }
                if (!active && stopCoroutines) mb.StopAllCoroutines();
            }
        }

        static readonly Dictionary<(Type, string, int), MethodInfo> _methods = new Dictionary<(Type, string, int), MethodInfo>();

        /// <summary>Message methods are found by name, private too, the most derived first.</summary>
        internal static MethodInfo FindMethod(Type t, string name, int argc)
        {
            if (_methods.TryGetValue((t, name, argc), out MethodInfo found)) return found;
            for (Type k = t; k != null && k.Assembly != typeof(Host).Assembly; k = k.BaseType)
            {
                found = k.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == argc);
                if (found != null) break;
            }
            return _methods[(t, name, argc)] = found;
        }

        internal static void Call(object target, string name, params object[] args)
        {
            MethodInfo m = FindMethod(target.GetType(), name, args.Length);
            if (m == null && args.Length == 1) m = FindMethod(target.GetType(), name, 0);
            if (m == null) return;
            ParameterInfo[] ps = m.GetParameters();
            if (ps.Length == 1 && args[0] is AnimationEvent e)
            {
                Type t = ps[0].ParameterType;
                args = new[] { t == typeof(string) ? e.stringParameter : (object)e };
            }
            Guard(() => m.Invoke(target, ps.Length == 0 ? null : args));
        }

        internal static void Guard(Action a)
        {
            try
            {
                a();
            }
            catch (Exception e)
            {
                LogException(e);
            }
        }

        internal static void LogException(Exception e)
        {
            while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
            // Only the first stack frame is kept, so the log shows where the exception was thrown
            // but not its callers; Unity logs the full stack trace.
            string where = e.StackTrace?.Split('\n').FirstOrDefault()?.Trim();
            Debug.LogError($"{e.GetType().Name}: {e.Message} {where}");
        }

        internal static void SendMessage(GameObject go, string method, object arg)
        {
            // A message that no behaviour defines is skipped silently; Unity's SendMessage by
            // default logs an error when it finds no receiver.
            foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToList())
            {
                if (arg == null) Call(mb, method);
                else Call(mb, method, arg);
            }
        }

        internal static void LoadScene(string name, LoadSceneMode mode, AsyncOperation op)
        {
            _pendingLoads.Add(() =>
            {
                if (mode == LoadSceneMode.Single)
                {
                    foreach (GameObject go in World.Where(o => o.transform.parent == null && o.sceneData != dontDestroy))
                    {
                        DestroyNow(go);
                    }
                    foreach (SceneData old in scenes.Where(s => s.loaded).ToList()) Unload(old);
                }
                var data = new SceneData { name = name };
                scenes.Add(data);
                if (mode == LoadSceneMode.Single) activeScene = data;
                Build(data, false, sceneBuilders[name]);
                SceneManager.OnLoaded(new Scene(data), mode);
                op.done = true;
            });
        }

        internal static void Unload(SceneData data)
        {
            foreach (GameObject go in World.Where(o => o.transform.parent == null && o.sceneData == data)) DestroyNow(go);
            data.loaded = false;
            scenes.Remove(data);
            SceneManager.OnUnloaded(new Scene(data));
        }

        /// <summary>One frame of 1/60 s.</summary>
        internal static void Frame()
        {
            frame++;
            foreach (Action load in _pendingLoads.ToList())
            {
                _pendingLoads.Remove(load);
                load();
            }
            foreach (Action a in _posted.ToList())
            {
                _posted.Remove(a);
                Guard(a);
            }
            Physics.Step();
            foreach (MonoBehaviour mb in behaviours.ToList())
            {
                if (mb.onEnabled && !mb.started && !mb.destroyed)
                {
                    mb.started = true;
                    Call(mb, "Start");
                }
            }
            foreach (MonoBehaviour mb in behaviours.ToList())
            {
                if (mb.onEnabled && mb.started && !mb.destroyed && mb.update != null) Guard(mb.update);
            }
            GUILayout.drawing = new List<string>();
            // OnGUI runs once per frame here and gets no event passes; Unity calls it several
            // times per frame, at least once for layout and once for repaint, and again for input
            // events.
            foreach (MonoBehaviour mb in behaviours.ToList())
            {
                if (mb.onEnabled && !mb.destroyed) Call(mb, "OnGUI");
            }
            GUILayout.shown = GUILayout.drawing;
            foreach (var call in invokes.Where(i => i.at <= Time.time + 1e-4f).ToList())
            {
                invokes.Remove(call);
                if (!call.target.destroyed) Call(call.target, call.method);
            }
            foreach (Coroutine c in coroutines.ToList()) c.Step();
            coroutines.RemoveAll(c => c.finished);
            foreach (Component c in tracked.ToList())
            {
                if (c is ITick t && !c.destroyed && c.gameObject.activeInHierarchy && c.gameObject.inWorld) Guard(t.Tick);
            }
            foreach (Action hook in frameHooks.ToList()) Guard(hook);
            foreach (Object o in destroyQueue.ToList())
            {
                destroyQueue.Remove(o);
                DestroyNow(o);
            }
        }

        internal static void DestroyNow(Object o)
        {
            if (o.destroyed) return;
            if (o is GameObject go)
            {
                List<GameObject> all = go.transform.Walk().ToList();
                foreach (GameObject g in all)
                {
                    foreach (Component c in g.components.ToList()) DestroyComponent(c);
                    g.destroyed = true;
                    objects.Remove(g);
                }
                go.transform.parent?.children.Remove(go.transform);
            }
            else if (o is Component c)
            {
                DestroyComponent(c);
                c.gameObject.components.Remove(c);
            }
            else
            {
                o.destroyed = true;
            }
        }

        static void DestroyComponent(Component c)
        {
            if (c.destroyed) return;
            if (c is MonoBehaviour mb)
            {
                if (mb.onEnabled)
                {
                    mb.onEnabled = false;
                    Call(mb, "OnDisable");
                }
                if (mb.awoken) Call(mb, "OnDestroy");
                behaviours.Remove(mb);
                invokes.RemoveAll(i => i.target == mb);
            }
            tracked.Remove(c);
            c.destroyed = true;
        }

        /// <summary>
        /// Matches inactive objects too, because World filters on inWorld and not on activity;
        /// Unity's GameObject.Find returns only active objects.
        /// </summary>
        internal static GameObject Find(string name) => World.FirstOrDefault(o => o.name == name);
    }

    /// <summary>Unity's serializer rules: which fields are kept, and what a null one becomes.</summary>
    internal static class Serializer
    {
        static readonly Dictionary<Type, FieldInfo[]> _fields = new Dictionary<Type, FieldInfo[]>();

        internal static FieldInfo[] Fields(Type t)
        {
            if (_fields.TryGetValue(t, out FieldInfo[] found)) return found;
            var list = new List<FieldInfo>();
            for (Type k = t; k != null && k != typeof(object) && k != typeof(Object); k = k.BaseType)
            {
                list.AddRange(k.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    .Where(f => (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsDefined(typeof(NonSerializedAttribute), false) && !f.IsInitOnly && IsSerializable(f.FieldType)));
            }
            return _fields[t] = list.ToArray();
        }

        internal static bool IsSerializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && IsElement(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsElement(t.GetGenericArguments()[0]);
            return t.IsDefined(typeof(SerializableAttribute), false) && t.Assembly != typeof(object).Assembly && !t.IsAbstract;
        }

        static bool IsElement(Type t) =>
            !t.IsArray && !(t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) && IsSerializable(t);

        internal static object New(Type t) =>
            t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(t, true)
                : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);

        /// <summary>A null list or array becomes empty, a null [Serializable] object a new one.</summary>
        internal static void FillDefaults(object o, int depth = 0)
        {
            // Nesting stops after eight levels (depth 0 to 7), so null fields deeper than that
            // stay null; Unity's serializer goes down to a depth limit of 10.
            if (depth > 7) return;
            foreach (FieldInfo f in Fields(o.GetType()))
            {
                Type t = f.FieldType;
                if (f.GetValue(o) != null || t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) continue;
                object v = t.IsArray ? Array.CreateInstance(t.GetElementType(), 0) : New(t);
                if (!t.IsArray && !(v is IList)) FillDefaults(v, depth + 1);
                f.SetValue(o, v);
            }
        }

        internal static object Copy(object v, Dictionary<Object, Object> map)
        {
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out Object m) ? m : o;
            Type t = v.GetType();
            if (t.IsValueType || v is string) return v;
            if (v is Array a)
            {
                Array n = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) n.SetValue(Copy(a.GetValue(i), map), i);
                return n;
            }
            if (v is IList list)
            {
                var n = (IList)Activator.CreateInstance(t);
                foreach (object item in list) n.Add(Copy(item, map));
                return n;
            }
            object copy = New(t);
            CopyFields(v, copy, map);
            return copy;
        }

        internal static void CopyFields(object src, object dst, Dictionary<Object, Object> map)
        {
            foreach (FieldInfo f in Fields(src.GetType())) f.SetValue(dst, Copy(f.GetValue(src), map));
        }
    }

    /// <summary>Instantiate: clones the hierarchy and points references inside it at the copies.</summary>
    internal static class Cloner
    {
        internal static Object Clone(Object original, Transform parent, (Vector3 pos, Quaternion rot)? at)
        {
            if (!(original is GameObject) && !(original is Component))
            {
                Object asset = (Object)Serializer.New(original.GetType());
                Serializer.CopyFields(original, asset, new Dictionary<Object, Object>());
                asset.name = original.name + "(Clone)";
                return asset;
            }
            GameObject src = original is Component c ? c.gameObject : (GameObject)original;
            var map = new Dictionary<Object, Object>();
            GameObject root = null;
            Host.Build(Host.activeScene, false, () =>
            {
                root = CloneObject(src, map);
                foreach (var pair in map.Where(p => p.Key is Component && !(p.Key is Transform)).ToList())
                {
                    Serializer.CopyFields(pair.Key, pair.Value, map);
                }
                root.name = src.name + "(Clone)";
                if (parent != null)
                {
                    root.transform.SetParent(parent, false);
                }
                else
                {
                    root.transform.position = src.transform.position;
                    root.transform.rotation = src.transform.rotation;
                }
                if (at.HasValue)
                {
                    root.transform.position = at.Value.pos;
                    root.transform.rotation = at.Value.rot;
                }
            });
            Host.Refresh(root, false);
            return map[original];
        }

        static GameObject CloneObject(GameObject src, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name) { tag = src.tag };
            if (!src.activeSelf) go.SetActive(false);
            if (src.transform is RectTransform) go.AddComponent<RectTransform>();
            map[src] = go;
            map[src.transform] = go.transform;
            Serializer.CopyFields(src.transform, go.transform, map);
            go.transform.localPosition = src.transform.localPosition;
            go.transform.localRotation = src.transform.localRotation;
            go.transform.localScale = src.transform.localScale;
            foreach (Component c in src.components.Skip(1).Where(c => !c.destroyed))
            {
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.gameObject = go;
                go.components.Add(copy);
                map[c] = copy;
            }
            foreach (Transform child in src.transform.children.ToList())
            {
                CloneObject(child.gameObject, map).transform.SetParent(go.transform, false);
            }
            return go;
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public void Reset()
        {
        }
    }

    public class AsyncOperation : YieldInstruction
    {
        internal bool done;
        public virtual bool isDone => done;
    }

    /// <summary>Runs an IEnumerator as Unity does: null waits a frame, other waits as they say.</summary>
    public sealed class Coroutine : YieldInstruction
    {
        static readonly object NextFrame = new object();
        internal readonly MonoBehaviour owner;
        readonly Stack<IEnumerator> _stack = new Stack<IEnumerator>();
        internal bool stopped;
        bool _done;
        object _wait;
        int _waitFrame;
        float _until;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            _stack.Push(routine);
        }

        internal bool finished => _done || stopped || owner.destroyed;

        bool Ready()
        {
            if (_wait == null) return true;
            if (Host.frame <= _waitFrame) return false;
            switch (_wait)
            {
                case WaitForSeconds _:
                    return Time.time + 1e-4f >= _until;
                case Coroutine c:
                    return c.finished;
                case AsyncOperation op:
                    return op.isDone;
                case CustomYieldInstruction y:
                    return !y.keepWaiting;
                default:
                    return true;
            }
        }

        internal void Step()
        {
            while (!finished && Ready())
            {
                IEnumerator top = _stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Host.LogException(e);
                    _done = true;
                    return;
                }
                _wait = null;
                if (!more)
                {
                    _stack.Pop();
                    _done = _stack.Count == 0;
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator inner && !(y is CustomYieldInstruction))
                {
                    _stack.Push(inner);
                    continue;
                }
                _wait = y ?? NextFrame;
                _waitFrame = Host.frame;
                if (y is WaitForSeconds w) _until = Time.time + w.seconds;
            }
        }
    }
}
