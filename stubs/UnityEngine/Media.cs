// Stand-in for the Unity engine (not the engine itself): rendering, audio, devices, prefs and logging.
// Nothing is drawn or heard: renderers and materials keep their values, audio prints a line.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine.PlayerLoop;

namespace UnityEngine
{
    public class Shader : Object { public Shader(string name) { this.name = name; } }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public class Texture2D : Texture
    {
        readonly Color[] pixels;

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
            pixels = new Color[width * height];
        }

        /// <summary>
        /// There is no wrap or range check here, so an x of width or more lands on the next row and
        /// a point outside the texture throws. Unity instead wraps or clamps such a point by the
        /// texture's wrap mode.
        /// </summary>
        public void SetPixel(int x, int y, Color color) => pixels[y * width + x] = color;
        /// <summary>
        /// Clamps to the edge pixels, so GetPixelBilinear blends as Unity does only for a Clamp
        /// wrap mode; with Unity's default Repeat, edges blend with the opposite side.
        /// </summary>
        Color GetPixel(int x, int y) => pixels[Math.Clamp(y, 0, height - 1) * width + Math.Clamp(x, 0, width - 1)];

        public Color32[] GetPixels32() => pixels.Select(p => (Color32)p).ToArray();

        public Color GetPixelBilinear(float u, float v)
        {
            float x = u * width - 0.5f, y = v * height - 0.5f;
            int x0 = (int)Math.Floor(x), y0 = (int)Math.Floor(y);
            float fx = x - x0, fy = y - y0;
            Color bottom = GetPixel(x0, y0) * (1 - fx) + GetPixel(x0 + 1, y0) * fx;
            Color top = GetPixel(x0, y0 + 1) * (1 - fx) + GetPixel(x0 + 1, y0 + 1) * fx;
            return bottom * (1 - fy) + top * fy;
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture, rect = rect, name = texture.name };
    }

    /// <summary>Keeps the keywords, vectors, floats and textures set on it.</summary>
    public class Material : Object
    {
        internal readonly SortedDictionary<string, object> values = new SortedDictionary<string, object>();
        internal readonly SortedSet<string> keywords = new SortedSet<string>();
        public Material(Shader shader) { name = shader?.name ?? "Material"; }
        public Material(Material source)
        {
            name = source.name;
            foreach (var v in source.values) values[v.Key] = v.Value;
            keywords.UnionWith(source.keywords);
        }
        public void EnableKeyword(string keyword) => keywords.Add(keyword);
        public bool IsKeywordEnabled(string keyword) => keywords.Contains(keyword);
        public void SetVector(string name, Vector4 value) => values[name] = value;
        public void SetFloat(string name, float value) => values[name] = value;
        public void SetTexture(string name, Texture value) => values[name] = value;
        public Vector4 GetVector(string name) => values.TryGetValue(name, out object v) ? (Vector4)v : default;
        public Texture GetTexture(string name) => values.TryGetValue(name, out object v) ? (Texture)v : null;
        public override string ToString() =>
            name + " [" + string.Join(" ", keywords) + "] " + string.Join(", ", values.Select(v => v.Key + "=" + string.Format(CultureInfo.InvariantCulture, "{0}", v.Value)));
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material sharedMaterial;
        bool instanced;
        /// <summary>The first read gives the renderer its own copy.</summary>
        public Material material
        {
            get
            {
                if (!instanced && sharedMaterial != null) { sharedMaterial = new Material(sharedMaterial) { name = sharedMaterial.name + " (Instance)" }; instanced = true; }
                return sharedMaterial;
            }
            set { sharedMaterial = value; instanced = false; }
        }
    }
    public class MeshRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer { }
    public class SpriteRenderer : Renderer { }

    public class Projector : Behaviour
    {
        public Material material;
        public float orthographicSize, aspectRatio = 1f, nearClipPlane = 0.1f, farClipPlane = 100f;
    }

    public class GUITexture : Behaviour { }

    public class Animator : Behaviour
    {
        public float speed = 1f;
        public string state = "";
        public void Play(string stateName) => state = stateName;
    }

    public class Camera : Behaviour
    {
        /// <summary>
        /// Fixed at 60 degrees with no setter here, while Unity's Camera lets fieldOfView be set.
        /// </summary>
        float fieldOfView = 60f;
        /// <summary>A ray from the camera through the screen point.</summary>
        public Ray ScreenPointToRay(Vector3 pos)
        {
            float t = (float)Math.Tan(fieldOfView * Math.PI / 360.0);
            float x = (pos.x / Screen.width * 2f - 1f) * t * Screen.width / Screen.height;
            float y = (pos.y / Screen.height * 2f - 1f) * t;
            return new Ray(transform.position, transform.rotation * new Vector3(x, y, 1f));
        }
    }

    public static class Screen
    {
        public static int width = 1920, height = 1080;
    }

    public enum CursorLockMode { None, Locked }
    public static class Cursor
    {
        public static bool visible = true;
        public static CursorLockMode lockState;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogError(object message) => Console.WriteLine("error: " + message);
        /// <summary>
        /// Both draw nothing here; Unity draws these lines in the Scene view.
        /// </summary>
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
    }

    public static class Application
    {
        /// <summary>
        /// Not part of Unity's Application; only Quit here sets it, for the host to read.
        /// </summary>
        public static bool quit { get; internal set; }
        /// <summary>Ends the run: prints quit; the host stops.</summary>
        public static void Quit() { Console.WriteLine("quit"); quit = true; }
    }

    public class AudioClip : Object
    {
        internal Func<int, float> sample = i => 0f;
        public int samples { get; private set; }
        public int frequency { get; private set; }
        public int channels { get; private set; }
        public float length => (float)samples / frequency;
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency };
        public bool GetData(float[] data, int offsetSamples)
        {
            for (int i = 0; i < data.Length; i++) data[i] = sample((offsetSamples + i) % samples);
            return true;
        }
    }

    public class AudioSource : Behaviour
    {
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume = 1f) =>
            Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "audio: {0} at {1} volume {2}", clip ? clip.name : "null", position, volume));
    }

    public static class AudioListener
    {
        public static bool pause;
        public static float volume = 1f;
    }

    /// <summary>int, float and string values with defaults; Save writes them to PlayerPrefs.txt or $PLAYERPREFS_FILE.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, object> values;
        static string File => Environment.GetEnvironmentVariable("PLAYERPREFS_FILE") is string f && f != "" ? f : "PlayerPrefs.txt";

        static Dictionary<string, object> Values
        {
            get
            {
                if (values != null) return values;
                values = new Dictionary<string, object>();
                if (System.IO.File.Exists(File))
                    foreach (string line in System.IO.File.ReadAllLines(File))
                    {
                        string[] p = line.Split('\t', 3);
                        if (p.Length < 3) continue;
                        values[p[1]] = p[0] == "int" ? int.Parse(p[2], CultureInfo.InvariantCulture)
                            : p[0] == "float" ? float.Parse(p[2], CultureInfo.InvariantCulture) : (object)p[2];
                    }
                return values;
            }
        }

        /// <summary>Host side: forgets the values in memory, so the next use reads the file again, as a new run does.</summary>
        internal static void Reload() => values = null;
        public static IEnumerable<KeyValuePair<string, object>> All => Values.OrderBy(v => v.Key, StringComparer.Ordinal);

        public static void DeleteAll() => Values.Clear();
        public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0f) => Values.TryGetValue(key, out object v) && v is float f ? f : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Values.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
        public static void SetInt(string key, int value) => Values[key] = value;
        public static void SetFloat(string key, float value) => Values[key] = value;
        public static void SetString(string key, string value) => Values[key] = value;

        /// <summary>
        /// Values reach the file only through this call; Unity also writes them to disk when the
        /// application quits, which Application.Quit here does not do.
        /// </summary>
        public static void Save() => System.IO.File.WriteAllLines(File, All.Select(v =>
            (v.Value is int ? "int" : v.Value is float ? "float" : "string") + "\t" + v.Key + "\t" + string.Format(CultureInfo.InvariantCulture, "{0}", v.Value)));
    }
}

namespace UnityEngine.Audio
{
    /// <summary>Records a 16-bit PCM WAV file that the host names: its samples, looping, at the clip's rate, until End.</summary>
    public static class Microphone
    {
        /// <summary>
        /// Unity's Microphone has no such field. Start reads this path, so the host sets it first.
        /// </summary>
        public static string file;
        static float startTime;
        static short[] data;
        static int rate;

        public static string[] devices => file != null ? new[] { "Microphone (" + Path.GetFileName(file) + ")" } : new string[0];

        public static AudioClip Start(string deviceName, bool loop, int lengthSec, int frequency)
        {
            data = ReadWav(file);
            startTime = Time.realtimeSinceStartup;
            rate = frequency;
            AudioClip clip = AudioClip.Create(deviceName, lengthSec * frequency, 1, frequency, false);
            short[] samples = data;
            // The clip gives the whole file at once, before any time has passed, and repeats it
            // whatever loop says; Unity's clip holds only what the device has captured.
            clip.sample = i => samples.Length == 0 ? 0f : samples[i % samples.Length] / 32768f;
            return clip;
        }

        public static void End(string deviceName) => data = null;

        /// <summary>
        /// Grows without bound from Start and ignores the clip's length, while Unity's position
        /// wraps inside a looping clip.
        /// </summary>
        public static int GetPosition(string deviceName) => data == null ? 0 : (int)((Time.realtimeSinceStartup - startTime) * rate);

        /// <summary>Channel 0 of a 16-bit PCM WAV file's data chunk.</summary>
        static short[] ReadWav(string path)
        {
            byte[] b = System.IO.File.ReadAllBytes(path);
            int channels = 1;
            for (int at = 12; at + 8 <= b.Length;)
            {
                string id = System.Text.Encoding.ASCII.GetString(b, at, 4);
                int size = BitConverter.ToInt32(b, at + 4);
                if (id == "fmt ") channels = BitConverter.ToInt16(b, at + 10);
                if (id == "data")
                {
                    int count = Math.Min(size, b.Length - at - 8) / (2 * channels);
                    var s = new short[count];
                    for (int i = 0; i < count; i++) s[i] = BitConverter.ToInt16(b, at + 8 + i * 2 * channels);
                    return s;
                }
                at += 8 + size + (size & 1);
            }
            return new short[0];
        }
    }
}
