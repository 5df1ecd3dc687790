// Stand-in for Unity's engine services (UnityEngine): time, input, application, screen, saved
// preferences, logging, and the physics, animation, rendering, sound and phone components. Nothing
// is simulated, drawn or played: components keep and record what the scripts tell them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text.Json;
using System.Threading.Tasks;

namespace UnityEngine
{
    public static class Time
    {
        static double scaled, unscaled;
        public static float timeScale = 1f;
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static double timeAsDouble => scaled;
        public static double unscaledTimeAsDouble => unscaled;
        public static int frameCount { get; private set; }

        internal static void Advance(float dt)
        {
            frameCount++;
            unscaledDeltaTime = dt;
            deltaTime = dt * timeScale;
            scaled += deltaTime;
            unscaled += dt;
        }

        internal static void Reset()
        {
            scaled = unscaled = 0;
            deltaTime = unscaledDeltaTime = 0;
            frameCount = 0;
            timeScale = 1f;
        }
    }

    public enum TouchPhase { Began }
    public enum KeyCode { Escape = 27 }

    public struct Touch
    {
        public int fingerId;
        public TouchPhase phase;
        public Vector2 position;
    }

    public static class Input
    {
        static bool touch, pendingTouch, onUI, pendingOnUI;
        static Vector2 position, pendingPosition;
        static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>(), pendingKeys = new HashSet<KeyCode>();

        public static int touchCount => touch ? 1 : 0;
        public static Touch GetTouch(int index)
        {
            if (!touch || index != 0) throw new ArgumentException("Index out of bounds.");
            // A touch lasts one frame and always reports TouchPhase.Began with fingerId 0, while
            // Unity follows a held finger through its Moved, Stationary and Ended phases.
            return new Touch { fingerId = 0, phase = TouchPhase.Began, position = position };
        }
        public static bool GetKeyDown(KeyCode key) => keys.Contains(key);
        internal static bool TouchOverUI => touch && onUI;

        internal static void Press(KeyCode? key, bool ui, Vector2 at)
        {
            if (key.HasValue)
            {
                pendingKeys.Add(key.Value);
                return;
            }
            pendingTouch = true;
            pendingOnUI = ui;
            pendingPosition = at;
        }

        internal static void BeginFrame()
        {
            touch = pendingTouch;
            onUI = pendingOnUI;
            position = pendingPosition;
            keys.UnionWith(pendingKeys);
            pendingTouch = false;
            pendingKeys.Clear();
        }

        internal static void EndFrame()
        {
            touch = false;
            keys.Clear();
        }

        internal static void Clear()
        {
            EndFrame();
            pendingTouch = false;
            pendingKeys.Clear();
        }
    }

    public enum NetworkReachability { NotReachable, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        public static bool runInBackground;
        public static string loadedLevelName => Host.LoadedSceneName;
        public static int loadedLevel => Host.LoadedSceneIndex;
        public static void LoadLevel(string name) => Host.RequestLoad(name, -1);
        public static void LoadLevel(int index) => Host.RequestLoad(null, index);
        public static void Quit() { Host.QuitRequested = true; }

        public static string persistentDataPath
        {
            get
            {
                Directory.CreateDirectory(Host.DataPath);
                return Host.DataPath;
            }
        }

        /// <summary>The phone's network: reachable when the connectivity check answers through
        /// .NET's proxy setting, as the example's and the tests' loopback listener does.</summary>
        public static NetworkReachability internetReachability
        {
            get
            {
                try
                {
                    // Each read makes a blocking web request, and any failure gives NotReachable;
                    // Unity reads the device's network state without contacting a server, and can
                    // also report a carrier data network.
                    using (var client = new WebClient())
                    using (client.OpenRead("http://connectivitycheck.gstatic.com/generate_204"))
                        return NetworkReachability.ReachableViaLocalAreaNetwork;
                }
                catch (Exception)
                {
                    return NetworkReachability.NotReachable;
                }
            }
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed, writable sizes that no window changes, while Unity's read-only values report the
        /// current resolution.
        /// </summary>
        public static int width = 1920;
        public static int height = 1080;
    }

    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier =>
            Environment.GetEnvironmentVariable("DEVICE_ID") ?? "stand-in-device";
    }

    public static class Debug
    {
        public static void Log(object message) => Host.Log(message?.ToString() ?? "Null");
        public static void LogError(object message)
        {
            Host.Errors.Add(message?.ToString());
            Host.Log(message?.ToString() ?? "Null");
        }
    }

    /// <summary>Public fields of [Serializable] classes to and from JSON.</summary>
    public static class JsonUtility
    {
        static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };
        /// <summary>
        /// System.Text.Json with fields included writes public fields and public properties, while
        /// Unity's JsonUtility writes public and private [SerializeField] fields but no properties.
        /// </summary>
        public static string ToJson(object obj) => JsonSerializer.Serialize(obj, obj.GetType(), options);
        public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, options);
    }

    /// <summary>Kept in PlayerPrefs.json under Application.persistentDataPath, written by Save and at
    /// the end of a frame that changed them.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;
        static string loadedFrom;
        static bool dirty;

        static Dictionary<string, string> Values
        {
            get
            {
                string file = Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
                if (loadedFrom != file)
                {
                    loadedFrom = file;
                    values = File.Exists(file)
                        ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(file))
                        : new Dictionary<string, string>();
                }
                return values;
            }
        }

        static void Set(string key, string value)
        {
            Values[key] = value;
            dirty = true;
        }

        static string Get(string key, string kind) =>
            Values.TryGetValue(key, out string v) && v.StartsWith(kind) ? v.Substring(2) : null;

        public static void SetInt(string key, int value) => Set(key, "i:" + value);
        public static void SetString(string key, string value) => Set(key, "s:" + value);
        public static int GetInt(string key, int defaultValue = 0) => Get(key, "i:") is string v ? int.Parse(v) : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Get(key, "s:") ?? defaultValue;
        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static void DeleteAll() { Values.Clear(); dirty = true; }

        public static void Save()
        {
            if (values == null) return;
            Directory.CreateDirectory(Path.GetDirectoryName(loadedFrom));
            File.WriteAllText(loadedFrom, JsonSerializer.Serialize(values));
            dirty = false;
        }

        internal static void SaveIfChanged()
        {
            if (dirty) Save();
        }
    }

    #region Physics

    public enum ForceMode2D { Force, Impulse }

    public static class Physics2D
    {
        static readonly HashSet<(int, int)> ignored = new HashSet<(int, int)>();

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            var key = (Math.Min(layer1, layer2), Math.Max(layer1, layer2));
            if (ignore) ignored.Add(key);
            else ignored.Remove(key);
        }

        public static bool GetIgnoreLayerCollision(int layer1, int layer2) =>
            ignored.Contains((Math.Min(layer1, layer2), Math.Max(layer1, layer2)));
    }

    public struct LayerMask
    {
        static readonly Dictionary<string, int> layers = new Dictionary<string, int>
        {
            { "Default", 0 }, { "TransparentFX", 1 }, { "Ignore Raycast", 2 }, { "Water", 4 }, { "UI", 5 }
        };

        /// <summary>A user layer, as the project's settings define it.</summary>
        public static void Define(string name, int layer) { layers[name] = layer; }
        public static int NameToLayer(string name) => layers.TryGetValue(name, out int l) ? l : -1;
    }

    /// <summary>Keeps its values; an impulse changes the velocity; nothing moves the body.</summary>
    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float angularVelocity;
        public float gravityScale = 1f;
        public bool isKinematic;
        public bool freezeRotation;

        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
        {
            // An impulse is added to the velocity unchanged, while Unity divides it by the mass;
            // ForceMode2D.Force does nothing here, while Unity applies it over the next physics
            // step.
            if (mode == ForceMode2D.Impulse) velocity += force;
        }

        public void AddTorque(float torque, ForceMode2D mode = ForceMode2D.Force)
        {
            // The torque is added to angularVelocity as it is, without Unity's division by the
            // body's rotational inertia.
            if (mode == ForceMode2D.Impulse && !freezeRotation) angularVelocity += torque;
        }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;
        protected virtual Vector2 Size => Vector2.zero;

        public Bounds bounds
        {
            get
            {
                Vector3 s = transform.lossyScale;
                // The box is scaled but not rotated, while Unity's bounds enclose the collider
                // after its rotation too.
                return new Bounds(transform.TransformPoint(offset), new Vector3(Math.Abs(Size.x * s.x), Math.Abs(Size.y * s.y), 0));
            }
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        protected override Vector2 Size => size;
    }

    public class Collision2D
    {
        public Collision2D(Collider2D other) { collider = other; }
        public Collider2D collider { get; }
        public GameObject gameObject => collider.gameObject;
        public Transform transform => collider.transform;
    }

    #endregion

    #region Animation, rendering and sound

    public struct AnimatorStateInfo
    {
        internal string state;
        public bool IsName(string name) => state == name;
    }

    /// <summary>Records the state played on each layer and the layers' weights.</summary>
    public class Animator : Behaviour
    {
        [NonSerialized] readonly Dictionary<int, string> states = new Dictionary<int, string>();
        [NonSerialized] readonly Dictionary<int, float> weights = new Dictionary<int, float> { { 0, 1f } };

        /// <summary>
        /// The state takes effect at once, while Unity switches on its next update; a layer of -1
        /// records it on layer 0, while Unity plays the first state of that name on any layer.
        /// </summary>
        public void Play(string stateName, int layer = -1) { states[Math.Max(layer, 0)] = stateName; }
        public void SetLayerWeight(int layer, float weight) { weights[layer] = weight; }
        public float GetLayerWeight(int layer) => weights.TryGetValue(layer, out float w) ? w : 0f;
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer) =>
            new AnimatorStateInfo { state = states.TryGetValue(layer, out string s) ? s : null };
    }

    public class Renderer : Component
    {
        public bool enabled = true;
    }

    public class SpriteRenderer : Renderer { }

    public class ParticleSystem : Component
    {
        public bool enableEmission = true;
    }

    /// <summary>A blank clip with a name.</summary>
    public class AudioClip : Object
    {
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) => new AudioClip { name = name };
    }

    /// <summary>Records what it is told to play.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool loop, mute;
        public bool isPlaying { get; private set; }
        /// <summary>The clips played as one-shots, in order (a record of the stand-in).</summary>
        [NonSerialized] public readonly List<AudioClip> oneShots = new List<AudioClip>();

        /// <summary>
        /// isPlaying stays true once a clip has been played, since nothing ends it, while Unity's
        /// turns false when a non-looping clip finishes.
        /// </summary>
        public void Play() { isPlaying = clip != null; }
        public void PlayOneShot(AudioClip oneShot, float volumeScale = 1f) { oneShots.Add(oneShot); }
    }

    /// <summary>An orthographic camera; Render draws nothing.</summary>
    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;
        public RenderTexture targetTexture;
        public float aspect => Screen.width / (float)Screen.height;

        public static Camera main => Host.SceneObjects().Where(g => g.tag == "MainCamera" && g.activeInHierarchy)
            .Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);

        public Vector3 WorldToViewportPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3((p.x - c.x) / (2f * orthographicSize * aspect) + 0.5f, (p.y - c.y) / (2f * orthographicSize) + 0.5f, p.z - c.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 v)
        {
            Vector3 c = transform.position;
            return new Vector3(c.x + (v.x - 0.5f) * 2f * orthographicSize * aspect, c.y + (v.y - 0.5f) * 2f * orthographicSize, c.z + v.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 s) =>
            ViewportToWorldPoint(new Vector3(s.x / Screen.width, s.y / Screen.height, s.z));

        public void Render() { }
    }

    public class Texture : Object
    {
        public int width, height;
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active;
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
    }

    /// <summary>Holds blank pixels; EncodeToPNG writes a real PNG of them.</summary>
    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        public void ReadPixels(Rect source, int destX, int destY) { }
        public void Apply() { }

        public byte[] EncodeToPNG()
        {
            var raw = new MemoryStream();
            for (int y = 0; y < height; y++)
            {
                raw.WriteByte(0);
                raw.Write(new byte[width * 4], 0, width * 4);
            }
            var z = new MemoryStream();
            using (var zs = new System.IO.Compression.ZLibStream(z, System.IO.Compression.CompressionLevel.Fastest, true))
                raw.WriteTo(zs);
            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
            var header = new byte[13];
            BigEndian(header, 0, width);
            BigEndian(header, 4, height);
            header[8] = 8;
            header[9] = 6;
            Chunk(png, "IHDR", header);
            Chunk(png, "IDAT", z.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static void BigEndian(byte[] b, int at, int v)
        {
            b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v;
        }

        static void Chunk(Stream s, string type, byte[] data)
        {
            var len = new byte[4];
            BigEndian(len, 0, data.Length);
            s.Write(len, 0, 4);
            byte[] body = System.Text.Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
            s.Write(body, 0, body.Length);
            uint crc = 0xFFFFFFFF;
            foreach (byte b in body)
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
            }
            var c = new byte[4];
            BigEndian(c, 0, (int)~crc);
            s.Write(c, 0, 4);
        }
    }

    public class Sprite : Object
    {
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { name = "Sprite" };
    }

    #endregion

    #region Web and phone

    /// <summary>Fetches with .NET's HTTP client, through .NET's proxy setting.</summary>
    public class WWW : YieldInstruction, IDisposable
    {
        readonly Task<byte[]> fetch;

        public WWW(string url)
        {
            fetch = Task.Run(() => new HttpClient(new HttpClientHandler { Proxy = WebRequest.DefaultWebProxy, UseProxy = WebRequest.DefaultWebProxy != null })
                { Timeout = TimeSpan.FromSeconds(10) }.GetByteArrayAsync(url));
        }

        public bool isDone => fetch.IsCompleted;
        public string error => fetch.IsFaulted ? fetch.Exception.InnerException.Message : null;
        /// <summary>
        /// Every read gives a new blank 8 by 8 texture whatever was downloaded, while Unity decodes
        /// the fetched image.
        /// </summary>
        public Texture2D texture => new Texture2D(8, 8);
        public void Dispose() { }
    }

    /// <summary>Records the calls made on it; java.io.File's exists answers from the disk.</summary>
    public class AndroidJavaObject : IDisposable
    {
        /// <summary>Every object made since the host's last reset, in order.</summary>
        public static readonly List<AndroidJavaObject> Created = new List<AndroidJavaObject>();
        public readonly string className;
        public readonly object[] args;
        public readonly List<(string method, object[] args)> Calls = new List<(string, object[])>();

        public AndroidJavaObject(string className, params object[] args)
        {
            this.className = className;
            this.args = args;
            Created.Add(this);
        }

        public void Call(string method, params object[] callArgs) { Calls.Add((method, callArgs)); }

        public T Call<T>(string method, params object[] callArgs)
        {
            Calls.Add((method, callArgs));
            if (className == "java.io.File" && method == "exists") return (T)(object)File.Exists((string)args[0]);
            // Any other call gives back this object when it is of type T, and T's default
            // otherwise, while Unity returns what the Java method gives.
            return this is T self ? self : default;
        }

        public T GetStatic<T>(string field)
        {
            // A string field reads back as the class name and field joined by a dot, not the value
            // of the Java field.
            if (typeof(T) == typeof(string)) return (T)(object)(className + "." + field);
            return typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(className + "." + field) : default;
        }

        public T CallStatic<T>(string method, params object[] callArgs)
        {
            Calls.Add((method, callArgs));
            return typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(className + "." + method, callArgs) : default;
        }

        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }

    #endregion
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager { }
}

namespace UnityEngine.SocialPlatforms
{
    public enum TimeScope { }
}
