// Stand-in for UnityEngine's object model and player loop (Object, GameObject, Component, Behaviour,
// MonoBehaviour, Time, Application, SceneManager): plain .NET code that runs the game's scripts
// frame by frame as engine.md describes. The Host class is the engine's side, driven by the example
// and the tests.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// GameObjects register with Host as they are built and hold their Transform as component 0.
    /// AddComponent goes through Host.CreateComponent, which fills empty serialized strings and
    /// collections; Awake and OnEnable follow at once, unless a scene builder or Instantiate is
    /// running, in which case they are sent when that returns. Host.Frame then advances time by a
    /// fixed step and sends Start, FixedUpdate with the physics step, Update, due Invoke calls and
    /// LateUpdate, each pass to a snapshot of the behaviours, so a script added during a pass waits
    /// for the next one. Destroy and LoadScene only queue work; EndOfFrame carries it out in that
    /// order and then any requested quit.
    /// </summary>
    public class Object
    {
        static int nextInstanceId;
        readonly int instanceId = ++nextInstanceId;
        internal bool destroyed;
        string objectName = "";

        public virtual string name { get => objectName; set => objectName = value ?? ""; }

        public int GetInstanceID() => instanceId;

        internal int CreationOrder => instanceId;

        static bool IsNull(Object o) => o is null || o.destroyed;

        public static bool operator ==(Object x, Object y)
        {
            bool xNull = IsNull(x), yNull = IsNull(y);
            if (xNull || yNull) return xNull && yNull;
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y) => !(x == y);

        public override bool Equals(object other) => other is Object o ? this == o : (other == null && destroyed);
        public override int GetHashCode() => instanceId;
        public override string ToString() => name + " (" + GetType().Name + ")";

        public static void Destroy(Object obj) => Host.ScheduleDestroy(obj, 0f);
        public static void Destroy(Object obj, float t) => Host.ScheduleDestroy(obj, t);

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            // The flag goes on the root of the hierarchy here, whereas Unity applies
            // DontDestroyOnLoad only to root objects and only warns for a child.
            if (go != null) go.transform.root.gameObject.keepOnLoad = true;
        }

        public static GameObject Instantiate(GameObject original) => Host.Clone(original, null, null, null);
        public static GameObject Instantiate(GameObject original, Transform parent) => Host.Clone(original, parent, null, null);
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation) => Host.Clone(original, null, position, rotation);
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool keepOnLoad;
        bool active = true;

        public int layer { get; set; }
        public string tag { get; set; } = "Untagged";

        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            this.name = name;
            var t = new Transform();
            t.Attach(this);
            components.Add(t);
            Host.Register(this);
        }

        public Transform transform => (Transform)components[0];
        public bool activeSelf => active;
        public bool activeInHierarchy => active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (active == value) return;
            if (!value) Host.SendDisable(this);
            active = value;
            if (value) Host.Activate(this);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type componentType)
        {
            var c = Host.CreateComponent(this, componentType);
            Host.AwakeIfReady(c);
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (var c in components)
                if (!c.destroyed && c is T t) return t;
            return default;
        }

        public Component GetComponent(Type type)
        {
            foreach (var c in components)
                if (!c.destroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }

        public T[] GetComponents<T>() => components.Where(c => !c.destroyed).OfType<T>().ToArray();

        public T GetComponentInChildren<T>()
        {
            var own = GetComponent<T>();
            if (own != null) return own;
            // The search here ignores whether child objects are active, whereas Unity's overload
            // without includeInactive skips inactive GameObjects.
            foreach (Transform child in transform)
            {
                var found = child.gameObject.GetComponentInChildren<T>();
                if (found != null) return found;
            }
            return default;
        }
    }

    public class Component : Object
    {
        GameObject owner;

        internal void Attach(GameObject go) => owner = go;

        public GameObject gameObject => owner;
        public Transform transform => owner.transform;
        public override string name { get => owner != null ? owner.name : base.name; set { if (owner != null) owner.name = value; else base.name = value; } }

        public T GetComponent<T>() => owner.GetComponent<T>();
        public Component GetComponent(Type type) => owner.GetComponent(type);
        public T GetComponentInChildren<T>() => owner.GetComponentInChildren<T>();
    }

    public class Behaviour : Component
    {
        bool isEnabled = true;

        public bool enabled
        {
            get => isEnabled;
            set
            {
                if (isEnabled == value) return;
                isEnabled = value;
                if (this is MonoBehaviour mb && mb.awoken && gameObject.activeInHierarchy)
                    Host.Send(mb, value ? "OnEnable" : "OnDisable");
            }
        }

        public bool isActiveAndEnabled => isEnabled && gameObject != null && gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;

        public void Invoke(string methodName, float time) => Host.AddInvoke(this, methodName, time);

        public void CancelInvoke() => Host.CancelInvokes(this);
    }

    public class ScriptableObject : Object { }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; } = 1f / 60f;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static int frameCount { get; internal set; }
        /// <summary>
        /// Nothing here reads timeScale or targetFrameRate: each frame advances Time.time by
        /// FrameTime, whereas Unity scales time and deltaTime by timeScale.
        /// </summary>
        public static float timeScale { get; set; } = 1f;
    }

    public static class Application
    {
        static string dataPath;

        public static int targetFrameRate { get; set; } = -1;

        /// <summary>The folder given by the host, or the environment variable UNITY_PERSISTENT_DATA_PATH; created if missing.</summary>
        public static string persistentDataPath
        {
            get
            {
                string path = dataPath ?? Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH") ?? Path.Combine(Path.GetTempPath(), "unity-stand-in");
                Directory.CreateDirectory(path);
                return path;
            }
            // Unity's persistentDataPath is read-only; this setter lets the host choose the
            // folder.
            set => dataPath = value;
        }

        public static void Quit() => Host.RequestQuit();
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>Loads the named scene at the end of the frame: every object not kept by DontDestroyOnLoad is destroyed, then the host's builder for that name runs.</summary>
        public static void LoadScene(string sceneName)
        {
            // An unregistered name throws here, whereas Unity logs the error and carries on.
            if (!Host.HasScene(sceneName))
                throw new ArgumentException("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings");
            Host.pendingScene = sceneName;
        }
    }
}

namespace UnityEngine
{
    /// <summary>
    /// The engine's side of the stand-in: registers scene builders, runs frames in Unity's order,
    /// sends the script messages, defers Destroy and scene loads to the end of the frame.
    /// </summary>
    public static class Host
    {
        static readonly List<GameObject> gameObjects = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly Dictionary<string, Action> sceneBuilders = new Dictionary<string, Action>();
        static readonly List<(Object obj, float due)> pendingDestroys = new List<(Object, float)>();
        static readonly List<(MonoBehaviour target, string method, float due)> invokes = new List<(MonoBehaviour, string, float)>();
        static readonly Dictionary<(Type, string), MethodInfo> methodCache = new Dictionary<(Type, string), MethodInfo>();
        static int loadingDepth;
        static float fixedAccumulator;
        static bool inFrame;
        static bool quitRequested;

        internal static string pendingScene;

        public const float FrameTime = 1f / 60f;

        /// <summary>The scene built last.</summary>
        public static string CurrentScene { get; private set; }
        /// <summary>False once Application.Quit has been carried out.</summary>
        public static bool Running { get; private set; } = true;
        public static int ExceptionCount { get; private set; }
        public static Exception LastException { get; private set; }
        /// <summary>Called with every exception a script's message throws (after it is written to standard error).</summary>
        public static Action<Exception> OnException;
        /// <summary>Called after a scene has been built.</summary>
        public static Action<string> OnSceneLoaded;
        /// <summary>Runs after each fixed step's FixedUpdates (the physics step).</summary>
        public static Action<float> PhysicsStep = dt => Physics.Simulate(dt);
        /// <summary>Set false to keep script exceptions off standard error (tests that count them).</summary>
        public static bool WriteExceptions = true;

        public static void RegisterScene(string name, Action builder) => sceneBuilders[name] = builder;
        public static bool HasScene(string name) => sceneBuilders.ContainsKey(name);
        public static IEnumerable<GameObject> AllGameObjects => gameObjects.Where(g => !g.destroyed);

        /// <summary>Drops every object, scene, timer and setting: a fresh engine for the next run.</summary>
        public static void Reset()
        {
            foreach (var go in gameObjects.ToList()) DestroyNow(go, false);
            gameObjects.Clear();
            behaviours.Clear();
            sceneBuilders.Clear();
            pendingDestroys.Clear();
            invokes.Clear();
            pendingScene = null;
            CurrentScene = null;
            Running = true;
            quitRequested = false;
            inFrame = false;
            loadingDepth = 0;
            fixedAccumulator = 0f;
            ExceptionCount = 0;
            LastException = null;
            OnException = null;
            OnSceneLoaded = null;
            WriteExceptions = true;
            Time.time = 0f;
            Time.frameCount = 0;
            Time.deltaTime = FrameTime;
            Time.fixedDeltaTime = 0.02f;
            PhysicsStep = dt => Physics.Simulate(dt);
            Input.ResetAll();
            Physics.ResetAll();
        }

        /// <summary>Builds a scene now (the first scene at start).</summary>
        public static void LoadSceneNow(string name)
        {
            foreach (var go in gameObjects.ToList())
                if (!go.destroyed && go.transform.parent == null && !go.keepOnLoad) DestroyNow(go, true);
            gameObjects.RemoveAll(g => g.destroyed);
            behaviours.RemoveAll(b => b.destroyed);
            CurrentScene = name;
            BuildDeferred(sceneBuilders[name]);
            OnSceneLoaded?.Invoke(name);
        }

        /// <summary>Runs a builder with Awake deferred until it returns, as a scene's objects all exist before any Awake.</summary>
        public static void BuildDeferred(Action builder)
        {
            loadingDepth++;
            try { builder(); }
            finally { loadingDepth--; }
            if (loadingDepth == 0) AwakePending();
        }

        /// <summary>One frame as Unity orders it.</summary>
        public static void Frame()
        {
            if (!Running) return;
            inFrame = true;
            Time.frameCount++;
            // One call to Frame is always 1/60 s of game time. FixedUpdate runs while the
            // accumulator holds at least fixedDeltaTime: with the default 0.02, that gives 0 or 1
            // steps per frame.
            Time.time += FrameTime;
            AwakePending();
            foreach (var b in Snapshot())
            {
                if (b.started || !b.awoken || !Runs(b)) continue;
                b.started = true;
                Send(b, "Start");
            }
            fixedAccumulator += FrameTime;
            while (fixedAccumulator >= Time.fixedDeltaTime - 1e-6f)
            {
                fixedAccumulator -= Time.fixedDeltaTime;
                Time.deltaTime = Time.fixedDeltaTime;
                foreach (var b in Snapshot()) if (b.started && Runs(b)) Send(b, "FixedUpdate");
                try { PhysicsStep?.Invoke(Time.fixedDeltaTime); }
                catch (Exception e) { Report(e); }
            }
            Time.deltaTime = FrameTime;
            foreach (var b in Snapshot()) if (b.started && Runs(b)) Send(b, "Update");
            RunInvokes();
            foreach (var b in Snapshot()) if (b.started && Runs(b)) Send(b, "LateUpdate");
            EndOfFrame();
            Input.EndFrame();
            inFrame = false;
        }

        static void EndOfFrame()
        {
            var due = pendingDestroys.Where(p => p.due <= Time.time + 1e-5f).ToList();
            pendingDestroys.RemoveAll(p => p.due <= Time.time + 1e-5f);
            foreach (var p in due) DestroyNow(p.obj, true);
            gameObjects.RemoveAll(g => g.destroyed);
            behaviours.RemoveAll(b => b.destroyed);
            if (pendingScene != null)
            {
                string scene = pendingScene;
                pendingScene = null;
                LoadSceneNow(scene);
            }
            if (quitRequested) QuitNow();
        }

        internal static void RequestQuit()
        {
            quitRequested = true;
            if (!inFrame) QuitNow();
        }

        static void QuitNow()
        {
            if (!Running) return;
            foreach (var b in Snapshot()) if (b.awoken) Send(b, "OnApplicationQuit");
            Running = false;
        }

        static bool Runs(MonoBehaviour b) => !b.destroyed && b.enabled && b.gameObject.activeInHierarchy;

        static MonoBehaviour[] Snapshot() => behaviours.ToArray();

        internal static void Register(GameObject go) => gameObjects.Add(go);

        internal static Component CreateComponent(GameObject go, Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.Attach(go);
            InitSerializedFields(c);
            go.components.Add(c);
            if (c is MonoBehaviour mb) behaviours.Add(mb);
            return c;
        }

        internal static void AwakeIfReady(Component c)
        {
            if (loadingDepth > 0 || !(c is MonoBehaviour mb) || mb.awoken || !c.gameObject.activeInHierarchy) return;
            mb.awoken = true;
            Send(mb, "Awake");
            if (mb.enabled && !mb.destroyed) Send(mb, "OnEnable");
        }

        internal static void Activate(GameObject go)
        {
            if (loadingDepth > 0 || !go.activeInHierarchy) return;
            var list = new List<MonoBehaviour>();
            Collect(go, list);
            foreach (var b in list.OrderBy(b => b.CreationOrder))
            {
                if (!b.awoken) AwakeIfReady(b);
                else if (b.enabled && b.gameObject.activeInHierarchy) Send(b, "OnEnable");
            }
        }

        internal static void SendDisable(GameObject go)
        {
            if (!go.activeInHierarchy) return;
            var list = new List<MonoBehaviour>();
            Collect(go, list);
            foreach (var b in list) if (b.awoken && b.enabled && b.gameObject.activeInHierarchy) Send(b, "OnDisable");
        }

        static void Collect(GameObject go, List<MonoBehaviour> list)
        {
            foreach (var c in go.components) if (c is MonoBehaviour mb && !mb.destroyed) list.Add(mb);
            foreach (Transform child in go.transform) Collect(child.gameObject, list);
        }

        static void AwakePending()
        {
            foreach (var b in Snapshot().OrderBy(b => b.CreationOrder))
                if (!b.awoken && !b.destroyed && b.gameObject.activeInHierarchy) AwakeIfReady(b);
        }

        /// <summary>Calls a parameterless message of any access on the script, if it has one; an exception is reported and swallowed.</summary>
        public static void Send(MonoBehaviour b, string message)
        {
            var m = FindMethod(b.GetType(), message);
            if (m == null) return;
            // A Start that returns IEnumerator is called here, but the returned enumerator is
            // ignored, unlike Unity, which runs such a Start as a coroutine.
            try { m.Invoke(b, null); }
            catch (TargetInvocationException e) { Report(e.InnerException ?? e); }
        }

        static MethodInfo FindMethod(Type type, string name)
        {
            if (methodCache.TryGetValue((type, name), out var cached)) return cached;
            MethodInfo found = null;
            for (var t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
                found = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
            methodCache[(type, name)] = found;
            return found;
        }

        static void Report(Exception e)
        {
            ExceptionCount++;
            LastException = e;
            if (WriteExceptions) Console.Error.WriteLine(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
            OnException?.Invoke(e);
        }

        internal static void AddInvoke(MonoBehaviour target, string method, float time) => invokes.Add((target, method, Time.time + time));

        internal static void CancelInvokes(MonoBehaviour target) => invokes.RemoveAll(i => i.target == (object)target);

        static void RunInvokes()
        {
            var due = invokes.Where(i => i.due <= Time.time + 1e-5f).ToList();
            invokes.RemoveAll(i => i.due <= Time.time + 1e-5f);
            foreach (var i in due)
                if (!i.target.destroyed && i.target.gameObject.activeInHierarchy) Send(i.target, i.method);
        }

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            if (obj is null || obj.destroyed) return;
            pendingDestroys.Add((obj, Time.time + delay));
        }

        /// <summary>Destroys at once (end of frame or scene change): a GameObject with its children and components, a component alone.</summary>
        public static void DestroyNow(Object obj, bool sendMessages)
        {
            if (obj is null || obj.destroyed) return;
            if (obj is GameObject go)
            {
                foreach (Transform child in go.transform) DestroyNow(child.gameObject, sendMessages);
                foreach (var c in go.components.ToList()) DestroyComponent(c, sendMessages);
                go.destroyed = true;
                go.transform.DetachFromParent();
            }
            else if (obj is Transform t) DestroyNow(t.gameObject, sendMessages);
            else if (obj is Component c)
            {
                DestroyComponent(c, sendMessages);
                c.gameObject.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        static void DestroyComponent(Component c, bool sendMessages)
        {
            if (c.destroyed) return;
            if (sendMessages && c is MonoBehaviour mb && mb.awoken)
            {
                if (mb.enabled && mb.gameObject.activeInHierarchy) Send(mb, "OnDisable");
                Send(mb, "OnDestroy");
            }
            c.destroyed = true;
        }

        // ---- serialization rules (AddComponent defaults and Instantiate copies) ----

        internal static bool IsSerializedField(FieldInfo f)
        {
            if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute))) return false;
            return f.IsPublic || f.IsDefined(typeof(SerializeField));
        }

        static bool IsSerializableElement(Type t) =>
            t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)
            || t.IsDefined(typeof(SerializableAttribute), false) && !IsCollection(t)
            || (t.IsValueType && t.Namespace == "UnityEngine");

        static bool IsCollection(Type t) => t.IsArray || t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);

        static Type ElementType(Type t) => t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];

        static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (var t = type; t != null && t != typeof(object) && t != typeof(MonoBehaviour) && t != typeof(Component); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (IsSerializedField(f)) yield return f;
        }

        static void InitSerializedFields(Component c)
        {
            if (!(c is MonoBehaviour)) return;
            foreach (var f in SerializedFields(c.GetType()))
            {
                if (f.GetValue(c) != null) continue;
                var t = f.FieldType;
                if (t == typeof(string)) f.SetValue(c, "");
                else if (IsCollection(t) && IsSerializableElement(ElementType(t)))
                    f.SetValue(c, t.IsArray ? Array.CreateInstance(t.GetElementType(), 0) : Activator.CreateInstance(t));
            }
        }

        /// <summary>Object.Instantiate: a deep copy of the hierarchy, serialized fields copied, references inside the copy re-pointed.</summary>
        internal static GameObject Clone(GameObject original, Transform parent, Vector3? position, Quaternion? rotation)
        {
            var map = new Dictionary<Object, Object>();
            var pairs = new List<(Component from, Component to)>();
            loadingDepth++;
            GameObject copy;
            try
            {
                copy = CopyHierarchy(original, map, pairs);
                foreach (var (from, to) in pairs) CopyComponentFields(from, to, map);
                var t = copy.transform;
                t.localScale = original.transform.localScale;
                if (parent != null) t.SetParent(parent, false);
                t.localPosition = original.transform.localPosition;
                t.localRotation = original.transform.localRotation;
                if (position.HasValue) t.position = position.Value;
                if (rotation.HasValue) t.rotation = rotation.Value;
            }
            finally { loadingDepth--; }
            if (loadingDepth == 0) Activate(copy);
            return copy;
        }

        static GameObject CopyHierarchy(GameObject src, Dictionary<Object, Object> map, List<(Component, Component)> pairs)
        {
            // The copy keeps the original name, unlike Unity, which adds "(Clone)" to the name of
            // an instantiated object.
            var go = new GameObject(src.name) { layer = src.layer, tag = src.tag };
            if (!src.activeSelf) go.SetActive(false);
            map[src] = go;
            map[src.transform] = go.transform;
            pairs.Add((src.transform, go.transform));
            foreach (var c in src.components)
            {
                if (c is Transform || c.destroyed) continue;
                var nc = CreateComponent(go, c.GetType());
                map[c] = nc;
                pairs.Add((c, nc));
            }
            foreach (Transform child in src.transform)
            {
                var cc = CopyHierarchy(child.gameObject, map, pairs);
                cc.transform.SetParent(go.transform, false);
                cc.transform.localPosition = child.localPosition;
                cc.transform.localRotation = child.localRotation;
                cc.transform.localScale = child.localScale;
            }
            return go;
        }

        static void CopyComponentFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            if (from is Transform) return;
            if (from is ICopyState own) { own.CopyStateTo(to, map); }
            if (from is Behaviour fb) ((Behaviour)to).enabled = fb.enabled;
            if (!(from is MonoBehaviour)) return;
            foreach (var f in SerializedFields(from.GetType()))
            {
                if (!IsCopyable(f.FieldType)) continue;
                f.SetValue(to, CopyValue(f.GetValue(from), f.FieldType, map));
            }
        }

        static bool IsCopyable(Type t) => IsSerializableElement(t) || IsCollection(t) && IsSerializableElement(ElementType(t));

        internal static object CopyValue(object value, Type type, Dictionary<Object, Object> map)
        {
            if (value == null) return null;
            if (value is Object uo) return map.TryGetValue(uo, out var mapped) ? mapped : uo;
            var t = value.GetType();
            if (t.IsPrimitive || t.IsEnum || t == typeof(string)) return value;
            if (t.IsArray)
            {
                var src = (Array)value;
                var arr = Array.CreateInstance(t.GetElementType(), src.Length);
                for (int i = 0; i < src.Length; i++) arr.SetValue(CopyValue(src.GetValue(i), t.GetElementType(), map), i);
                return arr;
            }
            if (value is IList list && t.IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(t);
                foreach (var item in list) copy.Add(CopyValue(item, t.GetGenericArguments()[0], map));
                return copy;
            }
            if (t.IsDefined(typeof(SerializableAttribute), false) && t.Namespace != "UnityEngine" && !t.IsValueType)
            {
                var copy = Activator.CreateInstance(t, true);
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    if (IsSerializedField(f)) f.SetValue(copy, CopyValue(f.GetValue(value), f.FieldType, map));
                return copy;
            }
            return value;
        }
    }

    /// <summary>Engine components whose state lives in properties copy it themselves on Instantiate.</summary>
    internal interface ICopyState
    {
        void CopyStateTo(Component target, Dictionary<Object, Object> map);
    }
}
