// Stand-in for the engine's player loop and the services around it: Engine (the host's part:
// scenes, prefabs, one frame at a time), Resources, Application, Debug, PlayerPrefs, Time, Screen.
// Nothing runs by itself: the host calls Engine.Frame().
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>Where everything that the stand-ins print goes.</summary>
        public static TextWriter Out = Console.Out;
        /// <summary>The host's builders, one a scene; Application.LoadLevel(i) runs Scenes[i].</summary>
        public static readonly Dictionary<int, Action> Scenes = new Dictionary<int, Action>();
        public static bool Quit;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
        static List<GameObject> building;
        static readonly List<GameObject> doomed = new List<GameObject>();
        static readonly List<(MonoBehaviour owner, IEnumerator routine)> coroutines = new List<(MonoBehaviour, IEnumerator)>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        internal static int levelToLoad = -1;

        public static void Print(string line) => Out.WriteLine(line);

        /// <summary>Builds a prefab: its objects stay out of the scene and get no messages.</summary>
        public static void Prefab(string name, Func<GameObject> build) => prefabs[name] = Build(build).root;

        /// <summary>Loads scene 0, as the engine does at launch.</summary>
        public static void Start() => LoadLevel(0);

        static (GameObject root, List<GameObject> made) Build(Func<GameObject> build)
        {
            List<GameObject> outer = building;
            building = new List<GameObject>();
            try { return (build(), building); }
            finally { building = outer; }
        }

        internal static void Register(GameObject go)
        {
            if (building != null) building.Add(go);
            else { go.live = true; objects.Add(go); }
        }

        static void WakeAll(List<GameObject> made)
        {
            foreach (GameObject go in made) { go.live = true; objects.Add(go); }
            foreach (GameObject go in made)
                foreach (Component c in go.components.ToArray())
                    if (c is MonoBehaviour b && !b.awoken && go.activeInHierarchy) Wake(b);
        }

        internal static void Wake(MonoBehaviour b)
        {
            if (!b.awoken) { b.awoken = true; Send(b, "Awake"); }
            if (b.running) Send(b, "OnEnable");
        }

        internal static void Activate(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour b && go.activeInHierarchy) Wake(b);
            foreach (Transform child in go.transform.children.ToArray())
                if (child.gameObject.activeSelf) Activate(child.gameObject);
        }

        internal static List<MonoBehaviour> Running(GameObject go)
        {
            List<MonoBehaviour> list = new List<MonoBehaviour>();
            foreach (GameObject o in Subtree(go))
                foreach (Component c in o.components) if (c is MonoBehaviour b && b.awoken && b.running) list.Add(b);
            return list;
        }

        static IEnumerable<GameObject> Subtree(GameObject go)
        {
            yield return go;
            foreach (Transform child in go.transform.children.ToArray())
                foreach (GameObject o in Subtree(child.gameObject)) yield return o;
        }

        /// <summary>Calls a script's method of that name, private ones too; false when it has none.</summary>
        internal static bool Send(MonoBehaviour b, string name, params object[] args)
        {
            Type type = b.GetType();
            if (!methods.TryGetValue((type, name), out MethodInfo m))
            {
                for (Type t = type; m == null && t != null; t = t.BaseType)
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args.Length);
                methods[(type, name)] = m;
            }
            if (m == null) return false;
            try
            {
                object result = m.Invoke(b, args);
                if (result is IEnumerator routine) StartCoroutine(b, routine);
            }
            catch (TargetInvocationException e) { Report(e.InnerException); }
            return true;
        }

        static void Report(Exception e) =>
            Print(e.GetType().Name + ": " + e.Message + " " + (e.StackTrace ?? "").Split('\n')[0].Trim());

        internal static void StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (Step(routine)) coroutines.Add((owner, routine));
        }

        static bool Step(IEnumerator routine)
        {
            try { return routine.MoveNext(); }
            catch (Exception e) { Report(e); return false; }
        }

        internal static GameObject Clone(GameObject original)
        {
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            (GameObject root, List<GameObject> made) = Build(() => Copy(original, null, map));
            root.name = original.name + "(Clone)";
            foreach (Object copy in map.Values)
            {
                if (!(copy is Component c) || c is Transform) continue;
                for (Type t = c.GetType(); t != typeof(Component); t = t.BaseType)
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (typeof(Object).IsAssignableFrom(f.FieldType) && f.GetValue(c) is Object o && map.TryGetValue(o, out Object inside))
                            f.SetValue(c, inside);
            }
            WakeAll(made);
            return root;
        }

        static GameObject Copy(GameObject original, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject go = new GameObject(original.name) { tag = original.tag };
            if (!original.activeSelf) go.SetActive(false);
            Transform from = original.transform, to = go.transform;
            to.parent = parent;
            to.localPosition = from.localPosition;
            to.localRotation = from.localRotation;
            to.localScale = from.localScale;
            map[original] = go;
            map[from] = to;
            foreach (Component c in original.components)
            {
                if (c is Transform) continue;
                Component copy = (Component)c.Copy();
                copy.gameObject = go;
                if (copy is MonoBehaviour b) b.awoken = b.started = false;
                go.components.Add(copy);
                map[c] = copy;
            }
            foreach (Transform child in from.children) Copy(child.gameObject, to, map);
            return go;
        }

        internal static void DestroyLater(GameObject go)
        {
            if (!doomed.Contains(go)) doomed.Add(go);
        }

        internal static void DestroyNow(GameObject go)
        {
            if (go.destroyed) return;
            foreach (MonoBehaviour b in go.live ? Running(go) : new List<MonoBehaviour>()) Send(b, "OnDisable");
            go.transform.parent?.children.Remove(go.transform);
            foreach (GameObject o in Subtree(go).ToList())
            {
                o.destroyed = true;
                foreach (Component c in o.components) c.destroyed = true;
                objects.Remove(o);
            }
        }

        internal static void LoadLevel(int index)
        {
            foreach (GameObject go in objects.ToArray())
                if (go.transform.parent == null && !go.keep) DestroyNow(go);
            WakeAll(Build(() => { Scenes[index](); return null; }).made);
        }

        static List<MonoBehaviour> Scripts() => objects.SelectMany(go => go.components).OfType<MonoBehaviour>().ToList();

        /// <summary>One frame of the engine's player loop.</summary>
        public static void Frame()
        {
            Input.BeginFrame();
            foreach (MonoBehaviour b in Scripts())
                if (!b.started && b.running) { b.started = true; Send(b, "Start"); }
            if (Time.timeScale != 0f)
            {
                // FixedUpdate and a physics step run exactly once per frame here, and not at all
                // while timeScale is 0. Unity runs as many fixed steps per frame as the elapsed
                // time calls for, which can be none or several.
                foreach (MonoBehaviour b in Scripts()) if (b.started && b.running) Send(b, "FixedUpdate");
                Physics.Step();
            }
            foreach (MonoBehaviour b in Scripts()) if (b.started && b.running) Send(b, "Update");
            foreach ((MonoBehaviour owner, IEnumerator routine) c in coroutines.ToArray())
                if (!c.owner.running || !Step(c.routine)) coroutines.Remove(c);
            foreach (MonoBehaviour b in Scripts()) if (b.started && b.running) Send(b, "LateUpdate");
            foreach (GameObject go in doomed.ToArray()) DestroyNow(go);
            doomed.Clear();
            if (levelToLoad > -1)
            {
                int index = levelToLoad;
                levelToLoad = -1;
                LoadLevel(index);
            }
            Input.EndFrame();
        }

        internal static IEnumerable<T> Live<T>() where T : Component =>
            objects.Where(go => go.activeInHierarchy).SelectMany(go => go.components).OfType<T>();
    }

    public static class Resources
    {
        public static Object Load(string path, Type systemTypeInstance) =>
            Engine.prefabs.TryGetValue(path, out GameObject prefab) && systemTypeInstance.IsInstanceOfType(prefab) ? prefab : null;
    }

    public enum RuntimePlatform { IPhonePlayer, Android }

    public static class Application
    {
        /// <summary>
        /// Always Android here. Unity reports the platform the player actually runs on.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.Android;
        public static void LoadLevel(int index) => Engine.levelToLoad = index;
        /// <summary>
        /// Only prints the link. Unity opens it on the device.
        /// </summary>
        public static void OpenURL(string url) => Engine.Print("[page] opened " + url);
        /// <summary>
        /// Only sets the flag that the host's loops check, and the current frame still runs to its
        /// end. Unity ends the player.
        /// </summary>
        public static void Quit() { Engine.Print("[app] quit"); Engine.Quit = true; }
    }

    public static class Debug
    {
        public static void Log(object message) => Engine.Print("[log] " + message);
    }

    /// <summary>Kept in a file (File, set by the host), written on every change.</summary>
    public static class PlayerPrefs
    {
        public static string File = "prefs.txt";
        static Dictionary<string, object> values;

        static Dictionary<string, object> Values
        {
            get
            {
                if (values != null) return values;
                values = new Dictionary<string, object>();
                if (System.IO.File.Exists(File))
                    foreach (string line in System.IO.File.ReadAllLines(File))
                    {
                        string[] p = line.Split('\t');
                        if (p.Length != 3) continue;
                        values[p[0]] = p[1] == "int" ? int.Parse(p[2], CultureInfo.InvariantCulture)
                            : p[1] == "float" ? float.Parse(p[2], CultureInfo.InvariantCulture) : (object)p[2];
                    }
                return values;
            }
        }

        public static IEnumerable<KeyValuePair<string, object>> All => Values.OrderBy(kv => kv.Key, StringComparer.Ordinal);

        static T Get<T>(string key, T defaultValue) => Values.TryGetValue(key, out object v) && v is T t ? t : defaultValue;
        /// <summary>
        /// Every Set writes the whole file at once. Unity keeps changes in memory until Save is
        /// called or the application quits.
        /// </summary>
        static void Set(string key, object value) { Values[key] = value; Save(); }

        public static int GetInt(string key, int defaultValue = 0) => Get(key, defaultValue);
        public static float GetFloat(string key, float defaultValue = 0f) => Get(key, defaultValue);
        public static string GetString(string key, string defaultValue = "") => Get(key, defaultValue);
        public static void SetInt(string key, int value) => Set(key, value);
        public static void SetFloat(string key, float value) => Set(key, value);
        public static void SetString(string key, string value) => Set(key, value);
        public static void DeleteAll() { Values.Clear(); Save(); }

        public static void Save() => System.IO.File.WriteAllLines(File, Values.Select(kv =>
            kv.Key + "\t" + (kv.Value is int ? "int" : kv.Value is float ? "float" : "string") + "\t" + Convert.ToString(kv.Value, CultureInfo.InvariantCulture)));
    }

    public static class Time
    {
        public static float timeScale = 1f;
        public static float fixedDeltaTime => 0.02f;
        /// <summary>
        /// A fixed 0.02 s scaled by timeScale. Unity measures the real time each frame took.
        /// </summary>
        public static float deltaTime => 0.02f * timeScale;
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    /// <summary>A phone's screen, as the host sets it.</summary>
    public static class Screen
    {
        /// <summary>
        /// The host sets these fields. Unity reads the screen size and dpi from the device, and the
        /// game cannot assign them.
        /// </summary>
        public static int width = 1280, height = 720;
        public static float dpi = 320f;
        public static int sleepTimeout;
        public static Resolution currentResolution => new Resolution { width = width, height = height };
    }
}
