// Stand-in for Unity's engine (static services), not Unity: simulated time, the data folder,
// PlayerPrefs in a file, Unity's JsonUtility rules (handed on to Newtonsoft.Json), Resources and logs.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public enum SystemLanguage
    {
        Chinese,
        English,
        ChineseSimplified,
        ChineseTraditional,
        Unknown
    }

    /// <summary>Every frame is 1/60 s, so runs repeat exactly.</summary>
    public static class Time
    {
        public static float deltaTime => 1f / 60;
        public static float time => Host.frame / 60f;
        /// <summary>
        /// Equals the simulated clock here, so it ignores wall time and stands still within a
        /// frame; in Unity it counts real seconds since startup, apart from frame timing.
        /// </summary>
        public static float realtimeSinceStartup => time;
    }

    public static class Screen
    {
        /// <summary>
        /// The screen size is fixed at 1080 by 1920 in this stub; Unity reports the actual screen
        /// or window resolution.
        /// </summary>
        public static int width => 1080;
        public static int height => 1920;
    }

    public static class Application
    {
        public static int targetFrameRate = 60;
        public static string persistentDataPath { get; internal set; } = "Data";

        public static void Quit()
        {
            Host.quit = true;
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.WriteLine("[Warning] " + message);
        public static void LogError(object message) => Console.WriteLine("[Error] " + message);

        /// <summary>
        /// Does nothing in this stub; in Unity it draws the line in the Scene view.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color)
        {
        }
    }

    public static class Handheld
    {
        /// <summary>
        /// Only logs a line here; Unity vibrates the device on supported handhelds.
        /// </summary>
        public static void Vibrate() => Debug.Log("Handheld.Vibrate");
    }

    /// <summary>Kept as JSON in PlayerPrefs.json in the data folder; Save writes it.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, string> _values;

        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        static Dictionary<string, string> Values => _values ??= File.Exists(FilePath)
            ? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(FilePath))
            : new Dictionary<string, string>();

        public static string GetString(string key, string defaultValue = "") =>
            Values.TryGetValue(key, out string v) ? v : defaultValue;

        public static void SetString(string key, string value) => Values[key] = value;

        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(Values, Formatting.Indented));
        }
    }

    /// <summary>A data folder stands for one device.</summary>
    public static class SystemInfo
    {
        public const string unsupportedIdentifier = "n/a";

        public static string deviceUniqueIdentifier
        {
            get
            {
                string path = Path.Combine(Application.persistentDataPath, "device-id");
                if (!File.Exists(path))
                {
                    Directory.CreateDirectory(Application.persistentDataPath);
                    File.WriteAllText(path, Guid.NewGuid().ToString("N"));
                }
                return File.ReadAllText(path);
            }
        }
    }

    public static class Resources
    {
        public static T[] LoadAll<T>(string path) where T : Object =>
            Host.resources.TryGetValue(path.TrimEnd('/'), out List<Object> found) ? found.OfType<T>().ToArray() : new T[0];
    }

    /// <summary>
    /// Unity's rules: public and [SerializeField] fields of serializable types, enums as numbers, no
    /// properties, dictionaries or TimeSpan; objects are made without running their constructor.
    /// </summary>
    public static class JsonUtility
    {
        sealed class Rules : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type t) =>
                Serializer.Fields(t).Where(f => !typeof(Object).IsAssignableFrom(f.FieldType)).Cast<MemberInfo>().ToList();

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                JsonProperty p = base.CreateProperty(member, memberSerialization);
                p.Readable = true;
                p.Writable = true;
                return p;
            }

            protected override JsonObjectContract CreateObjectContract(Type t)
            {
                JsonObjectContract c = base.CreateObjectContract(t);
                c.DefaultCreator = () => RuntimeHelpers.GetUninitializedObject(t);
                c.DefaultCreatorNonPublic = false;
                return c;
            }
        }

        static readonly JsonSerializerSettings _settings = new JsonSerializerSettings { ContractResolver = new Rules() };

        public static string ToJson(object obj) => JsonConvert.SerializeObject(obj, _settings);

        public static T FromJson<T>(string json) => JsonConvert.DeserializeObject<T>(json, _settings);
    }

    public sealed class GUIStyleState
    {
        public Color textColor;
    }

    public sealed class GUIStyle
    {
        public int fontSize;
        public GUIStyleState normal = new GUIStyleState();
    }

    /// <summary>No pixels here: the labels OnGUI drew in the last frame are kept as the screen shows them.</summary>
    public static class GUILayout
    {
        internal static List<string> shown = new List<string>();
        internal static List<string> drawing = new List<string>();

        /// <summary>
        /// The style is ignored and only the text is recorded; Unity draws the label with the
        /// style's font size and colour.
        /// </summary>
        public static void Label(string text, GUIStyle style) => drawing.Add(text);
    }
}
