// Stand-in for the Unity engine: the scene, the lifecycle messages, SendMessage, coroutines, Invoke,
// Instantiate/Destroy, level loading and the frame loop that the Host class drives.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class Engine
    {
        /// <summary>
        /// Every frame advances time by exactly 0.02 and runs FixedUpdate once, then Update once,
        /// unlike Unity, where frame time varies and FixedUpdate may run zero or several times per
        /// frame.
        /// </summary>
        internal const float step = 0.02f;
        internal static double time;
        internal static int frame;
        internal static bool building;
        internal static readonly List<GameObject> scene = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<MonoBehaviour> pendingAwake = new List<MonoBehaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<(MonoBehaviour owner, string method, double at)> invokes = new List<(MonoBehaviour, string, double)>();
        static readonly List<GameObject> destroyQueue = new List<GameObject>();
        internal static readonly Dictionary<int, Action> levels = new Dictionary<int, Action>();
        internal static int loadedLevel, levelToLoad = -1;
        internal static AsyncOperation loading;
        internal static bool quit;
        internal static readonly List<string> errors = new List<string>();
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();

        internal static void Reset()
        {
            foreach (var g in scene) g.destroyed = true;
            scene.Clear(); behaviours.Clear(); pendingAwake.Clear(); coroutines.Clear(); invokes.Clear(); destroyQueue.Clear();
            levels.Clear(); errors.Clear(); Physics2D.contacts.Clear();
            time = 0; frame = 0; building = false; loadedLevel = 0; levelToLoad = -1; loading = null; quit = false;
        }

        internal static void Register(GameObject g) { g.inScene = true; scene.Add(g); }
        internal static void MakePrefab(GameObject g)
        {
            g.inScene = false;
            scene.Remove(g);
            foreach (var c in g.components) if (c is MonoBehaviour b) behaviours.Remove(b);
            foreach (var t in g.transform.children) MakePrefab(t.gameObject);
        }

        internal static void Added(Component c)
        {
            if (!(c is MonoBehaviour b)) return;
            if (c.gameObject.inScene) behaviours.Add(b);
            if (building) pendingAwake.Add(b); else Wake(b);
        }

        internal static void Wake(MonoBehaviour b)
        {
            if (b.awoken || !b.gameObject.inScene || !b.gameObject.activeInHierarchy) return;
            b.awoken = true;
            Call(b, "Awake");
            if (b.enabled && b.gameObject.activeInHierarchy) Call(b, "OnEnable");
        }

        internal static void ActiveChanged(GameObject g, bool was)
        {
            if (building || !g.inScene) return;
            bool now = g.activeInHierarchy;
            if (now == was) return;
            // Deactivation only drops the object's coroutines; OnDisable is never sent here,
            // unlike Unity.
            foreach (var b in Behaviours(g))
            {
                if (now)
                {
                    if (!b.awoken) Wake(b);
                    else if (b.enabled && b.gameObject.activeInHierarchy) Call(b, "OnEnable");
                }
                else coroutines.RemoveAll(c => c.owner == b);
            }
        }

        static IEnumerable<MonoBehaviour> Behaviours(GameObject g)
        {
            foreach (var c in g.components.ToArray()) if (c is MonoBehaviour b) yield return b;
            foreach (var t in g.transform.children.ToArray()) foreach (var b in Behaviours(t.gameObject)) yield return b;
        }

        internal static GameObject FindActive(Func<GameObject, bool> match) =>
            scene.FirstOrDefault(g => !g.destroyed && g.activeInHierarchy && match(g));

        // ---- reflection: methods are found by name at any access level, in the class or its bases
        internal static MethodInfo Method(Type type, string name, int args)
        {
            if (methods.TryGetValue((type, name, args), out var found)) return found;
            for (var t = type; t != null && found == null; t = t.BaseType)
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == args);
            return methods[(type, name, args)] = found;
        }

        internal static bool Call(MonoBehaviour b, string name, params object[] args)
        {
            var m = Method(b.GetType(), name, args.Length);
            if (m == null) return false;
            Run(() => m.Invoke(b, args.Length == 0 ? null : args), b, name);
            return true;
        }

        static void Run(Action a, Object where, string what)
        {
            try { a(); }
            catch (Exception e)
            {
                if (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
                string line = $"{e.GetType().Name} in {where?.GetType().Name}.{what} on '{(where as Component)?.gameObject?.name}': {e.Message}\n{e.StackTrace}";
                errors.Add(line);
                Console.Error.WriteLine(line);
            }
        }

        internal static void Send(GameObject g, string name, bool hasValue, object value)
        {
            if (g.destroyed || !g.activeInHierarchy) return;
            bool received = false;
            foreach (var c in g.components.ToArray())
            {
                if (!(c is MonoBehaviour b)) continue;
                var one = hasValue ? Method(b.GetType(), name, 1) : null;
                if (one != null)
                {
                    received = true;
                    var p = one.GetParameters()[0].ParameterType;
                    if (value == null ? p.IsValueType : !p.IsInstanceOfType(value))
                        Debug.Log($"SendMessage {name}: {b.GetType().Name} takes {p.Name}, not {value?.GetType().Name ?? "null"}");
                    else Run(() => one.Invoke(b, new[] { value }), b, name);
                }
                else if (Method(b.GetType(), name, 0) != null) { received = true; Call(b, name); }
            }
            // A missing receiver is only logged with Debug.Log, where Unity's default
            // SendMessageOptions.RequireReceiver reports an error.
            if (!received) Debug.Log($"SendMessage {name} has no receiver on '{g.name}'");
        }

        // ---- coroutines and Invoke
        internal static Coroutine Start(MonoBehaviour b, IEnumerator routine, string name)
        {
            var c = new Coroutine { owner = b, routine = routine, name = name };
            if (!b.gameObject.activeInHierarchy) { Debug.Log($"Coroutine {name} couldn't be started: '{b.gameObject.name}' is inactive"); c.done = true; return c; }
            coroutines.Add(c);
            Step(c);
            return c;
        }

        static void Step(Coroutine c)
        {
            bool more = false;
            Run(() => more = c.routine.MoveNext(), c.owner, c.name ?? "coroutine");
            if (!more) { c.done = true; coroutines.Remove(c); return; }
            c.wait = c.routine.Current ?? (object)(frame + 1);
        }

        static bool Ready(object wait) => wait switch
        {
            int f => frame >= f,
            WaitForSeconds w => time >= w.until - 1e-6,
            Coroutine other => other.done,
            AsyncOperation op => op.isDone,
            _ => true,
        };

        internal static void Stop(MonoBehaviour b, string name)
        {
            foreach (var c in coroutines.Where(c => c.owner == b && c.name == name).ToList()) { c.done = true; coroutines.Remove(c); }
        }

        internal static void Invoke(MonoBehaviour b, string name, float delay) => invokes.Add((b, name, time + delay));

        // ---- Instantiate and Destroy
        internal static GameObject Copy(GameObject original, Action<Transform> place)
        {
            var map = new Dictionary<Object, Object>();
            var copy = CopyTree(original, map);
            place?.Invoke(copy.transform);
            foreach (var pair in map)
                if (pair.Key is Component from && !(from is Transform)) CopyFields(from, (Component)pair.Value, map);
            foreach (var b in Behaviours(copy).ToList()) Added(b);
            return copy;
        }

        static GameObject CopyTree(GameObject o, Dictionary<Object, Object> map)
        {
            var g = new GameObject(o.name) { tag = o.tag, layer = o.layer, active = o.active };
            if (o.transform is RectTransform) g.AddComponent<RectTransform>();
            g.transform.CopyFrom(o.transform);
            map[o] = g; map[o.transform] = g.transform;
            foreach (var c in o.components)
            {
                if (c is Transform) continue;
                var n = (Component)Activator.CreateInstance(c.GetType());
                g.Attach(n);
                map[c] = n;
            }
            foreach (var t in o.transform.children.ToArray()) CopyTree(t.gameObject, map).transform.SetParent(g.transform, false);
            return g;
        }

        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            bool script = from is MonoBehaviour;
            for (var t = from.GetType(); t != typeof(Component) && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // Of a script's own fields only public ones are copied, so a private field
                    // marked SerializeField comes out at its default, unlike Unity's Instantiate,
                    // which copies serialized fields.
                    if (script && !f.IsPublic && t != typeof(Behaviour)) continue;
                    f.SetValue(to, Remap(f.GetValue(from), map));
                }
        }

        static object Remap(object v, Dictionary<Object, Object> map)
        {
            switch (v)
            {
                case Object o: return map.TryGetValue(o, out var m) ? m : o;
                case Array a:
                    var n = (Array)a.Clone();
                    for (int i = 0; i < n.Length; i++) n.SetValue(Remap(n.GetValue(i), map), i);
                    return n;
                case Dictionary<string, object> d: return new Dictionary<string, object>(d);
                default: return v;
            }
        }

        internal static void Destroy(GameObject g)
        {
            if (g != null && !g.pendingDestroy) { g.pendingDestroy = true; destroyQueue.Add(g); }
        }

        /// <summary>
        /// Destroying calls neither OnDisable nor OnDestroy on the scripts, unlike Unity.
        /// </summary>
        static void DestroyNow(GameObject g)
        {
            if (g.destroyed) return;
            foreach (var t in g.transform.children.ToArray()) DestroyNow(t.gameObject);
            g.destroyed = true;
            g.transform.parent?.children.Remove(g.transform);
            scene.Remove(g);
            foreach (var c in g.components) if (c is MonoBehaviour b) behaviours.Remove(b);
            coroutines.RemoveAll(c => c.owner.gameObject == g);
            invokes.RemoveAll(i => i.owner.gameObject == g);
        }

        // ---- levels
        internal static void LoadLevel(int n)
        {
            foreach (var g in scene.ToArray()) if (g.transform.parent == null && !g.keep) DestroyNow(g);
            Physics2D.contacts.RemoveWhere(p => !p.Item1 || !p.Item2);
            loadedLevel = n;
            if (levels.TryGetValue(n, out var build)) Build(build);
        }

        internal static void Build(Action build)
        {
            building = true;
            try { build(); }
            finally { building = false; }
            var woken = pendingAwake.ToArray();
            pendingAwake.Clear();
            foreach (var b in woken) Wake(b);
        }

        // ---- the frame
        internal static void Frame()
        {
            frame++;
            time += step;
            foreach (var b in behaviours.ToArray())
                if (!b.started && b.awoken && b.enabled && Live(b)) { b.started = true; Call(b, "Start"); }
            foreach (var b in behaviours.ToArray()) if (b.started && b.enabled && Live(b)) Call(b, "FixedUpdate");
            Physics2D.Step();
            foreach (var b in behaviours.ToArray()) if (b.started && b.enabled && Live(b)) Call(b, "Update");
            foreach (var c in coroutines.ToArray())
                if (!c.done && Live(c.owner) && Ready(c.wait)) Step(c);
            foreach (var i in invokes.ToArray())
                if (time >= i.at - 1e-6) { invokes.Remove(i); if (i.owner) Call(i.owner, i.method); }
            foreach (var g in destroyQueue.ToArray()) DestroyNow(g);
            destroyQueue.Clear();
            if (levelToLoad >= 0)
            {
                int n = levelToLoad;
                levelToLoad = -1;
                LoadLevel(n);
                loading.isDone = true;
                loading.progress = 1f;
            }
            Input.down.Clear();
        }

        internal static bool Live(MonoBehaviour b) => !b.gameObject.destroyed && b.gameObject.inScene && b.gameObject.activeInHierarchy;
    }

    // The host's part (what the Unity player does around the game): not Unity's API.
    public static class Host
    {
        // A clean world: no objects, levels, frames, input or saved prefs. The game's own static fields are left as they are.
        public static void Reset()
        {
            Engine.Reset();
            Input.down.Clear(); Input.axes.Clear(); Input.mousePosition = Vector3.zero;
            PlayerPrefs.prefs.Clear();
            Random.InitState(0);
        }
        // Takes a built GameObject (with its children) out of the scene: only Instantiate copies it.
        public static GameObject Prefab(GameObject g) { Engine.MakePrefab(g); return g; }
        public static void RegisterLevel(int n, Action build) { Engine.levels[n] = build; }
        // Loads a level at once (the player starting the game): Awake and OnEnable wait until the level is built.
        public static void LoadLevel(int n) => Engine.LoadLevel(n);
        // Builds objects into the running scene with Awake deferred, as a level is built.
        public static void Build(Action build) => Engine.Build(build);
        // Runs n frames; stops early once the game has quit.
        public static void RunFrames(int n) { for (int i = 0; i < n && !Engine.quit; i++) Engine.Frame(); }
        public static void Press(string button) => Input.down.Add(button);
        public static void SetAxis(string axis, float value) => Input.axes[axis] = value;
        public static void SetMouse(Vector3 position) => Input.mousePosition = position;
        public static bool QuitRequested => Engine.quit;
        // The active scene objects of that name (copies keep their original's name).
        public static GameObject[] FindAll(string name) => Engine.scene.Where(g => !g.destroyed && g.activeInHierarchy && g.name == name).ToArray();
        public static IReadOnlyList<string> Errors => Engine.errors;
    }
}
