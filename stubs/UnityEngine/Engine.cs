// Stand-in for Unity's static services: Time, Debug, Application, PlayerPrefs (kept in a file
// under persistentDataPath), Resources (assets registered by the host), Input (set by the host),
// Screen, SystemInfo, QualitySettings, Gizmos, the yield instructions and the attributes.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static float realtimeSinceStartup { get; internal set; }
        public static float timeScale { get; set; } = 1f;
        public static float fixedDeltaTime { get; set; } = 0.02f;
    }

    public static class Debug
    {
        internal static readonly List<string> errors = new List<string>();

        /// <summary>
        /// Always false here; in Unity it is true in the Editor and in development builds.
        /// </summary>
        public static bool isDebugBuild => false;
        public static void Log(object message) => Console.Out.WriteLine(message?.ToString() ?? "Null");

        public static void LogError(object message)
        {
            errors.Add(message?.ToString());
            Console.Error.WriteLine(message);
        }

        public static void LogException(Exception exception)
        {
            errors.Add(exception.ToString());
            Console.Error.WriteLine(exception);
        }

        /// <summary>
        /// Draws nothing here; in Unity the ray shows in the Editor's Scene view.
        /// </summary>
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
    }

    public enum RuntimePlatform { Android }

    public static class Application
    {
        /// <summary>
        /// Fixed here; Unity returns the version set in the Player settings.
        /// </summary>
        public static string version => "1.0.0";
        /// <summary>
        /// Always Android here, whatever machine runs it; Unity reports the platform the player
        /// actually runs on.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.Android;
        public static int targetFrameRate { get; set; } = -1;

        /// <summary>The folder named by GAME_DATA, else ./game-data.</summary>
        public static string persistentDataPath
        {
            get
            {
                var path = Path.GetFullPath(Environment.GetEnvironmentVariable("GAME_DATA") ?? "game-data");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        /// <summary>
        /// Only logs here; in a built Unity player Quit closes the application.
        /// </summary>
        public static void Quit() => Debug.Log("Application.Quit");
        /// <summary>
        /// Only logs here; Unity hands the address to the device's browser or matching app.
        /// </summary>
        public static void OpenURL(string url) => Debug.Log("Application.OpenURL " + url);
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, object> values;
        static string loadedFrom;

        static Dictionary<string, object> Values
        {
            get
            {
                var file = Path.Combine(Application.persistentDataPath, "playerprefs.txt");
                if (values != null && loadedFrom == file) return values;
                values = new Dictionary<string, object>();
                loadedFrom = file;
                if (File.Exists(file))
                    foreach (var parts in File.ReadAllLines(file).Select(l => l.Split('\t')).Where(p => p.Length == 3))
                    {
                        var text = Uri.UnescapeDataString(parts[2]);
                        values[Uri.UnescapeDataString(parts[1])] = parts[0] == "i" ? int.Parse(text, CultureInfo.InvariantCulture) : (object)text;
                    }
                return values;
            }
        }

        /// <summary>
        /// Every SetInt, SetString and DeleteAll rewrites the whole file at once here, whereas
        /// Unity keeps changes in memory until PlayerPrefs.Save or the application quits.
        /// </summary>
        static void Write(string key, object value)
        {
            var all = Values;
            if (key != null) all[key] = value;
            File.WriteAllLines(loadedFrom, all.Select(kv => (kv.Value is int ? "i" : "s") + "\t" + Uri.EscapeDataString(kv.Key) + "\t" +
                                                             Uri.EscapeDataString(Convert.ToString(kv.Value, CultureInfo.InvariantCulture))));
        }

        public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        public static void SetInt(string key, int value) => Write(key, value);
        public static string GetString(string key, string defaultValue = "") => Values.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
        public static void SetString(string key, string value) => Write(key, value ?? "");
        public static bool HasKey(string key) => Values.ContainsKey(key);

        public static void DeleteAll()
        {
            Values.Clear();
            Write(null, null);
        }
    }

    public static class Resources
    {
        internal static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

        public static Object Load(string path) => assets.TryGetValue(path, out var asset) ? asset : null;

        public static Object Load(string path, Type systemTypeInstance)
        {
            var asset = Load(path);
            if (asset is GameObject go && typeof(Component).IsAssignableFrom(systemTypeInstance)) return go.GetComponent(systemTypeInstance);
            return systemTypeInstance.IsInstanceOfType(asset) ? asset : null;
        }

        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));
    }

    public enum KeyCode { None, A, D, S, Escape }
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public TouchPhase phase { get; set; }
        public Vector2 position { get; set; }
    }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
        internal static readonly List<Touch> touches = new List<Touch>();
        // The phone has no mouse: the host's taps reach the scripts as OnMouseDown and OnMouseUp.
        public static Vector3 mousePosition => Vector3.zero;
        public static int touchCount => touches.Count;
        public static Touch GetTouch(int index) => touches[index];
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static bool GetKeyUp(KeyCode key) => up.Contains(key);
        /// <summary>
        /// Always false here, as are GetMouseButton and GetMouseButtonUp; by default Unity on a
        /// phone also reports the first touch as mouse button 0.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => false;
        public static bool GetMouseButton(int button) => false;
        public static bool GetMouseButtonUp(int button) => false;

        internal static void EndFrame()
        {
            down.Clear();
            up.Clear();
            touches.Clear();
        }
    }

    public static class Screen
    {
        /// <summary>
        /// A fixed portrait size here; Unity reports the real screen's width and height.
        /// </summary>
        public static int width => 1080;
        public static int height => 1920;
    }

    public static class SystemInfo
    {
        /// <summary>A stable id for this machine.</summary>
        public static string deviceUniqueIdentifier =>
            Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(Environment.MachineName))).ToLowerInvariant();
    }

    public static class QualitySettings
    {
        public static int vSyncCount { get; set; } = 1;
    }

    public static class Gizmos
    {
        public static Color color { get; set; }
        public static void DrawWireSphere(Vector3 center, float radius) { }
    }

    public class YieldInstruction { }
    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class AsyncOperation : YieldInstruction
    {
        public float progress { get; internal set; }
        public bool isDone { get; internal set; }
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SpaceAttribute : Attribute
    {
        public SpaceAttribute(float height) { }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class RequireComponent : Attribute
    {
        public RequireComponent(Type requiredComponent) { }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CreateAssetMenuAttribute : Attribute
    {
        public string fileName { get; set; }
        public string menuName { get; set; }
        public int order { get; set; }
    }
}

namespace UnityEngine.Serialization
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class FormerlySerializedAsAttribute : Attribute
    {
        public FormerlySerializedAsAttribute(string oldName) { }
    }
}

namespace UnityEngine.Assertions
{
    public static class Assert
    {
        public static void IsTrue(bool condition) { if (!condition) throw new Exception("Assertion failed"); }
    }
}
