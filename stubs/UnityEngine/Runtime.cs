// Stand-in for the Unity engine's runtime services: Application (as a built player), Debug (to standard
// output), PlayerPrefs (a file in persistentDataPath), Screen, Input (no input), Camera, Canvas,
// Animator (keeps parameters and the state code plays; state graphs are engine assets), audio, particles,
// renderers, physics queries, IMGUI, Social, Android bridges (none on this platform) and the platform enums;
// UnityEngine.Assertions, which files import but use nothing from, is declared empty.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXEditor = 0, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }
    public enum SystemLanguage { English = 10 }
    public enum NetworkReachability { NotReachable, ReachableViaLocalAreaNetwork = 2 }
    public enum LogType { Error, Warning = 2, Log, Exception }
    public enum ThreadPriority { Low = 0, Normal = 2 }

    public static class Application
    {
        static string persistentPath;
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;
        public static event LogCallback logMessageReceivedThreaded;
        internal static void RaiseLog(string condition, string stackTrace, LogType type)
        {
            if (logMessageReceived != null) logMessageReceived(condition, stackTrace, type);
            if (logMessageReceivedThreaded != null) logMessageReceivedThreaded(condition, stackTrace, type);
        }

        /// <summary>Where saves go: the PERSISTENT_DATA_PATH setting, else a folder beside the program; the host or a test may move it.</summary>
        public static string persistentDataPath
        {
            get
            {
                if (persistentPath == null)
                    persistentPath = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH") ?? Path.Combine(AppContext.BaseDirectory, "PersistentData");
                Directory.CreateDirectory(persistentPath);
                return persistentPath;
            }
            set { persistentPath = value; PlayerPrefs.Forget(); }
        }
        public static bool isEditor { get { return false; } }
        public static bool isPlaying { get { return true; } }
        public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
        public static SystemLanguage systemLanguage = SystemLanguage.English;
        public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static string identifier = "com.renromex.game";
        public static bool runInBackground;
        public static int targetFrameRate = -1;
        public static ThreadPriority backgroundLoadingPriority = ThreadPriority.Normal;
        [Obsolete] public static string loadedLevelName { get { return SceneManagement.SceneManager.GetActiveScene().name; } }

        public static void Quit()
        {
            if (EngineLoop.quitRequested) return;
            EngineLoop.SendToAll("OnApplicationQuit");
            EngineLoop.quitRequested = true;
        }
        public static void OpenURL(string url) { Debug.Log("OpenURL " + url); }
        [Obsolete] public static void ExternalCall(string functionName, params object[] args) { Debug.Log("ExternalCall " + functionName); }
        [Obsolete] public static void ExternalEval(string script) { Debug.Log("ExternalEval " + script); }
    }

    public static class Debug
    {
        static readonly object gate = new object();

        static void Write(LogType type, object message)
        {
            string text = message == null ? "Null" : message.ToString();
            lock (gate) Console.Out.WriteLine("[" + type + "] " + text);
            Application.RaiseLog(text, "", type);
        }
        public static void Log(object message) { Write(LogType.Log, message); }
        public static void LogWarning(object message) { Write(LogType.Warning, message); }
        public static void LogError(object message) { Write(LogType.Error, message); }
        public static void LogException(Exception exception) { Write(LogType.Exception, exception); }
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
    }

    public class UnityException : Exception
    {
        public UnityException(string message) : base(message) { }
    }

    /// <summary>Player preferences, kept as JSON in a file in Application.persistentDataPath.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, object> values;
        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

        internal static void Forget() { values = null; }
        static Dictionary<string, object> Values
        {
            get
            {
                if (values == null)
                {
                    values = new Dictionary<string, object>();
                    if (File.Exists(FilePath))
                        foreach (var pair in JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(FilePath)))
                            values[pair.Key] = pair.Value is long l ? (object)(int)l : pair.Value is double d ? (object)(float)d : pair.Value;
                }
                return values;
            }
        }
        static void Set(string key, object value) { Values[key] = value; Save(); }
        static T Get<T>(string key, T defaultValue) { object v; return Values.TryGetValue(key, out v) && v is T t ? t : defaultValue; }

        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetFloat(string key, float value) { Set(key, value); }
        public static void SetString(string key, string value) { Set(key, value); }
        public static int GetInt(string key) { return Get(key, 0); }
        public static float GetFloat(string key, float defaultValue) { return Get(key, defaultValue); }
        public static string GetString(string key) { return Get(key, ""); }
        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(Values, Formatting.Indented));
        }
    }

    public struct Resolution { public int width, height, refreshRate; }
    public static class Screen
    {
        public static int width = 1920;
        public static int height = 1080;
        public static int sleepTimeout = SleepTimeout.SystemSetting;
        public static Resolution currentResolution { get { return new Resolution { width = width, height = height, refreshRate = 60 }; } }
    }
    public static class SleepTimeout { public const int NeverSleep = -1; public const int SystemSetting = -2; }
    public static class QualitySettings { public static int vSyncCount; }

    public enum KeyCode { Escape = 27 }
    public enum TouchPhase { Began, Ended = 3, Canceled }
    public struct Touch { public int fingerId; public TouchPhase phase; }
    /// <summary>No player at the keys: every query answers that nothing is pressed or touched.</summary>
    public static class Input
    {
        public static Vector3 mousePosition;
        public static bool mousePresent = true;
        public static bool touchSupported;
        public static bool multiTouchEnabled;
        public static int touchCount { get { return 0; } }
        public static Touch GetTouch(int index) { throw new ArgumentException("Index out of bounds."); }
        public static bool GetMouseButtonDown(int button) { return false; }
        public static bool GetMouseButtonUp(int button) { return false; }
        public static bool GetKeyUp(KeyCode key) { return false; }
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;
        public TransparencySortMode transparencySortMode;
        public RenderTexture targetTexture;
        public Matrix4x4 projectionMatrix = Matrix4x4.identity;
        public Matrix4x4 worldToCameraMatrix = Matrix4x4.identity;
        public static Camera main { get { return FindObjectsOfType<Camera>().OrderBy(c => c.CompareTag("MainCamera") ? 0 : 1).FirstOrDefault(); } }
        public static Camera[] allCameras { get { return FindObjectsOfType<Camera>(); } }
        public static int allCamerasCount { get { return allCameras.Length; } }
        public static int GetAllCameras(Camera[] cameras)
        {
            var all = allCameras;
            int n = Math.Min(all.Length, cameras.Length);
            Array.Copy(all, cameras, n);
            return n;
        }
        public void ResetProjectionMatrix() { projectionMatrix = Matrix4x4.identity; }
        public void ResetWorldToCameraMatrix() { worldToCameraMatrix = Matrix4x4.identity; }
        float UnitsPerPixel { get { return orthographicSize * 2f / Screen.height; } }
        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            var local = p - transform.position;
            return new Vector3(local.x / UnitsPerPixel + Screen.width / 2f, local.y / UnitsPerPixel + Screen.height / 2f, local.z);
        }
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            return transform.position + new Vector3((p.x - Screen.width / 2f) * UnitsPerPixel, (p.y - Screen.height / 2f) * UnitsPerPixel, p.z);
        }
        public Vector3 WorldToViewportPoint(Vector3 p) { var s = WorldToScreenPoint(p); return new Vector3(s.x / Screen.width, s.y / Screen.height, s.z); }
        public Vector3 ViewportToWorldPoint(Vector3 p) { return ScreenToWorldPoint(new Vector3(p.x * Screen.width, p.y * Screen.height, p.z)); }
        public Ray ScreenPointToRay(Vector3 p) { return new Ray(ScreenToWorldPoint(p), Vector3.forward); }
    }

    public enum RenderMode { ScreenSpaceCamera = 1 }
    public class Canvas : Behaviour
    {
        public RenderMode renderMode;
        public Camera worldCamera;
        public static void ForceUpdateCanvases() { }
    }
    public class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
        public bool interactable = true, blocksRaycasts = true;
    }

    public enum AnimatorControllerParameterType { Float = 1, Int = 3, Bool = 4, Trigger = 9 }
    public class AnimatorControllerParameter
    {
        public string name;
        public AnimatorControllerParameterType type;
        public float defaultFloat;
        public int defaultInt;
        public bool defaultBool;
    }
    public struct AnimatorStateInfo
    {
    }

    /// <summary>Keeps parameters and the state code plays; its state graph is an engine asset and not written here.</summary>
    public class Animator : Behaviour
    {
        [NonSerialized] readonly Dictionary<string, AnimatorControllerParameter> parameterTable = new Dictionary<string, AnimatorControllerParameter>();
        [NonSerialized] readonly HashSet<string> triggers = new HashSet<string>();
        [NonSerialized] string state;
        [NonSerialized] float stateTime;
        public RuntimeAnimatorController runtimeAnimatorController;
        public bool isInitialized { get { return true; } }
        public int parameterCount { get { return parameterTable.Count; } }
        public AnimatorControllerParameter[] parameters { get { return parameterTable.Values.ToArray(); } }

        static readonly Dictionary<int, string> hashedNames = new Dictionary<int, string>();
        public static int StringToHash(string name)
        {
            unchecked
            {
                int h = (int)2166136261;
                foreach (char c in name) h = (h ^ c) * 16777619;
                lock (hashedNames) hashedNames[h] = name;
                return h;
            }
        }

        AnimatorControllerParameter Param(string name, AnimatorControllerParameterType type)
        {
            AnimatorControllerParameter p;
            if (!parameterTable.TryGetValue(name, out p)) parameterTable[name] = p = new AnimatorControllerParameter { name = name, type = type };
            return p;
        }
        string NameOf(int hash) { string name; lock (hashedNames) return hashedNames.TryGetValue(hash, out name) ? name : hash.ToString(); }

        public void SetTrigger(string name) { Param(name, AnimatorControllerParameterType.Trigger); triggers.Add(name); }
        public void SetTrigger(int id) { SetTrigger(NameOf(id)); }
        public bool IsTriggerSet(string name) { return triggers.Contains(name); }
        /// <summary>Takes a set trigger, as a state graph's transition does; tells whether it was set.</summary>
        public bool ConsumeTrigger(string name) { return triggers.Remove(name); }
        public void SetBool(string name, bool value) { Param(name, AnimatorControllerParameterType.Bool).defaultBool = value; }
        public void SetInteger(string name, int value) { Param(name, AnimatorControllerParameterType.Int).defaultInt = value; }
        public void SetInteger(int id, int value) { SetInteger(NameOf(id), value); }
        public int GetInteger(string name) { AnimatorControllerParameter p; return parameterTable.TryGetValue(name, out p) ? p.defaultInt : 0; }
        public int GetInteger(int id) { return GetInteger(NameOf(id)); }
        public void SetFloat(string name, float value) { Param(name, AnimatorControllerParameterType.Float).defaultFloat = value; }

        public void Play(string stateName, int layer, float normalizedTime) { state = stateName; stateTime = Time.time; }
    }

    public abstract class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateMachineEnter(Animator animator, int stateMachinePathHash) { }
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex, Experimental.Director.AnimatorControllerPlayable controller) { }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f, time;
        public bool mute, loop;
        public int priority = 128, timeSamples;
        [NonSerialized] bool playing;
        public bool isPlaying { get { return playing; } }
        public void Play() { playing = clip != null; time = 0f; timeSamples = 0; }
        public void PlayOneShot(AudioClip oneShot, float volumeScale) { }
        public void Stop() { playing = false; }
        void Update() { if (playing && !loop && clip != null && (time += Time.deltaTime) >= clip.length) playing = false; }
    }

    public class Renderer : Component
    {
        public Material material = new Material();
        public Material sharedMaterial;
        public int sortingOrder;
        public Rendering.ShadowCastingMode shadowCastingMode;
        public bool receiveShadows;
    }
    public class MeshRenderer : Renderer { public bool useLightProbes; }
    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
    }
    public enum TransparencySortMode { Orthographic = 2 }

    public class ParticleSystem : Component
    {
        [NonSerialized] bool playing, paused;
        public float duration = 5f, startLifetime = 5f, time;
        public bool loop = true;
        [Obsolete] public bool enableEmission = true;
        public void Play() { Play(true); }
        public void Play(bool withChildren) { playing = true; paused = false; time = 0f; }
        public void Stop() { Stop(true); }
        public void Stop(bool withChildren) { playing = false; paused = false; }
        public void Pause() { Pause(true); }
        public void Pause(bool withChildren) { paused = true; playing = false; }
        public bool IsAlive() { return IsAlive(true); }
        public bool IsAlive(bool withChildren) { return playing && (loop || time < duration + startLifetime); }
        public EmissionModule emission { get { return new EmissionModule(this); } }
        public struct EmissionModule
        {
            readonly ParticleSystem system;
            internal EmissionModule(ParticleSystem system) { this.system = system; }
#pragma warning disable 612, 618
            public bool enabled { get { return system.enableEmission; } set { system.enableEmission = value; } }
#pragma warning restore 612, 618
        }
    }

    public class Collider : Component { }
    public class BoxCollider : Collider { public Vector3 center, size = Vector3.one; }
    public struct LayerMask
    {
    }
    public struct RaycastHit
    {
        public Collider collider;
        public Transform transform { get { return collider == null ? null : collider.transform; } }
    }
    /// <summary>No physics world: rays hit nothing.</summary>
    public static class Physics
    {
        public static bool Raycast(Ray ray, out RaycastHit hitInfo) { hitInfo = new RaycastHit(); return false; }
        public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);
    }

    // Immediate-mode GUI: nothing is drawn; controls answer as if untouched.
    public class GUIStyleState { public Texture2D background; public Color textColor; }
    public class GUIStyle
    {
        public GUIStyleState normal = new GUIStyleState();
        public RectOffset margin = new RectOffset(), padding = new RectOffset();
        public int fontSize;
        public TextAnchor alignment;
        public GUIStyle() { }
        public GUIStyle(GUIStyle other) { fontSize = other.fontSize; margin = other.margin; padding = other.padding; alignment = other.alignment; }
    }
    public enum TextAnchor { }
    public class GUISkin : Object
    {
        public GUIStyle box = new GUIStyle(), label = new GUIStyle();
    }
    public class GUIContent
    {
        public static GUIContent none { get { return new GUIContent(); } }
        public GUIContent() { }
    }
    public class GUILayoutOption { }
    public static class GUI
    {
        public static GUISkin skin = new GUISkin();
        public static Matrix4x4 matrix = Matrix4x4.identity;
        public static void Box(Rect position, GUIContent content) { }
        public static void Label(Rect position, string text, GUIStyle style) { }
    }
    public static class GUILayout
    {
        public static void BeginVertical(GUIStyle style, params GUILayoutOption[] options) { }
        public static void EndVertical() { }
        public static int Toolbar(int selected, string[] texts, params GUILayoutOption[] options) { return selected; }
    }
    public static class GL
    {
        public static bool invertCulling;
    }

    /// <summary>Platform social services: the local player is not signed in; achievements report nowhere.</summary>
    public static class Social
    {
        public static SocialPlatforms.ILocalUser localUser = new SocialPlatforms.LocalUser();
        public static SocialPlatforms.IAchievement CreateAchievement() { return new SocialPlatforms.Achievement(); }
        public static void ShowAchievementsUI() { Debug.Log("Social: achievements UI (no platform)"); }
        public static void ReportProgress(string achievementID, double progress, Action<bool> callback) { if (callback != null) callback(false); }
    }

    /// <summary>The Android bridge: there is no Java virtual machine here; calls answer defaults.</summary>
    public class AndroidJavaObject : IDisposable
    {
        public AndroidJavaObject(string className, params object[] args) { }
        public void Call(string methodName, params object[] args) { }
        public T GetStatic<T>(string fieldName) { return default(T); }
        public void CallStatic(string methodName, params object[] args) { }
        public IntPtr GetRawObject() { return IntPtr.Zero; }
        public IntPtr GetRawClass() { return IntPtr.Zero; }
        public void Dispose() { }
    }
    public class AndroidJavaClass : AndroidJavaObject { public AndroidJavaClass(string className) : base(className) { } }
    public static class AndroidJNI
    {
        public static IntPtr CallObjectMethod(IntPtr obj, IntPtr methodID, jvalue[] args) { return IntPtr.Zero; }
    }
    public struct jvalue { }
    public static class AndroidJNIHelper
    {
        public static IntPtr GetMethodID(IntPtr javaClass, string methodName, string signature = "", bool isStatic = false) { return IntPtr.Zero; }
        public static jvalue[] CreateJNIArgArray(object[] args) { return new jvalue[args.Length]; }
    }

    /// <summary>The download cache for asset bundles: nothing is cached here.</summary>
    public static class Caching
    {
        public static bool ready { get { return true; } }
    }

    public class WWWForm
    {
        readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value)); }
        public byte[] data
        {
            get { return System.Text.Encoding.UTF8.GetBytes(string.Join("&", fields.Select(f => Uri.EscapeDataString(f.Key) + "=" + Uri.EscapeDataString(f.Value ?? "")))); }
        }
    }

    public class AsyncOperation : YieldInstruction
    {
        bool done;
        public float progress { get; internal set; }
        public bool isDone { get { return done; } }
        public bool allowSceneActivation = true;
        public event Action<AsyncOperation> completed;
        internal void Complete()
        {
            done = true;
            progress = 1f;
            if (completed != null) completed(this);
        }
        internal static AsyncOperation Done() { var op = new AsyncOperation(); op.Complete(); return op; }
    }
}

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode { Off }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        bool authenticated { get; }
        string userName { get; }
        string id { get; }
        void Authenticate(Action<bool> callback);
        void Authenticate(Action<bool, string> callback);
    }
    internal class LocalUser : ILocalUser
    {
        public bool authenticated { get { return false; } }
        public string userName { get { return ""; } }
        public string id { get { return "0"; } }
        public void Authenticate(Action<bool> callback) { if (callback != null) callback(false); }
        public void Authenticate(Action<bool, string> callback) { if (callback != null) callback(false, "no platform sign-in"); }
    }
    public interface IAchievement
    {
        string id { get; set; }
        double percentCompleted { get; set; }
        bool completed { get; }
        void ReportProgress(Action<bool> callback);
    }
    internal class Achievement : IAchievement
    {
        public string id { get; set; }
        public double percentCompleted { get; set; }
        public bool completed { get { return percentCompleted >= 100.0; } }
        public void ReportProgress(Action<bool> callback) { Social.ReportProgress(id, percentCompleted, callback); }
    }
}

namespace UnityEngine.Experimental.Director
{
    public struct AnimatorControllerPlayable { }
}

namespace UnityEngine.Assertions
{
}
