// Stand-in for Unity's rendering, sound, animation, physics, web and scene-loading parts
// (UnityEngine, UnityEngine.Audio, UnityEngine.SceneManagement, UnityEngine.Analytics). What only
// draws or plays keeps its state; sounds print "sound: <clip>", animator clips can end in an event.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace UnityEngine
{
    public class Texture : Object { public int width, height; }
    public enum TextureFormat { RGB24 }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { }
        /// <summary>
        /// Copies no pixels, unlike Unity, which reads the screen into the texture; here the
        /// texture never holds pixel data.
        /// </summary>
        public void ReadPixels(Rect source, int x, int y) { }
        public void Apply() { }
        public void Resize(int w, int h) { width = w; height = h; }
        /// <summary>A blank (black) image of this size as PNG.</summary>
        public byte[] EncodeToPNG()
        {
            var ms = new MemoryStream();
            ms.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            var ihdr = new MemoryStream();
            WriteInt(ihdr, width); WriteInt(ihdr, height); ihdr.Write(new byte[] { 8, 2, 0, 0, 0 });
            Chunk(ms, "IHDR", ihdr.ToArray());
            var raw = new byte[(width * 3 + 1) * height];
            var z = new MemoryStream();
            using (var zs = new ZLibStream(z, CompressionLevel.Fastest, true)) zs.Write(raw);
            Chunk(ms, "IDAT", z.ToArray());
            Chunk(ms, "IEND", new byte[0]);
            return ms.ToArray();
        }
        /// <summary>
        /// Gives the same blank PNG bytes as EncodeToPNG, where Unity would encode a JPEG.
        /// </summary>
        public byte[] EncodeToJPG() { return EncodeToPNG(); }
        /// <summary>Takes the size from a PNG's header; false for anything that is not a PNG.</summary>
        public bool LoadImage(byte[] data)
        {
            if (data == null || data.Length < 24 || data[1] != 'P' || data[2] != 'N' || data[3] != 'G') return false;
            width = ReadInt(data, 16); height = ReadInt(data, 20);
            return true;
        }
        static int ReadInt(byte[] d, int o) { return d[o] << 24 | d[o + 1] << 16 | d[o + 2] << 8 | d[o + 3]; }
        static void WriteInt(Stream s, int v) { s.Write(new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v }); }
        static void Chunk(Stream s, string type, byte[] data)
        {
            WriteInt(s, data.Length);
            var td = System.Text.Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
            s.Write(td);
            uint crc = 0xffffffff;
            foreach (var b in td) { crc ^= b; for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xedb88320 ^ (crc >> 1) : crc >> 1; }
            WriteInt(s, (int)~crc);
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture;
        public static Sprite Create(Texture2D tex, Rect rect, Vector2 pivot) { return new Sprite { texture = tex, name = tex?.name }; }
    }

    public static class ScreenCapture
    {
        public static void CaptureScreenshot(string fileName)
        {
            // Saves a blank image of the fixed screen size, not what was drawn as Unity does.
            File.WriteAllBytes(Path.Combine(Application.persistentDataPath, fileName), new Texture2D(Screen.width, Screen.height).EncodeToPNG());
        }
    }

    public class Renderer : Component { public bool enabled = true; }
    public class SpriteRenderer : Renderer { public Sprite sprite; public Color color = Color.white; }
    public class GUIText : Behaviour { public string text; public Color color; }
    public class Collider2D : Behaviour { }
    public class BoxCollider2D : Collider2D { }
    public struct RaycastHit2D { public Vector2 point; }

    public class ParticleSystem : Component
    {
        public bool isPlaying;
        public MinMaxGradient startColor;
        public void Play() { isPlaying = true; }
        /// <summary>A view on this system: what is set through it is kept on the system, as in Unity.</summary>
        public MainModule main { get { return new MainModule { system = this }; } }
        public struct MainModule
        {
            internal ParticleSystem system;
            public MinMaxGradient startColor { get { return system.startColor; } set { system.startColor = value; } }
        }
        public struct MinMaxGradient { public Color colorMin, colorMax; public MinMaxGradient(Color a, Color b) { colorMin = a; colorMax = b; } }
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1, pitch = 1;
        /// <summary>
        /// Set by Play and cleared only by Stop; in Unity it turns false on its own once the clip
        /// ends.
        /// </summary>
        public bool isPlaying;
        public Audio.AudioMixerGroup outputAudioMixerGroup;
        public void Play() { isPlaying = true; Console.WriteLine("sound: " + (clip != null ? clip.name : "none")); }
        public void Stop() { isPlaying = false; }
        public void PlayOneShot(AudioClip c) { Console.WriteLine("sound: " + (c != null ? c.name : "none")); }
    }

    /// <summary>Records the state played; a clip declared with an end event sends it when it ends.</summary>
    public class Animator : Behaviour
    {
        public string currentState;
        public Dictionary<string, KeyValuePair<float, string>> clipEvents = new Dictionary<string, KeyValuePair<float, string>>();
        float endsAt;
        static readonly List<Animator> running = new List<Animator>();
        static Animator() { Engine.Updaters += Tick; }

        public void AddClipEvent(string state, float length, string method) { clipEvents[state] = new KeyValuePair<float, string>(length, method); }
        public void Play(string state)
        {
            currentState = state;
            if (clipEvents.TryGetValue(state, out var ev)) { endsAt = Time.time + ev.Key; if (!running.Contains(this)) running.Add(this); }
        }
        static void Tick()
        {
            foreach (var a in running.ToList())
            {
                if (a.destroyed || Time.time < a.endsAt) continue;
                running.Remove(a);
                if (a.gameObject.activeInHierarchy && a.clipEvents.TryGetValue(a.currentState, out var ev)) a.gameObject.SendMessage(ev.Value);
            }
        }
    }

    public class AsyncOperation
    {
        public float progress;
        public bool isDone;
    }

    /// <summary>A web request: file:// is read from disk; nothing else is reachable here.</summary>
    public class WWW
    {
        public string url, error;
        public byte[] bytes;
        /// <summary>
        /// Finished at construction because the file is read synchronously, while a Unity request
        /// completes over later frames.
        /// </summary>
        public bool isDone = true;
        public WWW(string url)
        {
            this.url = url;
            try
            {
                if (url.StartsWith("file://")) bytes = File.ReadAllBytes(new Uri(url).LocalPath);
                else error = "Cannot resolve destination host";
            }
            catch (Exception e) { error = e.Message; }
        }
        public string text { get { return bytes == null ? string.Empty : System.Text.Encoding.UTF8.GetString(bytes); } }
        public Texture2D texture { get { var t = new Texture2D(2, 2); t.LoadImage(bytes); return t; } }
    }

    public class GUILayoutOption { }
    public static class GUILayout
    {
        public static void BeginArea(Rect r) { }
        public static void EndArea() { }
        public static void BeginVertical() { }
        public static void EndVertical() { }
        public static void BeginHorizontal() { }
        public static void EndHorizontal() { }
        public static void FlexibleSpace() { }
        public static void Space(float f) { }
        public static void Label(string text, params GUILayoutOption[] o) { }
        public static GUILayoutOption Width(float w) { return new GUILayoutOption(); }
        public static GUILayoutOption Height(float h) { return new GUILayoutOption(); }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixerGroup : Object { }
}

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult { Ok }
    public static class Analytics
    {
        /// <summary>
        /// The data argument is ignored and nothing is sent; the result is always Ok.
        /// </summary>
        public static AnalyticsResult CustomEvent(string name, IDictionary<string, object> data)
        {
            Console.WriteLine("analytics: " + name);
            return AnalyticsResult.Ok;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene { public string name; }

    /// <summary>Scenes are registered by the host by name; loading one unloads the old one and builds it.</summary>
    public static class SceneManager
    {
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static Scene active;
        public static void RegisterScene(string name, Action build) { scenes[name] = build; }
        public static Scene GetActiveScene() { return active; }
        public static void LoadScene(string name)
        {
            Engine.Unload();
            active = new Scene { name = name };
            Time.LevelLoaded();
            // An unregistered name throws from the dictionary lookup, and the swap happens at once
            // rather than on the next frame as in Unity.
            Engine.Build(scenes[name]);
        }
        public static AsyncOperation LoadSceneAsync(string name)
        {
            var op = new AsyncOperation();
            Action tick = null;
            tick = () =>
            {
                // Progress goes 0.3, then 0.6, then 0.9 on the third update, which loads the
                // scene; unlike Unity, there is no way to hold activation back.
                op.progress = Math.Min(0.9f, op.progress + 0.3f);
                if (op.progress < 0.9f) return;
                Engine.Updaters -= tick;
                op.progress = 1;
                op.isDone = true;
                LoadScene(name);
            };
            Engine.Updaters += tick;
            return op;
        }
    }
}
