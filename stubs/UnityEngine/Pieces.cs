// Stand-in for Unity (UnityEngine): pieces that would draw, animate or play. Nothing is drawn or
// played here; each keeps its state so that a run can print it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    /// <summary>A blank placeholder with a name.</summary>
    public class Sprite : Object
    {
        public Sprite(string name) { this.name = name; }
    }

    public class AudioClip : Object
    {
        public AudioClip(string name) { this.name = name; }
    }

    public class SpriteRenderer : Behaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class Canvas : Behaviour
    {
    }

    public class TextMesh : Component
    {
        public string text;
    }

    /// <summary>Keeps its bools and the triggers set; a trigger may carry an animation-end event
    /// (set by the host) that then sends its method to this object.</summary>
    public class Animator : Behaviour
    {
        public Dictionary<string, bool> bools { get; } = new Dictionary<string, bool>();
        public List<string> triggers { get; } = new List<string>();
        public Dictionary<string, string> endEvents = new Dictionary<string, string>();

        public void SetBool(string name, bool value) { bools[name] = value; }
        public bool GetBool(string name) { bool value; return bools.TryGetValue(name, out value) && value; }

        public void SetTrigger(string name)
        {
            triggers.Add(name);
            string method;
            if (endEvents.TryGetValue(name, out method)) {
                Engine.Schedule(this, 0f, () => gameObject.SendMessage(method));
            }
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public bool playOnAwake;
        public float volume = 1f;

        /// <summary>Prints the clip's name when the volume is above 0.</summary>
        public void Play()
        {
            if (volume > 0) {
                Debug.Log("[sound] " + (clip == null ? "(none)" : clip.name));
            }
        }
    }

    /// <summary>Orthographic: the viewport spans orthographicSize above and below the camera.</summary>
    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;

        public static Camera main
        {
            get {
                GameObject go = GameObject.FindGameObjectWithTag("MainCamera");
                return go == null ? null : go.GetComponent<Camera>();
            }
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 p = position - transform.position;
            float aspect = (float)Screen.width / Screen.height;
            return new Vector3(p.x / (2 * orthographicSize * aspect) + 0.5f, p.y / (2 * orthographicSize) + 0.5f, p.z);
        }
    }

    public static class GUILayout
    {
        /// <summary>The texts drawn in this frame's OnGUI.</summary>
        public static readonly List<string> drawn = new List<string>();
        public static void Box(string text) { drawn.Add(text); }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
    }

    public class UnityException : Exception
    {
        public UnityException(string message) : base(message) { }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class ExecuteInEditMode : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public readonly Type type;
        public RequireComponent(Type type) { this.type = type; }
    }

    /// <summary>Kept in one file, one key a line (setting UNITY_PREFS, PlayerPrefs.txt in the working
    /// directory unless set), so that progress survives between runs.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;

        static string path { get { return Environment.GetEnvironmentVariable("UNITY_PREFS") ?? "PlayerPrefs.txt"; } }

        static Dictionary<string, string> Values()
        {
            if (values == null) {
                values = File.Exists(path) ? File.ReadAllLines(path).Where(l => l.Contains('\t'))
                    .ToDictionary(l => l.Substring(0, l.IndexOf('\t')), l => l.Substring(l.IndexOf('\t') + 1)) : new Dictionary<string, string>();
            }
            return values;
        }

        static void Set(string key, string value)
        {
            Values()[key] = value;
            File.WriteAllLines(path, values.Select(e => e.Key + "\t" + e.Value));
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            string value;
            int result;
            return Values().TryGetValue(key, out value) && int.TryParse(value, out result) ? result : defaultValue;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            string value;
            return Values().TryGetValue(key, out value) ? value : defaultValue;
        }

        public static void SetInt(string key, int value) { Set(key, value.ToString()); }
        public static void SetString(string key, string value) { Set(key, value); }

        public static void DeleteAll()
        {
            values = new Dictionary<string, string>();
            File.Delete(path);
        }
    }

    public class TextAsset : Object
    {
        public string text { get; private set; }
        public TextAsset(string text) { this.text = text; }
    }

    /// <summary>Text files from Assets/Resources under the working directory, prefabs registered by the host.</summary>
    public static class Resources
    {
        internal static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();

        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

        /// <summary>null when there is nothing under that path, as in Unity.</summary>
        public static Object Load(string path, Type systemTypeInstance)
        {
            if (systemTypeInstance == typeof(GameObject)) {
                GameObject prefab;
                return prefabs.TryGetValue(path, out prefab) ? prefab : null;
            }
            string dir = Path.Combine(Directory.GetCurrentDirectory(), "Assets", "Resources", Path.GetDirectoryName(path));
            string file = Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(path) + ".*").FirstOrDefault() : null;
            return file == null ? null : new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
        }
    }
}
