// Plain stand-in of the Unity engine's services (Screen, SystemInfo, Application, PlayerPrefs, JsonUtility,
// Resources, Debug, audio, particles, renderers, cameras, GUI, Android calls), written from the calls of
// src/, example/ and tests/. The host sets the settings (data folder, screen size, GPU name, language).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian,
        Faroese, Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian, Japanese, Korean,
        Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian,
        Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown
    }

    public static class Screen
    {
        public static int width = 1920;
        public static int height = 1080;
        public static bool autorotateToLandscapeLeft;
        public static bool autorotateToLandscapeRight;
        /// <summary>
        /// Both sizes change at once and the full-screen flag is ignored, whereas Unity applies a
        /// new resolution only at the end of the frame.
        /// </summary>
        public static void SetResolution(int w, int h, bool full) { width = w; height = h; }
    }

    public static class SystemInfo
    {
        public static string graphicsDeviceName = "";
    }

    public static class Application
    {
        static string dataPath = Path.Combine(Path.GetTempPath(), "game-data");
        public static SystemLanguage systemLanguage = SystemLanguage.English;
        public static bool quitRequested;

        public static string persistentDataPath
        {
            get { Directory.CreateDirectory(dataPath); return dataPath; }
            // Unity gives no setter for persistentDataPath. Here the host can move the data
            // folder, and the getter creates it on each read.
            set { dataPath = value; }
        }
        /// <summary>
        /// Only records the request, whereas Unity's player would close.
        /// </summary>
        public static void Quit() { quitRequested = true; }
    }

    /// <summary>Kept in PlayerPrefs.txt in persistentDataPath, one "type key value" a line, tab separated.</summary>
    public static class PlayerPrefs
    {
        static string loadedFrom;
        static readonly Dictionary<string, (string type, string value)> prefs = new Dictionary<string, (string, string)>();
        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

        static Dictionary<string, (string type, string value)> Prefs()
        {
            if (loadedFrom == FilePath) return prefs;
            loadedFrom = FilePath;
            prefs.Clear();
            if (File.Exists(FilePath))
                foreach (var line in File.ReadAllLines(FilePath))
                {
                    var parts = line.Split('\t');
                    if (parts.Length == 3) prefs[parts[1]] = (parts[0], parts[2]);
                }
            return prefs;
        }

        /// <summary>
        /// Each Set rewrites the whole file at once, whereas Unity writes PlayerPrefs to disk on
        /// Save or on quit.
        /// </summary>
        static void Set(string key, string type, string value) { Prefs()[key] = (type, value); Save(); }
        static string Get(string key, string type) { return Prefs().TryGetValue(key, out var e) && e.type == type ? e.value : null; }

        public static bool HasKey(string key) { return Prefs().ContainsKey(key); }
        public static void SetInt(string key, int value) { Set(key, "int", value.ToString(CultureInfo.InvariantCulture)); }
        public static void SetFloat(string key, float value) { Set(key, "float", value.ToString("R", CultureInfo.InvariantCulture)); }
        public static int GetInt(string key, int defaultValue = 0) { var v = Get(key, "int"); return v == null ? defaultValue : int.Parse(v, CultureInfo.InvariantCulture); }
        public static float GetFloat(string key, float defaultValue = 0) { var v = Get(key, "float"); return v == null ? defaultValue : float.Parse(v, CultureInfo.InvariantCulture); }
        public static void Save() { File.WriteAllLines(FilePath, Prefs().Select(p => p.Value.type + "\t" + p.Key + "\t" + p.Value.value)); }
    }

    public static class JsonUtility
    {
        static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };
        public static string ToJson(object obj) { return JsonSerializer.Serialize(obj, obj.GetType(), options); }
        public static T FromJson<T>(string json)
        {
            try { return JsonSerializer.Deserialize<T>(json, options); }
            catch (JsonException e) { throw new ArgumentException("JSON parse error: " + e.Message, e); }
        }
    }

    public class TextAsset : Object
    {
        public byte[] bytes { get; internal set; }
    }

    /// <summary>Loads text assets from the Resources folder beside the program.</summary>
    public static class Resources
    {
        public static Object Load(string path)
        {
            string folder = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path) ?? "");
            if (!Directory.Exists(folder)) return null;
            // Takes the first file with that name and any extension and always wraps it as a
            // TextAsset, whatever its kind, unlike Unity, which loads the built asset by its type.
            string file = Directory.GetFiles(folder, Path.GetFileName(path) + ".*").FirstOrDefault();
            return file == null ? null : new TextAsset { name = Path.GetFileName(path), bytes = File.ReadAllBytes(file) };
        }
    }

    public static class Debug
    {
        public static TextWriter output = Console.Out;
        public static void Log(object message) { output.WriteLine(message); }
        public static void LogError(object message) { output.WriteLine("Error: " + message); }
        public static void LogException(Exception e) { output.WriteLine("Exception: " + e); }
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
    }

    /// <summary>Off Android every Java call fails, as it does in the editor.</summary>
    public class AndroidJavaObject
    {
        public AndroidJavaObject(string className, params object[] args) { throw new NotSupportedException("not on Android"); }
        public T Call<T>(string method, params object[] args) { throw new NotSupportedException("not on Android"); }
        public T CallStatic<T>(string method, params object[] args) { throw new NotSupportedException("not on Android"); }
        public T GetStatic<T>(string field) { throw new NotSupportedException("not on Android"); }
    }
    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }

    public class AudioClip : Object { }

    /// <summary>Keeps the playing state only; no sound is made.</summary>
    public class AudioSource : Behaviour
    {
        public float pitch = 1f;
        public bool isPlaying { get; private set; }
        public int oneShotsPlayed;
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
        public void PlayOneShot(AudioClip c) { PlayOneShot(c, 1f); }
        public void PlayOneShot(AudioClip c, float volumeScale) { oneShotsPlayed++; }
    }

    /// <summary>Alive for duration seconds of game time after Play, until Stop or Clear.</summary>
    public class ParticleSystem : Behaviour
    {
        float startedAt;
        public float duration = 1f;
        public bool playOnAwake;
        public bool isPlaying { get; private set; }
        void OnEnable() { if (playOnAwake) Play(); }
        public void Play() { isPlaying = true; startedAt = Time.time; }
        public void Stop() { isPlaying = false; }
        /// <summary>
        /// Empty body here, whereas Unity's Clear removes the live particles.
        /// </summary>
        public void Clear() { }
        /// <summary>
        /// Stop ends IsAlive at once here, whereas in Unity particles already emitted keep it true
        /// until they die out.
        /// </summary>
        public bool IsAlive() { return isPlaying && Time.time - startedAt < duration; }
    }

    /// <summary>Sends OnBecameVisible / OnBecameInvisible as its bounds enter or leave the main camera's view.</summary>
    public class Renderer : Behaviour
    {
        static HashSet<Renderer> visible = new HashSet<Renderer>();
        public Vector2 size = new Vector2(1, 1);
        public int sortingOrder;
        internal virtual Vector2 WorldSize { get { var s = transform.lossyScale; return new Vector2(Math.Abs(size.x * s.x), Math.Abs(size.y * s.y)); } }

        internal static void UpdateVisibility()
        {
            var cam = Camera.main;
            var now = new HashSet<Renderer>();
            if (cam != null)
            {
                Vector2 c = cam.transform.position, h = cam.HalfSize;
                foreach (var r in World.Active<Renderer>())
                {
                    Vector2 p = r.transform.position, e = r.WorldSize / 2f;
                    if (r.enabled && Math.Abs(p.x - c.x) <= h.x + e.x && Math.Abs(p.y - c.y) <= h.y + e.y) now.Add(r);
                }
            }
            var before = visible;
            visible = now;
            foreach (var r in now) if (!before.Contains(r)) World.SendToObject(r.gameObject, "OnBecameVisible");
            foreach (var r in before) if (!now.Contains(r) && r.gameObject.activeInHierarchy && !r.destroyed) World.SendToObject(r.gameObject, "OnBecameInvisible");
        }
    }

    public class MeshRenderer : Renderer { }

    public class LineRenderer : Renderer
    {
        Vector3[] points = new Vector3[2];
        public float widthMultiplier = 1f;
        public int positionCount { get { return points.Length; } set { Array.Resize(ref points, value); } }
        public void SetPosition(int index, Vector3 position) { points[index] = position; }
        /// <summary>
        /// Replaces the array, so positionCount follows the argument's length, whereas Unity's
        /// SetPositions keeps positionCount and copies only that many points.
        /// </summary>
        public void SetPositions(Vector3[] positions) { points = (Vector3[])positions.Clone(); }
        public Vector3 GetPosition(int index) { return points[index]; }
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;
        public static Camera main { get { return World.Active<Camera>().FirstOrDefault(c => c.enabled && c.gameObject.tag == "MainCamera"); } }
        public float aspect { get { return (float)Screen.width / Screen.height; } }
        internal Vector2 HalfSize { get { return new Vector2(orthographicSize * aspect, orthographicSize); } }

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            Vector2 h = HalfSize;
            return new Vector3(c.x + (p.x / Screen.width - 0.5f) * 2f * h.x, c.y + (p.y / Screen.height - 0.5f) * 2f * h.y, p.z);
        }
    }

    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

    public class GUIStyleState { public Color textColor; }

    public class GUIStyle
    {
        public TextAnchor alignment;
        public int fontSize;
        public GUIStyleState normal = new GUIStyleState();
    }

    public static class GUI
    {
        /// <summary>What the last OnGUI pass drew.</summary>
        public static readonly List<(Rect rect, string text)> labels = new List<(Rect, string)>();
        public static void Label(Rect position, string text, GUIStyle style) { labels.Add((position, text)); }
    }
}
