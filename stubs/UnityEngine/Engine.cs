// Stand-in for Unity's engine services: Debug, Application, Screen, PlayerPrefs (a file under
// persistentDataPath), Random, Resources, scenes, Handheld, the math types and the script attributes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>
    /// Maps Unity's engine calls onto plain .NET. Log calls raise Application.logMessageReceived,
    /// and version, data path and screen width read Host's fields. Preferences live in a JSON
    /// dictionary that reloads whenever Host.DataPath changes, and resources and scenes go through
    /// Host's registries. Host's frame calls PlayerPrefs.Flush, so changed preferences reach the
    /// file at the end of each frame, unlike Unity, which writes them on Save or on quit. LogType
    /// has only three of Unity's values and lacks Warning and Assert.
    /// </summary>
    public enum LogType { Error, Log, Exception }

    public static class Debug
    {
        public static void Log(object message) { Write(message, "", LogType.Log); }

        public static void LogError(object message) { Write(message, Environment.StackTrace, LogType.Error); }

        public static void LogException(Exception e) { Write(e.GetType().Name + ": " + e.Message, e.StackTrace, LogType.Exception); }

        static void Write(object message, string stack, LogType type)
        {
            Application.Report(message == null ? "Null" : message.ToString(), stack ?? "", type);
        }
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;

        internal static void Report(string condition, string stack, LogType type) { logMessageReceived?.Invoke(condition, stack, type); }

        public static string version { get { return Host.Version; } }

        public static string persistentDataPath { get { return Host.DataPath; } }
    }

    public static class Screen
    {
        public static int width { get { return Host.ScreenWidth; } }
    }

    public static class Handheld
    {
        /// <summary>
        /// This only logs and never vibrates a device, unlike Unity's Handheld.Vibrate.
        /// </summary>
        public static void Vibrate() { Debug.Log("[Handheld] Vibrate"); }
    }

    public static class Random
    {
        static System.Random rng = new System.Random();

        public static void InitState(int seed) { rng = new System.Random(seed); }

        /// <summary>An int in [min, max): max is exclusive.</summary>
        public static int Range(int min, int max) { return max <= min ? min : min + rng.Next(max - min); }

        /// <summary>A float in [min, max]: both ends inclusive.</summary>
        public static float Range(float min, float max) { return min + (float)rng.NextDouble() * (max - min); }
    }

    /// <summary>Int, float and string preferences kept as JSON in a file under persistentDataPath.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, JsonElement> values;
        static string loadedFrom;
        static bool dirty;

        static string FilePath { get { return Path.Combine(Host.DataPath, "PlayerPrefs.json"); } }

        static Dictionary<string, JsonElement> Values
        {
            get
            {
                if (values == null || loadedFrom != FilePath)
                {
                    loadedFrom = FilePath;
                    values = File.Exists(loadedFrom)
                        ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(loadedFrom))
                        : new Dictionary<string, JsonElement>();
                    dirty = false;
                }
                return values;
            }
        }

        internal static void Reload() { values = null; }

        static void Set(string key, object value)
        {
            Values[key] = JsonSerializer.SerializeToElement(value);
            dirty = true;
        }

        public static void SetInt(string key, int value) { Set(key, value); }

        public static void SetFloat(string key, float value) { Set(key, (double)value); }

        public static void SetString(string key, string value) { Set(key, value); }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return Values.TryGetValue(key, out JsonElement e) && e.ValueKind == JsonValueKind.Number && e.TryGetInt32(out int v) ? v : defaultValue;
        }

        public static float GetFloat(string key, float defaultValue = 0f)
        {
            return Values.TryGetValue(key, out JsonElement e) && e.ValueKind == JsonValueKind.Number ? (float)e.GetDouble() : defaultValue;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return Values.TryGetValue(key, out JsonElement e) && e.ValueKind == JsonValueKind.String ? e.GetString() : defaultValue;
        }

        public static bool HasKey(string key) { return Values.ContainsKey(key); }

        public static void Save()
        {
            Directory.CreateDirectory(Host.DataPath);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(Values));
            dirty = false;
        }

        internal static void Flush()
        {
            if (dirty && values != null && loadedFrom == FilePath) Save();
        }
    }

    public static class Resources
    {
        /// <summary>A registered prefab under "Prefabs/", else null; any other path is a blank placeholder.</summary>
        public static Object Load(string path)
        {
            return Host.LoadPrefab(path);
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            if (path.StartsWith("Prefabs/")) return Host.LoadPrefab(path);
            string name = path.Substring(path.LastIndexOf('/') + 1);
            // These are named placeholders and no file is read, unlike Unity, which loads the
            // asset itself. Any type other than AudioClip or Sprite gives null here even when the
            // file exists.
            if (systemTypeInstance == typeof(AudioClip)) return new AudioClip { name = name };
            if (systemTypeInstance == typeof(Sprite)) return new Sprite { name = name, path = path };
            return null;
        }

        /// <summary>Every resource under Assets/Resources/PATH, one a file: the folder that a build packs, found above
        /// the program's own folder whatever the working folder is.</summary>
        public static T[] LoadAll<T>(string path) where T : Object
        {
            string root = AppContext.BaseDirectory;
            while (root != null && !Directory.Exists(Path.Combine(root, "Assets", "Resources", path))) root = Path.GetDirectoryName(root);
            List<T> found = new List<T>();
            if (root == null) return found.ToArray();
            foreach (string file in Directory.GetFiles(Path.Combine(root, "Assets", "Resources", path)))
            {
                if (!file.EndsWith(".meta")) found.Add((T)Load(path + "/" + Path.GetFileNameWithoutExtension(file), typeof(T)));
            }
            return found.ToArray();
        }
    }

    public class AsyncOperation
    {
        internal string sceneName;
        public float progress { get; internal set; }
        public bool isDone { get; internal set; }
        public bool allowSceneActivation = true;
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        /// <summary>
        /// The type argument is dropped, so nothing adds the required component, unlike Unity,
        /// which adds it along with the script.
        /// </summary>
        public RequireComponent(Type requiredComponent) { }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteInEditMode : Attribute
    {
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

        public static Vector3 zero { get { return new Vector3(0, 0, 0); } }

        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }

        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }

        public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
    }

    /// <summary>A rotation kept as its Euler angles, enough for the rotations the scripts set and read.</summary>
    public struct Quaternion
    {
        public Vector3 eulerAngles;

        public static Quaternion Euler(Vector3 euler) { return new Quaternion { eulerAngles = euler }; }
    }

    public struct Rect
    {
        public float x, y, width, height;
        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>Swaps to the scene on the next frame; roots not kept by DontDestroyOnLoad are destroyed.</summary>
        public static void LoadScene(string sceneName) { Host.pendingScene = sceneName; }

        /// <summary>Progress climbs to 0.9 and waits there until allowSceneActivation is true.</summary>
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            AsyncOperation op = new AsyncOperation { sceneName = sceneName };
            Host.asyncOps.Add(op);
            return op;
        }
    }
}
