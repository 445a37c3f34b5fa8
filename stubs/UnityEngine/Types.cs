// Engine stand-in, not the engine: maths, time, input, settings, files and logging, with only the
// members that the game's scripts, the example and the tests call.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Imitates the engine's maths, time, input, settings, files and logging: time moves in fixed
    /// frames, random numbers come from a seeded generator, PlayerPrefs keeps a text file, and
    /// Resources reads files beside the built game.
    /// </summary>
    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static Vector2 up => new Vector2(0, 1);
        public static Vector2 operator *(Vector2 v, float d) => new Vector2(v.x * d, v.y * d);
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 one => new Vector3(1, 1, 1);
        public float magnitude => (float)Math.Sqrt(x * x + y * y + z * z);
        public static Vector3 Scale(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator -(Vector3 a) => new Vector3(-a.x, -a.y, -a.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static Vector3 operator *(float d, Vector3 a) => a * d;
    }

    public struct Quaternion
    {
        public float x, y, z, w;
        public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
        public static Quaternion identity => new Quaternion(0, 0, 0, 1);
    }

    public struct Rect
    {
        public float x, y, width, height;
        public float xMax => x + width;
        public float yMax => y + height;
        public void Set(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
    }

    public struct Bounds
    {
        public Vector3 center, size;
        public Bounds(Vector3 center, Vector3 size) { this.center = center; this.size = size; }
        public Vector3 min => center - size * .5f;
        public Vector3 max => center + size * .5f;
    }

    public struct Plane
    {
        public Vector3 normal;
        public float distance;
        public Plane(Vector3 normal, float distance) { this.normal = normal; this.distance = distance; }
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
    }

    public static class Mathf
    {
        public static float Abs(float f) => Math.Abs(f);
        public static float Sign(float f) => f >= 0 ? 1 : -1;
        public static float Round(float f) => (float)Math.Round(f);
        public static float Max(float a, float b) => Math.Max(a, b);
        public static int Clamp(int value, int min, int max) => Math.Clamp(value, min, max);
    }

    /// <summary>Starts from the same seed each run, so that a list of commands plays the same way.</summary>
    public static class Random
    {
        static System.Random random = new System.Random(0);
        public static void InitState(int seed) => random = new System.Random(seed);
        public static int Range(int min, int max) => max > min ? random.Next(min, max) : min;
        public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);
    }

    public static class Time
    {
        public static float timeScale = 1;
        /// <summary>Each frame is 1/60 s of scaled time.</summary>
        public static float deltaTime => timeScale / 60;
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public static class Debug
    {
        public static void Log(object message) => Host.Print("" + message);
        public static void LogError(object message) => Host.Print("Error: " + message);
    }

    public static class SleepTimeout { public const int NeverSleep = -1; }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 720 by 1280 in this stub unless a caller assigns them, unlike Unity, where they
        /// are read-only and follow the real screen.
        /// </summary>
        public static int width = 720, height = 1280, sleepTimeout;
    }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        public static string persistentDataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "heli");
        public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static string loadedLevelName { get; internal set; }
        public static int levelCount => Host.SceneCount;
        public static void LoadLevel(int index) => Host.LoadScene(index);
        public static void LoadLevel(string name) => Host.LoadScene(Host.SceneIndex(name));
        /// <summary>
        /// Only prints the URL in this stub; Unity opens it.
        /// </summary>
        public static void OpenURL(string url) => Host.Print("Open URL: " + url);

        public static void Quit()
        {
            PlayerPrefs.Save();
            Host.Quit = true;
            Host.Print("Quit");
        }

        /// <summary>No pixels are drawn: writes a blank 1x1 PNG.</summary>
        public static void CaptureScreenshot(string path) => File.WriteAllBytes(path, Convert.FromBase64String(
            "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAAC0lEQVR4nGNgAAIAAAUAAXpeqz8AAAAASUVORK5CYII="));
    }

    /// <summary>Kept in prefs.txt under persistentDataPath, a key and a value a line.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;
        static string File => Path.Combine(Application.persistentDataPath, "prefs.txt");
        static Dictionary<string, string> Values => values ??= System.IO.File.Exists(File)
            ? System.IO.File.ReadAllLines(File).Select(l => l.Split('\t')).ToDictionary(p => p[0], p => p[1])
            : new Dictionary<string, string>();

        internal static void Reload() => values = null;
        /// <summary>
        /// Ints and strings share one map in this stub, so GetInt on a key set by SetString parses
        /// its text and throws if it is not a number, where Unity gives the default.
        /// </summary>
        public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out var v) ? int.Parse(v) : defaultValue;
        public static void SetInt(string key, int value) => Values[key] = value.ToString();
        public static string GetString(string key, string defaultValue = "") => Values.TryGetValue(key, out var v) ? v : defaultValue;
        public static void SetString(string key, string value) => Values[key] = value;

        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            System.IO.File.WriteAllLines(File, Values.Select(p => p.Key + "\t" + p.Value));
        }

        public static void DeleteAll()
        {
            values = new Dictionary<string, string>();
            Save();
        }
    }

    /// <summary>Reads the Resources folder beside the built game: .txt and .xml as TextAsset, .png as
    /// Sprite (100 pixels a unit), .wav as AudioClip; null where nothing is found.</summary>
    public static class Resources
    {
        static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

        public static T Load<T>(string path) where T : Object => Load(path) as T;

        public static Object Load(string path)
        {
            if (loaded.TryGetValue(path, out var o)) return o;
            var file = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            var name = Path.GetFileName(path);
            var text = new[] { ".txt", ".xml" }.Select(e => file + e).FirstOrDefault(File.Exists);
            if (text != null) o = new TextAsset(name, File.ReadAllText(text));
            else if (File.Exists(file + ".png"))
            {
                var png = File.ReadAllBytes(file + ".png");
                int Size(int at) => png[at] << 24 | png[at + 1] << 16 | png[at + 2] << 8 | png[at + 3];
                o = new Sprite(name, Size(16) / 100f, Size(20) / 100f);
            }
            else if (File.Exists(file + ".wav")) o = new AudioClip(name);
            return loaded[path] = o;
        }
    }

    public enum KeyCode { Space, LeftShift, W, S, Escape }
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
    public struct Touch { public TouchPhase phase; }

    public static class Input
    {
        internal static HashSet<KeyCode> keys = new HashSet<KeyCode>();
        public static Vector3 acceleration;
        public static Touch[] touches { get; internal set; } = new Touch[0];
        public static int touchCount => touches.Length;
        /// <summary>
        /// Reads the same set as GetKey, so it stays true for as long as the key is in the set,
        /// unlike Unity, where it is true only in the frame the key went down.
        /// </summary>
        public static bool GetKeyDown(KeyCode key) => keys.Contains(key);
        public static bool GetKey(KeyCode key) => keys.Contains(key);
    }
}
