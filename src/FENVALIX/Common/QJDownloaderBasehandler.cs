/*
 * Downloads assets by URL through UnityWebRequest, keeps finished ones in a small in-memory cache,
 * and lets callers of one URL share a single download. LoadAsset answers from the cache or starts
 * DownloadAssetCoroutine on the QJDownloader instance. That coroutine joins a running download of
 * the same URL or waits for one of two slots, then reports progress every frame.
 * OnActiveDownloadComplete removes the download and fires the chained callbacks. On success the
 * subclass's OnCacheHandling turns the request into a U, which is cached and may push out the
 * entry with the smallest lastAccessed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

namespace FENVALIX.Common
{

    public abstract class QJDownloaderBasehandler<U> where U : class
    {

        #region Properities
        /// <summary>
        /// Keyed by URL, with one entry per URL; a later successful download of a URL that is
        /// already a key reaches its caller but is not stored.
        /// </summary>
        protected Dictionary<string, CachedAsset> cachedAsset = new Dictionary<string, CachedAsset>();
        /// <summary>
        /// Downloads in flight, by URL; an entry lasts from the request's start until
        /// OnActiveDownloadComplete or Abort, and its callBack gathers every caller waiting on that
        /// URL.
        /// </summary>
        private Dictionary<string, DownLoadAssetInfo> activeDLs = new Dictionary<string, DownLoadAssetInfo>();

        private const int maxConcurrentActiveDownload = 2;
        /// <summary>
        /// Overrides set the cap; zero or less disables caching in LoadAsset, and with the default
        /// of 1, storing a second URL evicts an entry at once.
        /// </summary>
        public virtual int maxCacheCount { get { return 1; } }
        #endregion

        protected abstract UnityWebRequest OnRequestUnityWebRequest<T>(string url, uint version);
        protected abstract U OnCacheHandling<T>(UnityWebRequest www);
        public abstract void UnloadAllCachedAsset();
        public abstract void UnloadCachedAsset(string url);

        #region APIs
        public void LoadAsset<T>(string url, uint version, System.Action<T> onDone, System.Action<string> onError = null, System.Action<float> onProgress = null) where T : class
        {
            if (cachedAsset.ContainsKey(url))
            {
                // An entry reported missing is dropped and the asset is fetched again; one that is
                // not missing but holds null keeps its key, so it also downloads, and that result
                // is not stored.
                if (!QJDownloader.IsAssetMissing(cachedAsset[url].asset))
                {
                    if (cachedAsset[url].asset != null)
                    {
                        if (onProgress != null)
                        {
                            // 1 means 100% progress
                            onProgress(1.0f);
                        }
                        onDone(cachedAsset[url].asset as T);
                        return;
                    }
                }
                else
                {
                    cachedAsset.Remove(url);
                }
            }

            // The version argument is passed on to the download request.
            QJDownloader.Instance.StartCoroutine(DownloadAssetCoroutine<T>(url, version, (status, www) =>
            {
                switch (status)
                {
                    case Status.InProgress:
                        if (onProgress != null)
                        {
                            onProgress(www.downloadProgress);
                        }
                        break;
                    case Status.Success:
                        if (onProgress != null)
                        {
                            // 1 means 100% progress
                            onProgress(1.0f);
                        }
                        // Each joined caller converts the same request itself: for two callers on
                        // one URL, the first stores its U and the second hands out an unstored
                        // one.
                        U asset = OnCacheHandling<T>(www);

                        if (asset == null)
                        {
                            if (onError != null)
                            {
                                onError("Error trying to cached a null asset from: " + url);
                            }
                            if (onDone != null)
                            {
                                onDone(null);
                            }
                        }
                        else
                        {
                            CachedAsset cached = new CachedAsset(asset);
                            if (maxCacheCount > 0 && !cachedAsset.ContainsKey(url))
                            {
                                cachedAsset.Add(url, cached);
                                if (cachedAsset.Count > maxCacheCount)
                                {
                                    UnloadOldestAccessedCache();
                                }
                            }

                            T result = (cached.asset as T);
                            if (onDone != null)
                            {
                                onDone(result);
                            }
                        }
                        break;
                    // No onDone call follows an error, so a caller that passed only onDone is not
                    // told of a failed download.
                    case Status.Error:
                        if (onError != null)
                        {
                            onError(www.error);
                        }
                        break;
                    default:
                        break;
                }
            }));
        }

        private IEnumerator DownloadAssetCoroutine<T>(string downloadPath, uint version, System.Action<Status, UnityWebRequest> progress)
        {
            // If concurrent downloads == max concurrent downloads, wait for any download to complete
            // until this download is started
            if (activeDLs.ContainsKey(downloadPath))
            {
                // A later request for a running URL adds its callback there and ends, getting the
                // same progress and completion calls with no new request.
                DownLoadAssetInfo value = activeDLs[downloadPath];
                value.callBack += progress;
                yield break;
            }
            else if (activeDLs.Count >= maxConcurrentActiveDownload)
            {
                yield return new WaitUntil(() => activeDLs.Count < maxConcurrentActiveDownload);
            }

            // Checked again because another coroutine may have started this URL during the wait.
            if (activeDLs.ContainsKey(downloadPath))
            {
                DownLoadAssetInfo value = activeDLs[downloadPath];
                value.callBack += progress;
                yield break;
            }

            activeDLs.Add(downloadPath, new DownLoadAssetInfo(progress));
            // The using block disposes the request right after the completion callbacks return, so
            // they must read the response before returning.
            using (activeDLs[downloadPath].request = OnRequestUnityWebRequest<T>(downloadPath, version))
            {
                activeDLs[downloadPath].request.SendWebRequest();

                while (!activeDLs[downloadPath].request.isDone)
                {
                    activeDLs[downloadPath].callBack(Status.InProgress, activeDLs[downloadPath].request);
                    yield return null;
                }

                OnActiveDownloadComplete(downloadPath, activeDLs[downloadPath].request);
            }
        }

        public void Abort()
        {
            if (activeDLs.Count > 0)
            {
                foreach (var item in activeDLs)
                {
                    item.Value.request.Abort();
                }
                activeDLs.Clear();
            }
        }

        private void OnActiveDownloadComplete(string url, UnityWebRequest www)
        {
            Status status = string.IsNullOrEmpty(www.error) ? Status.Success : Status.Error;
            // The callback is taken before the entry goes, so callbacks run with the URL free; one
            // that loads the same URL starts a fresh download rather than joining this finished
            // one.
            var temp = activeDLs[url].callBack;
            activeDLs[url] = null;
            activeDLs.Remove(url);
            temp(status, www);
        }

        public string[] GetCachedAssetIds()
        {
            return System.Linq.Enumerable.ToArray(cachedAsset.Keys);
        }

        public bool IsDownloading()
        {
            return activeDLs.Count > 0;
        }
        #endregion

        /// <summary>
        /// Starts from the current time and keeps the entry with the smallest lastAccessed, then
        /// removes only its dictionary entry, calling no unload method. Example: A at 3.0 and B at
        /// 5.0, with now at 6.0, removes A; if no entry is older than now, none is removed.
        /// </summary>
        void UnloadOldestAccessedCache()
        {
            if (cachedAsset.Count <= maxCacheCount)
            {
                return;
            }

            string oldestAccessedAsset = "";
            float oldestAccessed = Time.realtimeSinceStartup;

            foreach (var item in cachedAsset)
            {
                if (item.Value.lastAccessed < oldestAccessed)
                {
                    oldestAccessed = item.Value.lastAccessed;
                    oldestAccessedAsset = item.Key;
                }
            }

            if (string.IsNullOrEmpty(oldestAccessedAsset))
            {
                return;
            }

            cachedAsset.Remove(oldestAccessedAsset);
        }

        internal void OnDestroy()
        {
            if (cachedAsset.Count > 0)
            {
                string bundleString = "The following asset bundle(s) wasn't unloaded. This may cause memory leak:\n";
                foreach (var item in cachedAsset)
                {
                    bundleString += "-  " + item.Key + "\n";
                }
                Debug.LogWarning(bundleString);
            }
        }

        protected struct CachedAsset
        {
            public CachedAsset(U asset)
            {
                _asset = asset;
                lastAccessed = Time.realtimeSinceStartup;
            }

            public float lastAccessed { get; private set; }
            private U _asset;
            public U asset
            {
                get
                {
                    lastAccessed = Time.realtimeSinceStartup;
                    return _asset;
                }
            }
        }
    }
}
