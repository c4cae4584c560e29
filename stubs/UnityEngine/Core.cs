// Stand-in for Unity's engine core (UnityEngine): objects, components, transforms, MonoBehaviour
// lifecycle, coroutines and the frame loop, run headless by the host. Not Unity's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        public virtual string name { get; set; }

        public static implicit operator bool(Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }
        public static bool operator ==(Object a, Object b)
        {
            bool an = ReferenceEquals(a, null) || a.destroyed, bn = ReferenceEquals(b, null) || b.destroyed;
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object o) { return o is Object ob ? this == ob : (o == null && destroyed); }
        public override int GetHashCode() { return base.GetHashCode(); }
        public override string ToString() { return name; }

        /// <summary>
        /// Destruction happens at once here: OnDisable and OnDestroy run and the object compares
        /// equal to null before Destroy returns, whereas Unity defers destruction until the end of
        /// the current frame.
        /// </summary>
        public static void Destroy(Object o)
        {
            if (o is GameObject go) go.DestroyTree();
            else if (o is Component c) c.DestroyComponent();
            else if (!ReferenceEquals(o, null)) o.destroyed = true;
        }
        /// <summary>
        /// The whole tree under the object's root is kept, even when a child is passed, whereas
        /// Unity applies DontDestroyOnLoad only to root objects and logs a warning otherwise.
        /// </summary>
        public static void DontDestroyOnLoad(Object o)
        {
            GameObject go = o as GameObject ?? (o as Component)?.gameObject;
            if (go != null) go.transform.root.gameObject.keep = true;
        }
        public static T Instantiate<T>(T original) where T : Object { return (T)Engine.Clone(original, null); }
        public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Engine.Clone(original, parent); }
    }

    public sealed class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        internal bool active = true, keep, isPrefab, awoken;
        public string tag = "Untagged";
        public Transform transform { get; private set; }

        public GameObject() : this("New Game Object") { }
        public GameObject(string name)
        {
            this.name = name;
            // Every new object gets a RectTransform here, unlike Unity, where new GameObject gives
            // a plain Transform; this is why the RectTransform casts in CopyTree hold for every
            // object.
            transform = new RectTransform();
            transform.gameObject = this;
            components.Add(transform);
            Engine.roots.Add(this);
            if (!Engine.building) Engine.Wake(this);
        }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return active; } }
        public bool activeInHierarchy { get { return active && !destroyed && !isPrefab && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

        public void SetActive(bool value)
        {
            if (active == value) return;
            bool was = activeInHierarchy;
            active = value;
            if (Engine.building) return;
            if (!was && activeInHierarchy) Engine.Wake(this);
            else if (was && !activeInHierarchy) Engine.Sleep(this);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type t)
        {
            var c = (Component)Activator.CreateInstance(t, true);
            c.gameObject = this;
            components.Add(c);
            if (!Engine.building && activeInHierarchy) Engine.WakeComponent(c);
            return c;
        }
        public T GetComponent<T>() { return (T)(object)components.FirstOrDefault(c => c is T && !c.destroyed); }
        public Component GetComponent(Type t) { return components.FirstOrDefault(c => t.IsInstanceOfType(c) && !c.destroyed); }
        public T GetComponentInChildren<T>()
        {
            foreach (var go in Engine.Tree(this)) { if (!go.activeInHierarchy && go != this) continue; var c = go.GetComponent<T>(); if (c != null) return c; }
            return default(T);
        }

        public void SendMessage(string methodName, object value = null)
        {
            bool received = false;
            foreach (var c in components.OfType<MonoBehaviour>().ToList())
            {
                var m = c.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy);
                if (m == null) continue;
                received = true;
                var ps = m.GetParameters();
                var args = new object[ps.Length];
                for (int i = 0; i < ps.Length; i++)
                    args[i] = i == 0 && value != null ? Convert.ChangeType(value, ps[0].ParameterType) : (ps[i].HasDefaultValue ? ps[i].DefaultValue : null);
                m.Invoke(c, args);
            }
            if (!received) Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        public static GameObject Find(string name)
        {
            foreach (var go in Engine.AllObjects())
            {
                if (!go.activeInHierarchy) continue;
                string path = Engine.PathOf(go);
                if (name.Contains("/") ? path == name.TrimStart('/') || path.EndsWith("/" + name) : go.name == name) return go;
            }
            return null;
        }
        /// <summary>
        /// An undefined tag gives null here rather than the exception Unity throws, so any tag
        /// string is accepted.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag)
        {
            return Engine.AllObjects().FirstOrDefault(g => g.activeInHierarchy && g.tag == tag);
        }

        internal void DestroyTree()
        {
            if (destroyed) return;
            if (activeInHierarchy) Engine.Sleep(this);
            foreach (var go in Engine.Tree(this).Reverse().ToList())
            {
                foreach (var c in go.components.ToList()) c.DestroyComponent();
                go.destroyed = true;
                Engine.roots.Remove(go);
            }
            transform.SetParent(null);
            Engine.roots.Remove(this);
        }
    }

    public class Component : Object
    {
        internal GameObject go;
        public GameObject gameObject { get { return go; } internal set { go = value; } }
        public Transform transform { get { return go.transform; } }
        public override string name { get { return go.name; } set { go.name = value; } }
        public string tag { get { return go.tag; } set { go.tag = value; } }
        public T GetComponent<T>() { return go.GetComponent<T>(); }
        public Component GetComponent(Type t) { return go.GetComponent(t); }
        public T GetComponentInChildren<T>() { return go.GetComponentInChildren<T>(); }
        public void SendMessage(string methodName, object value = null) { go.SendMessage(methodName, value); }
        internal virtual void DestroyComponent()
        {
            if (destroyed) return;
            if (this is MonoBehaviour mb) Engine.DestroyBehaviour(mb);
            destroyed = true;
            go.components.Remove(this);
        }
    }

    public class Behaviour : Component
    {
        internal bool isEnabled = true;
        public bool enabled
        {
            get { return isEnabled; }
            set
            {
                if (isEnabled == value) return;
                isEnabled = value;
                if (this is MonoBehaviour mb && mb.awoken && go.activeInHierarchy && !Engine.building)
                {
                    if (value) Engine.Call(mb, "OnEnable"); else { Engine.Call(mb, "OnDisable"); }
                }
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;
        internal List<Coroutine> routines = new List<Coroutine>();

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var co = new Coroutine(this, routine);
            routines.Add(co);
            co.Step();
            return co;
        }
        public void StopAllCoroutines() { foreach (var c in routines) c.done = true; routines.Clear(); }
    }

    public class Transform : Component, IEnumerable
    {
        internal Transform parentT;
        internal List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        public Quaternion localRotation = Quaternion.identity;

        public Transform parent { get { return parentT; } set { SetParent(value); } }
        public Transform root { get { var t = this; while (t.parentT != null) t = t.parentT; return t; } }
        public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }

        public void SetParent(Transform p) { SetParent(p, true); }
        public void SetParent(Transform p, bool worldPositionStays)
        {
            Vector3 world = position;
            bool wasActive = go.activeInHierarchy;
            if (parentT != null) parentT.children.Remove(this); else Engine.roots.Remove(go);
            parentT = p;
            if (p != null) { p.children.Add(this); if (p.go.isPrefab) go.isPrefab = true; }
            else if (!go.destroyed) Engine.roots.Add(go);
            if (worldPositionStays) position = world;
            if (Engine.building || go.destroyed) return;
            if (!wasActive && go.activeInHierarchy) Engine.Wake(go);
            else if (wasActive && !go.activeInHierarchy) Engine.Sleep(go);
        }

        /// <summary>
        /// World position here only adds the parents' positions scaled by lossyScale and ignores
        /// rotation, unlike Unity; on a parent axis of zero scale the setter stores 0. Example: a
        /// parent at (10,0,0) with scale 2 and a local x of 3 gives a world x of 16.
        /// </summary>
        public Vector3 position
        {
            get
            {
                if (parentT == null) return localPosition;
                Vector3 pp = parentT.position, s = parentT.lossyScale;
                return new Vector3(pp.x + s.x * localPosition.x, pp.y + s.y * localPosition.y, pp.z + s.z * localPosition.z);
            }
            set
            {
                if (parentT == null) { localPosition = value; return; }
                Vector3 pp = parentT.position, s = parentT.lossyScale;
                localPosition = new Vector3(Div(value.x - pp.x, s.x), Div(value.y - pp.y, s.y), Div(value.z - pp.z, s.z));
            }
        }
        static float Div(float a, float b) { return b == 0 ? 0 : a / b; }
        public Vector3 lossyScale
        {
            get { return parentT == null ? localScale : Vector3.Scale(parentT.lossyScale, localScale); }
        }
        public Vector3 localEulerAngles { get { return localRotation.euler; } set { localRotation = Quaternion.Euler(value); } }

        public Transform Find(string path)
        {
            Transform t = this;
            foreach (var part in path.Split('/'))
            {
                t = t.children.FirstOrDefault(c => c.go.name == part);
                if (t == null) return null;
            }
            return t;
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta = new Vector2(100, 100);
        /// <summary>
        /// The rect is always centred on the object, as if the pivot were in the middle, while
        /// Unity's rect follows the pivot and anchors. Example: a sizeDelta of (100,50) gives x
        /// -50, y -25, width 100 and height 50.
        /// </summary>
        public Rect rect { get { return new Rect(-sizeDelta.x / 2, -sizeDelta.y / 2, sizeDelta.x, sizeDelta.y); } }
    }

    public class YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction { internal float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal bool done;
        internal readonly int bornFrame = Engine.frame;
        internal object waitFor;
        readonly MonoBehaviour owner;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        float waitUntil;
        internal Coroutine(MonoBehaviour owner, IEnumerator routine) { this.owner = owner; stack.Push(routine); }

        bool Waiting()
        {
            switch (waitFor)
            {
                case null: return false;
                case WaitForSeconds _: return Time.time < waitUntil;
                case Coroutine c: return !c.done;
                case WWW w: return !w.isDone;
                case AsyncOperation a: return !a.isDone;
                // WaitForEndOfFrame and WaitForFixedUpdate end up here and never hold a routine,
                // so it resumes at its next Step. For a routine stepped in the frame's coroutine
                // pass, that is the next frame, not the end of this frame as in Unity.
                default: return false;
            }
        }

        internal void Step()
        {
            if (done || Waiting()) return;
            waitFor = null;
            while (stack.Count > 0)
            {
                var top = stack.Peek();
                if (!top.MoveNext()) { stack.Pop(); continue; }
                var y = top.Current;
                if (y is IEnumerator nested) { stack.Push(nested); continue; }
                waitFor = y;
                if (y is WaitForSeconds ws) waitUntil = Time.time + ws.seconds;
                return;
            }
            done = true;
            owner.routines.Remove(this);
        }
    }

    /// <summary>The frame loop and object registry that the host drives (Unity's player loop).</summary>
    public static class Engine
    {
        internal static List<GameObject> roots = new List<GameObject>();
        internal static bool building;
        internal static int frame;
        public static event Action Updaters;
        static readonly Dictionary<Type, Dictionary<string, MethodInfo>> methods = new Dictionary<Type, Dictionary<string, MethodInfo>>();

        public static IEnumerable<GameObject> Tree(GameObject go)
        {
            yield return go;
            foreach (var c in go.transform.children.ToList())
                foreach (var g in Tree(c.gameObject)) yield return g;
        }
        public static List<GameObject> AllObjects() { return roots.ToList().Where(r => !r.isPrefab).SelectMany(Tree).ToList(); }
        public static string PathOf(GameObject go)
        {
            string p = go.name;
            for (var t = go.transform.parent; t != null; t = t.parent) p = t.name + "/" + p;
            return p;
        }

        internal static bool Call(MonoBehaviour mb, string method, params object[] args)
        {
            var t = mb.GetType();
            if (!methods.TryGetValue(t, out var table)) methods[t] = table = new Dictionary<string, MethodInfo>();
            if (!table.TryGetValue(method, out var m))
            {
                for (var tt = t; tt != null && m == null; tt = tt.BaseType)
                    m = tt.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(x => x.Name == method && x.GetParameters().Length == args.Length);
                table[method] = m;
            }
            if (m == null) return false;
            try
            {
                var r = m.Invoke(mb, args);
                if (r is IEnumerator e) mb.StartCoroutine(e);
            }
            catch (TargetInvocationException e) { Debug.LogError(Describe(e.InnerException)); }
            return true;
        }

        /// <summary>Builds a scene: objects made inside wake together when it returns.</summary>
        public static void Build(Action build)
        {
            building = true;
            var before = new HashSet<GameObject>(roots);
            try { build(); }
            finally { building = false; }
            foreach (var r in roots.ToList()) if (!before.Contains(r)) Wake(r);
        }

        /// <summary>Marks an object tree as a prefab: it neither runs nor shows.</summary>
        public static T MakePrefab<T>(T o) where T : Object
        {
            var go = o as GameObject ?? (o as Component).gameObject;
            foreach (var g in Tree(go)) g.isPrefab = true;
            return o;
        }

        /// <summary>An exception as Unity's console shows it: its type, message and where it was thrown.</summary>
        public static string Describe(Exception e)
        {
            var at = e.StackTrace?.Split('\n').FirstOrDefault()?.Trim();
            return e.GetType().Name + ": " + e.Message + (at != null ? " " + at : string.Empty);
        }

        internal static void Wake(GameObject root)
        {
            if (!root.activeInHierarchy) return;
            var list = Tree(root).Where(g => g.activeInHierarchy).ToList();
            foreach (var g in list)
                if (!g.awoken) { g.awoken = true; foreach (var mb in g.components.OfType<MonoBehaviour>().ToList()) if (!mb.awoken && !mb.destroyed) { mb.awoken = true; Call(mb, "Awake"); } }
            foreach (var g in list)
                foreach (var mb in g.components.OfType<MonoBehaviour>().ToList())
                {
                    if (!mb.awoken) { mb.awoken = true; Call(mb, "Awake"); }
                    if (mb.isEnabled && g.activeInHierarchy && !mb.destroyed) Call(mb, "OnEnable");
                }
        }
        internal static void WakeComponent(Component c)
        {
            if (!(c is MonoBehaviour mb)) return;
            c.gameObject.awoken = true;
            mb.awoken = true;
            Call(mb, "Awake");
            if (mb.isEnabled && !mb.destroyed && mb.gameObject.activeInHierarchy) Call(mb, "OnEnable");
        }
        /// <summary>The objects that go inactive with root: it and its active descendants.</summary>
        static IEnumerable<GameObject> ActiveTree(GameObject root)
        {
            yield return root;
            foreach (var c in root.transform.children.ToList())
                if (c.gameObject.active)
                    foreach (var g in ActiveTree(c.gameObject)) yield return g;
        }

        internal static void Sleep(GameObject root)
        {
            foreach (var g in ActiveTree(root).ToList())
                foreach (var mb in g.components.OfType<MonoBehaviour>().ToList())
                {
                    mb.StopAllCoroutines();
                    if (mb.awoken && mb.isEnabled) Call(mb, "OnDisable");
                }
        }
        internal static void DestroyBehaviour(MonoBehaviour mb)
        {
            mb.StopAllCoroutines();
            if (mb.awoken) Call(mb, "OnDestroy");
        }

        /// <summary>Runs one frame: Start, Update, coroutines, tweens, then input moves on.</summary>
        public static void Frame()
        {
            Time.Advance();
            frame++;
            // No FixedUpdate or LateUpdate is ever called, unlike Unity's loop. Routines that
            // yield null or WaitForFixedUpdate just resume in a later frame's coroutine pass.
            var behaviours = AllObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();
            foreach (var mb in behaviours)
                if (!mb.started && mb.awoken && mb.isEnabled && !mb.destroyed && mb.gameObject.activeInHierarchy) { mb.started = true; Call(mb, "Start"); }
            foreach (var mb in behaviours)
                if (mb.started && mb.isEnabled && !mb.destroyed && mb.gameObject.activeInHierarchy) Call(mb, "Update");
            foreach (var mb in behaviours)
                foreach (var co in mb.routines.ToList())
                    // A routine started this frame goes on next frame, unless it waits for this frame's end.
                    if (!mb.destroyed && (co.bornFrame != frame || co.waitFor is WaitForEndOfFrame)) Guard(co.Step);
            if (Updaters != null) foreach (Action u in Updaters.GetInvocationList()) Guard(u);
            Input.NextFrame();
        }

        static void Guard(Action a)
        {
            try { a(); }
            catch (Exception e) { Debug.LogError(Describe(e is TargetInvocationException ? e.InnerException : e)); }
        }

        public static void Pause(bool paused)
        {
            foreach (var mb in AllObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList())
                if (mb.isEnabled) Call(mb, "OnApplicationPause", paused);
        }

        /// <summary>Destroys every object, kept ones and prefabs too, and forgets the input: a new start.</summary>
        public static void Reset()
        {
            foreach (var r in roots.ToList()) r.DestroyTree();
            roots.Clear();
            Input.NextFrame();
            Input.NextFrame();
            Time.Restart();
            Application.quitRequested = false;
            PlayerPrefs.Reload();
        }

        internal static void Unload()
        {
            foreach (var r in roots.ToList()) if (!r.keep && !r.isPrefab) r.DestroyTree();
            foreach (var r in roots.ToList()) if (r.isPrefab && !r.keep) roots.Remove(r);
        }

        internal static Object Clone(Object original, Transform parent)
        {
            var srcGo = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<object, object>();
            bool wasBuilding = building;
            building = true;
            GameObject copy;
            try { copy = CopyTree(srcGo, map); }
            finally { building = wasBuilding; }
            foreach (var pair in map.ToList())
                if (pair.Key is Component sc && !(sc is Transform)) CopyFields(sc, (Component)pair.Value, map);
            if (parent != null) { copy.transform.SetParent(parent, false); }
            if (!building) Wake(copy);
            return original is GameObject ? (Object)copy : (Object)map[original];
        }

        static GameObject CopyTree(GameObject src, Dictionary<object, object> map)
        {
            // Copies keep the source's name, whereas Unity appends "(Clone)" to the name of an
            // instantiated object.
            var go = new GameObject(src.name) { tag = src.tag };
            go.active = src.active;
            map[src] = go;
            map[src.transform] = go.transform;
            go.transform.localPosition = src.transform.localPosition;
            go.transform.localScale = src.transform.localScale;
            go.transform.localRotation = src.transform.localRotation;
            ((RectTransform)go.transform).sizeDelta = ((RectTransform)src.transform).sizeDelta;
            foreach (var c in src.components)
            {
                if (c is Transform) continue;
                var nc = (Component)Activator.CreateInstance(c.GetType(), true);
                nc.gameObject = go;
                if (c is Behaviour b) ((Behaviour)nc).isEnabled = b.isEnabled;
                go.components.Add(nc);
                map[c] = nc;
            }
            foreach (var child in src.transform.children)
            {
                var cc = CopyTree(child.gameObject, map);
                cc.transform.SetParent(go.transform, false);
            }
            return go;
        }

        static readonly HashSet<Type> engineTypes = new HashSet<Type> { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(Transform), typeof(RectTransform) };

        /// <summary>
        /// Every instance field of the script's own types is copied, private and non-serialized
        /// ones included, unlike Unity, which copies only serialized fields.
        /// </summary>
        static void CopyFields(Component src, Component dst, Dictionary<object, object> map)
        {
            for (var t = src.GetType(); t != null && !engineTypes.Contains(t); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    f.SetValue(dst, Remap(f.GetValue(src), map));
        }

        /// <summary>
        /// Objects inside the copied tree map to their copies, and arrays and generic lists of
        /// Objects are rebuilt. Any other reference, such as a plain class or a dictionary, is
        /// shared with the original, whereas Unity's serialization gives serializable classes their
        /// own copy.
        /// </summary>
        static object Remap(object v, Dictionary<object, object> map)
        {
            if (v == null) return null;
            if (map.TryGetValue(v, out var m)) return m;
            if (v is Events.UnityEventBase ue) return ue.CloneEvent();
            if (v is Array arr && typeof(Object).IsAssignableFrom(arr.GetType().GetElementType()))
            {
                var na = Array.CreateInstance(arr.GetType().GetElementType(), arr.Length);
                for (int i = 0; i < arr.Length; i++) na.SetValue(Remap(arr.GetValue(i), map), i);
                return na;
            }
            if (v is IList list && v.GetType().IsGenericType && typeof(Object).IsAssignableFrom(v.GetType().GetGenericArguments()[0]))
            {
                var nl = (IList)Activator.CreateInstance(v.GetType());
                foreach (var x in list) nl.Add(Remap(x, map));
                return nl;
            }
            return v;
        }
    }
}
