// Stand-in for Unity's player loop (UnityEngine is not here). Engine is this stand-in's own
// host-facing API, not Unity's: the host registers scene builders, loads a scene and runs frames.
// Also here: Time, Random, PlayerPrefs, Debug, Application and AsyncOperation.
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
        public const float FrameTime = 1f / 60f;

        internal static readonly List<GameObject> s_objects = new List<GameObject>();
        internal static readonly List<Object> s_to_destroy = new List<Object>();
        internal static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
        private static readonly List<Timer> s_timers = new List<Timer>();
        private static readonly Dictionary<string, Action> s_scenes = new Dictionary<string, Action>();
        private static readonly Dictionary<(Type, string, int), MethodInfo> s_methods = new Dictionary<(Type, string, int), MethodInfo>();
        private static HashSet<(Collider2D, Collider2D)> s_contacts = new HashSet<(Collider2D, Collider2D)>();
        private static readonly Queue<Vector2> s_taps = new Queue<Vector2>();
        private static GameObject s_pressed;
        private static Vector2 s_press_position;
        private static bool s_touching;
        private static bool s_building;
        internal static double s_time;
        internal static int s_frame;
        internal static AsyncOperation s_loading;

        /// <summary>Exceptions thrown by the scripts' messages, logged and kept as Unity does.</summary>
        public static readonly List<Exception> Errors = new List<Exception>();

        public static void AddScene(string name, Action build) { s_scenes[name] = build; }

        /// <summary>Forgets every object, the clock, input and sign-in, and reads the prefs anew.</summary>
        public static void Reset()
        {
            s_objects.Clear();
            s_to_destroy.Clear();
            s_coroutines.Clear();
            s_timers.Clear();
            s_contacts.Clear();
            s_taps.Clear();
            s_pressed = null;
            s_touching = false;
            s_time = 0;
            s_frame = 0;
            s_loading = null;
            Errors.Clear();
            Camera.s_all.Clear();
            Input.s_touches = new Touch[0];
            AudioListener.volume = 1;
            Social.Active = new SocialPlatforms.Local();
            PlayerPrefs.s_values = null;
        }

        /// <summary>
        /// Destroys every object not kept by DontDestroyOnLoad, builds the scene with no messages
        /// sent, then wakes and enables every active component.
        /// </summary>
        public static void LoadScene(string name)
        {
            foreach (GameObject go in s_objects.ToArray())
            {
                if (go.transform.parent == null && !go.m_keep)
                {
                    destroyNow(go);
                }
            }
            int first = s_objects.Count;
            s_building = true;
            try
            {
                s_scenes[name]();
            }
            finally
            {
                s_building = false;
            }
            foreach (GameObject go in s_objects.GetRange(first, s_objects.Count - first))
            {
                if (IsLive(go) && go.activeInHierarchy)
                {
                    foreach (MonoBehaviour mb in go.m_components.OfType<MonoBehaviour>().ToArray())
                    {
                        Wake(mb);
                        Enable(mb);
                    }
                }
            }
        }

        /// <summary>Marks an object as a template outside the scene: it gets no messages and is not found.</summary>
        public static GameObject MakePrefab(GameObject go)
        {
            go.m_prefab = true;
            return go;
        }

        /// <summary>A finger taps this screen pixel on the next frame and lifts on the one after.</summary>
        public static void Tap(float x, float y) { s_taps.Enqueue(new Vector2(x, y)); }

        public static void Run(float seconds)
        {
            for (int i = 0; i < Math.Round(seconds / FrameTime); i++)
            {
                Step();
            }
        }

        /// <summary>One frame: physics and triggers, touch, Start and Update, invokes, coroutines,
        /// animation, end of frame, destruction and the pending scene switch.</summary>
        public static void Step()
        {
            s_frame++;
            s_time += FrameTime;
            startAll();
            physics();
            touch();
            startAll();
            foreach (MonoBehaviour mb in behaviours())
            {
                if (mb.m_started && Runs(mb))
                {
                    Send(mb, "Update");
                }
            }
            foreach (Timer t in s_timers.ToArray())
            {
                if (t.m_owner == null)
                {
                    s_timers.Remove(t);
                }
                else if (s_time >= t.m_time - 1e-6)
                {
                    if (t.m_repeat > 0)
                    {
                        t.m_time += t.m_repeat;
                    }
                    else
                    {
                        s_timers.Remove(t);
                    }
                    t.m_action();
                }
            }
            resume(c => !c.m_end_of_frame && c.m_frame < s_frame && s_time >= c.m_wake_time - 1e-6);
            foreach (Animation a in components<Animation>())
            {
                a.tick();
            }
            resume(c => c.m_end_of_frame);
            foreach (Object o in s_to_destroy.ToArray())
            {
                if (o is GameObject go)
                {
                    destroyNow(go);
                }
                else if (o is Component c)
                {
                    c.gameObject.m_components.Remove(c);
                    if (c is MonoBehaviour mb)
                    {
                        Disable(mb);
                        Send(mb, "OnDestroy");
                    }
                    c.m_destroyed = true;
                }
                else if (o != null)
                {
                    o.m_destroyed = true;
                }
            }
            s_to_destroy.Clear();
            if (s_loading != null && s_loading.allowSceneActivation)
            {
                AsyncOperation op = s_loading;
                s_loading = null;
                LoadScene(op.m_scene);
            }
        }

        internal static bool IsLive(GameObject go)
        {
            return !s_building && !go.m_destroyed && !go.transform.root.gameObject.m_prefab;
        }

        internal static bool Runs(Behaviour b)
        {
            return !b.m_destroyed && b.enabled && IsLive(b.gameObject) && b.gameObject.activeInHierarchy;
        }

        internal static void Wake(MonoBehaviour mb)
        {
            if (!mb.m_awoken)
            {
                mb.m_awoken = true;
                Send(mb, "Awake");
            }
        }

        internal static void Enable(MonoBehaviour mb)
        {
            if (mb.enabled && !mb.m_on_enabled)
            {
                mb.m_on_enabled = true;
                Send(mb, "OnEnable");
            }
        }

        internal static void Disable(MonoBehaviour mb)
        {
            if (mb.m_on_enabled)
            {
                mb.m_on_enabled = false;
                Send(mb, "OnDisable");
            }
        }

        /// <summary>Sends Awake and OnEnable, or OnDisable, through the hierarchy whose activity changed.</summary>
        internal static void ActiveChanged(GameObject root)
        {
            if (!IsLive(root))
            {
                return;
            }
            bool active = root.activeInHierarchy;
            foreach (GameObject go in hierarchy(root))
            {
                foreach (MonoBehaviour mb in go.m_components.OfType<MonoBehaviour>().ToArray())
                {
                    if (active)
                    {
                        Wake(mb);
                        Enable(mb);
                    }
                    else
                    {
                        Disable(mb);
                        s_coroutines.ForEach(c => c.m_done |= c.m_owner == mb);
                    }
                }
            }
        }

        private static IEnumerable<GameObject> hierarchy(GameObject root)
        {
            yield return root;
            foreach (Transform child in root.transform.m_children.ToArray())
            {
                if (child.gameObject.m_active)
                {
                    foreach (GameObject go in hierarchy(child.gameObject))
                    {
                        yield return go;
                    }
                }
            }
        }

        private static void destroyNow(GameObject go)
        {
            if (go.m_destroyed)
            {
                return;
            }
            if (go.activeInHierarchy)
            {
                go.SetActive(false);
            }
            foreach (Transform child in go.transform.m_children.ToArray())
            {
                destroyNow(child.gameObject);
            }
            foreach (Component c in go.m_components)
            {
                if (c is MonoBehaviour mb && mb.m_awoken && IsLive(go))
                {
                    Send(mb, "OnDestroy");
                }
                c.m_destroyed = true;
            }
            go.transform.parent?.m_children.Remove(go.transform);
            go.m_destroyed = true;
            go.transform.m_destroyed = true;
            s_objects.Remove(go);
        }

        /// <summary>Finds a message by name on the most derived class that declares it, private or not.</summary>
        private static MethodInfo method(Type type, string name, int args)
        {
            if (!s_methods.TryGetValue((type, name, args), out MethodInfo m))
            {
                for (Type t = type; m == null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args);
                }
                s_methods[(type, name, args)] = m;
            }
            return m;
        }

        internal static object Call(MonoBehaviour mb, string name, params object[] args)
        {
            MethodInfo m = method(mb.GetType(), name, args.Length);
            try
            {
                return m?.Invoke(mb, args);
            }
            catch (TargetInvocationException e)
            {
                Errors.Add(e.InnerException);
                Console.Error.WriteLine("Exception in " + mb.GetType().Name + "." + name + ": " + e.InnerException);
                return null;
            }
        }

        /// <summary>Calls the message if the script has it; false when it has none.</summary>
        internal static bool Send(MonoBehaviour mb, string name, params object[] args)
        {
            if (method(mb.GetType(), name, args.Length) == null)
            {
                return false;
            }
            Call(mb, name, args);
            return true;
        }

        internal static void Advance(Coroutine c)
        {
            try
            {
                if (c.m_done || !c.m_routine.MoveNext())
                {
                    c.m_done = true;
                    return;
                }
            }
            catch (Exception e)
            {
                Errors.Add(e);
                Console.Error.WriteLine("Exception in coroutine of " + c.m_owner.GetType().Name + ": " + e);
                c.m_done = true;
                return;
            }
            object current = c.m_routine.Current;
            c.m_frame = s_frame;
            c.m_end_of_frame = current is WaitForEndOfFrame;
            c.m_wake_time = s_time + (current is WaitForSeconds w ? w.m_seconds : 0);
        }

        private static void resume(Func<Coroutine, bool> due)
        {
            foreach (Coroutine c in s_coroutines.ToArray())
            {
                if (!c.m_done && c.m_owner == null)
                {
                    c.m_done = true;
                }
                if (!c.m_done && due(c))
                {
                    Advance(c);
                }
            }
            s_coroutines.RemoveAll(c => c.m_done);
        }

        private class Timer
        {
            internal Object m_owner;
            internal double m_time, m_repeat;
            internal Action m_action;
        }

        /// <summary>Runs the action after the delay, and every repeat seconds after that if repeat is above 0, while the owner lives.</summary>
        internal static void After(Object owner, float delay, float repeat, Action action)
        {
            s_timers.Add(new Timer { m_owner = owner, m_time = s_time + delay, m_repeat = repeat, m_action = action });
        }

        internal static IEnumerable<T> components<T>()
        {
            return s_objects.ToArray().Where(go => IsLive(go) && go.activeInHierarchy).SelectMany(go => go.m_components.OfType<T>());
        }

        private static IEnumerable<MonoBehaviour> behaviours() { return components<MonoBehaviour>().ToArray(); }

        private static void startAll()
        {
            foreach (MonoBehaviour mb in behaviours())
            {
                if (!mb.m_started && Runs(mb))
                {
                    mb.m_started = true;
                    Send(mb, "Start");
                }
            }
        }

        /// <summary>Moves bodies, holds springs, then sends trigger enter and exit messages.</summary>
        private static void physics()
        {
            // Bodies move once per frame by velocity times FrameTime, with no gravity, forces or
            // collisions, whereas Unity steps 2D physics at Time.fixedDeltaTime and applies
            // gravity to dynamic bodies.
            foreach (Rigidbody2D body in components<Rigidbody2D>())
            {
                body.transform.position += (Vector3)(body.velocity * FrameTime);
            }
            foreach (SpringJoint2D joint in components<SpringJoint2D>())
            {
                joint.hold();
            }
            Collider2D[] colliders = components<Collider2D>().Where(c => c.enabled).ToArray();
            HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Length; i++)
            {
                for (int j = i + 1; j < colliders.Length; j++)
                {
                    Collider2D a = colliders[i], b = colliders[j];
                    // Any two enabled colliders under different roots whose bounds overlap in x
                    // and y get trigger messages. Unity sends OnTriggerEnter2D only when one
                    // collider is a trigger and a Rigidbody2D is involved, so this stub sends more
                    // trigger messages than Unity would.
                    if (a.transform.root != b.transform.root && overlap(a.bounds, b.bounds))
                    {
                        contacts.Add((a, b));
                        if (!s_contacts.Contains((a, b)))
                        {
                            trigger(a, b, "OnTriggerEnter2D");
                        }
                    }
                }
            }
            foreach ((Collider2D a, Collider2D b) in s_contacts)
            {
                // A pair that ended because a collider was switched off or its object left is
                // dropped without a message.
                if (!contacts.Contains((a, b)) && Runs(a) && Runs(b))
                {
                    trigger(a, b, "OnTriggerExit2D");
                }
            }
            s_contacts = contacts;
        }

        internal static bool overlap(Bounds a, Bounds b)
        {
            return a.min.x <= b.max.x && a.max.x >= b.min.x && a.min.y <= b.max.y && a.max.y >= b.min.y;
        }

        private static void trigger(Collider2D a, Collider2D b, string message)
        {
            foreach ((Collider2D self, Collider2D other) in new[] { (a, b), (b, a) })
            {
                foreach (MonoBehaviour mb in self.gameObject.m_components.OfType<MonoBehaviour>().ToArray())
                {
                    if (Runs(mb))
                    {
                        Send(mb, message, other);
                    }
                }
            }
        }

        /// <summary>
        /// Turns a queued tap into a touch that begins this frame with OnMouseDown on the nearest
        /// collider under it, and ends the next frame with OnMouseUp on that same object.
        /// </summary>
        private static void touch()
        {
            Input.s_touches = new Touch[0];
            if (s_touching)
            {
                Input.s_touches = new[] { new Touch { position = s_press_position, phase = TouchPhase.Ended } };
                if (s_pressed != null && IsLive(s_pressed) && s_pressed.activeInHierarchy)
                {
                    s_pressed.SendMessage("OnMouseUp");
                }
                s_pressed = null;
                s_touching = false;
            }
            else if (s_taps.Count > 0)
            {
                s_press_position = s_taps.Dequeue();
                s_touching = true;
                Input.s_touches = new[] { new Touch { position = s_press_position, phase = TouchPhase.Began } };
                Camera cam = Camera.main;
                Vector3 point = cam.ViewportToWorldPoint(new Vector3(s_press_position.x / Screen.width, s_press_position.y / Screen.height, 0));
                Collider2D hit = components<Collider2D>()
                    .Where(c => c.enabled && overlap(c.bounds, new Bounds(point, Vector3.zero)))
                    .OrderBy(c => c.transform.position.z).FirstOrDefault();
                s_pressed = hit?.gameObject;
                s_pressed?.SendMessage("OnMouseDown");
            }
        }

        internal static T Instantiate<T>(T original, Vector3? position, Quaternion? rotation) where T : Object
        {
            GameObject source = original as GameObject ?? (original as Component).gameObject;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            List<Component> copied = new List<Component>();
            GameObject copy = cloneTree(source, map, copied);
            foreach (Component c in copied)
            {
                copyFields(c, (Component)map[c], map);
            }
            copy.transform.m_local_position = position ?? source.transform.position;
            copy.transform.m_local_rotation = rotation ?? source.transform.rotation;
            copy.transform.m_local_scale = source.transform.lossyScale;
            if (IsLive(copy) && copy.activeInHierarchy)
            {
                ActiveChanged(copy);
            }
            return (T)map[original];
        }

        private static GameObject cloneTree(GameObject source, Dictionary<Object, Object> map, List<Component> copied)
        {
            GameObject copy = new GameObject(source.name) { tag = source.tag, m_active = source.m_active };
            map[source] = copy;
            map[source.transform] = copy.transform;
            copy.transform.m_local_position = source.transform.m_local_position;
            copy.transform.m_local_rotation = source.transform.m_local_rotation;
            copy.transform.m_local_scale = source.transform.m_local_scale;
            foreach (Component c in source.m_components)
            {
                Component n = (Component)Activator.CreateInstance(c.GetType());
                n.gameObject = copy;
                copy.m_components.Add(n);
                map[c] = n;
                copied.Add(c);
            }
            foreach (Transform child in source.transform.m_children)
            {
                GameObject c = cloneTree(child.gameObject, map, copied);
                copy.transform.m_children.Add(c.transform);
                c.transform.m_parent = copy.transform;
            }
            return copy;
        }

        /// <summary>Copies every field, pointing references inside the copied hierarchy at their copies.</summary>
        private static void copyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            // Every instance field declared below MonoBehaviour is copied, private and
            // non-serialized ones included, with lists rebuilt element by element. Unity's
            // Instantiate copies only serialized fields and leaves the rest at the values the
            // constructor and field initializers give.
            for (Type t = from.GetType(); t != typeof(Component); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (t != typeof(MonoBehaviour))
                    {
                        f.SetValue(to, copyValue(f.GetValue(from), map));
                    }
                }
            }
        }

        private static object copyValue(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case Object o:
                    return map.TryGetValue(o, out Object copy) ? copy : o;
                case Array a:
                    Array b = (Array)a.Clone();
                    for (int i = 0; i < b.Length; i++)
                    {
                        b.SetValue(copyValue(a.GetValue(i), map), i);
                    }
                    return b;
                case IList list when value.GetType().IsGenericType:
                    IList n = (IList)Activator.CreateInstance(value.GetType());
                    foreach (object e in list)
                    {
                        n.Add(copyValue(e, map));
                    }
                    return n;
                case IDictionary d:
                    return Activator.CreateInstance(value.GetType(), d);
                default:
                    return value;
            }
        }
    }

    public static class Time
    {
        public static float time { get { return (float)Engine.s_time; } }
        /// <summary>
        /// Always exactly 1/60 in this stub, unlike Unity, where it is the measured length of the
        /// last frame.
        /// </summary>
        public static float deltaTime { get { return Engine.FrameTime; } }
        /// <summary>
        /// A fixed 0.02 with no setter here, while Unity lets this value be set.
        /// </summary>
        public static float fixedDeltaTime { get { return 0.02f; } }
    }

    public static class Random
    {
        private static System.Random s_random = new System.Random();

        public static void InitState(int seed) { s_random = new System.Random(seed); }

        /// <summary>A value from 0 to 1, both included.</summary>
        public static float value { get { return (float)(s_random.Next(0, (1 << 24) + 1) / (double)(1 << 24)); } }

        public static float Range(float min, float max) { return min + (max - min) * value; }

        /// <summary>The upper bound is excluded; min itself when the range is empty.</summary>
        public static int Range(int min, int max) { return max <= min ? min : s_random.Next(min, max); }
    }

    /// <summary>Kept in a plain text file, PlayerPrefs.txt, under Application.persistentDataPath.</summary>
    public static class PlayerPrefs
    {
        internal static Dictionary<string, string> s_values;

        private static string file { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

        private static Dictionary<string, string> values
        {
            get
            {
                if (s_values == null)
                {
                    s_values = new Dictionary<string, string>();
                    if (File.Exists(file))
                    {
                        foreach (string line in File.ReadAllLines(file))
                        {
                            string[] parts = line.Split('\t', 2);
                            s_values[parts[0]] = parts[1];
                        }
                    }
                }
                return s_values;
            }
        }

        private static string get(string key, char type)
        {
            return values.TryGetValue(key, out string v) && v[0] == type ? v.Substring(2) : null;
        }

        private static void set(string key, char type, string value)
        {
            // The file is rewritten on every Set call, whereas Unity writes PlayerPrefs to disk
            // only on PlayerPrefs.Save or when the application quits.
            values[key] = type + "\t" + value;
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllLines(file, values.Select(kv => kv.Key + "\t" + kv.Value));
        }

        public static bool HasKey(string key) { return values.ContainsKey(key); }
        public static int GetInt(string key, int defaultValue = 0) { string v = get(key, 'i'); return v == null ? defaultValue : int.Parse(v, CultureInfo.InvariantCulture); }
        public static float GetFloat(string key, float defaultValue = 0) { string v = get(key, 'f'); return v == null ? defaultValue : float.Parse(v, CultureInfo.InvariantCulture); }
        public static string GetString(string key, string defaultValue = "") { return get(key, 's') ?? defaultValue; }
        public static void SetInt(string key, int value) { set(key, 'i', value.ToString(CultureInfo.InvariantCulture)); }
        public static void SetFloat(string key, float value) { set(key, 'f', value.ToString("R", CultureInfo.InvariantCulture)); }
        public static void SetString(string key, string value) { set(key, 's', value); }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        /// <summary>
        /// Does nothing in this stub, unlike Unity, where it pauses the player in the Editor.
        /// </summary>
        public static void Break() { }
    }

    public static class Application
    {
        private static string s_data_path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.DoNotVerify), "unity-stand-in");

        /// <summary>The host may point this at another folder; the prefs are read anew from there.</summary>
        public static string persistentDataPath
        {
            get { return s_data_path; }
            // Unity's persistentDataPath is read-only, and this setter exists only for the host.
            set { s_data_path = value; PlayerPrefs.s_values = null; }
        }

        /// <summary>
        /// Stored only: frames here always advance by Engine.FrameTime whatever this is set to,
        /// while Unity paces rendering to it.
        /// </summary>
        public static int targetFrameRate { get; set; }

        public static AsyncOperation LoadLevelAsync(string name)
        {
            return Engine.s_loading = new AsyncOperation { m_scene = name };
        }
    }

    /// <summary>The scene switches at the end of the first frame in which allowSceneActivation is true.</summary>
    public class AsyncOperation : YieldInstruction
    {
        internal string m_scene;
        public bool allowSceneActivation { get; set; } = true;
    }
}
