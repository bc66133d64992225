// Stand-in for Unity's platform services (namespace UnityEngine and its UI, SceneManagement and
// Networking namespaces): input, screen, camera, application, PlayerPrefs, sound, sprites, UI,
// scenes, web requests and the bridge to the phone's Java helper. Plain: what the game calls.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text.Json;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public enum KeyCode { None, Escape }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public enum SystemLanguage { English, Vietnamese }

    public enum ThreadPriority { Low, BelowNormal, Normal, High }

    public struct Touch
    {
        public Vector2 position, deltaPosition;
        public TouchPhase phase;
    }

    /// <summary>What the player does this frame, set by the host before the frame runs.</summary>
    public static class Input
    {
        public static readonly List<Touch> touches = new List<Touch>();
        public static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        public static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        public static readonly HashSet<string> buttons = new HashSet<string>(), buttonsDown = new HashSet<string>();
        public static Vector3 mousePosition;

        /// <summary>The object the mouse holds and drags, sent OnMouseDrag each frame.</summary>
        public static GameObject dragged;

        public static int touchCount => touches.Count;
        public static Touch GetTouch(int index) => touches[index];
        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
        public static float GetAxisRaw(string axisName) => axes.TryGetValue(axisName, out var v) ? v : 0;
        public static bool GetButton(string buttonName) => buttons.Contains(buttonName);
        public static bool GetButtonDown(string buttonName) => buttonsDown.Contains(buttonName);

        internal static void EndFrame()
        {
            touches.Clear();
            keysDown.Clear();
            buttonsDown.Clear();
        }

        internal static void Clear()
        {
            EndFrame();
            dragged = null;
            axes.Clear();
            buttons.Clear();
        }
    }

    public static class Screen
    {
        public static int width = 1280;
        public static int height = 720;
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5;

        /// <summary>
        /// Enabled state is not checked here, whereas Unity's Camera.main returns only an enabled
        /// camera tagged MainCamera.
        /// </summary>
        public static Camera main => Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.gameObject.tag == "MainCamera");

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            float h = orthographicSize, w = h * Screen.width / Screen.height;
            var c = transform.position;
            return new Vector3(c.x + (p.x * 2 / Screen.width - 1) * w, c.y + (p.y * 2 / Screen.height - 1) * h, c.z + p.z);
        }
    }

    public static class Application
    {
        static string dataPath;

        /// <summary>Setting: the folder of saved data; GAME_DATA, else a folder under the temp path.</summary>
        public static string persistentDataPath
        {
            get => dataPath ??= Environment.GetEnvironmentVariable("GAME_DATA") ?? Path.Combine(Path.GetTempPath(), "game-data");
            set => dataPath = value;
        }

        public static ThreadPriority backgroundLoadingPriority;

        /// <summary>
        /// Only Vietnamese or English can result here, whereas Unity reports many other system
        /// languages.
        /// </summary>
        public static SystemLanguage systemLanguage =>
            CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "vi" ? SystemLanguage.Vietnamese : SystemLanguage.English;

        /// <summary>
        /// Only prints the URL; Unity opens it in the browser or app.
        /// </summary>
        public static void OpenURL(string url) => Engine.Print("open URL " + url);

        public static void Quit()
        {
            Engine.quit = true;
            Engine.Print("quit");
        }
    }

    /// <summary>Kept in playerprefs.json under Application.persistentDataPath.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, string> prefs;
        static string file;

        static Dictionary<string, string> Prefs
        {
            get
            {
                string path = Path.Combine(Application.persistentDataPath, "playerprefs.json");
                if (prefs == null || file != path)
                {
                    file = path;
                    prefs = File.Exists(path) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path)) : new Dictionary<string, string>();
                }
                return prefs;
            }
        }

        internal static void Reload() => prefs = null;

        static void Set(string key, string value)
        {
            Prefs[key] = value;
            Directory.CreateDirectory(Application.persistentDataPath);
            // Every Set writes the file at once, whereas Unity writes PlayerPrefs to disk on
            // PlayerPrefs.Save or on quitting.
            File.WriteAllText(file, JsonSerializer.Serialize(prefs));
        }

        static string Get(string key, string type) => Prefs.TryGetValue(key, out var v) && v.StartsWith(type) ? v.Substring(2) : null;

        public static bool HasKey(string key) => Prefs.ContainsKey(key);
        public static int GetInt(string key, int defaultValue = 0) => Get(key, "i:") is string v ? int.Parse(v, CultureInfo.InvariantCulture) : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0) => Get(key, "f:") is string v ? float.Parse(v, CultureInfo.InvariantCulture) : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Get(key, "s:") ?? defaultValue;
        public static void SetInt(string key, int value) => Set(key, "i:" + value.ToString(CultureInfo.InvariantCulture));
        public static void SetFloat(string key, float value) => Set(key, "f:" + value.ToString(CultureInfo.InvariantCulture));
        public static void SetString(string key, string value) => Set(key, "s:" + value);
    }

    public static class Debug
    {
        public static void Log(object message) => Engine.Print(message?.ToString());
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public float volume = 1;

        /// <summary>
        /// Only prints the clip's name; no sound plays and volume is ignored.
        /// </summary>
        public void PlayOneShot(AudioClip clip) => Engine.Print("sound " + clip.name);
    }

    public class Texture2D : Object
    {
        public int width, height;

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        /// <summary>Reads a PNG's size from its header; other data leaves the size as it was.</summary>
        public bool LoadImage(byte[] data)
        {
            // Only PNG data is accepted and only its size is read, so JPEG gives false here,
            // whereas Unity decodes both PNG and JPEG into pixels.
            if (data.Length < 24 || data[1] != 'P' || data[2] != 'N' || data[3] != 'G')
            {
                return false;
            }
            width = data[16] << 24 | data[17] << 16 | data[18] << 8 | data[19];
            height = data[20] << 24 | data[21] << 16 | data[22] << 8 | data[23];
            return true;
        }
    }

    public class Sprite : Object
    {
        public Rect rect;
        public float pixelsPerUnit = 100;

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            // The pivot argument is ignored here, unlike Unity, where it sets the sprite's origin.
            return new Sprite { rect = rect, pixelsPerUnit = pixelsPerUnit, name = texture.name };
        }
    }

    public class SpriteRenderer : Behaviour
    {
        public Sprite sprite;

        public Bounds bounds => new Bounds
        {
            size = sprite == null ? Vector3.zero : new Vector3(Math.Abs(sprite.rect.width / sprite.pixelsPerUnit * transform.localScale.x),
                Math.Abs(sprite.rect.height / sprite.pixelsPerUnit * transform.localScale.y), 0)
        };
    }

    public class RectTransform : Component
    {
        public Vector2 sizeDelta;
    }

    public class Canvas : Behaviour { }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();

        public void SetBool(string name, bool value) => bools[name] = value;
        public bool GetBool(string name) => bools.TryGetValue(name, out var v) && v;
    }

    /// <summary>Calls the static method of the same name on the Java class's stand-in in stubs/.</summary>
    public class AndroidJavaClass
    {
        readonly Type type;

        public AndroidJavaClass(string className)
        {
            type = Type.GetType(className, true);
        }

        public void CallStatic(string methodName, params object[] args) => type.GetMethod(methodName).Invoke(null, args);
        public T CallStatic<T>(string methodName, params object[] args) => (T)type.GetMethod(methodName).Invoke(null, args);
    }
}

namespace com.helper
{
    using UnityEngine;

    /// <summary>Stand-in for the phone's Java helper: the banner answers from the screen, the
    /// test devices from the settings ADMOB_TEST_DEVICE and FB_TEST_DEVICE.</summary>
    public static class GameHelper
    {
        public static void ShareText(string text) => Engine.Print("share " + text);
        public static int GetHeighBanner() => Screen.height / 10;
        public static int GetWithBanner() => Screen.width;
        public static string GetDeviceTestAdmob() => Environment.GetEnvironmentVariable("ADMOB_TEST_DEVICE") ?? "";
        public static string GetDeviceTestFb() => Environment.GetEnvironmentVariable("FB_TEST_DEVICE") ?? "";
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
    }

    public class Image : Behaviour
    {
        public Sprite sprite;
    }

    public class Slider : Behaviour
    {
        public float value;
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        internal int handle;
        public string name;
        public int buildIndex;

        public bool IsValid() => handle == SceneManager.keptHandle || (handle != 0 && handle == SceneManager.active.handle);
    }

    public static class SceneManager
    {
        internal const int keptHandle = -1, assetHandle = -2;
        internal static Scene active;
        static int lastHandle;
        static readonly List<(string name, Action build)> scenes = new List<(string, Action)>();
        static readonly List<(AsyncOperation op, int index)> loads = new List<(AsyncOperation, int)>();

        /// <summary>The host registers one builder per scene, in build order.</summary>
        public static void AddScene(string name, Action build) => scenes.Add((name, build));

        public static Scene GetActiveScene() => active;
        public static void LoadScene(string sceneName) => LoadScene(Index(sceneName));
        public static void LoadScene(int sceneBuildIndex) => loads.Add((new AsyncOperation { progress = 0.9f }, sceneBuildIndex));

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            var op = new AsyncOperation();
            loads.Add((op, Index(sceneName)));
            return op;
        }

        static int Index(string name) => scenes.FindIndex(s => s.name == name);

        internal static Scene SceneOf(int handle) => handle == keptHandle ? new Scene { handle = handle, name = "DontDestroyOnLoad", buildIndex = -1 }
            : handle == active.handle ? active : new Scene { handle = handle };

        internal static void Clear()
        {
            scenes.Clear();
            loads.Clear();
            active = default;
        }

        // At the end of each frame a load moves on; once at 0.9 and allowed, the scene replaces the old.
        internal static void AdvanceLoads()
        {
            foreach (var load in loads.ToList())
            {
                if (load.op.progress < 0.9f)
                {
                    load.op.progress = Math.Min(0.9f, load.op.progress + 0.225f);
                }
                else if (load.op.allowSceneActivation)
                {
                    loads.Clear();
                    var (name, build) = scenes[load.index];
                    active = new Scene { handle = ++lastHandle, name = name, buildIndex = load.index };
                    Engine.Load(build);
                    load.op.progress = 1;
                    load.op.isDone = true;
                    Engine.Print("scene " + name);
                    return;
                }
            }
        }
    }
}

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        public byte[] data = new byte[0];
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation { }

    /// <summary>A real HTTP GET. Setting STUB_SERVER (host:port) sends every URL to that server.</summary>
    public class UnityWebRequest
    {
        public static string server = Environment.GetEnvironmentVariable("STUB_SERVER");
        static readonly HttpClient http = new HttpClient { Timeout = TimeSpan.FromSeconds(5) };
        public string url;
        public bool isNetworkError, isHttpError;
        public DownloadHandler downloadHandler = new DownloadHandler();

        public static UnityWebRequest Get(string uri) => new UnityWebRequest { url = uri };

        /// <summary>
        /// The request runs synchronously, so the returned operation is already done, whereas
        /// Unity's SendWebRequest returns at once and finishes over later frames.
        /// </summary>
        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            var target = new UriBuilder(url);
            if (!string.IsNullOrEmpty(server))
            {
                target.Host = server.Split(':')[0];
                target.Port = int.Parse(server.Split(':')[1]);
            }
            string status;
            try
            {
                using var response = http.Send(new HttpRequestMessage(HttpMethod.Get, target.Uri));
                // Any status outside 200 to 299 counts as an HTTP error here, whereas Unity sets
                // isHttpError only for response codes of 400 and above.
                isHttpError = !response.IsSuccessStatusCode;
                using var body = new MemoryStream();
                response.Content.ReadAsStream().CopyTo(body);
                downloadHandler.data = body.ToArray();
                status = ((int)response.StatusCode).ToString();
            }
            catch (Exception e) when (e is HttpRequestException || e is System.Threading.Tasks.TaskCanceledException)
            {
                isNetworkError = true;
                status = "network error";
            }
            Engine.Print("GET " + url + " " + status);
            return new UnityWebRequestAsyncOperation { isDone = true, progress = 1 };
        }
    }
}
