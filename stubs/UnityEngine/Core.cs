// Stand-in for the Unity engine (UnityEngine): time, application, screen, log, saved preferences, resources,
// web requests, assets, audio, rendering, camera, input and attributes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text.Json;
using UnityEngine.StandIn;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.All)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.All)] public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
    [AttributeUsage(AttributeTargets.All)] public sealed class ContextMenu : Attribute { public ContextMenu(string itemName) { } }

    public static class Time
    {
        public static float time => Engine.time;
        public static float deltaTime => Engine.deltaTime;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float realtimeSinceStartup => Engine.realtime;
        public static float timeScale { get; set; } = 1;
    }

    public enum RuntimePlatform { LinuxPlayer, Android, IPhonePlayer, WindowsPlayer, OSXPlayer, WebGLPlayer }
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        public static bool runInBackground { get; set; }
        public static int targetFrameRate { get; set; } = -1;
        /// <summary>
        /// Always reports LinuxPlayer whatever the host, unlike Unity, which gives the platform the
        /// player actually runs on.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
        /// <summary>
        /// Always reports a local network connection, unlike Unity, which reflects the device's
        /// current connectivity and can give NotReachable.
        /// </summary>
        public static NetworkReachability internetReachability => NetworkReachability.ReachableViaLocalAreaNetwork;
        public static bool isPlaying => true;
        /// <summary>The game's data folder (its Resources and StreamingAssets sit in it): the program's own folder.</summary>
        public static string dataPath => AppContext.BaseDirectory.TrimEnd('/', '\\');
        public static string streamingAssetsPath => Path.Combine(dataPath, "StreamingAssets");
        /// <summary>Where saved data goes: the folder in GAME_DATA_DIR, else a folder in the user's local data.</summary>
        public static string persistentDataPath
        {
            get
            {
                var dir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
                if (string.IsNullOrEmpty(dir)) dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "FishGame");
                Directory.CreateDirectory(dir);
                return dir;
            }
        }
        /// <summary>Prints what the device would open; an sms: link is the phone's SMS composer.</summary>
        public static void OpenURL(string url)
        {
            if (url.StartsWith("sms:"))
            {
                var q = url.IndexOf("?body=");
                Engine.Print("sms: " + (q < 0 ? url.Substring(4) : url.Substring(4, q - 4) + " " + Uri.UnescapeDataString(url.Substring(q + 6))));
            }
            else Engine.Print("url: " + url);
        }
        public static AsyncOperation LoadLevelAsync(string name) => SceneManagement.SceneManager.LoadSceneAsync(name);
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public enum TouchScreenKeyboardType { Default, ASCIICapable, NumbersAndPunctuation, URL, NumberPad, PhonePad, NamePhonePad, EmailAddress }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1920 x 1080 here, unlike Unity, which gives the current window or display size
        /// in pixels.
        /// </summary>
        public static int width => 1920;
        public static int height => 1080;
        public static int sleepTimeout { get; set; }
    }

    public static class SystemInfo
    {
        /// <summary>This device's id: made once and kept in the persistent data folder.</summary>
        public static string deviceUniqueIdentifier
        {
            get
            {
                var file = Path.Combine(Application.persistentDataPath, "device-id");
                if (!File.Exists(file)) File.WriteAllText(file, Guid.NewGuid().ToString("N"));
                return File.ReadAllText(file).Trim();
            }
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Engine.Print("log: " + message);
        public static void LogError(object message) => Engine.Print("error: " + message);
        public static void LogException(Exception e) => Engine.LogException(e);
    }

    /// <summary>Saved key-value settings, written to PlayerPrefs.json in the persistent data folder at every change.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, JsonElement> values;
        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        static Dictionary<string, JsonElement> Values
        {
            get
            {
                if (values == null)
                    values = File.Exists(FilePath)
                        ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(FilePath)) ?? new Dictionary<string, JsonElement>()
                        : new Dictionary<string, JsonElement>();
                return values;
            }
        }

        static void Set(string key, object value)
        {
            lock (typeof(PlayerPrefs))
            {
                Values[key] = JsonSerializer.SerializeToElement(value);
                Save();
            }
        }

        public static void Save()
        {
            lock (typeof(PlayerPrefs)) File.WriteAllText(FilePath, JsonSerializer.Serialize(Values));
        }

        public static bool HasKey(string key) { lock (typeof(PlayerPrefs)) return Values.ContainsKey(key); }
        public static void SetInt(string key, int value) => Set(key, value);
        public static void SetString(string key, string value) => Set(key, value);
        public static int GetInt(string key, int defaultValue = 0)
        {
            lock (typeof(PlayerPrefs)) return Values.TryGetValue(key, out var v) && v.ValueKind == JsonValueKind.Number && v.TryGetInt32(out var i) ? i : defaultValue;
        }
        public static string GetString(string key, string defaultValue = "")
        {
            lock (typeof(PlayerPrefs)) return Values.TryGetValue(key, out var v) && v.ValueKind == JsonValueKind.String ? v.GetString() : defaultValue;
        }
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; } = "";
        public TextAsset() { }
        public TextAsset(string text) { this.text = text; }
    }

    public class Texture : Object { public int width = 1, height = 1; }
    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }
    public class Sprite : Object
    {
        /// <summary>
        /// Rect and bounds are fixed values here, unlike Unity, where they come from the sprite's
        /// texture area and pixels-per-unit.
        /// </summary>
        public Rect rect = new Rect(0, 0, 100, 100);
        public Bounds bounds => new Bounds(Vector3.zero, Vector3.one);
    }
    /// <summary>
    /// Every clip lasts one second here, unlike Unity, where length is the clip's real duration.
    /// </summary>
    public class AudioClip : Object { public float length => 1; }

    /// <summary>Loads from the game's Resources folder: a data file there as a TextAsset, else a prefab the host
    /// builds, else a blank placeholder of the type asked for.</summary>
    public static class Resources
    {
        static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

        static TextAsset DataFile(string path) =>
            Engine.LoadDataFile(Path.Combine(Application.dataPath, "Resources", Path.GetDirectoryName(path) ?? ""), Path.GetFileName(path));

        public static Object Load(string path) => Load(path, typeof(Object));
        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
        public static Object Load(string path, Type type)
        {
            lock (loaded)
            {
                var key = type.Name + ":" + path;
                if (loaded.TryGetValue(key, out var o) && !Object.IsNull(o)) return o;
                if (type.IsAssignableFrom(typeof(TextAsset)) && DataFile(path) is TextAsset text)
                    o = text;
                else if (type == typeof(Object) || type == typeof(GameObject))
                    o = Engine.LoadPrefab(path);
                else if (typeof(Sprite).IsAssignableFrom(type) || typeof(AudioClip).IsAssignableFrom(type) || typeof(Texture).IsAssignableFrom(type))
                    o = type == typeof(Texture2D) ? new Texture2D(1, 1) : (Object)Activator.CreateInstance(type, true);
                else return null;
                o.name = Path.GetFileName(path);
                loaded[key] = o;
                return o;
            }
        }
        public static ResourceRequest LoadAsync(string path) => LoadAsync(path, typeof(Object));
        public static ResourceRequest LoadAsync<T>(string path) where T : Object => LoadAsync(path, typeof(T));
        /// <summary>
        /// Loads at once and is already done on return, unlike Unity's LoadAsync, which finishes
        /// over later frames.
        /// </summary>
        public static ResourceRequest LoadAsync(string path, Type type) => new ResourceRequest(Load(path, type));
        public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation { done = true, progress = 1 };
    }

    public class ResourceRequest : AsyncOperation
    {
        public Object asset { get; }
        internal ResourceRequest(Object asset) { this.asset = asset; done = true; progress = 1; }
    }

    /// <summary>A web request: GET (or POST with a form) run in the background, done when the answer or an error is in.</summary>
    public class WWW : CustomYieldInstruction, IDisposable
    {
        static readonly HttpClient http = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        volatile bool finished;
        public string url { get; }
        public string text { get; private set; } = "";
        public byte[] bytes { get; private set; } = Array.Empty<byte>();
        public string error { get; private set; }
        public bool isDone => finished;
        /// <summary>
        /// Jumps from 0 to 1 when finished, unlike Unity's WWW, which reports download progress in
        /// between.
        /// </summary>
        public float progress => finished ? 1 : 0;
        public override bool keepWaiting => !finished;

        public WWW(string url)
        {
            this.url = url;
            if (url.StartsWith("file://") || !url.Contains("://"))
            {
                var path = url.StartsWith("file://") ? url.Substring(7) : url;
                try { bytes = File.ReadAllBytes(path); text = System.Text.Encoding.UTF8.GetString(bytes); }
                catch (Exception e) { error = e.Message; }
                finished = true;
                return;
            }
            System.Threading.Tasks.Task.Run(async () =>
            {
                try
                {
                    using var reply = await http.GetAsync(url);
                    bytes = await reply.Content.ReadAsByteArrayAsync();
                    text = System.Text.Encoding.UTF8.GetString(bytes);
                    if (!reply.IsSuccessStatusCode) error = $"{(int)reply.StatusCode} {reply.ReasonPhrase}";
                }
                catch (Exception e) { error = e.InnerException?.Message ?? e.Message; }
                finally { finished = true; }
            });
        }
        /// <summary>
        /// Does nothing here, unlike Unity's WWW, whose Dispose aborts a running download and frees
        /// it.
        /// </summary>
        public void Dispose() { }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        public bool mute, loop;
        public bool isPlaying { get; private set; }
        /// <summary>
        /// No sound plays; a muted source counts as not playing and isPlaying stays true until
        /// Stop, whereas Unity plays muted sources silently and clears isPlaying when a non-looping
        /// clip ends.
        /// </summary>
        public void Play() => isPlaying = !mute && clip != null;
        public void Stop() => isPlaying = false;
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { }
    }

    public class Animator : Behaviour
    {
        public float speed = 1;
        public void SetTrigger(string name) { }
    }

    public class TextMesh : Component
    {
        public string text = "";
        public Color color = Color.white;
        public int fontSize;
    }

    /// <summary>Draws nothing; knows its bounds so the engine can tell when it enters or leaves the camera's view.</summary>
    public class Renderer : Component
    {
        public bool enabled = true;
        public string sortingLayerName = "Default";
        public bool isVisible { get; private set; }

        /// <summary>
        /// Unlike Unity, where bounds come from the drawn mesh or sprite, here they come from the
        /// first Collider2D, else from the position and absolute scale with no depth.
        /// </summary>
        public virtual Bounds bounds
        {
            get
            {
                var col = gameObject.GetComponents<Collider2D>().FirstOrDefault();
                if (col != null) return col.bounds;
                var s = transform.lossyScale;
                return new Bounds(transform.position, new Vector3(Math.Abs(s.x), Math.Abs(s.y), 0));
            }
        }

        internal static void UpdateVisibility()
        {
            var view = Camera.main.ViewBounds();
            foreach (var g in Engine.LiveObjects())
            {
                if (!g.activeInHierarchy) continue;
                foreach (var r in g.components.OfType<Renderer>().ToList())
                {
                    bool v = r.enabled && r.bounds.Intersects(view);
                    if (v == r.isVisible) continue;
                    r.isVisible = v;
                    Engine.SendMessage(g, v ? "OnBecameVisible" : "OnBecameInvisible", Array.Empty<object>());
                }
            }
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class MeshRenderer : Renderer { }

    /// <summary>The game's one camera: orthographic, size 5.4 over 1920 x 1080 pixels, so 19.2 x 10.8 world units.</summary>
    public class Camera : Behaviour
    {
        static Camera mainCamera;
        public float orthographicSize = 5.4f;
        public float aspect = 16f / 9f;

        /// <summary>
        /// When no main camera is alive it makes one at (0, 0, -10), unlike Unity, which returns
        /// null when no enabled camera is tagged MainCamera.
        /// </summary>
        public static Camera main
        {
            get
            {
                if (Object.IsNull(mainCamera))
                {
                    var g = Engine.BuildAsset(() => new GameObject("Main Camera") { tag = "MainCamera" });
                    g.transform.position = new Vector3(0, 0, -10);
                    mainCamera = g.AddComponent<Camera>();
                }
                return mainCamera;
            }
        }

        float HalfWidth => orthographicSize * Screen.width / Screen.height;

        /// <summary>
        /// Ignores the camera's rotation, unlike Unity, which uses its full transform.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            var c = transform.position;
            return new Vector3(c.x + (p.x / Screen.width - 0.5f) * 2 * HalfWidth, c.y + (p.y / Screen.height - 0.5f) * 2 * orthographicSize, c.z + p.z);
        }

        internal Bounds ViewBounds()
        {
            var c = transform.position;
            return new Bounds(new Vector3(c.x, c.y, 0), new Vector3(2 * HalfWidth, 2 * orthographicSize, 0));
        }
    }

    /// <summary>The mouse, fed by the host's taps: a tap holds the button down for one frame.</summary>
    public static class Input
    {
        public static Vector3 mousePosition => Engine.mousePosition;
        public static bool GetMouseButtonDown(int button) => button == 0 && Engine.mouseDown;
    }

    public struct LayerMask
    {
        /// <summary>Layers by name: Unity's built-in ones, and the project's from 8 up, as the host names them.</summary>
        public static readonly List<string> Names = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "" };
        public int value;
        public static int NameToLayer(string name) => Names.IndexOf(name);
        public static int GetMask(params string[] names) => names.Select(NameToLayer).Where(i => i >= 0).Aggregate(0, (m, i) => m | 1 << i);
        public static implicit operator int(LayerMask m) => m.value;
        public static implicit operator LayerMask(int v) => new LayerMask { value = v };
    }

    public class GUIStyleState { public Color textColor = Color.white; }
    public class GUIStyle
    {
        public int fontSize;
        public GUIStyleState normal = new GUIStyleState();
    }

    /// <summary>Immediate-mode labels: nothing is drawn; a label is printed when its text at a place changes.</summary>
    public static class GUI
    {
        static readonly Dictionary<(float, float), string> shown = new Dictionary<(float, float), string>();
        public static void Label(Rect position, string text) => Label(position, text, null);
        /// <summary>
        /// The style is ignored here, unlike Unity, which draws the label with its font size and
        /// colour.
        /// </summary>
        public static void Label(Rect position, string text, GUIStyle style)
        {
            if (shown.TryGetValue((position.x, position.y), out var old) && old == text) return;
            shown[(position.x, position.y)] = text;
            Engine.Print("gui: " + text);
        }
    }

    public static class Gizmos
    {
        public static Color color;
        public static void DrawLine(Vector3 from, Vector3 to) { }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
        public GameObject[] GetRootGameObjects() => Engine.RootObjects().Where(g => !g.dontDestroy).ToArray();
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() => new Scene { name = Engine.ActiveScene };
        public static void LoadScene(string sceneName) => Engine.LoadScene(sceneName);
        public static AsyncOperation LoadSceneAsync(string sceneName) => Engine.LoadSceneAsync(sceneName);
    }
}

namespace UnityEngine
{
    /// <summary>Public and [SerializeField] fields to and from JSON text.</summary>
    public static class JsonUtility
    {
        /// <summary>
        /// System.Text.Json with fields included also writes and reads public properties, unlike
        /// Unity's JsonUtility, which handles fields only.
        /// </summary>
        static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };
        public static string ToJson(object obj) => JsonSerializer.Serialize(obj, obj.GetType(), options);
        public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, options);
    }
}
