// Stand-in for the Unity engine (UnityEngine, UnityEngine.SceneManagement): objects, components,
// transforms, the frame loop on simulated time, coroutines, Invoke, scenes by name and PlayerPrefs,
// in process. Beyond Unity's own names it adds only World.Run, World.AddScene and World.Reset.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        string objectName;
        public virtual string name { get => objectName; set => objectName = value; }
        internal bool destroyed;

        static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;
        public static implicit operator bool(Object o) => !IsNull(o);
        public static bool operator ==(Object a, Object b) => IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object o) => o is Object x && this == x;
        public override int GetHashCode() => base.GetHashCode();
        public override string ToString() => name;

        /// <summary>
        /// The rotation argument is ignored in this stub, and a clone gets only the public fields
        /// whose type is a value type, string, an engine object or an array of these; List fields
        /// and private serialized fields are not copied, unlike Unity, which copies every
        /// serialized field, lists included.
        /// </summary>
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            var source = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>();
            World.building++;
            var clone = World.Clone(source, null, map);
            World.building--;
            foreach (var pair in map)
                World.CopyFields(pair.Key, pair.Value, map);
            clone.name = source.name + "(Clone)";
            clone.transform.position = position;
            if (World.building == 0 && clone.activeInHierarchy) World.Propagate(clone, true);
            return map[original];
        }

        /// <summary>
        /// Destruction happens at once in this stub, so the object is gone and tests false on the
        /// very next line; Unity delays the actual destroy until after the current frame's Update
        /// loop.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (!obj) return;
            if (obj is GameObject g)
            {
                foreach (var child in g.transform.children.ToList()) Destroy(child.gameObject);
                foreach (var c in g.components.ToList()) Destroy(c);
                g.transform.SetParent(null);
                World.objects.Remove(g);
            }
            else if (obj is Component c)
            {
                World.Disable(c);
                if (c.awake) World.Call(c, "OnDestroy");
                c.gameObject.components.Remove(c);
            }
            obj.destroyed = true;
        }

        /// <summary>
        /// The root of the target's hierarchy is what gets kept here, whatever object is passed;
        /// Unity applies DontDestroyOnLoad only to root GameObjects and warns when it is given a
        /// child.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
            var t = (target as GameObject ?? ((Component)target).gameObject).transform;
            while (t.parent) t = t.parent;
            t.gameObject.kept = true;
        }

        public static Object[] FindObjectsOfType(Type type)
        {
            var live = World.objects.Where(g => g.activeInHierarchy);
            return type == typeof(GameObject) ? live.ToArray<Object>() : live.SelectMany(g => g.components).Where(type.IsInstanceOfType).ToArray<Object>();
        }
    }

    public sealed class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        internal bool kept;
        public string tag = "Untagged";
        public bool activeSelf { get; internal set; } = true;
        public Transform transform { get; private set; }

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            components.Add(transform);
            World.objects.Add(this);
        }

        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (activeSelf == value) return;
            bool was = activeInHierarchy;
            activeSelf = value;
            if (was != activeInHierarchy && World.building == 0) World.Propagate(this, !was);
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);

        public T[] GetComponents<T>() => components.OfType<T>().ToArray();

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            if (c is Transform t)
            {
                var old = transform;
                t.localPosition = old.localPosition;
                t.localScale = old.localScale;
                t.parentTransform = old.parentTransform;
                t.parentTransform?.children.Insert(t.parentTransform.children.IndexOf(old), t);
                t.parentTransform?.children.Remove(old);
                t.children = old.children;
                t.children.ForEach(child => child.parentTransform = t);
                components[0] = transform = t;
                return t;
            }
            components.Add(c);
            if (World.building == 0 && activeInHierarchy) World.Enable(c);
            return c;
        }

        /// <summary>
        /// When no component has the method, nothing happens and nothing is logged in this stub;
        /// Unity's default SendMessage options require a receiver and log an error when none is
        /// found.
        /// </summary>
        public void SendMessage(string methodName, object value = null)
        {
            foreach (var c in components.ToList()) World.Call(c, methodName, value);
        }

        public static GameObject Find(string name) => World.objects.FirstOrDefault(g => g.name == name && g.activeInHierarchy);

        public static GameObject[] FindGameObjectsWithTag(string tag) => World.objects.Where(g => g.tag == tag && g.activeInHierarchy).ToArray();
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public Transform transform => gameObject.transform;
        internal bool awake, live, started;

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        public T GetComponentInParent<T>()
        {
            for (var t = transform; t; t = t.parent)
                if (t.GetComponent<T>() is T found) return found;
            return default;
        }
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// Setting enabled only stores the flag in this stub and never calls OnEnable or OnDisable;
        /// in Unity, toggling enabled on a behaviour runs those callbacks.
        /// </summary>
        public bool enabled { get; set; } = true;
    }

    public class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal float until;
        internal bool done;
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var co = new Coroutine { owner = this, routine = routine };
            World.Step(co);
            if (!co.done) World.routines.Add(co);
            return co;
        }

        public void Invoke(string methodName, float time) => World.invokes.Add((this, methodName, Time.time + time));

        public static void print(object message) => Debug.Log(message);
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class AsyncOperation : YieldInstruction
    {
        internal string scene;
        public bool allowSceneActivation { get; set; } = true;
        public bool isDone { get; internal set; }
    }

    public sealed class HideInInspector : Attribute { }

    public class Transform : Component
    {
        internal Transform parentTransform;
        internal List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;

        public Vector3 lossyScale => parent ? Vector3.Scale(parent.lossyScale, localScale) : localScale;

        public Vector3 position
        {
            // Only the parent's position and lossy scale are applied here, since this stub has no
            // rotation; Unity's world position also includes the parents' rotations.
            get => parent ? parent.position + Vector3.Scale(parent.lossyScale, localPosition) : localPosition;
            set
            {
                if (!parent) { localPosition = value; return; }
                Vector3 d = value - parent.position, s = parent.lossyScale;
                localPosition = new Vector3(d.x / s.x, d.y / s.y, d.z / s.z);
            }
        }

        public Transform parent
        {
            get => parentTransform;
            set => SetParent(value);
        }

        public void SetParent(Transform newParent)
        {
            var world = position;
            parentTransform?.children.Remove(this);
            parentTransform = newParent;
            newParent?.children.Add(this);
            position = world;
        }

        public int childCount => children.Count;

        public Transform GetChild(int index) => children[index];
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;
    }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public Vector3(float x, float y) : this(x, y, 0) { }
        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 one => new Vector3(1, 1, 1);
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);
        public static bool operator ==(Vector3 a, Vector3 b) => Distance(a, b) < 1e-5f;
        public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);
        public override bool Equals(object o) => o is Vector3 v && this == v;
        public override int GetHashCode() => (x, y, z).GetHashCode();
        public static Vector3 Scale(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
        public static float Distance(Vector3 a, Vector3 b) => (float)Math.Sqrt((a.x - b.x) * (a.x - b.x) + (a.y - b.y) * (a.y - b.y) + (a.z - b.z) * (a.z - b.z));

        public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta)
        {
            float d = Distance(current, target);
            return d <= maxDistanceDelta || d == 0 ? target : current + (target - current) / d * maxDistanceDelta;
        }

        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:F2}, {1:F2}, {2:F2})", x, y, z);
    }

    public struct Quaternion
    {
        public static Quaternion identity => new Quaternion();
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color white => new Color(1, 1, 1, 1);
    }

    public struct Color32
    {
        public byte r, g, b, a;
        public Color32(byte r, byte g, byte b, byte a) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static implicit operator Color(Color32 c) => new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f);
    }

    public struct Rect
    {
        public float x, y, width, height;
        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
    }

    public static class Mathf
    {
        public static float Log(float f, float p) => (float)Math.Log(f, p);
    }

    public static class Random
    {
        static System.Random generator = new System.Random();
        public static void InitState(int seed) => generator = new System.Random(seed);
        public static int Range(int min, int max) => min >= max ? min : generator.Next(min, max);
    }

    public static class Time
    {
        public static float time { get; internal set; }
        /// <summary>
        /// A fixed 0.02 seconds in this stub, whatever timeScale holds; Unity's deltaTime is the
        /// measured frame time multiplied by timeScale.
        /// </summary>
        public static float deltaTime => World.FrameTime;
        public static float timeScale { get; set; } = 1;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
    }

    public enum RuntimePlatform { LinuxPlayer, Android }

    public enum SystemLanguage { English, Russian, Ukrainian }

    public static class Application
    {
        /// <summary>
        /// Always LinuxPlayer in this stub; Unity reports the platform the game is actually running
        /// on.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;

        public static SystemLanguage systemLanguage
        {
            get
            {
                switch (CultureInfo.CurrentUICulture.TwoLetterISOLanguageName)
                {
                    case "uk": return SystemLanguage.Ukrainian;
                    case "ru": return SystemLanguage.Russian;
                    default: return SystemLanguage.English;
                }
            }
        }
    }

    /// <summary>In memory; kept in the file that UNITY_PLAYERPREFS names, when it names one.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, object> values;

        static Dictionary<string, object> Values
        {
            get
            {
                if (values != null) return values;
                values = new Dictionary<string, object>();
                var file = Environment.GetEnvironmentVariable("UNITY_PLAYERPREFS");
                if (!string.IsNullOrEmpty(file) && File.Exists(file))
                    foreach (var line in File.ReadAllLines(file).Select(l => l.Split('\t', 3)))
                        values[line[1]] = line[0] == "i" ? int.Parse(line[2]) : line[0] == "f" ? float.Parse(line[2], CultureInfo.InvariantCulture) : (object)line[2];
                return values;
            }
        }

        /// <summary>
        /// Every set writes the whole file at once in this stub, when UNITY_PLAYERPREFS names one;
        /// Unity writes preferences to disk on PlayerPrefs.Save or when the application quits.
        /// </summary>
        static void Set(string key, object value)
        {
            Values[key] = value;
            Save();
        }

        static void Save()
        {
            var file = Environment.GetEnvironmentVariable("UNITY_PLAYERPREFS");
            if (!string.IsNullOrEmpty(file))
                File.WriteAllLines(file, values.Select(p => string.Format(CultureInfo.InvariantCulture, "{0}\t{1}\t{2}",
                    p.Value is int ? "i" : p.Value is float ? "f" : "s", p.Key, p.Value)));
        }

        static T Get<T>(string key, T defaultValue) => Values.TryGetValue(key, out var v) && v is T t ? t : defaultValue;

        public static int GetInt(string key, int defaultValue = 0) => Get(key, defaultValue);
        public static float GetFloat(string key, float defaultValue = 0) => Get(key, defaultValue);
        public static string GetString(string key, string defaultValue = "") => Get(key, defaultValue);
        public static void SetInt(string key, int value) => Set(key, value);
        public static void SetFloat(string key, float value) => Set(key, value);
        public static void SetString(string key, string value) => Set(key, value);
        public static bool HasKey(string key) => Values.ContainsKey(key);

        public static void DeleteAll()
        {
            Values.Clear();
            Save();
        }

        internal static void Forget() => values = null;
    }

    /// <summary>The engine's own loop: frames on simulated time, the lifecycle calls and scenes.</summary>
    public static class World
    {
        internal const float FrameTime = 0.02f;
        internal static int building;
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<Coroutine> routines = new List<Coroutine>();
        internal static List<(MonoBehaviour owner, string method, float at)> invokes = new List<(MonoBehaviour, string, float)>();
        internal static List<AsyncOperation> loads = new List<AsyncOperation>();
        static List<Action> later = new List<Action>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        internal static string activeScene = "";

        /// <summary>Registers the builder that makes a scene's objects when the scene loads.</summary>
        public static void AddScene(string name, Action build) => scenes[name] = build;

        /// <summary>Runs frames for the given simulated seconds.</summary>
        public static void Run(float seconds)
        {
            for (float end = Time.time + seconds - FrameTime / 2; Time.time < end;) Frame();
        }

        /// <summary>Destroys every object and forgets time, timers, preferences and the stand-ins' state.</summary>
        public static void Reset()
        {
            foreach (var g in objects)
            {
                g.destroyed = true;
                g.components.ForEach(c => c.destroyed = true);
            }
            objects.Clear(); routines.Clear(); invokes.Clear(); loads.Clear(); later.Clear();
            Time.time = 0;
            activeScene = "";
            PlayerPrefs.Forget();
            PlayerIOClient.PlayerIO.Reset();
            Facebook.Unity.FB.Reset();
            ChartboostSDK.Chartboost.Reset();
            admob.Admob.Reset();
            BPLNManager.Reset();
        }

        internal static void Later(Action action) => later.Add(action);

        static void Frame()
        {
            var now = later;
            later = new List<Action>();
            now.ForEach(a => a());
            Each(c => { if (!c.started && c is MonoBehaviour) { c.started = true; Call(c, "Start"); } });
            Each(c => Call(c, "FixedUpdate"));
            Each(c => Call(c, "Update"));
            foreach (var i in invokes.Where(i => i.at <= Time.time).ToList())
            {
                invokes.Remove(i);
                if (i.owner) Call(i.owner, i.method);
            }
            foreach (var co in routines.ToList())
            {
                if (co.done || !co.owner || !co.owner.gameObject.activeInHierarchy) routines.Remove(co);
                else if (Ready(co)) Step(co);
            }
            routines.RemoveAll(co => co.done);
            foreach (var op in loads.Where(op => op.allowSceneActivation).ToList())
            {
                loads.Remove(op);
                SceneManagement.SceneManager.LoadScene(op.scene);
                op.isDone = true;
            }
            Time.time += FrameTime;
        }

        static void Each(Action<Component> call)
        {
            foreach (var g in objects.ToList())
                if (!g.destroyed && g.activeInHierarchy)
                    foreach (var c in g.components.ToList())
                        if (!c.destroyed && c.live && (!(c is Behaviour b) || b.enabled)) call(c);
        }

        static bool Ready(Coroutine co)
        {
            switch (co.routine.Current)
            {
                case WaitForSeconds _: return Time.time >= co.until;
                case AsyncOperation op: return op.isDone;
                default: return true;
            }
        }

        internal static void Step(Coroutine co)
        {
            try
            {
                co.done = !co.routine.MoveNext();
            }
            catch (Exception e)
            {
                co.done = true;
                Debug.LogError(e);
            }
            if (!co.done && co.routine.Current is WaitForSeconds w) co.until = Time.time + w.seconds;
        }

        internal static void Call(Component c, string name, object arg = null)
        {
            var key = (c.GetType(), name);
            if (!methods.TryGetValue(key, out var method))
            {
                for (var t = c.GetType(); method == null && t != null; t = t.BaseType)
                    method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1);
                methods[key] = method;
            }
            if (method == null || c.destroyed) return;
            try
            {
                method.Invoke(c, method.GetParameters().Length == 0 ? null : new[] { arg });
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException);
            }
        }

        internal static void Enable(Component c)
        {
            if (c.live || c.destroyed) return;
            if (!c.awake)
            {
                c.awake = true;
                Call(c, "Awake");
            }
            if (c.destroyed || !c.gameObject.activeInHierarchy) return;
            c.live = true;
            Call(c, "OnEnable");
        }

        internal static void Disable(Component c)
        {
            if (!c.live) return;
            c.live = false;
            routines.RemoveAll(co => co.owner == c);
            Call(c, "OnDisable");
        }

        internal static void Propagate(GameObject g, bool on)
        {
            foreach (var c in g.components.ToList())
                if (on) Enable(c); else Disable(c);
            foreach (var child in g.transform.children.ToList())
                if (child.gameObject.activeSelf) Propagate(child.gameObject, on);
        }

        internal static GameObject Clone(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            var g = new GameObject(source.name) { tag = source.tag, activeSelf = source.activeSelf };
            if (source.transform is RectTransform) g.AddComponent<RectTransform>();
            map[source] = g;
            map[source.transform] = g.transform;
            foreach (var c in source.components.Skip(1))
            {
                var copy = g.AddComponent(c.GetType());
                if (c is Behaviour b) ((Behaviour)copy).enabled = b.enabled;
                map[c] = copy;
            }
            g.transform.parentTransform = parent;
            parent?.children.Add(g.transform);
            foreach (var child in source.transform.children) Clone(child.gameObject, g.transform, map);
            return g;
        }

        static bool Copied(Type t) => t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || (t.IsArray && Copied(t.GetElementType()));

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o && map.TryGetValue(o, out var counterpart)) return counterpart;
            if (value is Array a && !(value is string))
            {
                var copy = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) copy.SetValue(Remap(a.GetValue(i), map), i);
                return copy;
            }
            return value;
        }

        internal static void CopyFields(Object source, Object target, Dictionary<Object, Object> map)
        {
            if (!(source is Component)) return;
            foreach (var f in source.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
                if (Copied(f.FieldType)) f.SetValue(target, Remap(f.GetValue(source), map));
        }

        internal static bool Load(string name)
        {
            if (!scenes.TryGetValue(name, out var build))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded: it is not registered.");
                return false;
            }
            foreach (var g in objects.Where(g => g.transform.parent == null && !g.kept).ToList()) Object.Destroy(g);
            activeScene = name;
            building++;
            build();
            building--;
            foreach (var g in objects.Where(g => g.transform.parent == null && g.activeSelf).ToList()) Propagate(g, true);
            return true;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() => new Scene { name = World.activeScene };

        /// <summary>
        /// The scene is swapped immediately in this stub, inside the call; Unity's LoadScene does
        /// not load at once but completes the load in the next frame.
        /// </summary>
        public static void LoadScene(string sceneName) => World.Load(sceneName);

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            var op = new AsyncOperation { scene = sceneName };
            World.loads.Add(op);
            return op;
        }
    }
}
