// Stand-in for the Unity engine (UnityEngine): time, input, logging, saved prefs, resources, web
// requests, the application and screen, the camera, assets and the plain components that the
// scripts only set or call (renderers, colliders, particles, animation, gizmos, textures, Android).
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Net.Http;

namespace UnityEngine
{
    /// <summary>
    /// Imitates the engine for a console run: time, input and screen values are plain fields the
    /// host sets, logging goes to the console and on to Application.logMessageReceived, prefs live
    /// in a text file under persistentDataPath, resources are text files on disk, web requests
    /// block, and most components only keep their fields or log their calls.
    /// </summary>
    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float timeScale = 1f;
    }

    public enum KeyCode { None, A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z, Space, Return, Escape }

    public static class Input
    {
        internal static KeyCode? keyDown, pressed;
        public static bool GetKeyDown(KeyCode key) { return keyDown == key; }
        /// <summary>
        /// Always 0 in this stub, unlike Unity, which returns the axis value from the input
        /// settings.
        /// </summary>
        public static float GetAxis(string axisName) { return 0f; }
    }

    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Debug
    {
        public static void Log(object message) { Write(message, LogType.Log); }
        public static void LogError(object message) { Write(message, LogType.Error); }

        static void Write(object message, LogType type)
        {
            string text = message == null ? "Null" : message.ToString();
            Console.WriteLine(type == LogType.Log ? text : type + ": " + text);
            Application.logMessageReceived?.Invoke(text, string.Empty, type);
        }
    }

    public enum RuntimePlatform { OSXEditor, OSXPlayer, WindowsEditor, IPhonePlayer, Android }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static LogCallback logMessageReceived;
        /// <summary>
        /// Fixed to Android and not the editor, whatever machine runs the program, where Unity
        /// reports the real platform.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
        public static bool isEditor { get { return false; } }
        /// <summary>Set by the host before the scene starts; saved prefs and screenshots go there.</summary>
        public static string persistentDataPath = ".";
        public static int targetFrameRate;
    }

    public static class Screen
    {
        /// <summary>
        /// Writable fields with a fixed portrait size, where Unity's are read-only properties of
        /// the real display.
        /// </summary>
        public static int width = 720;
        public static int height = 1280;
    }

    /// <summary>Kept in PlayerPrefs.txt under Application.persistentDataPath, read again when that path changes.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, int> ints;
        static Dictionary<string, string> strings;
        static string loadedFrom;

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

        static void Load()
        {
            if (loadedFrom == Application.persistentDataPath) return;
            loadedFrom = Application.persistentDataPath;
            ints = new Dictionary<string, int>();
            strings = new Dictionary<string, string>();
            if (!File.Exists(FilePath)) return;
            foreach (string line in File.ReadAllLines(FilePath))
            {
                string[] parts = line.Split('\t', 3);
                if (parts.Length < 3) continue;
                if (parts[0] == "i") ints[parts[1]] = int.Parse(parts[2]);
                else strings[parts[1]] = parts[2];
            }
        }

        public static int GetInt(string key, int defaultValue = 0) { Load(); return ints.TryGetValue(key, out int v) ? v : defaultValue; }
        public static string GetString(string key, string defaultValue = "") { Load(); return strings.TryGetValue(key, out string v) ? v : defaultValue; }
        public static void SetInt(string key, int value) { Load(); strings.Remove(key); ints[key] = value; }
        public static void SetString(string key, string value) { Load(); ints.Remove(key); strings[key] = value; }
        public static bool HasKey(string key) { Load(); return ints.ContainsKey(key) || strings.ContainsKey(key); }
        public static void DeleteKey(string key) { Load(); ints.Remove(key); strings.Remove(key); }
        public static void DeleteAll() { Load(); ints.Clear(); strings.Clear(); Save(); }

        public static void Save()
        {
            Load();
            var lines = new List<string>();
            foreach (var pair in ints) lines.Add("i\t" + pair.Key + "\t" + pair.Value);
            // Line breaks in strings become spaces so each entry keeps to one line of the file,
            // which Unity's stored strings do not do.
            foreach (var pair in strings) lines.Add("s\t" + pair.Key + "\t" + pair.Value.Replace('\n', ' '));
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllLines(FilePath, lines);
        }
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public static class Resources
    {
        /// <summary>The text of Resources/name.txt beside the program, or null.</summary>
        public static Object Load(string path)
        {
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".txt");
            return File.Exists(file) ? new TextAsset { name = path, text = File.ReadAllText(file) } : null;
        }
    }

    /// <summary>A blocking HTTP GET with a short timeout; done as soon as it is made.</summary>
    public class WWW : IDisposable
    {
        static readonly HttpClient client = new HttpClient(new HttpClientHandler { UseProxy = false }) { Timeout = TimeSpan.FromSeconds(3) };
        public string text { get; private set; } = string.Empty;
        public string error { get; private set; }
        public bool isDone { get { return true; } }
        public void Dispose() { }

        public WWW(string url)
        {
            try
            {
                HttpResponseMessage response = client.GetAsync(url).GetAwaiter().GetResult();
                text = response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
                if (!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
            }
            catch (Exception e)
            {
                error = e.Message;
            }
        }
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;
        /// <summary>
        /// Takes the first Camera found and ignores tags, unlike Unity, which returns the first
        /// enabled camera tagged MainCamera.
        /// </summary>
        public static Camera main { get { return FindObjectOfType<Camera>(); } }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject, new() { return new T { name = typeof(T).Name }; }
    }

    public sealed class HideInInspector : Attribute { }

    public sealed class TooltipAttribute : Attribute
    {
        public TooltipAttribute(string tooltip) { }
    }

    public sealed class CreateAssetMenuAttribute : Attribute
    {
        public string menuName { get; set; }
    }

    public class Sprite : Object { }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class Collider2D : Behaviour { }
    public class CircleCollider2D : Collider2D { }

    public static class Physics2D
    {
        /// <summary>Plain: there is no physics simulation to tell.</summary>
        public static void IgnoreCollision(Collider2D collider1, Collider2D collider2, bool ignore = true) { }
    }

    public class ParticleSystem : Component
    {
        /// <summary>
        /// Empty, so nothing is emitted, where Unity starts the particle system.
        /// </summary>
        public void Play() { }
    }

    public class Animation : Behaviour
    {
        public bool isPlaying { get; private set; }
        /// <summary>
        /// Only raises the flag, which stays true until Stop, whereas Unity's isPlaying turns false
        /// once the clip ends.
        /// </summary>
        public bool Play() { isPlaying = true; return true; }
        public void Stop() { isPlaying = false; }
    }

    public static class Gizmos
    {
        public static Color color;
        public static void DrawLine(Vector3 from, Vector3 to) { }
    }

    public enum TextureFormat { RGB24 }

    /// <summary>Nothing is rendered: the pixels stay black.</summary>
    public class Texture2D : Object
    {
        public int width, height;
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) { this.width = width; this.height = height; }
        public void ReadPixels(Rect source, int destX, int destY) { }
        public void Apply() { }

        public byte[] EncodeToPNG()
        {
            var raw = new MemoryStream();
            using (var z = new ZLibStream(raw, CompressionLevel.Fastest, true))
                for (int y = 0; y < height; y++) z.Write(new byte[1 + width * 3]);
            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            var header = new byte[13];
            BigEndian(header, 0, (uint)width);
            BigEndian(header, 4, (uint)height);
            header[8] = 8;
            header[9] = 2;
            Chunk(png, "IHDR", header);
            Chunk(png, "IDAT", raw.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static void Chunk(Stream s, string type, byte[] data)
        {
            var buf = new byte[12 + data.Length];
            BigEndian(buf, 0, (uint)data.Length);
            for (int i = 0; i < 4; i++) buf[4 + i] = (byte)type[i];
            data.CopyTo(buf, 8);
            uint crc = 0xFFFFFFFF;
            for (int i = 4; i < 8 + data.Length; i++)
            {
                crc ^= buf[i];
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
            }
            BigEndian(buf, 8 + data.Length, ~crc);
            s.Write(buf);
        }

        static void BigEndian(byte[] b, int at, uint v)
        {
            b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v;
        }
    }

    /// <summary>The device side of notifications and sharing: each call is logged.</summary>
    public class AndroidJavaObject
    {
        protected readonly string className;
        public AndroidJavaObject(string className, params object[] args) { this.className = className; }

        public void Call(string methodName, params object[] args) { Log(methodName, args); }
        public T Call<T>(string methodName, params object[] args) { Log(methodName, args); return Make<T>(); }
        public void CallStatic(string methodName, params object[] args) { Log(methodName, args); }
        public T CallStatic<T>(string methodName, params object[] args) { Log(methodName, args); return Make<T>(); }
        public T GetStatic<T>(string fieldName) { Log(fieldName, new object[0]); return Make<T>(); }

        void Log(string member, object[] args)
        {
            Debug.Log("Android " + className + "." + member + "(" + string.Join(", ", args) + ")");
        }

        /// <summary>
        /// Where Unity would return a value from Java, this gives default(T), or a new object with
        /// the same class name when an AndroidJavaObject is requested, so chained calls keep
        /// logging.
        /// </summary>
        T Make<T>()
        {
            return typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(className) : default(T);
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
        public float fillAmount = 1f;
    }

    public class Text : Behaviour
    {
        public string text = string.Empty;
    }

    public class InputField : Behaviour
    {
        public string text = string.Empty;
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
        public Vector2 position;
    }

    public interface IPointerDownHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IDragHandler { void OnDrag(PointerEventData eventData); }
}
