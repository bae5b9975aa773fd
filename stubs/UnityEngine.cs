// Stand-in for the Unity engine (UnityEngine, UnityEngine.SceneManagement): not Unity, just enough of
// its object model, life cycle, coroutines, scenes, saved prefs, resources and audio for the game's
// scripts to run as they would in Unity. The host in example/ builds the scenes and drives the frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        public static GameObject Instantiate(GameObject original, Transform parent)
        {
            var map = new Dictionary<Object, Object>();
            GameObject copy = original.CopyUnder(parent, map);
            copy.name = original.name + "(Clone)";
            // References into the prefab's own hierarchy are pointed at the copy's counterparts.
            foreach (Component c in map.Values.OfType<Component>())
                for (Type t = c.GetType(); t != typeof(Object); t = t.BaseType)
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (f.GetValue(c) is Object o && map.TryGetValue(o, out Object n)) f.SetValue(c, n);
            EngineLoop.Awaken(copy);
            return copy;
        }

        /// <summary>
        /// Removes the object and its children at once and does nothing for a component; Unity also
        /// destroys components, and waits until the frame ends.
        /// </summary>
        public static void Destroy(Object obj) => (obj as GameObject)?.Remove();

        /// <summary>
        /// Casts to GameObject, so passing a component throws InvalidCastException here; Unity
        /// accepts a component and keeps its object.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) => ((GameObject)target).kept = true;

        public static T FindObjectOfType<T>() where T : Object =>
            EngineLoop.Objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<T>().FirstOrDefault();
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool kept, destroyed;
        bool active = true;
        public Transform transform { get; }

        internal GameObject(string name, Transform parent = null)
        {
            this.name = name;
            transform = new Transform { gameObject = this, parent = parent };
            components.Add(transform);
            parent?.children.Add(transform);
            EngineLoop.Objects.Add(this);
        }

        public bool activeSelf => active;
        public bool activeInHierarchy => active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            bool was = activeInHierarchy;
            active = value;
            if (!was && activeInHierarchy) EngineLoop.Awaken(this);
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        // The object, then its children depth first, whatever their active state.
        public T GetComponentInChildren<T>() => Tree().SelectMany(g => g.components.OfType<T>()).FirstOrDefault();

        public T AddComponent<T>() where T : Component, new()
        {
            var c = new T { gameObject = this };
            components.Add(c);
            return c;
        }

        internal IEnumerable<GameObject> Tree() =>
            new[] { this }.Concat(transform.children.ToList().SelectMany(c => c.gameObject.Tree()));

        internal GameObject CopyUnder(Transform parent, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(name, parent) { active = active };
            map[this] = copy;
            map[transform] = copy.transform;
            foreach (Component c in components.Where(c => !(c is Transform)))
            {
                Component k = c.Clone();
                k.gameObject = copy;
                copy.components.Add(k);
                map[c] = k;
            }
            foreach (Transform child in transform.children) child.gameObject.CopyUnder(copy.transform, map);
            return copy;
        }

        internal void Remove()
        {
            foreach (GameObject g in Tree().ToList())
            {
                g.destroyed = true;
                EngineLoop.Objects.Remove(g);
            }
            transform.parent?.children.Remove(transform);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
        internal virtual Component Clone() => (Component)MemberwiseClone();
    }

    public class Transform : Component
    {
        internal Transform parent;
        internal readonly List<Transform> children = new List<Transform>();
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;
        internal List<Routine> routines = new List<Routine>();

        /// <summary>
        /// Returns nothing, where Unity returns the started Coroutine.
        /// </summary>
        public void StartCoroutine(IEnumerator routine)
        {
            var r = new Routine { body = routine };
            routines.Add(r);
            r.Resume(this);
        }

        internal override Component Clone()
        {
            var m = (MonoBehaviour)base.Clone();
            m.awoken = m.started = false;
            m.routines = new List<Routine>();
            return m;
        }
    }

    internal class Routine
    {
        internal IEnumerator body;
        object wait;
        float since;
        internal int frame;

        internal bool Ready => wait is WaitForSeconds w ? Time.time >= since + w.seconds : !(wait is WaitUntil u) || u.predicate();

        internal void Resume(MonoBehaviour owner)
        {
            frame = EngineLoop.frame;
            if (EngineLoop.Call(() => body.MoveNext()))
            {
                wait = body.Current;
                since = Time.time;
            }
            else owner.routines.Remove(this);
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public class WaitUntil
    {
        internal readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) => this.predicate = predicate;
    }

    /// <summary>The frame loop that Unity runs; the host calls Load once and Frame for each frame.</summary>
    internal static class EngineLoop
    {
        internal const float Step = 0.02f;
        internal static readonly List<GameObject> Objects = new List<GameObject>();
        internal static readonly HashSet<KeyCode> Keys = new HashSet<KeyCode>();
        internal static Action<string> BuildScene;
        internal static string activeScene, pendingScene;
        internal static int frame;
        internal static bool quitting, ended;

        static List<MonoBehaviour> Live() =>
            Objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();

        static bool Alive(MonoBehaviour m) => m.gameObject.activeInHierarchy;

        internal static bool Call(Func<bool> step)
        {
            try { return step(); }
            catch (Exception e)
            {
                e = e is TargetInvocationException t ? t.InnerException : e;
                Console.WriteLine($"error: {e.GetType().Name}: {e.Message}");
                return false;
            }
        }

        static void Call(MonoBehaviour m, string method)
        {
            MethodInfo f = m.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (f != null) Call(() => f.Invoke(m, null) == null);
        }

        internal static void Awaken(GameObject root)
        {
            foreach (GameObject g in root.Tree().ToList())
                foreach (MonoBehaviour m in g.components.OfType<MonoBehaviour>().ToList())
                    if (!m.awoken && g.activeInHierarchy)
                    {
                        m.awoken = true;
                        Call(m, "Awake");
                    }
        }

        internal static void Load(string scene)
        {
            pendingScene = null;
            foreach (GameObject g in Objects.Where(g => g.transform.parent == null && !g.kept).ToList()) g.Remove();
            activeScene = scene;
            BuildScene(scene);
            foreach (GameObject g in Objects.Where(g => g.transform.parent == null).ToList()) Awaken(g);
        }

        internal static void Frame()
        {
            frame++;
            Time.time = frame * Step;
            foreach (MonoBehaviour m in Live())
                if (!m.started && Alive(m))
                {
                    m.started = true;
                    Call(m, "Start");
                }
            // The enabled flag is never checked, so Start and Update reach disabled behaviours
            // too; Unity calls neither on a disabled script.
            foreach (MonoBehaviour m in Live()) if (Alive(m)) Call(m, "Update");
            foreach (MonoBehaviour m in Live())
                foreach (Routine r in m.routines.ToList())
                    if (Alive(m) && r.frame < frame && r.Ready) r.Resume(m);
            Keys.Clear();
            if (pendingScene != null) Load(pendingScene);
            if (quitting && !ended)
            {
                foreach (MonoBehaviour m in Live()) Call(m, "OnApplicationQuit");
                ended = true;
            }
        }
    }

    public static class Time
    {
        public static float time { get; internal set; }
    }

    public static class Random
    {
        static readonly System.Random rng = new System.Random();
        public static int Range(int min, int max) => min < max ? rng.Next(min, max) : min;
        /// <summary>
        /// Never returns max itself, while Unity's float Range can return max.
        /// </summary>
        public static float Range(float min, float max) => min + (float)rng.NextDouble() * (max - min);
    }

    public static class Mathf
    {
        /// <summary>
        /// Math.Clamp throws ArgumentException when min exceeds max; Unity's Mathf.Clamp returns a
        /// value instead.
        /// </summary>
        public static int Clamp(int value, int min, int max) => Math.Clamp(value, min, max);
        public static int FloorToInt(float f) => (int)Math.Floor(f);
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b)
        {
            this.r = r; this.g = g; this.b = b; a = 1;
        }
        public static Color green => new Color(0, 1, 0);
        public static Color red => new Color(1, 0, 0);
        public static Color white => new Color(1, 1, 1);
    }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y)
        {
            this.x = x; this.y = y;
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine("log: " + message);
        public static void LogError(object message) => Console.WriteLine("error: " + message);
    }

    public static class Application
    {
        public static void Quit() => EngineLoop.quitting = true;
    }

    public enum KeyCode { Escape }

    public static class Input
    {
        public static bool GetKeyDown(KeyCode key) => EngineLoop.Keys.Contains(key);
    }

    /// <summary>Saved values, kept in a file in the working directory and written on each change.</summary>
    public static class PlayerPrefs
    {
        const string FileName = "PlayerPrefs.txt";
        static readonly Dictionary<string, string> values = File.Exists(FileName)
            ? File.ReadAllLines(FileName).Select(l => l.Split('\t')).ToDictionary(p => p[0], p => p[1])
            : new Dictionary<string, string>();

        /// <summary>
        /// Rewrites the whole file on every SetInt, SetString or DeleteAll; Unity by default writes
        /// prefs on quit or on PlayerPrefs.Save, which this stub lacks.
        /// </summary>
        static void Save() => File.WriteAllLines(FileName, values.Select(p => p.Key + "\t" + p.Value));
        public static bool HasKey(string key) => values.ContainsKey(key);
        public static int GetInt(string key) => values.TryGetValue(key, out string v) && int.TryParse(v, out int i) ? i : 0;
        public static string GetString(string key) => values.TryGetValue(key, out string v) ? v : "";
        public static void SetInt(string key, int value) => SetString(key, value.ToString());
        public static void SetString(string key, string value)
        {
            values[key] = value;
            Save();
        }
        public static void DeleteAll()
        {
            values.Clear();
            Save();
        }
    }

    /// <summary>
    /// LoadAll ignores its type argument and reads only WAV files, as AudioClips; Unity returns
    /// every asset of the given type under that Resources path.
    /// </summary>
    public static class Resources
    {
        /// <summary>One AudioClip per WAV file in Resources/path beside the program.</summary>
        public static Object[] LoadAll(string path, Type systemTypeInstance) =>
            Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "Resources", path), "*.wav").OrderBy(f => f)
                .Select(f => (Object)new AudioClip(Path.GetFileNameWithoutExtension(f), WavLength(File.ReadAllBytes(f)))).ToArray();

        static float WavLength(byte[] wav)
        {
            int byteRate = BitConverter.ToInt32(wav, 28);
            for (int at = 12; at + 8 <= wav.Length; at += 8 + BitConverter.ToInt32(wav, at + 4))
                if (System.Text.Encoding.ASCII.GetString(wav, at, 4) == "data") return BitConverter.ToInt32(wav, at + 4) / (float)byteRate;
            return 0;
        }
    }

    public class AudioClip : Object
    {
        internal readonly float length;
        internal AudioClip(string name, float length)
        {
            this.name = name;
            this.length = length;
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        float end;
        public bool isPlaying => Time.time < end;

        public void Play()
        {
            end = Time.time + clip.length;
            Speak(clip);
        }

        public void PlayOneShot(AudioClip shot) => Speak(shot);

        void Speak(AudioClip c) => Console.WriteLine($"speaker: {c?.name} at volume {volume:0.##}");
    }

    public enum TouchScreenKeyboardType { Default }

    public class TouchScreenKeyboard
    {
        /// <summary>
        /// Always returns null; on a touch device Unity returns the opened keyboard.
        /// </summary>
        public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType = TouchScreenKeyboardType.Default)
        {
            Console.WriteLine("keyboard: would open on a device; none here");
            return null;
        }
    }

    public class Animator : Behaviour
    {
        internal string trigger;
        public void SetTrigger(string name) => trigger = name;
    }

    /// <summary>A named blank placeholder picture.</summary>
    public class Sprite : Object
    {
        internal Sprite(string name) => this.name = name;
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute { }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    public static class SceneManager
    {
        /// <summary>Takes effect at the end of the frame.</summary>
        public static void LoadScene(string sceneName) => EngineLoop.pendingScene = sceneName;
        public static Scene GetActiveScene() => new Scene { name = EngineLoop.activeScene };
    }
}
