// Stand-in for the Unity engine's core: objects, components, the hierarchy, the script lifecycle,
// coroutines, time, scenes and cloning, plus the host API (Engine) that runs the frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.SceneManagement;

namespace UnityEngine {
    public class Object {
        static int nextId;
        internal int id = ++nextId;
        internal static int NextId() { return ++nextId; }
        internal string objName;
        protected internal bool destroyed;

        public string name {
            get { return this is Component c && (object)c.go != null ? c.go.objName : objName; }
            set { if (this is Component c && (object)c.go != null) c.go.objName = value; else objName = value; }
        }

        public int GetInstanceID() { return id; }
        /// <summary>
        /// Unity puts the full type name in the parentheses, such as UnityEngine.GameObject; this
        /// stub uses only the short name, so code that parses or compares these strings sees
        /// different text.
        /// </summary>
        public override string ToString() { return name + " (" + GetType().Name + ")"; }
        public override bool Equals(object o) { return o is Object x ? this == x : o == null && destroyed; }
        public override int GetHashCode() { return id; }

        public static bool operator ==(Object a, Object b) {
            if ((object)a == null) return (object)b == null || b.destroyed;
            if ((object)b == null) return a.destroyed;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !(o == null); }

        public static void Destroy(Object obj, float t = 0f) {
            if ((object)obj != null) Engine.destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
        }
        public static void DontDestroyOnLoad(Object target) {
            GameObject go = target as GameObject ?? (target as Component)?.go;
            if (go != null) go.transform.root.go.MoveToScene(Engine.kept);
        }

        public static T Instantiate<T>(T original) where T : Object { return (T)Engine.Clone(original, null, false); }
        public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Engine.Clone(original, parent, false); }
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object {
            return (T)Engine.Clone(original, parent, worldPositionStays);
        }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object {
            T clone = (T)Engine.Clone(original, null, false);
            Transform t = clone is GameObject g ? g.transform : (clone as Component)?.transform;
            if (t != null) { t.position = position; t.rotation = rotation; }
            return clone;
        }

        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
        static Object FindObjectOfType(Type type) {
            foreach (Component c in Engine.components) {
                if (type.IsInstanceOfType(c) && !c.destroyed && c.go.sceneData != null && c.go.activeInHierarchy) return c;
            }
            return null;
        }
    }

    public class Component : Object {
        internal GameObject go;
        internal long order;
        internal bool awoken, started, enabledCalled;

        public GameObject gameObject { get { return go; } }
        public Transform transform { get { return go.rt; } }
        public string tag { get { return go.tag; } set { go.tag = value; } }
        public T GetComponent<T>() { return go.GetComponent<T>(); }
        public Component GetComponent(Type type) { return go.GetComponent(type); }
        public T[] GetComponents<T>() { return go.GetComponents<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive = false) { return go.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return go.GetComponentsInChildren<T>(includeInactive); }
    }

    public class Behaviour : Component {
        bool isEnabled = true;
        public bool enabled {
            get { return isEnabled; }
            set {
                if (isEnabled == value) return;
                isEnabled = value;
                if (go != null && go.IsLive && go.activeInHierarchy && awoken) {
                    if (value && !enabledCalled) { enabledCalled = true; Engine.Call(this, "OnEnable"); }
                    else if (!value && enabledCalled) { enabledCalled = false; Engine.Call(this, "OnDisable"); }
                }
            }
        }
    }

    public class MonoBehaviour : Behaviour {
        public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine, null); }
        public Coroutine StartCoroutine(string methodName, object value = null) {
            MethodInfo m = Engine.FindMethod(GetType(), methodName, value == null ? 0 : 1);
            if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType)) {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            return Engine.StartCoroutine(this, (IEnumerator)m.Invoke(this, value == null ? null : new[] { value }), methodName);
        }
        public void StopCoroutine(Coroutine routine) { if (routine != null) Engine.Stop(c => c == routine); }
        public void StopCoroutine(IEnumerator routine) { Engine.Stop(c => c.owner == this && c.routine == routine); }
        public void StopCoroutine(string methodName) { Engine.Stop(c => c.owner == this && c.methodName == methodName); }
        public void StopAllCoroutines() { Engine.Stop(c => ReferenceEquals(c.owner, this)); }

        /// <summary>
        /// A method that does not exist is skipped silently when the call comes due, whereas Unity
        /// logs that it could not be called.
        /// </summary>
        public void Invoke(string methodName, float time) { Engine.invokes.Add(new Engine.InvokeEntry { owner = this, method = methodName, at = Time.time + time, rate = -1 }); }
        public void InvokeRepeating(string methodName, float time, float repeatRate) {
            Engine.invokes.Add(new Engine.InvokeEntry { owner = this, method = methodName, at = Time.time + time, rate = repeatRate });
        }
        public void CancelInvoke() { Engine.invokes.RemoveAll(i => ReferenceEquals(i.owner, this)); }
    }

    public sealed class GameObject : Object {
        internal List<Component> comps = new List<Component>();
        internal RectTransform rt;
        internal SceneData sceneData;
        bool active = true;
        /// <summary>
        /// Any string can be set here; Unity throws when the tag is not defined in the project's
        /// tag list.
        /// </summary>
        public string tag = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string name, params Type[] components) {
            objName = name;
            // Every object here gets a RectTransform, unlike Unity, where a new GameObject gets a
            // plain Transform, so a cast or GetComponent<RectTransform> that would fail in Unity
            // succeeds here.
            rt = (RectTransform)AddComponent(typeof(RectTransform));
            sceneData = Engine.building ?? Engine.active;
            sceneData.roots.Add(this);
            foreach (Type t in components) AddComponent(t);
        }

        internal bool IsLive { get { return sceneData != null && sceneData != Engine.building; } }
        public Transform transform { get { return rt; } }
        public GameObject gameObject { get { return this; } }
        public Scene scene { get { return new Scene(sceneData); } }
        public bool activeSelf { get { return active; } }
        public bool activeInHierarchy { get { return active && ((object)rt.parentT == null || rt.parentT.go.activeInHierarchy); } }

        public void SetActive(bool value) {
            if (active == value) return;
            bool was = activeInHierarchy;
            active = value;
            if (IsLive && was != activeInHierarchy) Engine.ActivationChanged(this, !was);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type) {
            Component c = (Component)Activator.CreateInstance(type, true);
            c.go = this;
            comps.Add(c);
            Engine.Register(c);
            if (IsLive && activeInHierarchy) Engine.Wake(c);
            return c;
        }

        public T GetComponent<T>() {
            foreach (Component c in comps) if (c is T t && !c.destroyed) return t;
            return default(T);
        }
        public Component GetComponent(Type type) {
            foreach (Component c in comps) if (type.IsInstanceOfType(c) && !c.destroyed) return c;
            return null;
        }
        public T[] GetComponents<T>() { return comps.Where(c => !c.destroyed).OfType<T>().ToArray(); }
        public T GetComponentInChildren<T>(bool includeInactive = false) {
            T[] all = GetComponentsInChildren<T>(includeInactive);
            return all.Length > 0 ? all[0] : default(T);
        }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) {
            List<T> found = new List<T>();
            Collect(this, includeInactive, found);
            return found.ToArray();
        }
        static void Collect<T>(GameObject g, bool includeInactive, List<T> found) {
            if (!includeInactive && !g.activeInHierarchy) return;
            found.AddRange(g.GetComponents<T>());
            foreach (Transform child in g.rt.children.ToArray()) Collect(child.go, includeInactive, found);
        }

        internal void MoveToScene(SceneData target) {
            if ((object)rt.parentT == null) { sceneData?.roots.Remove(this); target?.roots.Add(this); }
            foreach (GameObject g in Engine.Tree(this)) g.sceneData = target;
        }

        public static GameObject Find(string name) {
            foreach (GameObject g in Engine.LiveObjects()) {
                if (!g.activeInHierarchy) continue;
                if (name.Contains("/")) {
                    string path = name.TrimStart('/');
                    int slash = path.IndexOf('/');
                    if ((object)g.rt.parentT == null && g.objName == path.Substring(0, slash)) {
                        Transform t = g.rt.Find(path.Substring(slash + 1));
                        if (t != null && t.go.activeInHierarchy) return t.go;
                    }
                } else if (g.objName == name) return g;
            }
            return null;
        }
        public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }
        /// <summary>
        /// An undefined tag simply gives null here; Unity throws for a tag that is not defined.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag) {
            return Engine.LiveObjects().FirstOrDefault(g => g.tag == tag && g.activeInHierarchy);
        }
    }

    public class Transform : Component, IEnumerable {
        internal Transform parentT;
        internal List<Transform> children = new List<Transform>();
        Vector3 localPos;
        Quaternion localRot = Quaternion.identity;
        Vector3 localScl = Vector3.one;

        public Vector3 localPosition { get { return localPos; } set { localPos = value; } }
        public Quaternion localRotation { get { return localRot; } set { localRot = value; } }
        public Vector3 localScale { get { return localScl; } set { localScl = value; } }
        public Vector3 localEulerAngles { get { return localRot.eulerAngles; } set { localRot = Quaternion.Euler(value); } }
        public Vector3 position {
            get { return parentT != null ? parentT.TransformPoint(localPos) : localPos; }
            set { localPos = parentT != null ? parentT.InverseTransformPoint(value) : value; }
        }
        public Quaternion rotation {
            get { return parentT != null ? parentT.rotation * localRot : localRot; }
            set { localRot = parentT != null ? Quaternion.Inverse(parentT.rotation) * value : value; }
        }
        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
        public Vector3 lossyScale { get { return parentT != null ? Vector3.Scale(parentT.lossyScale, localScl) : localScl; } }
        public Vector3 forward { get { return rotation * Vector3.forward; } }
        public Vector3 up { get { return rotation * Vector3.up; } }
        public Vector3 right { get { return rotation * Vector3.right; } }

        public Vector3 TransformPoint(Vector3 p) {
            Vector3 r = localRot * Vector3.Scale(localScl, p) + localPos;
            return parentT != null ? parentT.TransformPoint(r) : r;
        }
        public Vector3 InverseTransformPoint(Vector3 p) {
            Vector3 q = (parentT != null ? parentT.InverseTransformPoint(p) : p) - localPos;
            q = Quaternion.Inverse(localRot) * q;
            return new Vector3(q.x / localScl.x, q.y / localScl.y, q.z / localScl.z);
        }
        public void Translate(Vector3 translation) { position += rotation * translation; }
        public void LookAt(Transform target) {
            Vector3 dir = target.position - position;
            if (dir != Vector3.zero) rotation = Quaternion.LookRotation(dir, Vector3.up);
        }

        public Transform parent { get { return parentT; } set { SetParent(value); } }
        public Transform root { get { return parentT != null ? parentT.root : this; } }
        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }

        public void SetParent(Transform p) { SetParent(p, true); }
        public void SetParent(Transform p, bool worldPositionStays) {
            Vector3 wp = position, ws = lossyScale;
            Quaternion wr = rotation;
            if (parentT != null) parentT.children.Remove(this); else go.sceneData?.roots.Remove(go);
            parentT = p;
            SceneData target = p != null ? p.go.sceneData : (go.sceneData ?? Engine.active);
            if (p != null) p.children.Add(this); else target.roots.Add(go);
            foreach (GameObject g in Engine.Tree(go)) g.sceneData = target;
            if (worldPositionStays) {
                position = wp;
                rotation = wr;
                Vector3 ps = p != null ? p.lossyScale : Vector3.one;
                localScl = new Vector3(ws.x / ps.x, ws.y / ps.y, ws.z / ps.z);
            }
        }
        public void SetAsLastSibling() {
            // A root object stays where it is in this stub, while Unity moves it to the end of its
            // scene's list of root objects.
            if (parentT == null) return;
            parentT.children.Remove(this);
            parentT.children.Add(this);
        }

        public Transform Find(string path) {
            Transform t = this;
            foreach (string part in path.Split('/')) {
                t = t.children.FirstOrDefault(c => c.go.objName == part);
                if (t == null) return null;
            }
            return t;
        }
        public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }
    }

    public class RectTransform : Transform {
        Vector2 size = new Vector2(100f, 100f);
        public Vector2 pivot = new Vector2(0.5f, 0.5f);
        /// <summary>
        /// Anchors are not modelled: sizeDelta is the whole size and anchoredPosition is the local
        /// x and y, which in Unity holds only when both anchors meet at the parent's pivot;
        /// stretched layouts come out differently.
        /// </summary>
        public Vector2 sizeDelta { get { return size; } set { size = value; } }
        public Vector2 anchoredPosition {
            get { return new Vector2(localPosition.x, localPosition.y); }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }
        public Rect rect { get { return new Rect(-pivot.x * size.x, -pivot.y * size.y, size.x, size.y); } }
    }

    public class YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public abstract class CustomYieldInstruction : IEnumerator {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public void Reset() { }
    }
    public sealed class WaitForSecondsRealtime : CustomYieldInstruction {
        float until;
        public WaitForSecondsRealtime(float time) { until = Time.realtimeSinceStartup + time; }
        public override bool keepWaiting { get { return Time.realtimeSinceStartup < until; } }
    }
    public sealed class WaitUntil : CustomYieldInstruction {
        Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting { get { return !predicate(); } }
    }
    public class AsyncOperation : YieldInstruction {
        public bool isDone { get; protected internal set; }
        /// <summary>
        /// Stays at 0 until the load has run and then jumps to 1, with none of the intermediate
        /// values that Unity's loads report.
        /// </summary>
        public float progress { get; protected internal set; }
        protected internal void Complete() {
            isDone = true;
            progress = 1f;
        }
    }
    public sealed class Coroutine : YieldInstruction {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string methodName;
        internal object wait;
        internal float resumeAt;
        internal int steppedFrame;
        internal bool done;
    }

    public static class Time {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float unscaledTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        /// <summary>
        /// Advances only by the delta that each Frame call passes, never by wall-clock time as in
        /// Unity, so WaitForSecondsRealtime and anything timed with it follow the simulated frames.
        /// </summary>
        public static float realtimeSinceStartup { get; internal set; }
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; internal set; }
    }

    public static class Debug {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void Log(object message, Object context) { Log(message); }
        public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
        public static void LogWarning(object message, Object context) { LogWarning(message); }
        public static void LogError(object message) { Console.WriteLine("Error: " + message); }
        public static void LogError(object message, Object context) { LogError(message); }
        /// <summary>
        /// Prints a single line with the exception's type, its message and the method that threw,
        /// without the stack trace that Unity logs.
        /// </summary>
        public static void LogException(Exception e) {
            Console.WriteLine("Exception: " + e.GetType().Name + ": " + e.Message + " at " + e.TargetSite?.DeclaringType?.Name + "." + e.TargetSite?.Name);
        }
    }

    internal class SceneData {
        internal string name;
        internal List<GameObject> roots = new List<GameObject>();
        internal SceneData(string name) { this.name = name; }
    }

    /// Host API (not Unity's): runs frames, makes prefabs, resets the world. For the Player and tests.
    public static class Engine {
        internal class InvokeEntry { internal MonoBehaviour owner; internal string method; internal float at, rate; }

        internal static SceneData active = new SceneData("Untitled"), kept = new SceneData("DontDestroyOnLoad"), building;
        internal static List<Component> components = new List<Component>();
        internal static List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
        internal static List<InvokeEntry> invokes = new List<InvokeEntry>();
        internal static List<Coroutine> coroutines = new List<Coroutine>();
        internal static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static List<Action> nextFrame = new List<Action>();
        static KeyValuePair<string, AsyncOperation>? pendingLoad;
        static long order;
        static Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
        static readonly string[] engineFields = { "id", "destroyed", "go", "order", "awoken", "started", "enabledCalled", "parentT", "children" };

        public static event Action OnReset;
        public static bool Loading { get { return pendingLoad.HasValue; } }

        public static void NextFrame(Action a) { nextFrame.Add(a); }

        public static GameObject Prefab(string name) {
            GameObject g = new GameObject(name);
            g.MoveToScene(null);
            return g;
        }

        public static void Run(float seconds) {
            for (int i = Math.Max(1, (int)Math.Round(seconds * 30f)); i > 0; i--) Frame(1f / 30f);
        }

        public static void Frame(float deltaTime) {
            Time.unscaledDeltaTime = deltaTime;
            Time.deltaTime = deltaTime * Time.timeScale;
            Time.time += Time.deltaTime;
            Time.unscaledTime += deltaTime;
            Time.realtimeSinceStartup += deltaTime;
            Time.frameCount++;
            List<Action> actions = nextFrame;
            nextFrame = new List<Action>();
            foreach (Action a in actions) Guard(a);
            if (pendingLoad.HasValue) DoLoad();

            Component[] all = components.ToArray();
            foreach (Component c in all) {
                if (!c.started && Runnable(c)) { c.started = true; Call(c, "Start"); }
            }
            // FixedUpdate runs exactly once per frame, just before Update; Unity runs it zero or
            // more times per frame on its own fixed timestep, so code that counts on that timestep
            // follows the frame rate here.
            foreach (string phase in new[] { "FixedUpdate", "Update" }) {
                foreach (Component c in all) if (c.started && Runnable(c)) Call(c, phase);
            }
            foreach (InvokeEntry i in invokes.ToArray()) {
                if (i.at > Time.time || !invokes.Contains(i)) continue;
                if (i.rate < 0) invokes.Remove(i); else i.at += i.rate;
                if (!i.owner.destroyed) Call(i.owner, i.method);
            }
            StepCoroutines(false);
            foreach (Component c in all) if (c.started && Runnable(c)) Call(c, "LateUpdate");
            StepCoroutines(true);
            foreach (var d in destroyQueue.ToArray()) {
                if (d.Value <= Time.time) { destroyQueue.Remove(d); DestroyNow(d.Key); }
            }
        }

        public static void Reset() {
            foreach (SceneData s in new[] { active, kept }) foreach (GameObject g in s.roots.ToArray()) DestroyNow(g);
            components.Clear();
            destroyQueue.Clear();
            invokes.Clear();
            coroutines.Clear();
            nextFrame.Clear();
            pendingLoad = null;
            active = new SceneData("Untitled");
            kept = new SceneData("DontDestroyOnLoad");
            Time.time = Time.unscaledTime = Time.realtimeSinceStartup = 0f;
            Time.frameCount = 0;
            Time.timeScale = 1f;
            OnReset?.Invoke();
        }

        internal static AsyncOperation RequestLoad(string name) {
            AsyncOperation op = new AsyncOperation();
            pendingLoad = new KeyValuePair<string, AsyncOperation>(name, op);
            return op;
        }

        static void DoLoad() {
            var load = pendingLoad.Value;
            pendingLoad = null;
            foreach (GameObject g in active.roots.ToArray()) DestroyNow(g);
            active = building = new SceneData(load.Key);
            try {
                // In Unity, an unknown scene is refused and the current one is kept; here the
                // current scene's objects are already destroyed, and an empty scene named after
                // the request becomes active.
                if (scenes.TryGetValue(load.Key, out Action build)) build(); else Debug.LogError("Scene '" + load.Key + "' couldn't be loaded.");
            } finally { building = null; }
            foreach (Component c in components.Where(x => x.go.sceneData == active).ToArray()) {
                if (!c.destroyed && c.go.activeInHierarchy) Wake(c);
            }
            load.Value.Complete();
        }

        internal static IEnumerable<GameObject> Tree(GameObject g) {
            yield return g;
            foreach (Transform c in g.rt.children.ToArray()) foreach (GameObject d in Tree(c.go)) yield return d;
        }

        internal static IEnumerable<GameObject> LiveObjects() {
            return new[] { active, kept }.SelectMany(s => s.roots.ToArray()).SelectMany(Tree);
        }

        internal static void Register(Component c) {
            c.order = ++order;
            components.Add(c);
        }

        static bool Runnable(Component c) {
            return !c.destroyed && c.awoken && c.go.IsLive && c.go.activeInHierarchy && !(c is Behaviour b && !b.enabled);
        }

        internal static void Wake(Component c) {
            if (!c.awoken) { c.awoken = true; Call(c, "Awake"); }
            if (!c.destroyed && !c.enabledCalled && c.go.activeInHierarchy && !(c is Behaviour b && !b.enabled)) {
                c.enabledCalled = true;
                Call(c, "OnEnable");
            }
        }

        internal static void ActivationChanged(GameObject g, bool nowActive) {
            foreach (Component c in g.comps.ToArray()) {
                if (nowActive) Wake(c);
                else {
                    if (c.enabledCalled) { c.enabledCalled = false; Call(c, "OnDisable"); }
                    if (c is MonoBehaviour m) m.StopAllCoroutines();
                }
            }
            foreach (Transform child in g.rt.children.ToArray()) if (child.go.activeSelf) ActivationChanged(child.go, nowActive);
        }

        internal static void DestroyNow(Object obj) {
            if ((object)obj == null || obj.destroyed) return;
            if (obj is GameObject g) {
                foreach (Transform child in g.rt.children.ToArray()) DestroyNow(child.go);
                foreach (Component c in g.comps.ToArray()) DestroyComponent(c);
                if (g.rt.parentT != null) g.rt.parentT.children.Remove(g.rt); else g.sceneData?.roots.Remove(g);
                g.destroyed = true;
            } else if (obj is Transform t) {
                DestroyNow(t.go);
            } else if (obj is Component c) {
                DestroyComponent(c);
                c.go.comps.Remove(c);
            } else {
                obj.destroyed = true;
            }
        }

        static void DestroyComponent(Component c) {
            if (c.enabledCalled) { c.enabledCalled = false; Call(c, "OnDisable"); }
            if (c.awoken) Call(c, "OnDestroy");
            if (c is MonoBehaviour m) { m.StopAllCoroutines(); m.CancelInvoke(); }
            c.destroyed = true;
            components.Remove(c);
        }

        internal static MethodInfo FindMethod(Type type, string name, int parameters) {
            string key = type.FullName + "." + name + "/" + parameters;
            if (methods.TryGetValue(key, out MethodInfo found)) return found;
            for (Type t = type; t != null && found == null; t = t.BaseType) {
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == parameters);
            }
            return methods[key] = found;
        }

        internal static void Call(Component c, string name) {
            MethodInfo m = FindMethod(c.GetType(), name, 0);
            if (m == null) return;
            object result = null;
            Guard(() => result = m.Invoke(c, null));
            if (result is IEnumerator routine && c is MonoBehaviour mb) StartCoroutine(mb, routine, null);
        }

        static void Guard(Action a) {
            try { a(); } catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); } catch (Exception e) { Debug.LogException(e); }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName) {
            if (!owner.go.activeInHierarchy) {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine { owner = owner, routine = routine, methodName = methodName };
            coroutines.Add(c);
            Step(c);
            return c;
        }

        internal static void Stop(Predicate<Coroutine> match) {
            foreach (Coroutine c in coroutines.Where(x => match(x)).ToArray()) { c.done = true; coroutines.Remove(c); }
        }

        static void Step(Coroutine c) {
            c.steppedFrame = Time.frameCount;
            bool more = false;
            Guard(() => more = c.routine.MoveNext());
            if (c.done) return;
            if (!more) { c.done = true; coroutines.Remove(c); return; }
            object y = c.routine.Current;
            if (y is WaitForSeconds w) c.resumeAt = Time.time + w.seconds;
            else if (y is IEnumerator e && !(y is CustomYieldInstruction)) y = StartCoroutine(c.owner, e, null);
            c.wait = y;
        }

        static void StepCoroutines(bool endOfFrame) {
            foreach (Coroutine c in coroutines.ToArray()) {
                if (c.done || (c.wait is WaitForEndOfFrame) != endOfFrame) continue;
                if (c.owner.destroyed) { c.done = true; coroutines.Remove(c); continue; }
                if (!endOfFrame && c.steppedFrame == Time.frameCount) continue;
                object y = c.wait;
                bool ready = y is WaitForSeconds ? Time.time >= c.resumeAt
                    : y is Coroutine sub ? sub.done
                    : y is AsyncOperation op ? op.isDone
                    : y is CustomYieldInstruction cy ? !cy.keepWaiting
                    : true;
                if (ready) Step(c);
            }
        }

        internal static Object Clone(Object original, Transform parent, bool worldPositionStays) {
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject source = original as GameObject ?? (original as Component)?.go;
            if (source == null) {
                Object copy = (Object)RuntimeHelpers.GetUninitializedObject(original.GetType());
                CopyFields(original, copy, map);
                copy.id = Object.NextId();
                copy.destroyed = false;
                copy.objName = original.objName + "(Clone)";
                return copy;
            }
            GameObject root = MakeCopies(source, map);
            foreach (var pair in map.ToArray()) {
                if (pair.Key is Component from) CopyFields(from, pair.Value, map);
            }
            root.objName = source.objName + "(Clone)";
            root.rt.SetParent(parent, worldPositionStays);
            if (root.IsLive && root.activeInHierarchy) {
                foreach (GameObject g in Tree(root).ToArray()) {
                    if (!g.activeInHierarchy) continue;
                    foreach (Component c in g.comps.ToArray()) Wake(c);
                }
            }
            return (Object)map[original];
        }

        static GameObject MakeCopies(GameObject source, Dictionary<object, object> map) {
            GameObject g = new GameObject(source.objName);
            g.tag = source.tag;
            if (!source.activeSelf) g.SetActive(false);
            map[source] = g;
            map[source.rt] = g.rt;
            foreach (Component c in source.comps) {
                if (c is Transform || c.destroyed) continue;
                Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.go = g;
                g.comps.Add(copy);
                Register(copy);
                map[c] = copy;
            }
            foreach (Transform child in source.rt.children) {
                GameObject childCopy = MakeCopies(child.go, map);
                childCopy.rt.SetParent(g.rt, false);
            }
            return g;
        }

        static void CopyFields(object from, object to, Dictionary<object, object> map) {
            for (Type t = from.GetType(); t != null && t != typeof(object); t = t.BaseType) {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
                    if ((t == typeof(Object) || t == typeof(Component) || t == typeof(Transform)) && engineFields.Contains(f.Name)) continue;
                    // Every instance field is copied, private and non-serialized ones included;
                    // Unity's Instantiate copies only serialized data, so clones here can carry
                    // runtime state that Unity would not carry over.
                    f.SetValue(to, CopyValue(f.GetValue(from), map));
                }
            }
        }

        static object CopyValue(object v, Dictionary<object, object> map) {
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out object mapped) ? mapped : o;
            Type t = v.GetType();
            if (t.IsValueType || v is string || v is Type) return v;
            if (v is Delegate d) {
                Delegate result = null;
                foreach (Delegate x in d.GetInvocationList()) {
                    Delegate y = x.Target is Object target && map.TryGetValue(target, out object nt) ? Delegate.CreateDelegate(x.GetType(), nt, x.Method) : x;
                    result = Delegate.Combine(result, y);
                }
                return result;
            }
            if (map.TryGetValue(v, out object done)) return done;
            if (v is Array a) {
                Array copy = Array.CreateInstance(t.GetElementType(), a.Length);
                map[v] = copy;
                for (int i = 0; i < a.Length; i++) copy.SetValue(CopyValue(a.GetValue(i), map), i);
                return copy;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) {
                IList copy = (IList)Activator.CreateInstance(t);
                map[v] = copy;
                foreach (object x in (IList)v) copy.Add(CopyValue(x, map));
                return copy;
            }
            if (t.IsSerializable && !(t.Namespace ?? "").StartsWith("System")) {
                object copy = RuntimeHelpers.GetUninitializedObject(t);
                map[v] = copy;
                CopyFields(v, copy, map);
                return copy;
            }
            return v;
        }
    }
}

namespace UnityEngine.SceneManagement {
    public enum LoadSceneMode { Single, Additive }

    public struct Scene {
        internal SceneData data;
        internal Scene(SceneData data) { this.data = data; }
        public string name { get { return data?.name; } }
        public GameObject[] GetRootGameObjects() { return data.roots.ToArray(); }
    }

    public static class SceneManager {
        public static void Register(string sceneName, Action build) { Engine.scenes[sceneName] = build; }
        public static void LoadScene(string sceneName) { Engine.RequestLoad(sceneName); }
        /// <summary>
        /// The mode is ignored: Additive also unloads the current scene, where Unity would keep it
        /// and add the new scene beside it.
        /// </summary>
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) { return Engine.RequestLoad(sceneName); }
        public static Scene GetActiveScene() { return new Scene(Engine.active); }
    }
}
