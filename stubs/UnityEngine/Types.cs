// Stand-in for Unity's value types and services (UnityEngine): vectors, colours, maths, time,
// input fed by the host, screen, camera, player prefs, resources, logging and the application.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0); }
        public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }
        public override string ToString() { return "(" + x.ToString("0.00") + ", " + y.ToString("0.00") + ")"; }
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z = 0) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
        public static Vector3 one { get { return new Vector3(1, 1, 1); } }
        public static Vector3 up { get { return new Vector3(0, 1, 0); } }
        public static Vector3 down { get { return new Vector3(0, -1, 0); } }
        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
        public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
        public static Vector3 operator *(float d, Vector3 a) { return a * d; }
        public static Vector3 operator /(Vector3 a, float d) { return new Vector3(a.x / d, a.y / d, a.z / d); }
        public static bool operator ==(Vector3 a, Vector3 b) { return a.x == b.x && a.y == b.y && a.z == b.z; }
        public static bool operator !=(Vector3 a, Vector3 b) { return !(a == b); }
        public override bool Equals(object o) { return o is Vector3 v && v == this; }
        public override int GetHashCode() { return (x, y, z).GetHashCode(); }
        public static Vector3 Scale(Vector3 a, Vector3 b) { return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z); }
        public static Vector3 Lerp(Vector3 a, Vector3 b, float t) { t = Mathf.Clamp01(t); return a + (b - a) * t; }
        public override string ToString() { return "(" + x.ToString("0.00") + ", " + y.ToString("0.00") + ", " + z.ToString("0.00") + ")"; }
    }

    public struct Vector4
    {
        public float x, y, z, w;
        public Vector4(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
    }

    public struct Quaternion
    {
        /// <summary>
        /// Keeps only the Euler angles it was built from; unlike Unity, there are no rotation
        /// components or rotation maths.
        /// </summary>
        internal Vector3 euler;
        public static Quaternion identity { get { return new Quaternion(); } }
        public static Quaternion Euler(Vector3 e) { return new Quaternion { euler = e }; }
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color white { get { return new Color(1, 1, 1); } }
        public static Color black { get { return new Color(0, 0, 0); } }
    }

    public struct Rect
    {
        public float x, y, width, height;
        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
        public Vector2 position { get { return new Vector2(x, y); } }
    }

    public static class Mathf
    {
        public static float Abs(float f) { return Math.Abs(f); }
        public static int Abs(int f) { return Math.Abs(f); }
        public static int FloorToInt(float f) { return (int)Math.Floor(f); }
        public static int CeilToInt(float f) { return (int)Math.Ceiling(f); }
        public static int RoundToInt(float f) { return (int)Math.Round(f); }
        public static float Max(float a, float b) { return Math.Max(a, b); }
        public static int Max(int a, int b) { return Math.Max(a, b); }
        public static float Min(float a, float b) { return Math.Min(a, b); }
        public static int Min(int a, int b) { return Math.Min(a, b); }
        public static float Pow(float a, float b) { return (float)Math.Pow(a, b); }
        public static float Clamp01(float v) { return Math.Max(0, Math.Min(1, v)); }
    }

    public static class Random
    {
        /// <summary>
        /// Seeded from RANDOM_SEED when that parses as an integer, so runs can be repeated;
        /// otherwise seeded as System.Random chooses.
        /// </summary>
        static System.Random rng = int.TryParse(Environment.GetEnvironmentVariable("RANDOM_SEED"), out int seed) ? new System.Random(seed) : new System.Random();
        public static void InitState(int seed) { rng = new System.Random(seed); }
        public static int Range(int min, int max) { return max <= min ? min : rng.Next(min, max); }
        public static float Range(float min, float max) { return min + (float)rng.NextDouble() * (max - min); }
    }

    public static class Time
    {
        /// <summary>
        /// Every frame lasts exactly this long, whatever real time passes, unlike Unity, which
        /// measures each frame.
        /// </summary>
        public const float Step = 1f / 60f;
        public static float timeScale = 1;
        public static float deltaTime { get { return Step * timeScale; } }
        public static float unscaledDeltaTime { get { return Step; } }
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        /// <summary>
        /// Counts fixed steps, not wall-clock time as in Unity.
        /// </summary>
        public static float realtimeSinceStartup { get { return unscaledTime; } }
        public static float timeSinceLevelLoad { get { return time - levelStart; } }
        static float levelStart;
        internal static void Advance() { time += deltaTime; unscaledTime += Step; }
        internal static void LevelLoaded() { levelStart = time; }
        internal static void Restart() { time = unscaledTime = levelStart = 0; timeScale = 1; }
    }

    public enum KeyCode { Escape, C, P }
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position;
        public TouchPhase phase;
    }

    /// <summary>Input as the host delivers it: keys for one frame, touches, the mouse.</summary>
    public static class Input
    {
        static readonly HashSet<KeyCode> down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
        static readonly List<Touch> touches = new List<Touch>();
        public static Vector3 mousePosition;
        static bool mouseHeld;

        /// <summary>
        /// Marks the key both down and up in the same frame, unlike Unity, where up comes on the
        /// frame of release.
        /// </summary>
        public static void PressKey(KeyCode k) { down.Add(k); up.Add(k); }
        /// <summary>Puts a finger down at a screen point (Began), moves it on (Stationary), or lifts it (Ended).</summary>
        public static void SetTouch(int finger, Vector2 screen, TouchPhase phase)
        {
            touches.RemoveAll(t => t.fingerId == finger);
            touches.Add(new Touch { fingerId = finger, position = screen, phase = phase });
            mousePosition = screen;
            mouseHeld = phase != TouchPhase.Ended && phase != TouchPhase.Canceled;
        }
        internal static void NextFrame()
        {
            down.Clear(); up.Clear();
            touches.RemoveAll(t => t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled);
            for (int i = 0; i < touches.Count; i++) { var t = touches[i]; t.phase = TouchPhase.Stationary; touches[i] = t; }
        }
        public static bool GetKeyDown(KeyCode k) { return down.Contains(k); }
        public static bool GetKeyUp(KeyCode k) { return up.Contains(k); }
        public static bool GetMouseButton(int b) { return b == 0 && mouseHeld; }
        public static int touchCount { get { return touches.Count; } }
        public static Touch GetTouch(int i) { return touches[i]; }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed portrait size, unlike Unity, which reports the real display.
        /// </summary>
        public static int width { get { return 1080; } }
        public static int height { get { return 1920; } }
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5;
        public float aspect { get { return (float)Screen.width / Screen.height; } }
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            var c = transform.position;
            // Orthographic mapping only: with size 5 and aspect 1080/1920 = 0.5625, the screen
            // corner (1080, 1920) lands 2.8125 right of and 5 above the camera.
            return new Vector3(c.x + (p.x / Screen.width - 0.5f) * 2 * orthographicSize * aspect, c.y + (p.y / Screen.height - 0.5f) * 2 * orthographicSize, p.z);
        }
        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            var c = transform.position;
            return new Vector3(((p.x - c.x) / (2 * orthographicSize * aspect) + 0.5f) * Screen.width, ((p.y - c.y) / (2 * orthographicSize) + 0.5f) * Screen.height, p.z);
        }
    }

    public static class Debug
    {
        /// <summary>
        /// Fixed to false, whatever the build.
        /// </summary>
        public static bool isDebugBuild { get { return false; } }
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogWarning(object message) { Console.WriteLine("warning: " + message); }
        public static void LogError(object message) { Console.WriteLine("error: " + message); }
    }

    public enum RuntimePlatform { Android }

    public static class Application
    {
        public static int targetFrameRate;
        public static bool quitRequested;
        /// <summary>
        /// Platform and mobile flag are fixed to Android and true, whatever machine runs the host.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
        public static bool isMobilePlatform { get { return true; } }
        public static bool isEditor { get { return false; } }
        public static string identifier { get { return "com.example.game"; } }
        public static string persistentDataPath
        {
            get { var p = Path.GetFullPath(Environment.GetEnvironmentVariable("GAME_DATA") ?? "gamedata"); Directory.CreateDirectory(p); return p; }
        }
        public static void OpenURL(string url) { Console.WriteLine("open url: " + url); }
        /// <summary>Writes the player prefs, as Unity does on quit, and ends the host.</summary>
        public static void Quit() { PlayerPrefs.Save(); Console.WriteLine("quit"); quitRequested = true; }
    }

    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier
        {
            get { return Environment.GetEnvironmentVariable("DEVICE_ID") ?? (File.Exists("/etc/machine-id") ? File.ReadAllText("/etc/machine-id").Trim() : "device"); }
        }
    }

    /// <summary>Player prefs in $GAME_DATA/playerprefs.json, read at first use, written by Save.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, object> data;
        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "playerprefs.json"); } }
        static Dictionary<string, object> Data
        {
            get
            {
                if (data != null) return data;
                data = new Dictionary<string, object>();
                if (File.Exists(FilePath))
                    foreach (var p in JsonDocument.Parse(File.ReadAllText(FilePath)).RootElement.EnumerateObject())
                        data[p.Name] = p.Value.ValueKind == JsonValueKind.Number ? (object)p.Value.GetInt32() : p.Value.GetString();
                return data;
            }
        }
        /// <summary>Forgets what was read, so the next use reads the file again.</summary>
        public static void Reload() { data = null; }
        public static int GetInt(string key, int def = 0) { return Data.TryGetValue(key, out var v) && v is int i ? i : def; }
        public static string GetString(string key, string def = "") { return Data.TryGetValue(key, out var v) && v is string s ? s : def; }
        public static void SetInt(string key, int v) { Data[key] = v; }
        public static void SetString(string key, string v) { Data[key] = v; }
        public static bool HasKey(string key) { return Data.ContainsKey(key); }
        public static void DeleteKey(string key) { Data.Remove(key); }
        public static void DeleteAll() { Data.Clear(); }
        public static void Save() { File.WriteAllText(FilePath, JsonSerializer.Serialize(Data)); }
    }

    public class TextAsset : Object
    {
        public string text { get; private set; }
        public TextAsset(string text) { this.text = text; }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject, new() { return new T(); }
    }

    public static class Resources
    {
        public static Object Load(string path)
        {
            foreach (var ext in new[] { ".json", ".txt" })
            {
                var f = Path.Combine(AppContext.BaseDirectory, "Resources", path + ext);
                // Only .json or .txt files under Resources beside the program are found, and only
                // as TextAsset; Unity loads any kind of asset, so asking Load<T> for another type
                // gives null here.
                if (File.Exists(f)) return new TextAsset(File.ReadAllText(f)) { name = Path.GetFileName(path) };
            }
            return null;
        }
        public static T Load<T>(string path) where T : Object { return Load(path) as T; }
    }

    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Class)]
    public class CreateAssetMenuAttribute : Attribute { public string fileName, menuName; public int order; }
}
