// Stand-in for UnityEngine's core (objects, components, transforms, coroutines, time, random, prefs, resources): plain objects
// driven by Engine on simulated time; PlayerPrefs in a JSON file; assets are blank placeholders or JSON prefabs from Resources/.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        string objectName;
        public virtual string name { get => objectName; set => objectName = value; }

        static bool Dead(Object o) => o is null || o.destroyed;
        public static implicit operator bool(Object o) => !Dead(o);
        public static bool operator ==(Object a, Object b) => Dead(a) ? Dead(b) : !Dead(b) && ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => other is null ? destroyed : other is Object o && this == o;
        public override int GetHashCode() => base.GetHashCode();
        internal Object Copy() => (Object)MemberwiseClone();

        public static void Destroy(Object obj) => Destroy(obj, 0f);
        public static void Destroy(Object obj, float t) { if (!Dead(obj)) Engine.DestroyLater(obj, t); }
        public static void DontDestroyOnLoad(Object target)
        {
            var go = (target as Component)?.gameObject ?? target as GameObject;
            if (!Dead(go)) go.Root().ddol = true;
        }

        public static Object Instantiate(Object original) => Engine.Clone(original, null, false, null);
        public static T Instantiate<T>(T original) where T : Object => (T)Engine.Clone(original, null, false, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Engine.Clone(original, parent, false, null);
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object => (T)Engine.Clone(original, parent, worldPositionStays, null);
        /// <summary>
        /// The rotation is ignored and only the position reaches Engine.Clone; Unity applies both.
        /// </summary>
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object => (T)Engine.Clone(original, parent, false, position);

        public static Object FindObjectOfType(Type type) => Engine.Live(type).FirstOrDefault();
        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
        public static Object[] FindObjectsOfType(Type type) => Engine.Live(type).ToArray();
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal readonly List<GameObject> children = new List<GameObject>();
        internal GameObject parent;
        internal bool ddol, isAsset, active = true;
        Transform tr;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, null, Engine.buildingAsset) { }
        internal GameObject(string name, GameObject parent, bool asset)
        {
            this.name = name;
            isAsset = asset;
            this.parent = parent;
            tr = new Transform { gameObject = this };
            components.Add(tr);
            if (!(parent is null)) parent.children.Add(this);
            else if (!asset) Engine.roots.Add(this);
        }

        public GameObject gameObject => this;
        public Transform transform => tr;
        public bool activeSelf => active;
        public bool activeInHierarchy => active && (parent is null || parent.activeInHierarchy);
        internal GameObject Root() => parent is null ? this : parent.Root();

        public void SetActive(bool value)
        {
            if (active == value) return;
            bool was = activeInHierarchy;
            active = value;
            Engine.ActiveChanged(this, was);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        internal Component AddComponent(Type type)
        {
            var c = AddRaw(type);
            Engine.Added(c);
            return c;
        }

        internal Component AddRaw(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (type.IsInstanceOfType(tr)) return tr;
                var rt = (Transform)Activator.CreateInstance(type, true);
                rt.gameObject = this;
                rt.localPosition = tr.localPosition;
                rt.localScale = tr.localScale;
                tr.destroyed = true;
                return components[0] = tr = rt;
            }
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            components.Add(c);
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (var c in components) if (c is T t) return t;
            return default;
        }
        internal Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);
        public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            Collect(this, true, list, includeInactive);
            return list.ToArray();
        }
        // The object asked is searched whatever its state, its children by their own active flag (the game reads inactive bubbles so).
        static void Collect<T>(GameObject go, bool root, List<T> list, bool all)
        {
            if (!all && !root && !go.active) return;
            foreach (var c in go.components) if (c is T t) list.Add(t);
            foreach (var child in go.children) Collect(child, false, list, all);
        }

        public static GameObject Find(string name) => Engine.Find(name);
    }

    public class Component : Object
    {
        internal bool awoken, started, enabledCalled;
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => gameObject.GetComponentsInChildren<T>(includeInactive);
    }

    public class Behaviour : Component
    {
        internal bool on = true;
        public bool enabled
        {
            get => on;
            set { if (on != value) { on = value; Engine.EnabledChanged(this); } }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);
        public void Invoke(string methodName, float time) => Engine.Invoke(this, methodName, time);
    }

    public class Transform : Component, IEnumerable
    {
        public Vector3 localPosition { get; set; }
        public Vector3 localScale { get; set; } = Vector3.one;
        /// <summary>
        /// The world position here is the sum of the localPositions up the chain, so parent scale
        /// plays no part and there is no rotation; Unity transforms localPosition by the parent's
        /// rotation and scale. For example, a parent at (10,0,0) with localScale (2,2,2) and a
        /// child at localPosition (1,0,0) gives (11,0,0) here but (12,0,0) in Unity.
        /// </summary>
        public Vector3 position
        {
            get => parent is null ? localPosition : parent.position + localPosition;
            set => localPosition = parent is null ? value : value + parent.position * -1f;
        }
        public Transform parent
        {
            get => gameObject.parent?.transform;
            set => SetParent(value);
        }
        public int childCount => gameObject.children.Count;
        public Transform GetChild(int index) => gameObject.children[index].transform;
        public Transform Find(string n)
        {
            var go = gameObject;
            foreach (var part in n.Split('/'))
                if ((go = go.children.FirstOrDefault(c => c.name == part)) is null) return null;
            return go.transform;
        }
        public void SetParent(Transform p) => SetParent(p, true);
        public void SetParent(Transform p, bool worldPositionStays) => Engine.SetParent(gameObject, p is null ? null : p.gameObject, worldPositionStays);
        List<GameObject> Siblings => gameObject.parent?.children ?? Engine.roots;
        public void SetSiblingIndex(int index)
        {
            var s = Siblings;
            if (s.Remove(gameObject)) s.Insert(Math.Clamp(index, 0, s.Count), gameObject);
        }
        public void SetAsFirstSibling() => SetSiblingIndex(0);
        public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);
        public IEnumerator GetEnumerator() => gameObject.children.Select(c => c.transform).ToList().GetEnumerator();
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta { get; set; }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object wait;
        internal double resumeAt;
        internal int steppedFrame;
        internal bool done;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public abstract class CustomYieldInstruction
    {
        public abstract bool keepWaiting { get; }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting => !predicate();
    }

    public static class Time
    {
        public static float time => (float)Engine.time;
        public static float deltaTime => Engine.FrameStep;
    }

    public static class Random
    {
        public static int Range(int min, int max) => max <= min ? min : Engine.rng.Next(min, max);
        /// <summary>
        /// Range(0f, 1f) can give 0 but never exactly 1 here, because NextDouble stays below 1;
        /// Unity's float Range can return max as well.
        /// </summary>
        public static float Range(float min, float max) => min + (float)Engine.rng.NextDouble() * (max - min);
    }

    public static class Debug
    {
        /// <summary>
        /// This is always false here; in Unity it is true in the Editor and in development builds.
        /// </summary>
        public static bool isDebugBuild => false;
        public static void Log(object message) => Engine.Print("[log] " + message);
        /// <summary>
        /// Errors get the same "[log] " line as Log; Unity records them as errors.
        /// </summary>
        public static void LogError(object message) => Log(message);
        public static void LogFormat(string format, params object[] args) => Log(string.Format(format, args));
    }

    public static class Application
    {
        public static string version => Engine.Version;
        public static string identifier => "com.example.tienlen";
        public static bool runInBackground { get; set; }
        public static string temporaryCachePath => Directory.CreateDirectory(Path.Combine(Engine.DataFolder, "cache")).FullName;
        public static void OpenURL(string url)
        {
            Engine.OpenedUrls.Add(url);
            Engine.Print("[url] " + url);
        }
        /// <summary>
        /// This does not end the process: it saves PlayerPrefs and sets Engine.QuitRequested. In
        /// Unity a player build exits, and the Editor ignores the call.
        /// </summary>
        public static void Quit()
        {
            PlayerPrefs.Save();
            Engine.QuitRequested = true;
        }
    }

    public static class Screen
    {
        /// <summary>
        /// The size is fixed at 1280 by 720 here; Unity reports the real screen or window size.
        /// </summary>
        public static int width => 1280;
        public static int height => 720;
    }

    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier
        {
            get
            {
                string file = Path.Combine(Directory.CreateDirectory(Engine.DataFolder).FullName, "device-id");
                if (!File.Exists(file)) File.WriteAllText(file, Guid.NewGuid().ToString("N"));
                return File.ReadAllText(file).Trim();
            }
        }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, object> prefs;
        static string FilePath => Path.Combine(Engine.DataFolder, "playerprefs.json");
        static Dictionary<string, object> Prefs
        {
            get
            {
                if (prefs != null) return prefs;
                prefs = new Dictionary<string, object>();
                if (File.Exists(FilePath))
                    foreach (var p in JObject.Parse(File.ReadAllText(FilePath)).Properties())
                        prefs[p.Name] = p.Value.Type == JTokenType.Integer ? p.Value.Value<int>()
                            : p.Value.Type == JTokenType.Float ? p.Value.Value<float>() : (object)p.Value.Value<string>();
                return prefs;
            }
        }
        internal static void Reload() => prefs = null;

        public static int GetInt(string key, int defaultValue = 0) => Prefs.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Prefs.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
        public static void SetInt(string key, int value) => Set(key, value);
        public static void SetString(string key, string value) => Set(key, value ?? "");
        public static void DeleteKey(string key) { if (Prefs.Remove(key)) Save(); }
        public static void DeleteAll() { Prefs.Clear(); Save(); }
        public static void Save()
        {
            Directory.CreateDirectory(Engine.DataFolder);
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(Prefs, Formatting.Indented));
        }
        /// <summary>
        /// Each Set writes the whole file at once, as DeleteKey and DeleteAll also do; Unity keeps
        /// changes in memory until Save is called or the application quits.
        /// </summary>
        static void Set(string key, object value) { Prefs[key] = value; Save(); }
    }

    public static class Resources
    {
        static string indexed;
        static Dictionary<string, List<string>> files;
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

        // asset key (path without extension, '/' separated, case ignored) -> files
        static Dictionary<string, List<string>> Files
        {
            get
            {
                if (files != null && indexed == Engine.ResourcesFolder) return files;
                indexed = Engine.ResourcesFolder;
                files = new Dictionary<string, List<string>>(StringComparer.OrdinalIgnoreCase);
                if (Directory.Exists(indexed))
                    foreach (var f in Directory.GetFiles(indexed, "*", SearchOption.AllDirectories))
                    {
                        var key = Path.ChangeExtension(Path.GetRelativePath(indexed, f), null).Replace('\\', '/');
                        if (!files.TryGetValue(key, out var list)) files[key] = list = new List<string>();
                        list.Add(f);
                    }
                return files;
            }
        }

        static Type Kind(string file)
        {
            switch (Path.GetExtension(file).ToLowerInvariant())
            {
                case ".png": case ".jpg": return typeof(Sprite);
                case ".wav": case ".ogg": case ".mp3": return typeof(AudioClip);
                case ".prefab": return typeof(GameObject);
                default: return null;
            }
        }
        static bool Fits(string file, Type type) => Kind(file) is Type k && type.IsAssignableFrom(k);
        static string Folder(string key) => key.Contains('/') ? key.Substring(0, key.LastIndexOf('/')) : "";

        static Object Asset(string file)
        {
            if (cache.TryGetValue(file, out var a)) return a;
            string name = Path.GetFileNameWithoutExtension(file);
            var kind = Kind(file);
            try
            {
                a = kind == typeof(Sprite) ? new Sprite { name = name }
                    : kind == typeof(AudioClip) ? new AudioClip { name = name }
                    : (Object)BuildPrefab(JObject.Parse(File.ReadAllText(file)));
            }
            catch (Exception e) { throw new InvalidDataException(file + ": " + e.Message, e); }
            return cache[file] = a;
        }

        static Object Load(string path, Type type) =>
            Files.TryGetValue(path.Trim('/'), out var list) ? list.Where(f => Fits(f, type)).Select(Asset).FirstOrDefault() : null;
        public static Object Load(string path) => Load(path, typeof(Object));
        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));
        public static T[] LoadAll<T>(string path) where T : Object
        {
            string folder = path.Trim('/');
            var found = Files.Where(kv => string.Equals(Folder(kv.Key), folder, StringComparison.OrdinalIgnoreCase))
                .OrderBy(kv => kv.Key.Substring(kv.Key.LastIndexOf('/') + 1), StringComparer.OrdinalIgnoreCase)
                .SelectMany(kv => kv.Value.Where(f => Fits(f, typeof(T)))).Select(Asset).Cast<T>().ToArray();
            if (found.Length > 0) return found;
            var one = Load<T>(path);
            return one is null ? new T[0] : new[] { one };
        }

        // ---- prefab loader: builds a GameObject template (an asset: in no scene, no lifecycle) from the JSON shape in the contract ----
        static GameObject BuildPrefab(JObject json)
        {
            var sets = new List<Action>();
            GameObject root = null;
            Engine.buildingAsset = true;
            try { root = Node(json, null, sets, () => root); }
            finally { Engine.buildingAsset = false; }
            foreach (var set in sets) set();
            return root;
        }

        static GameObject Node(JObject j, GameObject parent, List<Action> sets, Func<GameObject> root)
        {
            var go = new GameObject((string)j["name"] ?? "GameObject", parent, true);
            foreach (JObject c in j["components"] as JArray ?? new JArray())
            {
                var type = Engine.FindType((string)c["type"]) ?? throw new InvalidDataException("unknown type " + c["type"]);
                var comp = go.AddRaw(type);
                if (c["set"] is JObject set)
                    foreach (var p in set.Properties()) sets.Add(() => Assign(comp, p.Name, p.Value, root()));
                if (c["onClick"] is JArray calls)   // a button's persistent calls, as the inspector sets them
                    foreach (JObject call in calls)
                        sets.Add(() => ((UI.Button)comp).onClick.AddPersistentListener((Object)Convert(call, typeof(GameObject), root()),
                            (string)call["method"], call["argument"]?.ToObject<object>()));
                if (c["states"] is JObject states)
                    foreach (var s in states.Properties())
                        type.GetMethod("SetStateLength").Invoke(comp, new object[] { s.Name, (float)s.Value });
                if (c["behaviours"] is JObject bs)
                    foreach (var b in bs.Properties())
                        type.GetMethod("AddBehaviour").Invoke(comp, new object[] { b.Name, Activator.CreateInstance(Engine.FindType((string)b.Value)) });
            }
            if (j["active"] != null) go.active = (bool)j["active"];
            foreach (JObject child in j["children"] as JArray ?? new JArray()) Node(child, go, sets, root);
            return go;
        }

        static void Assign(object target, string member, JToken value, GameObject root)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (var t = target.GetType(); t != null; t = t.BaseType)
            {
                var field = t.GetField(member, flags);
                if (field != null) { field.SetValue(target, Convert(value, field.FieldType, root)); return; }
                var prop = t.GetProperty(member, flags);
                if (prop != null && prop.CanWrite) { prop.SetValue(target, Convert(value, prop.PropertyType, root)); return; }
            }
            throw new InvalidDataException(target.GetType().Name + " has no member " + member);
        }

        static object Convert(JToken v, Type type, GameObject root)
        {
            if (v is JObject o)
            {
                if (o["sprite"] != null) return Load<Sprite>((string)o["sprite"]);
                string path = (string)o["ref"];
                var go = path == "" ? root : root.transform.Find(path)?.gameObject;
                if (go is null) throw new InvalidDataException("no object " + path);
                if (o["component"] != null) return go.GetComponent(Engine.FindType((string)o["component"]));
                return type.IsAssignableFrom(typeof(GameObject)) ? go : (object)go.GetComponent(type);
            }
            if (v is JArray a)
            {
                if (type.IsArray || typeof(IList).IsAssignableFrom(type) && type.IsGenericType)
                {
                    var element = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                    var items = a.Select(x => Convert(x, element, root)).ToArray();
                    var array = Array.CreateInstance(element, items.Length);
                    items.CopyTo(array, 0);
                    return type.IsArray ? array : Activator.CreateInstance(type, array);
                }
                var ctor = type.GetConstructors()
                    .Where(c => c.GetParameters().Length >= a.Count && c.GetParameters().All(p => p.ParameterType == typeof(float)))
                    .OrderBy(c => c.GetParameters().Length).First();
                return ctor.Invoke(Enumerable.Range(0, ctor.GetParameters().Length).Select(i => (object)(i < a.Count ? (float)a[i] : 0f)).ToArray());
            }
            return v.ToObject(type);
        }
    }

    public class Sprite : Object
    {
        public float pixelsPerUnit => 100f;
        /// <summary>
        /// texture, rect and pivot are ignored, so the sprite holds no image; Unity's Sprite.Create
        /// cuts rect out of the texture around pivot.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { name = "" };
    }

    public class AudioClip : Object
    {
        /// <summary>
        /// Every clip lasts exactly one second here, so a non-looping AudioSource stops reporting
        /// isPlaying one simulated second after Play; Unity gives the clip's real length.
        /// </summary>
        public float length => 1f;
    }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public class Texture2D : Texture
    {
        byte[] data = new byte[0];
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        /// <summary>
        /// The bytes are stored but not decoded, so width and height keep their constructor values;
        /// Unity decodes PNG or JPG data and resizes the texture to the image.
        /// </summary>
        public bool LoadImage(byte[] data) { this.data = data; return true; }
        /// <summary>
        /// This returns the last bytes given to LoadImage, or an empty array if there were none.
        /// Unity encodes the current pixels, but ReadPixels and Apply are empty here, so they
        /// change nothing that this returns.
        /// </summary>
        public byte[] EncodeToPNG() => data;
        public void Apply() { }
        public void ReadPixels(Rect source, int destX, int destY) { }
    }

    public class ScriptableObject : Object { }
}
