// Stand-in for Unity (UnityEngine): the player loop that the host (example/ or a test) drives:
// scenes built by registered builders, lifecycle calls by name, frames and simulated time.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> scene = new List<GameObject>();
        static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        static readonly List<Object> pendingDestroy = new List<Object>();
        static readonly List<Tuple<double, long, Component, Action>> scheduled = new List<Tuple<double, long, Component, Action>>();
        static long sequence;
        static bool building;
        static string pendingScene;
        internal static double time, levelLoadTime;
        internal static float deltaTime = 0.02f;

        public static bool quitRequested { get; internal set; }

        /// <summary>The host registers how each scene of the game is built.</summary>
        public static void RegisterScene(string name, Action build) { builders[name] = build; }

        /// <summary>Objects made inside build are kept out of the scene: a prefab, found by Resources.Load(path).</summary>
        public static GameObject RegisterPrefab(string path, Func<GameObject> build)
        {
            bool was = building;
            int before = scene.Count;
            building = true;
            GameObject prefab = build();
            building = was;
            scene.RemoveRange(before, scene.Count - before);
            Resources.prefabs[path] = prefab;
            return prefab;
        }

        /// <summary>Clears the scene, the pending calls, the input and the quit flag; time goes on.</summary>
        public static void Reset()
        {
            Unload();
            pendingDestroy.Clear();
            pendingScene = null;
            quitRequested = false;
            Input.Clear();
            Random.InitState(1);
        }

        /// <summary>Builds the named scene now, in place of the current one.</summary>
        public static void LoadScene(string name)
        {
            Action build;
            if (!builders.TryGetValue(name, out build)) {
                throw new UnityException("Scene '" + name + "' couldn't be loaded because it has not been registered");
            }
            Unload();
            Application.loadedLevelName = name;
            levelLoadTime = time;
            int before = scene.Count;
            building = true;
            try {
                build();
            } finally {
                building = false;
            }
            foreach (GameObject go in scene.Skip(before).ToArray()) {
                foreach (Component c in go.components.ToArray()) {
                    Awake(c);
                }
            }
        }

        /// <summary>Destroys every object of the scene and drops the pending calls.</summary>
        static void Unload()
        {
            foreach (GameObject go in scene.ToArray()) {
                DestroyNow(go);
            }
            scheduled.Clear();
        }

        internal static void RequestScene(string name) { pendingScene = name; }

        /// <summary>One frame: Starts, FixedUpdate, Update, due calls, OnGUI, then destroys and any scene load.</summary>
        public static void Frame()
        {
            // Unity measures deltaTime from the real time each frame took. Here every frame lasts
            // exactly 1/targetFrameRate seconds of simulated time, or 0.02 when no rate is set, so
            // a rate of 60 gives 0.01667 s per frame.
            deltaTime = Application.targetFrameRate > 0 ? 1f / Application.targetFrameRate : 0.02f;
            time += deltaTime;
            try {
                RunStarts();
                // Unity runs FixedUpdate on its own fixed timestep, zero or more times per frame.
                // Here it runs exactly once per frame, before Update.
                Broadcast("FixedUpdate", true);
                RunStarts();
                Broadcast("Update", true);
                RunDue();
                GUILayout.drawn.Clear();
                Broadcast("OnGUI", true);
            } finally {
                Input.Clear();
                foreach (Object o in pendingDestroy.ToArray()) {
                    DestroyNow(o);
                }
                pendingDestroy.Clear();
                if (pendingScene != null) {
                    string next = pendingScene;
                    pendingScene = null;
                    LoadScene(next);
                }
            }
        }

        public static void Frames(int count)
        {
            for (int i = 0; i < count && !quitRequested; i++) {
                Frame();
            }
        }

        /// <summary>Runs frames until the simulated time has moved on by the given seconds.</summary>
        public static void Wait(float seconds)
        {
            double end = time + seconds - 1e-6;
            while (time < end && !quitRequested) {
                Frame();
            }
        }

        /// <summary>A click (tap) on the object: its scripts get OnMouseDown.</summary>
        public static void Click(GameObject go)
        {
            foreach (Component c in go.components.ToArray()) {
                Call(c, "OnMouseDown");
            }
        }

        /// <summary>The app goes to the background and comes back: OnApplicationPause(true), then (false).</summary>
        public static void SendToBackground()
        {
            Broadcast("OnApplicationPause", false, true);
            Broadcast("OnApplicationPause", false, false);
        }

        static void RunStarts()
        {
            MonoBehaviour next;
            while ((next = Live().OfType<MonoBehaviour>().FirstOrDefault(m => !m.started && m.enabled)) != null) {
                next.started = true;
                Call(next, "Start");
            }
        }

        static IEnumerable<Component> Live()
        {
            return scene.Where(go => go.activeInHierarchy).SelectMany(go => go.components).ToArray()
                .Where(c => !c.destroyed);
        }

        internal static void Broadcast(string method, bool enabledOnly, params object[] args)
        {
            foreach (MonoBehaviour m in Live().OfType<MonoBehaviour>().ToArray()) {
                if (!m.destroyed && (!enabledOnly || m.enabled && m.started)) {
                    Call(m, method, args);
                }
            }
        }

        internal static void Schedule(Component owner, float delay, Action action)
        {
            scheduled.Add(Tuple.Create(time + delay, sequence++, owner, action));
        }

        static void RunDue()
        {
            Tuple<double, long, Component, Action> due;
            while ((due = scheduled.Where(s => s.Item1 <= time + 1e-6).OrderBy(s => s.Item1).ThenBy(s => s.Item2).FirstOrDefault()) != null) {
                scheduled.Remove(due);
                if (due.Item3 != null) {
                    due.Item4();
                }
            }
        }

        static readonly Dictionary<Tuple<Type, string>, MethodInfo> methods = new Dictionary<Tuple<Type, string>, MethodInfo>();

        /// <summary>Calls a script's method by name, private ones and those of base classes too, as Unity does.</summary>
        internal static bool Call(Component target, string method, params object[] args)
        {
            var key = Tuple.Create(target.GetType(), method);
            MethodInfo info;
            if (!methods.TryGetValue(key, out info)) {
                for (Type t = target.GetType(); t != null && info == null; t = t.BaseType) {
                    info = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == method && m.GetParameters().Length <= 1);
                }
                methods[key] = info;
            }
            if (info == null) {
                return false;
            }
            ParameterInfo[] parameters = info.GetParameters();
            object[] values = parameters.Length == 0 ? new object[0]
                : new[] { args.Length > 0 ? Convert.ChangeType(args[0], parameters[0].ParameterType) : null };
            try {
                info.Invoke(target, values);
            } catch (TargetInvocationException e) {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
            return true;
        }

        internal static void Add(GameObject go) { scene.Add(go); }

        internal static Component NewComponent(GameObject go, Type type)
        {
            Component component = (Component)Activator.CreateInstance(type, true);
            component.owner = go;
            go.components.Add(component);
            return component;
        }

        internal static void Awake(Component component)
        {
            // Unity calls Awake later, once an inactive object is activated. Here a component
            // whose object is inactive at this point never gets Awake, because activeSelf is a
            // plain field with no activation hook.
            if (!building && scene.Contains(component.gameObject) && component.gameObject.activeInHierarchy) {
                Call(component, "Awake");
            }
        }

        internal static IEnumerable<GameObject> Tree(GameObject root)
        {
            yield return root;
            foreach (Transform child in root.transform.children.ToArray()) {
                foreach (GameObject go in Tree(child.gameObject)) {
                    yield return go;
                }
            }
        }

        /// <summary>A deep copy with children and components, their public fields copied and references
        /// inside the copied tree pointed at the copies; joins the scene and gets Awake.</summary>
        internal static GameObject Instantiate(GameObject original, Vector3? position)
        {
            var map = new Dictionary<Object, Object>();
            var pairs = new List<Tuple<Component, Component>>();
            bool was = building;
            building = true;
            GameObject copy = Copy(original, null, map, pairs);
            building = was;
            copy.name = original.name + "(Clone)";
            foreach (var pair in pairs) {
                for (Type t = pair.Item1.GetType(); t != typeof(Component); t = t.BaseType) {
                    // Unity copies serialized fields, including private ones marked
                    // SerializeField. Here only public instance fields are copied, and a
                    // referenced object that is not a Unity Object is shared with the original
                    // rather than duplicated.
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly)) {
                        object value = f.GetValue(pair.Item1);
                        Object mapped;
                        if (value is Object && map.TryGetValue((Object)value, out mapped)) {
                            value = mapped;
                        }
                        f.SetValue(pair.Item2, value);
                    }
                }
            }
            if (position.HasValue) {
                copy.transform.position = position.Value;
            }
            foreach (var pair in pairs) {
                Awake(pair.Item2);
            }
            return copy;
        }

        static GameObject Copy(GameObject original, Transform parent, Dictionary<Object, Object> map, List<Tuple<Component, Component>> pairs)
        {
            var copy = new GameObject(original.name) { tag = original.tag, layer = original.layer, activeSelf = original.activeSelf };
            map[original] = copy;
            map[original.transform] = copy.transform;
            copy.transform.SetParent(parent, false);
            foreach (Component c in original.components.Skip(1)) {
                Component made = NewComponent(copy, c.GetType());
                map[c] = made;
                pairs.Add(Tuple.Create(c, made));
            }
            pairs.Add(Tuple.Create<Component, Component>(original.transform, copy.transform));
            foreach (Transform child in original.transform.children) {
                Copy(child.gameObject, copy.transform, map, pairs);
            }
            return copy;
        }

        internal static void Destroy(Object obj, bool now)
        {
            if ((object)obj == null || obj.destroyed) {
                return;
            }
            if (now) {
                DestroyNow(obj);
            } else if (!pendingDestroy.Contains(obj)) {
                pendingDestroy.Add(obj);
            }
        }

        static void DestroyNow(Object obj)
        {
            if (obj.destroyed) {
                return;
            }
            GameObject go = obj as GameObject;
            if (go == null) {
                Component c = (Component)obj;
                c.gameObject.components.Remove(c);
                Call(c, "OnDestroy");
                c.destroyed = true;
                return;
            }
            GameObject[] tree = Tree(go).ToArray();
            foreach (GameObject g in tree) {
                foreach (Component c in g.components.ToArray()) {
                    if (c is MonoBehaviour && scene.Contains(g)) {
                        Call(c, "OnDestroy");
                    }
                }
            }
            go.transform.SetParent(null, false);
            foreach (GameObject g in tree) {
                g.destroyed = true;
                g.components.ForEach(c => c.destroyed = true);
                scene.Remove(g);
            }
        }
    }

    public static class Time
    {
        public static float time { get { return (float)Engine.time; } }
        public static float deltaTime { get { return Engine.deltaTime; } }
        public static float smoothDeltaTime { get { return Engine.deltaTime; } }
        /// <summary>
        /// Unity's realtimeSinceStartup is wall-clock time; here it is the same simulated clock as
        /// time. smoothDeltaTime is plain deltaTime, with no smoothing.
        /// </summary>
        public static float realtimeSinceStartup { get { return (float)Engine.time; } }
        public static float timeSinceLevelLoad { get { return (float)(Engine.time - Engine.levelLoadTime); } }
    }

    public enum NetworkReachability
    {
        NotReachable,
        ReachableViaCarrierDataNetwork,
        ReachableViaLocalAreaNetwork
    }

    public static class Application
    {
        public static string loadedLevelName { get; internal set; }
        public static bool runInBackground;
        public static int targetFrameRate = -1;

        /// <summary>The scene is replaced at the end of the frame.</summary>
        public static void LoadLevel(string name) { Engine.RequestScene(name); }
        /// <summary>
        /// Unlike Unity's Quit, this does not end the process. It logs, sends OnApplicationQuit to
        /// every script on active objects, enabled or not, and sets quitRequested, which stops
        /// Frames and Wait.
        /// </summary>
        public static void Quit() { Debug.Log("Application.Quit"); Engine.Broadcast("OnApplicationQuit", false); Engine.quitRequested = true; }
        /// <summary>
        /// Only logs the address, where Unity would open it.
        /// </summary>
        public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); }

        /// <summary>Setting UNITY_BUNDLE_ID.</summary>
        public static string bundleIdentifier { get { return Environment.GetEnvironmentVariable("UNITY_BUNDLE_ID") ?? "com.example.jellypuzzle"; } }

        /// <summary>Setting UNITY_REACHABILITY: none, carrier or lan (the default).</summary>
        public static NetworkReachability internetReachability
        {
            get {
                switch (Environment.GetEnvironmentVariable("UNITY_REACHABILITY")) {
                    case "none": return NetworkReachability.NotReachable;
                    case "carrier": return NetworkReachability.ReachableViaCarrierDataNetwork;
                    default: return NetworkReachability.ReachableViaLocalAreaNetwork;
                }
            }
        }
    }

    public static class QualitySettings
    {
        /// <summary>
        /// Has no effect here; Unity uses it to pace frames.
        /// </summary>
        public static int vSyncCount = 1;
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed values, unlike Unity, which reports the real screen: 160 dpi and 480 by 800
        /// pixels.
        /// </summary>
        public static float dpi { get { return 160f; } }
        public static int width { get { return 480; } }
        public static int height { get { return 800; } }
    }

    public enum KeyCode { None, Escape, UpArrow, DownArrow, RightArrow, LeftArrow }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position;
        public TouchPhase phase;
    }

    /// <summary>Keys and touches are set by the host for one frame at a time.</summary>
    public static class Input
    {
        static readonly HashSet<KeyCode> down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
        public static Touch[] touches { get; private set; } = new Touch[0];
        public static int touchCount { get { return touches.Length; } }
        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }

        public static void SetKeyDown(KeyCode key) { down.Add(key); }
        public static void SetKeyUp(KeyCode key) { up.Add(key); }
        public static void SetTouches(params Touch[] value) { touches = value; }

        internal static void Clear()
        {
            down.Clear();
            up.Clear();
            touches = new Touch[0];
        }
    }
}
