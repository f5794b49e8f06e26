using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.Networking;
#if UNITY_EDITOR
using UnityEditor;
#endif


namespace Renromex.Framework.AssetBundles
{
    public class BundleDownloadManager : Utils.NKDontDestroySingleton<BundleDownloadManager>
    {
        private int defaultVersion = 1;
        private float defaultTotalSize = 1.0f;
        private UnityWebRequest uwr;
        private uint defaultCRC;
        private AssetBundle assetBundle;
        private bool _isDone;
        private bool cached = false;
        private Dictionary<string, string> _cachedFullPath = new Dictionary<string, string>();


        public void StartDownload()
        {
            StartCoroutine(Download());
        }

        IEnumerator Download()
        {
            Debug.Log("unity caching " + Caching.ready);
            while (!Caching.ready)
            {
                yield return null;
            }
            while (!SKUSettings.Instance.settingsLoaded)
            {
                yield return null;
            }
            string platform = "iOS";
#if UNITY_ANDROID
            platform = "Android";
#endif
            SKUAssetBundle skuBundle = SKUSettings.Instance.assetBundleData.GetSettings(platform);
            if (skuBundle != null)
            {
                defaultVersion = skuBundle.version;
                defaultCRC = skuBundle.crc;
                defaultTotalSize = skuBundle.fileSizeMB;
            }
            string url = string.Empty;
            url = "https://assets.example/Games/gameswfs/keepers/AssetBundles/";
            url += platform + "/";
            url += defaultVersion + "/";
            url += "tkpack";

            _isDone = false;
            int oldTimeOut = Screen.sleepTimeout;
            Screen.sleepTimeout = SleepTimeout.NeverSleep;

            yield return StartCoroutine(UnityWebRequestGetAssetBundle(url));

            Screen.sleepTimeout = oldTimeOut;
            Debug.Log("finish download default hd player assets. " + url + " " + defaultVersion + " " + defaultCRC);
            if (assetBundle == null)
            {
                // Not done: the download is blocking, and the title shows GetStatus's error.
                yield break;
            }
            CacheFullPath();
            _isDone = true;
            uwr.Dispose();
            uwr = null;
            yield break;
        }
        IEnumerator UnityWebRequestGetAssetBundle(string url)
        {
            uwr = UnityWebRequest.GetAssetBundle(url, (uint)defaultVersion, defaultCRC);
            yield return uwr.Send();

            if (uwr.isError)
            {
                Debug.LogError("Error downloading asset bundle" + uwr.error);
                yield break;
            }

            assetBundle = ((DownloadHandlerAssetBundle)uwr.downloadHandler).assetBundle;
        }
        private void CacheFullPath()
        {
            _cachedFullPath.Clear();
            var paths = assetBundle.GetAllAssetNames();
            string[] assetStringArray = { "assetstkpack/" };
            for (int i = 0; i < paths.Length; i++)
            {
                var tmppath = paths[i];
                string shortName = null;
                string[] stringParts = paths[i].Split(assetStringArray, System.StringSplitOptions.None);
                if (stringParts != null && stringParts.Length > 1)
                {
                    string parts = stringParts[1];
                    int extIndex = parts.LastIndexOf('.');
                    if (extIndex > 0)
                    {
                        shortName = parts.Substring(0, extIndex);
                    }
                }
                if (shortName != null && !_cachedFullPath.ContainsKey(shortName))
                {
                    _cachedFullPath.Add(shortName, tmppath);
                }
            }
        }

        public void CacheNonBundleModePaths()
        {
        }

        public float GetProgress()
        {
            if (uwr == null)
            {
                return 0;
            }
            return uwr.downloadProgress;
        }

        public string GetStatus()
        {
            if (uwr == null)
            {
                return "Start Downloading";
            }
            else if (uwr.isError)
            {
                return "Network Connection Lost";
            }
            else if (GetProgress() <= 0)
            {
                return "Initializing";
            }
            else if (GetProgress() >= 1)
            {
                return "Loading Contents";
            }
            else
            {
                return (int)(GetProgress() * defaultTotalSize) + " mb Downloaded";
            }
        }

        public bool IsDone()
        {
            return _isDone;
        }

        public T LoadAsset<T>(string name) where T : UnityEngine.Object
        {
            string shortName = name.ToLower();
            if (_cachedFullPath.ContainsKey(shortName))
            {
                if (!Application.isEditor ||
					AssetBundlesSettings.Instance.editorSimulation)
				{
                    if (assetBundle != null)
                    {
                        return assetBundle.LoadAsset<T>(
                            _cachedFullPath[shortName]);
                    }
                }
            }
            return null;
        }
    }
}
