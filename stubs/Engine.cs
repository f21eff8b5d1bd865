// Stand-in for the Unity player loop: the host-facing Engine runs the scripts headless on simulated time (scene loading,
// lifecycle messages found by name, coroutines, Invoke, Destroy at frame end, Instantiate, task continuations between frames).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static partial class Engine
    {
        static string Env(string name) { var v = Environment.GetEnvironmentVariable(name); return string.IsNullOrEmpty(v) ? null : v; }
        public static string DataFolder = Env("TIENLEN_DATA") ?? Path.Combine(Environment.CurrentDirectory, "tienlen-data");
        public static int Seed = int.TryParse(Env("TIENLEN_SEED"), out int seed) ? seed : Environment.TickCount;
        public static string AdResult = Env("TIENLEN_AD_RESULT") ?? "finished";
        public static string Version = Env("TIENLEN_VERSION") ?? "1.0";
        public static string ResourcesFolder = Path.Combine(AppContext.BaseDirectory, "Resources");
        /// <summary>
        /// Every frame moves the simulated clock forward by exactly this step, unlike Unity, where
        /// frame time follows real elapsed time. WaitForSeconds(0.3f) therefore resumes after about
        /// 6 frames (0.3 / 0.05), with no real delay.
        /// </summary>
        public static float FrameStep = 0.05f;
        public static event Action<string> Printed;
        public static bool Echo = true;
        public static bool QuitRequested;
        public static readonly List<string> OpenedUrls = new List<string>();
        public static readonly List<Exception> Exceptions = new List<Exception>();

        internal static event Action FrameStarted, FrameUpdated, FrameEnded;
        internal static double time;
        internal static int frameCount;
        internal static System.Random rng = new System.Random(Seed);
        internal static readonly List<(string name, Action build)> scenes = new List<(string, Action)>();
        internal static int activeScene = -1, pendingScene = -1;
        internal static bool loading, buildingAsset;
        internal static readonly List<GameObject> roots = new List<GameObject>();
        static readonly List<Component> pendingAwake = new List<Component>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<(MonoBehaviour target, string method, double due)> invokes = new List<(MonoBehaviour, string, double)>();
        static readonly List<(Object obj, double due)> delayedDestroys = new List<(Object, double)>();
        static readonly List<Object> pendingDestroys = new List<Object>();
        static readonly HostScheduler scheduler = new HostScheduler();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();
        static readonly object Skip = new object();

        public static void Print(string line)
        {
            Printed?.Invoke(line);
            if (Echo) Console.WriteLine(line);
        }

        public static void Reset()
        {
            // As a fresh process: objects are dropped without OnDisable/OnDestroy (a destroyed Singleton would refuse to come back).
            foreach (var r in roots.ToArray()) Drop(r);
            Resetting?.Invoke();
            roots.Clear(); pendingAwake.Clear(); coroutines.Clear(); invokes.Clear(); delayedDestroys.Clear(); pendingDestroys.Clear();
            lock (scheduler.queue) scheduler.queue.Clear();
            activeScene = pendingScene = -1;
            loading = false;
            time = 0;
            frameCount = 0;
            SceneManager.ClearLoaded();
            PlayerPrefs.Reload();
            rng = new System.Random(Seed);
            QuitRequested = false;
            OpenedUrls.Clear();
            Exceptions.Clear();
        }

        public static void Run(Action a) => OnHost(a);

        public static void Frame() => OnHost(() =>
        {
            frameCount++;
            if (pendingScene >= 0) LoadPendingScene();
            time += FrameStep;
            FrameStarted?.Invoke();
            scheduler.RunQueued();
            foreach (var c in ActiveComponents())
                if (c.enabledCalled && !c.started)
                {
                    c.started = true;
                    if (Send(c, "Start") is IEnumerator routine && c is MonoBehaviour mb) mb.StartCoroutine(routine);
                }
            foreach (var c in ActiveComponents())
                if (c.enabledCalled && c.started && !c.destroyed) Send(c, "Update");
            RunCoroutines();
            foreach (var i in invokes.ToArray())
                if (i.due <= time + 1e-6)
                {
                    invokes.Remove(i);
                    if (!i.target.destroyed) Send(i.target, i.method);
                }
            FrameUpdated?.Invoke();
            foreach (var d in delayedDestroys.ToArray())
                if (d.due <= time + 1e-6) { delayedDestroys.Remove(d); pendingDestroys.Add(d.obj); }
            while (pendingDestroys.Count > 0)
            {
                var list = pendingDestroys.ToArray();
                pendingDestroys.Clear();
                foreach (var o in list) DestroyNow(o);
            }
            FrameEnded?.Invoke();
        });

        public static void Wait(float seconds)
        {
            double end = time + seconds - 1e-6;
            while (time < end) Frame();
        }

        public static GameObject[] RootObjects() => roots.Where(r => !r.ddol).Concat(roots.Where(r => r.ddol)).ToArray();

        internal static IEnumerable<GameObject> ActiveObjects() => roots.ToArray().SelectMany(r => Tree(r, false));

        static IEnumerable<GameObject> Tree(GameObject go, bool all)
        {
            if (!all && !go.active) yield break;
            yield return go;
            foreach (var child in go.children.ToArray())
                foreach (var x in Tree(child, all)) yield return x;
        }

        static List<Component> ActiveComponents() => ActiveObjects().ToList().SelectMany(g => g.components.ToArray()).ToList();

        // The loaded scene's objects before those kept by DontDestroyOnLoad, as FindObjectOfType finds them.
        internal static IEnumerable<Object> Live(Type type)
        {
            var objects = RootObjects().SelectMany(r => Tree(r, false));
            return type == typeof(GameObject) ? objects : objects.SelectMany(g => g.components).Where(type.IsInstanceOfType).Cast<Object>();
        }

        internal static GameObject Find(string path)
        {
            var parts = path.Split('/');
            return ActiveObjects().FirstOrDefault(go =>
            {
                for (int i = parts.Length - 1; i >= 0; i--)
                {
                    if (i == 0 && parts[0] == "" && parts.Length > 1) return go is null;
                    if (go is null || go.name != parts[i]) return false;
                    go = go.parent;
                }
                return true;
            });
        }

        // ---- host task scheduler: continuations queued by game code run at the start of the next frame ----
        sealed class HostScheduler : TaskScheduler
        {
            internal readonly Queue<Task> queue = new Queue<Task>();
            internal Task running;
            protected override void QueueTask(Task task) { lock (queue) queue.Enqueue(task); }
            protected override bool TryExecuteTaskInline(Task task, bool queued) => task == running && TryExecuteTask(task);
            protected override IEnumerable<Task> GetScheduledTasks() { lock (queue) return queue.ToArray(); }
            internal void RunQueued()
            {
                while (true)
                {
                    Task t;
                    lock (queue) { if (queue.Count == 0) return; t = queue.Dequeue(); }
                    TryExecuteTask(t);
                    // A continuation that throws faults its task, as in Unity: printed, not counted as an exception.
                    if (t.IsFaulted) Print("[task] faulted: " + t.Exception.InnerException.Message);
                }
            }
        }

        // Unity's main-thread SynchronizationContext: what is posted to it runs on the game's thread like the continuations above.
        sealed class HostContext : SynchronizationContext
        {
            public override void Post(SendOrPostCallback d, object state) =>
                Task.Factory.StartNew(() => { d(state); (state as Task)?.GetAwaiter().GetResult(); }, CancellationToken.None, TaskCreationOptions.None, scheduler);
        }
        static readonly HostContext context = new HostContext();

        static void OnHost(Action body)
        {
            if (scheduler.running != null) { body(); return; }
            var task = new Task(body);
            var outer = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(context);
            scheduler.running = task;
            try { task.RunSynchronously(scheduler); }
            finally { scheduler.running = null; SynchronizationContext.SetSynchronizationContext(outer); }
            task.GetAwaiter().GetResult();
        }

        // ---- messages ----
        internal static void Report(Exception e)
        {
            while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
            Exceptions.Add(e);
            Print("[exception] " + e.GetType().Name + ": " + e.Message + " " + e.StackTrace?.Split('\n')[0].Trim());
        }

        internal static void Guard(Action a)
        {
            try { a(); } catch (Exception e) { Report(e); }
        }

        internal static MethodInfo FindMethod(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out var m)) return m;
            for (var t = type; m == null && t != null; t = t.BaseType)
                m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
            return methods[(type, name)] = m;
        }

        internal static object Send(object target, string name)
        {
            var m = FindMethod(target.GetType(), name);
            if (m == null) return null;
            try { return m.Invoke(target, null); } catch (Exception e) { Report(e); return null; }
        }

        internal static Type FindType(string name)
        {
            if (types.TryGetValue(name, out var t)) return t;
            var asms = AppDomain.CurrentDomain.GetAssemblies();
            t = asms.Select(a => a.GetType(name)).FirstOrDefault(x => x != null)
                ?? asms.SelectMany(a => a.GetReferencedAssemblies()).Select(n => { try { return Assembly.Load(n).GetType(name); } catch { return null; } }).FirstOrDefault(x => x != null);
            if (t != null) types[name] = t;
            return t;
        }

        // ---- lifecycle ----
        internal static void Added(Component c)
        {
            if (c.gameObject.isAsset) return;
            if (loading) pendingAwake.Add(c);
            else Awaken(c);
        }

        static void Awaken(Component c)
        {
            if (c.destroyed || !c.gameObject.activeInHierarchy) return;
            if (!c.awoken) { c.awoken = true; Send(c, "Awake"); }
            if ((!(c is Behaviour b) || b.enabled) && !c.enabledCalled && !c.destroyed && c.gameObject.activeInHierarchy)
            {
                c.enabledCalled = true;
                Send(c, "OnEnable");
            }
        }

        static void Activate(GameObject go)
        {
            if (!go.active) return;
            foreach (var c in go.components.ToArray()) Awaken(c);
            foreach (var child in go.children.ToArray()) Activate(child);
        }

        static void Deactivate(GameObject go)
        {
            foreach (var c in go.components.ToArray())
            {
                if (c.enabledCalled) { c.enabledCalled = false; Send(c, "OnDisable"); }
                StopCoroutines(c);
            }
            foreach (var child in go.children.ToArray()) Deactivate(child);
        }

        internal static void ActiveChanged(GameObject go, bool was)
        {
            if (go.isAsset || loading || go.destroyed) return;
            bool now = go.activeInHierarchy;
            if (was != now)
            {
                if (now) Activate(go); else Deactivate(go);
            }
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (b.gameObject is null || b.gameObject.isAsset || loading || !b.awoken || b.destroyed || !b.gameObject.activeInHierarchy) return;
            if (b.enabled && !b.enabledCalled) { b.enabledCalled = true; Send(b, "OnEnable"); }
            else if (!b.enabled && b.enabledCalled) { b.enabledCalled = false; Send(b, "OnDisable"); }
        }

        internal static void SetParent(GameObject go, GameObject parent, bool worldPositionStays)
        {
            // Unity throws MissingReferenceException with this message; this stub throws
            // InvalidOperationException, so a catch filtered on the Unity type will not see it.
            if (go.destroyed) throw new InvalidOperationException("The object of type 'GameObject' has been destroyed but you are still trying to access it.");
            if (ReferenceEquals(go.parent, parent)) return;
            var world = go.transform.position;
            bool was = go.activeInHierarchy;
            (go.parent?.children ?? roots).Remove(go);
            go.parent = parent;
            if (!(parent is null)) parent.children.Add(go);
            else if (!go.isAsset) roots.Add(go);
            if (worldPositionStays) go.transform.position = world;
            ActiveChanged(go, was);
        }

        static void LoadPendingScene()
        {
            int index = pendingScene;
            pendingScene = -1;
            foreach (var r in roots.ToArray()) if (!r.ddol) DestroyNow(r);
            activeScene = index;
            loading = true;
            try { scenes[index].build(); }
            finally { loading = false; }
            var list = pendingAwake.ToArray();
            pendingAwake.Clear();
            foreach (var c in list) Awaken(c);
            SceneManager.RaiseLoaded();
        }

        // ---- destroy ----
        internal static void DestroyLater(Object obj, float delay)
        {
            if (delay > 0) delayedDestroys.Add((obj, time + delay));
            else pendingDestroys.Add(obj);
        }

        static void DestroyNow(Object o)
        {
            if (o.destroyed) return;
            if (o is GameObject go)
            {
                if (go.isAsset) return;
                if (go.activeInHierarchy) Deactivate(go);
                Kill(go);
                var siblings = go.parent?.children ?? roots;
                siblings.RemoveAt(siblings.FindIndex(x => ReferenceEquals(x, go)));
            }
            else if (o is Component c)
            {
                // Destroying a Transform is silently ignored here, whereas Unity logs an error
                // saying a Transform cannot be destroyed and the GameObject should be destroyed
                // instead.
                if (c is Transform) return;
                if (c.enabledCalled) { c.enabledCalled = false; Send(c, "OnDisable"); }
                StopCoroutines(c);
                if (c.awoken) Send(c, "OnDestroy");
                c.gameObject.components.Remove(c);
                c.destroyed = true;
            }
            else o.destroyed = true;
        }

        static void Drop(GameObject go)
        {
            foreach (var c in go.components) c.destroyed = true;
            foreach (var ch in go.children) Drop(ch);
            go.destroyed = true;
        }

        internal static event Action Resetting;

        static void Kill(GameObject go)
        {
            foreach (var c in go.components.ToArray())
            {
                StopCoroutines(c);
                if (c.awoken && !c.destroyed) Send(c, "OnDestroy");
                c.destroyed = true;
            }
            foreach (var child in go.children.ToArray()) Kill(child);
            go.destroyed = true;
        }

        // ---- coroutines and Invoke ----
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Print("[log] Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = owner };
            c.stack.Push(routine);
            coroutines.Add(c);
            Step(c);
            return c;
        }

        static void Step(Coroutine c)
        {
            c.steppedFrame = frameCount;
            try
            {
                while (c.stack.Count > 0 && !c.done)
                {
                    var e = c.stack.Peek();
                    if (!e.MoveNext()) { c.stack.Pop(); continue; }
                    object y = e.Current;
                    if (y is IEnumerator inner) { c.stack.Push(inner); continue; }
                    c.wait = y;
                    if (y is WaitForSeconds w) c.resumeAt = time + w.seconds - 1e-6;
                    return;
                }
            }
            catch (Exception ex) { Report(ex); }
            c.done = true;
        }

        static void RunCoroutines()
        {
            foreach (var c in coroutines.ToArray())
            {
                if (c.done || c.steppedFrame == frameCount) continue;
                bool ready;
                try
                {
                    // Any yield other than WaitForSeconds, a CustomYieldInstruction or a Coroutine
                    // counts as ready, and the steppedFrame check holds it until the next frame.
                    // WaitForEndOfFrame therefore resumes in the next frame's coroutine pass,
                    // unlike Unity, which resumes it at the end of the same frame.
                    ready = c.wait is WaitForSeconds ? time >= c.resumeAt
                        : c.wait is CustomYieldInstruction y ? !y.keepWaiting
                        : !(c.wait is Coroutine n) || n.done;
                }
                catch (Exception ex) { Report(ex); c.done = true; continue; }
                if (ready) Step(c);
            }
            coroutines.RemoveAll(c => c.done);
        }

        static void StopCoroutines(Component owner)
        {
            foreach (var c in coroutines) if (ReferenceEquals(c.owner, owner)) c.done = true;
        }

        internal static void Invoke(MonoBehaviour target, string method, float delay) => invokes.Add((target, method, time + delay));

        // ---- Instantiate: clone the hierarchy, copy serialized fields, point inner references at the clone's parts ----
        internal static Object Clone(Object original, Transform parent, bool worldPositionStays, Vector3? position)
        {
            if (original is null || original.destroyed) throw new ArgumentException("The Object you want to instantiate is null.");
            var src = original as GameObject ?? (original as Component)?.gameObject;
            if (src is null)
            {
                var copy = original.Copy();
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            var go = CloneTree(src, parent is null ? null : parent.gameObject, map);
            foreach (var kv in map)
                if (kv.Key is Component sc)
                {
                    CopyFields(sc, kv.Value, map, 0);
                    if (sc is Behaviour b) ((Behaviour)kv.Value).on = b.on;
                }
            go.name = src.name + "(Clone)";
            if (position.HasValue) go.transform.position = position.Value;
            else if (parent is null || worldPositionStays) go.transform.position = src.transform.position;
            if (loading) pendingAwake.AddRange(Tree(go, true).SelectMany(g => g.components));
            else if (go.activeInHierarchy) Activate(go);
            return map[original];
        }

        static GameObject CloneTree(GameObject src, GameObject parent, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name, parent, false) { active = src.active };
            map[src] = go;
            foreach (var c in src.components) map[c] = go.AddRaw(c.GetType());
            foreach (var child in src.children) CloneTree(child, go, map);
            return go;
        }

        static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth)
        {
            for (var t = src.GetType(); t != null && t != typeof(Object) && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                bool engine = t.Assembly == typeof(Engine).Assembly;
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsNotSerialized || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    if (!engine && (f.IsInitOnly || !f.IsPublic && !f.GetCustomAttributes().Any(a => a.GetType().Name == "SerializeField"))) continue;
                    var v = CopyValue(f.GetValue(src), map, depth, engine);
                    if (v != Skip) f.SetValue(dst, v);
                }
            }
        }

        static object CopyValue(object v, Dictionary<Object, Object> map, int depth, bool engine)
        {
            switch (v)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out var c) ? c : o;
                case string _: return v;
                case Delegate _: return Skip;
                case Array a:
                    var array = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++)
                    {
                        var e = CopyValue(a.GetValue(i), map, depth, engine);
                        if (e != Skip) array.SetValue(e, i);
                    }
                    return array;
                case IList l when v.GetType().IsGenericType:
                    var list = (IList)Activator.CreateInstance(v.GetType());
                    foreach (var x in l)
                    {
                        var e = CopyValue(x, map, depth, engine);
                        if (e != Skip) list.Add(e);
                    }
                    return list;
                case IDictionary d:
                    if (!engine) return Skip;
                    var dict = (IDictionary)Activator.CreateInstance(v.GetType());
                    foreach (DictionaryEntry e in d)
                    {
                        var x = CopyValue(e.Value, map, depth, engine);
                        if (x != Skip) dict[e.Key] = x;
                    }
                    return dict;
            }
            var t = v.GetType();
            // Structs are returned unchanged. Unity serializes only [Serializable] custom structs
            // and copies them deeply; here any struct is copied shallowly, so a List inside it is
            // shared with the original, and Object references inside it still point at the
            // original's parts.
            if (t.IsValueType) return v;
            bool serializable = t.IsDefined(typeof(SerializableAttribute), false) && !(t.Namespace ?? "").StartsWith("System");
            if (depth < 10 && (serializable || engine && t.Assembly == typeof(Engine).Assembly))
            {
                var n = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                    ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
                CopyFields(v, n, map, depth + 1);
                return n;
            }
            return engine ? v : Skip;
        }
    }
}
