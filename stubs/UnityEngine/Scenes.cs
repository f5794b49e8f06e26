// Stand-in for the Unity engine's scene management (UnityEngine.SceneManagement) and web requests
// (UnityEngine.Networking). Scenes are engine assets: the host registers, for each scene name, a builder that
// makes that scene's objects. Web requests go out through System.Net.Http, but to a host that the host program points
// at a server on this machine (localServers); an asset-bundle download, whose server can't be had, answers with a
// bundle of the assets that ship in the Resources folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single }

    public struct Scene
    {
        internal string sceneName;
        internal int index;
        public string name { get { return sceneName ?? ""; } }
        public bool IsValid() { return sceneName != null; }
        public GameObject[] GetRootGameObjects()
        {
            var n = sceneName;
            return GameObject.live.Where(g => g.transform.parent == null && g.owningScene.sceneName == n && !g.dontDestroyOnLoad).ToArray();
        }
        public static bool operator ==(Scene a, Scene b) { return a.sceneName == b.sceneName; }
        public static bool operator !=(Scene a, Scene b) { return a.sceneName != b.sceneName; }
        public override bool Equals(object other) { return other is Scene s && s == this; }
        public override int GetHashCode() { return name.GetHashCode(); }
    }

    public static class SceneManager
    {
        static readonly List<string> order = new List<string>();
        static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        internal static readonly List<string> loaded = new List<string>();
        static Scene active;
        static readonly List<KeyValuePair<string, AsyncOperation>> pending = new List<KeyValuePair<string, AsyncOperation>>();
        static readonly List<LoadSceneMode> pendingModes = new List<LoadSceneMode>();

        public static event Action<Scene, LoadSceneMode> sceneLoaded;
        public static event Action<Scene> sceneUnloaded;
        public static event Action<Scene, Scene> activeSceneChanged;

        /// <summary>The host's part: names a scene and what builds its objects (in build order).</summary>
        public static void Register(string sceneName, Action build)
        {
            if (!order.Contains(sceneName)) order.Add(sceneName);
            builders[sceneName] = build;
        }

        public static Scene GetActiveScene() { return active; }
        static Scene Make(string name) { return new Scene { sceneName = name, index = order.IndexOf(name) }; }

        public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }
        public static void LoadScene(string sceneName, LoadSceneMode mode) { Queue(sceneName, mode); }
        public static AsyncOperation LoadSceneAsync(string sceneName) { return LoadSceneAsync(sceneName, LoadSceneMode.Single); }
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) { return Queue(sceneName, mode); }
        public static AsyncOperation UnloadSceneAsync(string sceneName)
        {
            Unload(sceneName);
            return AsyncOperation.Done();
        }

        static AsyncOperation Queue(string sceneName, LoadSceneMode mode)
        {
            if (!builders.ContainsKey(sceneName))
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings");
                return null;
            }
            var op = new AsyncOperation();
            op.progress = 0.9f;
            pending.Add(new KeyValuePair<string, AsyncOperation>(sceneName, op));
            pendingModes.Add(mode);
            return op;
        }

        /// <summary>Called at the start of each frame: loads the scenes asked for (held while allowSceneActivation is off).</summary>
        internal static void ProcessPending()
        {
            for (int i = 0; i < pending.Count; i++)
            {
                var entry = pending[i];
                if (!entry.Value.allowSceneActivation) continue;
                var mode = pendingModes[i];
                pending.RemoveAt(i);
                pendingModes.RemoveAt(i);
                i--;
                Load(entry.Key, mode);
                entry.Value.Complete();
            }
        }

        static void Load(string sceneName, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
                foreach (var name in loaded.ToArray()) Unload(name);
            var scene = Make(sceneName);
            loaded.Add(sceneName);
            var previous = active;
            if (mode == LoadSceneMode.Single || !active.IsValid()) active = scene;
            Time.LevelLoaded();
            EngineLoop.Guard(builders[sceneName]);
            if (activeSceneChanged != null && active == scene) activeSceneChanged(previous, scene);
            if (sceneLoaded != null) sceneLoaded(scene, mode);
        }

        static void Unload(string sceneName)
        {
            var scene = Make(sceneName);
            foreach (var go in scene.GetRootGameObjects()) go.DestroyNow();
            loaded.Remove(sceneName);
            if (sceneUnloaded != null) sceneUnloaded(scene);
        }

        internal static void Reset()
        {
            loaded.Clear();
            pending.Clear();
            pendingModes.Clear();
            active = new Scene();
        }
    }
}

namespace UnityEngine.Networking
{
    public class DownloadHandler : IDisposable
    {
        internal byte[] bytes = new byte[0];
        public byte[] data { get { return bytes; } }
        public bool isDone { get; internal set; }
        public void Dispose() { }
    }
    public class DownloadHandlerBuffer : DownloadHandler { }
    public class DownloadHandlerAssetBundle : DownloadHandler
    {
        public AssetBundle assetBundle { get; internal set; }
        public DownloadHandlerAssetBundle(string url, uint crc) { }
    }
    public class UploadHandler : IDisposable { public byte[] data; public string contentType; public void Dispose() { } }
    public class UploadHandlerRaw : UploadHandler { public UploadHandlerRaw(byte[] data) { this.data = data; } }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        public UnityWebRequest webRequest { get; internal set; }
        internal void Finish() { Complete(); }
    }

    /// <summary>A web request: HTTP goes out through System.Net.Http; an asset-bundle request answers an empty bundle.</summary>
    public class UnityWebRequest : IDisposable
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        /// <summary>Servers on this machine by the host name the code names: each takes the method, url and body and
        /// answers the status code.</summary>
        public static readonly Dictionary<string, Func<string, string, byte[], long>> localServers = new Dictionary<string, Func<string, string, byte[], long>>();
        readonly Dictionary<string, string> headers = new Dictionary<string, string>();
        UnityWebRequestAsyncOperation operation;
        public string url, method;
        public DownloadHandler downloadHandler;
        public UploadHandler uploadHandler;
        public int timeout;
        public long responseCode { get; private set; }
        public string error { get; private set; }
        public bool isDone { get { return operation != null && operation.isDone; } }
        public bool isError { get { return error != null; } }
        public float downloadProgress { get { return isDone ? 1f : 0f; } }
        public const string kHttpVerbGET = "GET", kHttpVerbPOST = "POST";

        public UnityWebRequest(string url, string method, DownloadHandler downloadHandler, UploadHandler uploadHandler)
        {
            this.url = url; this.method = method; this.downloadHandler = downloadHandler; this.uploadHandler = uploadHandler;
        }

        public static UnityWebRequest Get(string uri) { return new UnityWebRequest(uri, kHttpVerbGET, new DownloadHandlerBuffer(), null); }
        public static UnityWebRequest Post(string uri, WWWForm form)
        {
            return new UnityWebRequest(uri, kHttpVerbPOST, new DownloadHandlerBuffer(), new UploadHandlerRaw(form.data) { contentType = "application/x-www-form-urlencoded" });
        }
        public static UnityWebRequest GetAssetBundle(string uri, uint crc) { return new UnityWebRequest(uri, kHttpVerbGET, new DownloadHandlerAssetBundle(uri, crc), null); }
        public static UnityWebRequest GetAssetBundle(string uri, uint version, uint crc) { return GetAssetBundle(uri, crc); }
        public void SetRequestHeader(string name, string value) { headers[name] = value; }

        [Obsolete] public AsyncOperation Send() { return SendWebRequest(); }
        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            operation = new UnityWebRequestAsyncOperation { webRequest = this };
            if (downloadHandler is DownloadHandlerAssetBundle bundle)
            {
                bundle.assetBundle = AssetBundle.OfResources("assets" + Path.GetFileName(new Uri(url).AbsolutePath));
                responseCode = 200;
                Done();
                return operation;
            }
            Func<string, string, byte[], long> server;
            if (localServers.TryGetValue(new Uri(url).Host, out server))
            {
                responseCode = server(method ?? kHttpVerbGET, url, uploadHandler != null ? uploadHandler.data : null);
                if (responseCode >= 400) error = "HTTP/1.1 " + responseCode;
                Done();
                return operation;
            }
            var request = new HttpRequestMessage(new HttpMethod(method ?? kHttpVerbGET), url);
            if (uploadHandler != null)
            {
                request.Content = new ByteArrayContent(uploadHandler.data ?? new byte[0]);
                if (uploadHandler.contentType != null) request.Content.Headers.TryAddWithoutValidation("Content-Type", uploadHandler.contentType);
            }
            foreach (var h in headers) request.Headers.TryAddWithoutValidation(h.Key, h.Value);
            client.SendAsync(request).ContinueWith(t => EngineLoop.Post(() => Received(t)));
            return operation;
        }

        void Received(Task<HttpResponseMessage> task)
        {
            if (task.IsFaulted || task.IsCanceled)
                error = task.Exception != null ? task.Exception.GetBaseException().Message : "Request timeout";
            else
            {
                responseCode = (long)task.Result.StatusCode;
                if (downloadHandler != null) downloadHandler.bytes = task.Result.Content.ReadAsByteArrayAsync().Result;
                if (responseCode >= 400) error = "HTTP/1.1 " + responseCode + " " + task.Result.ReasonPhrase;
            }
            Done();
        }

        void Done()
        {
            if (downloadHandler != null) downloadHandler.isDone = true;
            operation.Finish();
        }

        public void Dispose() { }
    }
}
