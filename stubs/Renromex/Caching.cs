// Stand-in for the maker's download cache (Renromex.Players.Caching): data fetched from a URL (http(s) through the
// engine's web request, file:// read from disk) is kept on this machine under Application.persistentDataPath and
// in memory for the minutes asked, so a later request is answered without fetching again.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using Renromex.LiNK.Net;
using RSG;
using UnityEngine;
using UnityEngine.Networking;

namespace Renromex.Players.Caching
{
    public abstract class Cache
    {
        /// <summary>The data stored under key (a byte[]), fetched by the loader when not held or too old.</summary>
        public abstract IPromise<object> Get(string key, float cacheMinutes, LocalStorageBackedHttpDataLoader loader);

        /// <summary>The data at url (a byte[]), kept for cacheMinutes, handed to onLoaded, or the failure to errorCB.</summary>
        public void Get<T>(string url, System.Action<T> onLoaded, System.Action<Exception> errorCB = null, float cacheMinutes = 0f)
        {
            Get(url, cacheMinutes, new LocalStorageBackedHttpDataLoader(url, null).SetUp())
                .Then(data => onLoaded((T)data), e => { if (errorCB != null) errorCB(e); });
        }
    }

    /// <summary>Holds each key's promise for its minutes; a failed fetch is not held.</summary>
    public class PromiseCache : Cache
    {
        readonly Dictionary<string, KeyValuePair<IPromise<object>, DateTime>> held = new Dictionary<string, KeyValuePair<IPromise<object>, DateTime>>();

        public override IPromise<object> Get(string key, float cacheMinutes, LocalStorageBackedHttpDataLoader loader)
        {
            KeyValuePair<IPromise<object>, DateTime> entry;
            if (held.TryGetValue(key, out entry) && entry.Value > DateTime.UtcNow) return entry.Key;
            var promise = loader.Load(key, cacheMinutes);
            held[key] = new KeyValuePair<IPromise<object>, DateTime>(promise, DateTime.UtcNow.AddMinutes(cacheMinutes));
            promise.Catch(e => { if (held.ContainsKey(key) && held[key].Key == promise) held.Remove(key); });
            return promise;
        }
    }

    /// <summary>Fetches a URL, keeping what it got on this machine: a copy younger than the cache time is used instead of
    /// fetching, and an older one when the fetch fails.</summary>
    public class LocalStorageBackedHttpDataLoader
    {
        readonly string url;
        readonly Func<IEnumerator, Coroutine> startCoroutine;
        readonly Dictionary<string, string> headers;
        bool cacheIfStatus200 = true;
        int timeoutSeconds = 10;

        public LocalStorageBackedHttpDataLoader(string url, Func<IEnumerator, Coroutine> startCoroutine, Dictionary<string, string> headers = null)
        {
            this.url = url;
            this.startCoroutine = startCoroutine;
            this.headers = headers;
        }

        public LocalStorageBackedHttpDataLoader SetUp(ContentEncoding requestEncoding = ContentEncoding.PLAIN, ContentEncoding responseEncoding = ContentEncoding.PLAIN,
                                                      bool cacheIfStatus200 = true, int timeoutSeconds = 10)
        {
            this.cacheIfStatus200 = cacheIfStatus200;
            this.timeoutSeconds = timeoutSeconds;
            return this;
        }

        static string LocalFile(string key)
        {
            byte[] hash = SHA1.HashData(Encoding.UTF8.GetBytes(key));
            return Path.Combine(Application.persistentDataPath, "LocalStorage", Convert.ToHexString(hash));
        }

        internal IPromise<object> Load(string key, float maxAgeMinutes)
        {
            var result = new Promise<object>();
            string file = LocalFile(key);
            if (File.Exists(file) && (DateTime.UtcNow - File.GetLastWriteTimeUtc(file)).TotalMinutes < maxAgeMinutes)
            {
                result.Resolve(File.ReadAllBytes(file));
                return result;
            }
            System.Action<byte[], string> received = (bytes, error) =>
            {
                if (error == null)
                {
                    if (cacheIfStatus200)
                    {
                        Directory.CreateDirectory(Path.GetDirectoryName(file));
                        File.WriteAllBytes(file, bytes);
                    }
                    result.Resolve(bytes);
                }
                else if (File.Exists(file)) result.Resolve(File.ReadAllBytes(file));
                else result.Reject(new Exception(error + " (" + url + ")"));
            };
            Uri uri;
            if (Uri.TryCreate(url, UriKind.Absolute, out uri) && uri.IsFile)
            {
                if (File.Exists(uri.LocalPath)) received(File.ReadAllBytes(uri.LocalPath), null);
                else received(null, "file not found");
                return result;
            }
            var request = UnityWebRequest.Get(url);
            request.timeout = timeoutSeconds;
            if (headers != null) foreach (var header in headers) request.SetRequestHeader(header.Key, header.Value);
            var operation = request.SendWebRequest();
            if (startCoroutine != null) startCoroutine(Wait(operation, request, received));
            else operation.completed += _ => Done(request, received);
            return result;
        }

        static IEnumerator Wait(AsyncOperation operation, UnityWebRequest request, System.Action<byte[], string> received)
        {
            yield return operation;
            Done(request, received);
        }

        static void Done(UnityWebRequest request, System.Action<byte[], string> received)
        {
            if (request.error == null && request.responseCode == 200) received(request.downloadHandler.data, null);
            else received(null, request.error ?? ("HTTP " + request.responseCode));
        }
    }
}
