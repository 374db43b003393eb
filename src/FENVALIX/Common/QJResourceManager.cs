/*
 * Caches loaded objects in memory by URL or asset name, counting who holds each one so it can be
 * freed when the last holder lets go. LoadMainAsset reads from the asset bundles VersionController
 * loads after Init, and works once IsMainAssetReady is set. LoadAsset tries the memory cache, then
 * a file in the disk cache keyed by URL and version, then a download through QJDownloader, which
 * also writes non-bundle results to disk. Every load ends in SaveToCache and AddReferenceToCache,
 * and UnloadAsset reverses them, with cachedKey mapping an object's hash back to its key.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Networking;

namespace FENVALIX.Common
{
    public static class QJResourceManager
    {
        /// <summary>
        /// Tells onError and onProgress callers which stage reported; LoadMainAsset uses
        /// LoadingFromDisk for the not-ready cases and LoadingFromCache when the name is not found.
        /// </summary>
        public enum EProgressState
        {
            LoadingFromCache,
            LoadingFromDisk,
            Downloading
        }

        // Cache
        static Dictionary<string, CacheAsset> cached = new Dictionary<string, CacheAsset>();
        /// <summary>
        /// Reverse map from an object's GetHashCode to its key in cached; UnloadAsset and
        /// AddReferenceToCache find entries only through it, so each cached object needs a distinct
        /// hash.
        /// </summary>
        static Dictionary<int, string> cachedKey = new Dictionary<int, string>();

        const string CACHE_ROOT_FOLDER = "/cache";
        /// <summary>
        /// For each main bundle hash, the hashes of assets loaded from it; the bundle itself stays
        /// loaded in VersionController.bundles, and unused assets are freed once the last of them
        /// is cleared.
        /// </summary>
        static Dictionary<int, List<int>> mainBundleLoadedAsset = new Dictionary<int, List<int>>();

        /// <summary>
        /// One cached object with its version, a count of loads and the live objects that asked for
        /// it; the entry is freed only when both show no holder.
        /// </summary>
        class CacheAsset
        {
            public object asset;
            public uint version;
            /// <summary>
            /// Raised once per load with a null referencer or a new referencer, and lowered once
            /// per UnloadAsset call.
            /// </summary>
            public int referenceCount;
            public List<WeakReference> referencers;
            /// <summary>
            /// Set only for objects loaded from a main bundle; Clear uses it to find the bundle's
            /// list in mainBundleLoadedAsset.
            /// </summary>
            public WeakReference assetBundleSource;

            public CacheAsset(object cachingAsset, uint version = 0)
            {
                asset = cachingAsset;
                this.version = version;
                referenceCount = 0;
                referencers = new List<WeakReference>();
            }

            public void Clear()
            {
                // A missing asset returns at once, leaving the fields as they are.
                if(QJDownloader.IsAssetMissing(asset))
                {
                    return;
                }

                // Unload(false) drops the bundle but leaves objects already loaded from it in
                // memory; UnloadUnusedAssets then frees those that nothing uses.
                if (asset.GetType() == typeof(AssetBundle))
                {
                    ((AssetBundle)asset).Unload(false);
                    Resources.UnloadUnusedAssets();
                }

                // Objects from a main bundle are never destroyed directly; only objects without a
                // bundle source reach the Destroy branch.
                if (assetBundleSource != null && assetBundleSource.Target != null)
                {
                    int targetHash = assetBundleSource.Target.GetHashCode();
                    if (mainBundleLoadedAsset != null && mainBundleLoadedAsset.ContainsKey(targetHash))
                    {
                        mainBundleLoadedAsset[targetHash].Remove(asset.GetHashCode());
                        // The bundle is VersionController's and serves later loads, so only the
                        // assets no longer used are freed.
                        if (mainBundleLoadedAsset[targetHash].Count == 0)
                        {
                            Resources.UnloadUnusedAssets();
                        }
                    }
                }
                else if (asset is UnityEngine.Object)
                {
                    UnityEngine.Object.Destroy((UnityEngine.Object)asset);
                }
                
                asset = null;
                referencers = null;
                assetBundleSource = null;
            }

            public bool AddReferencer(UnityEngine.Object referencer)
            {
                // Compares with Equals against each stored target, so one referencer is stored
                // once; a false return tells AddReferenceToCache not to raise the count.
                for (int i = 0; i < referencers.Count; i++)
                {
                    if (referencer.Equals(referencers[i].Target))
                    {
                        return false;
                    }
                }

                referencers.Add(new WeakReference(referencer));
                return true;
            }

            public void RemoveReferencer(UnityEngine.Object referencer)
            {
                for (int i = 0; i < referencers.Count; i++)
                {
                    if (referencer.Equals(referencers[i].Target))
                    {
                        referencers.RemoveAt(i);
                        break;
                    }
                }
            }

            /// <summary>
            /// Dead weak references are pruned first, so a referencer that was collected no longer
            /// keeps the entry alive.
            /// </summary>
            public bool IsUnused()
            {
                RemoveLostReferencers();
                return referencers.Count <= 0;
            }

            void RemoveLostReferencers()
            {
                // Walks backwards so RemoveAt does not shift an unvisited element into the index
                // just checked.
                for (int i = referencers.Count - 1; i >= 0; i--)
                {
                    if (referencers[i].Target == null)
                    {
                        referencers.RemoveAt(i);
                    }
                }
            }
        }

        /// <summary>
        /// Set by OnVersionedAssetLoaded; Destroy does not reset it.
        /// </summary>
        public static bool IsMainAssetReady { get; private set; }

        public static void Init(string localVersionPath, string serverVersionPath,
            Action onAssetLoaded = null, Action<float> onVersionProgress = null)
        {
            VersionController.localAssetVersionFilePath = localVersionPath;
            VersionController.remoteAssetVersionFilePath = serverVersionPath;
            // Both bundle handlers are subscribed before VersionController.Init runs, so even a
            // completion raised during Init reaches them.
            VersionController.onInitializedDone += OnVersionControllerInitialized;
            VersionController.onBundleLoaded += OnVersionedAssetLoaded;
            if (onAssetLoaded != null)
            {
                VersionController.onBundleLoaded += onAssetLoaded;
            }
            if (onVersionProgress != null)
            {
                VersionController.onBundleDownloadProgress += onVersionProgress;
            }

            VersionController.Init();
        }
        public static void Destroy()
        {
            VersionController.onInitializedDone = null;
            VersionController.onBundleDownloadProgress = null;
            VersionController.onBundleLoaded = null;
        }

        private static void OnVersionControllerInitialized()
        {
            // Setting the event to null removes this handler and any other subscriber, so it runs
            // once; a newer remote version then triggers UpdateAssetVersion, and otherwise the
            // local version loads.
            VersionController.onInitializedDone = null;
            if (VersionController.HasNewVersion())
            {
                VersionController.UpdateAssetVersion();
            }
            else
            {
                VersionController.LoadLocalVersion();
            }
        }

        private static void OnVersionedAssetLoaded()
        {
            // Clearing onBundleLoaded also removes the onAssetLoaded callback given to Init, so
            // later bundle loads reach neither handler.
            VersionController.onBundleLoaded = null;
            IsMainAssetReady = true;
        }

        public static void LoadMainAsset<T>(UnityEngine.Object referencer, string assetName, Action<T> onDone, Action<EProgressState, string> onError = null) where T : class
        {
            if (!IsMainAssetReady)
            {
                if (onError != null)
                {
                    onError(EProgressState.LoadingFromDisk, "QJResourceManager: Main assets are not yet ready");
                }
                if (onDone != null)
                {
                    onDone(null);
                }

                return;
            }
            
            if(VersionController.bundles == null)
            {
                if (onError != null)
                {
                    onError(EProgressState.LoadingFromDisk, "QJResourceManager: Error in loading main assets");
                }
                if (onDone != null)
                {
                    onDone(null);
                }

                return;
            }

            CacheAsset cacheAsset = null;
            // Main assets are cached under their asset name with the local version, so a version
            // change makes LoadFromCache miss and the asset reload.
            uint version = VersionController.localVersion.version;
            
            if (LoadFromCache(assetName, version, out cacheAsset))
            {
                AddReferenceToCache(referencer, cacheAsset);
                // onDone is called here and on success without a null check, so callers must pass
                // one.
                onDone(cacheAsset.asset as T);
                return;
            }
            
            AssetBundle bundle = null;
            AssetBundleRequest request = null;
            // Only the first bundle that contains the name is used; a name found in no bundle
            // leaves request null and goes to the not-found branch.
            for (int i = 0; i < VersionController.bundles.Length; i++)
            {
                if (VersionController.bundles[i].Contains(assetName))
                {
                    bundle = VersionController.bundles[i];
                    request = bundle.LoadAssetAsync<T>(assetName);
                    break;
                }
            }

            if (request != null)
            {
                request.completed += (AsyncOperation op) =>
                {
                    if (request.asset != null)
                    {
                        T asset = request.asset as T;

                        int loadedBundleId = bundle.GetHashCode();
                        int loadedAssetId = asset.GetHashCode();

                        // The asset's hash is filed under its bundle's hash so CacheAsset.Clear
                        // can tell when the bundle has no cached objects left.
                        if (!mainBundleLoadedAsset.ContainsKey(loadedBundleId))
                        {
                            mainBundleLoadedAsset.Add(loadedBundleId, new List<int>());
                        }
                        mainBundleLoadedAsset[loadedBundleId].Add(loadedAssetId);

                        // If another load of the same name and version was cached first,
                        // SaveToCache returns that entry, and onDone gets its object rather than
                        // the one just loaded.
                        cacheAsset = SaveToCache(assetName, version, ref asset, bundle);
                        AddReferenceToCache(referencer, cacheAsset);

                        onDone(cacheAsset.asset as T);
                    }
                    else
                    {
                        if (onError != null)
                        {
                            onError(EProgressState.LoadingFromCache, string.Format("QJResourceManager: asset ({0}) of type ({1}) is not found", assetName, typeof(T).Name));
                        }
                        if (onDone != null)
                        {
                            onDone(null);
                        }
                    }
                };
            }
            else
            {
                if (onError != null)
                {
                    onError(EProgressState.LoadingFromCache, string.Format("QJResourceManager: asset ({0}) of type ({1}) is not found", assetName, typeof(T).Name));
                }
                if (onDone != null)
                {
                    onDone(null);
                }
            }
        }

        public static void LoadAsset<T>(UnityEngine.Object referencer, string url, uint version, Action<T> onDone,
            Action<EProgressState, string> onError = null, Action<EProgressState, float> onProgress = null) where T : class
        {
            CacheAsset cacheAsset = null;

            if (LoadFromCache(url, version, out cacheAsset))
            {
                AddReferenceToCache(referencer, cacheAsset);
                onDone(cacheAsset.asset as T);
                return;
            }
            
            // Memory, then disk, then network: any disk error is swallowed and replaced by a
            // download, so onError hears only errors from the download stage. A referencer is
            // registered only on success, through the wrapped onDone.
            LoadFromDisk<T>(url, version,
                (asset, cache) => {
                    AddReferenceToCache(referencer, cache);
                    onDone(asset);
                },
                (state, error) => {
                    LoadFromRemote<T>(url, version,
                        (asset, cache) => {
                            AddReferenceToCache(referencer, cache);
                            onDone(asset);
                        },
                        onError, onProgress); },
                onProgress);
        }

        public static void UnloadAsset<T>(UnityEngine.Object referencer, ref T asset)
        {
            // An object not found by hash is not cached here; the caller's variable is still
            // cleared, but no count changes.
            if (!cachedKey.ContainsKey(asset.GetHashCode()))
            {
                asset = default(T);
                return;
            }

            string url = cachedKey[asset.GetHashCode()];
            // The count drops on each call, while the referencer is dropped only if it was
            // registered. Example: one referencer loading the same URL twice raises the count
            // once, to 1, so its first UnloadAsset brings it to 0 and frees the entry.
            cached[url].referenceCount--;
            asset = default(T);

            if (referencer != null)
            {
                cached[url].RemoveReferencer(referencer);
            }
            
            CheckAndClearCache(url);
        }

        public static void ClearMemoryCache()
        {
            foreach (var item in cached)
            {
                // Clears every entry regardless of its count or referencers, so objects still held
                // by referencers are destroyed or unloaded too.
                item.Value.Clear();
            }
            cached.Clear();
            cachedKey.Clear();
            Resources.UnloadUnusedAssets();
        }

        public static void ClearDiskCache()
        {
            FileUtility.DeleteDirectory(CACHE_ROOT_FOLDER);
        }

        // Basically checking if the file exists on the memory, if so retrieve
        static bool LoadFromCache(string url, uint version, out CacheAsset cacheAsset)
        {
            cacheAsset = null;

            if (!cached.ContainsKey(url))
            {
                return false;
            }

            // A missing object's entry is removed completely, both its reverse key and the entry
            // itself, and counts as a miss.
            if (QJDownloader.IsAssetMissing(cached[url].asset))
            {
                // Remove key only
                if (cached[url].asset != null &&
                    cachedKey.ContainsKey(cached[url].asset.GetHashCode()))
                {
                    cachedKey.Remove(cached[url].asset.GetHashCode());
                }

                // Clear cache (remove value)
                cached[url].Clear();
                cached.Remove(url);

                return false;
            }

            // A version mismatch is a miss that keeps the old entry; SaveToCache replaces it when
            // the new version is stored.
            if (cached[url].version != version)
            {
                return false;
            }

            cacheAsset = cached[url];
            return true;
        }

        static CacheAsset SaveToCache<T>(string url, uint version, ref T asset, AssetBundle bundleSource = null)
        {
            if (asset == null)
            {
                return null;
            }

            // Keeps the first object stored for a URL; later loads of the same URL and version
            // return it. An entry of another version is replaced; whoever holds its object keeps it.
            if (cached.ContainsKey(url))
            {
                if (cached[url].version == version)
                {
                    return cached[url];
                }
                cachedKey.Remove(cached[url].asset.GetHashCode());
                cached.Remove(url);
            }

            CacheAsset cacheAsset = new CacheAsset(asset, version);
            cached.Add(url, cacheAsset);
            // Dictionary.Add throws if an object with the same hash is already mapped, for example
            // one object stored under two URLs.
            cachedKey.Add(asset.GetHashCode(), url);

            if(bundleSource != null)
            {
                cacheAsset.assetBundleSource = new WeakReference(bundleSource);
            }

            return cacheAsset;
        }
        
        static void AddReferenceToCache(UnityEngine.Object referencer, CacheAsset cacheAsset)
        {
            int assetKey = cacheAsset.asset.GetHashCode();
            // The key is found through the object's hash, so cacheAsset must be an entry
            // SaveToCache registered.
            string url = cachedKey[assetKey];

            // A repeated referencer returns early without raising the count, while a null
            // referencer raises it on every call.
            if (referencer != null
                && !cached[url].AddReferencer(referencer))
            {
                return;
            }

            cached[url].referenceCount++;
        }

        static void CheckAndClearCache(string url)
        {
            // An entry survives while its count is above zero or any referencer is still alive;
            // only when both are spent is it cleared.
            if (cached[url].referenceCount > 0 ||
                !cached[url].IsUnused())
            {
                return;
            }

            // GetHashCode throws when the entry's object is already null; the catch logs it, and
            // finally still clears and removes the entry.
            try
            {
                if (cachedKey.ContainsKey(cached[url].asset.GetHashCode()))
                {
                    cachedKey.Remove(cached[url].asset.GetHashCode());
                }
            }
            catch (Exception ex)
            {
                Debug.LogError("QJResourceManager: " + ex.Message);
            }
            finally
            {
                cached[url].Clear();
                cached.Remove(url);
            }
        }

        static void LoadFromDisk<T>(string url, uint version, Action<T, CacheAsset> onDone,
            Action<EProgressState, string> onError = null, Action<EProgressState, float> onProgress = null) where T : class
        {
            // Bundles are never read from the disk cache and go straight to download.
            if (typeof(T) == typeof(AssetBundle))
            {
                LoadFromRemote<T>(url, version, onDone, onError, onProgress);
                return;
            }

            Action<System.Exception> actualOnError = SetNullableAction<System.Exception, string>(onError, (ex) => { onError(EProgressState.LoadingFromDisk, ex.Message); });
            // Disk progress arrives as an int and is scaled by 0.01, so 50 becomes 0.5, the same
            // float range the download stage reports.
            Action<int> actualOnProgress = SetNullableAction<int, float>(onProgress, (progress) => { onProgress(EProgressState.LoadingFromDisk, progress * 0.01f); });

            FileUtility.LoadFromDisk(ConvertToDiskPath(url, version),
                (data) => {
                    T asset = default(T);
                    if (DeserializeObject<T>(data, out asset))
                    {
                        CacheAsset cache = SaveToCache(url, version, ref asset);
                        onDone(cache.asset as T, cache);
                    }
                },
                actualOnError, actualOnProgress);
        }

        static void SaveToDisk<T>(string url, uint version, ref T asset) where T : class
        {
            string path = ConvertToDiskPath(url, version);
            byte[] data = null;
            if (SerializeObject<T>(asset, out data))
            {
                FileUtility.SaveToDisk(path, data, null);
            }
        }

        static string ConvertToDiskPath(string url, uint version = 0)
        {
            string downloadURL = Path.GetDirectoryName(url);
            // D4 pads the version to at least four digits, so 7 becomes 0007 and 12345 stays
            // 12345. The folder hash covers the URL's directory and the version, so files sharing
            // both share a folder and each version gets its own. Two URLs with the same directory,
            // version and file name map to one path.
            string hashFolder = FileUtility.GetMD5(downloadURL + version.ToString("D4"));
            return string.Format("{0}/{1}/{2}", CACHE_ROOT_FOLDER, hashFolder, Path.GetFileName(url));
        }

        /// <summary>
        /// Wraps text so a string can pass through loaders constrained to classes and be stored on
        /// disk as plain bytes rather than through FileUtility.Serialize.
        /// </summary>
        [Serializable]
        public class StringContainer
        {
            public string text;
            public StringContainer(string str)
            {
                text = str;
            }
        }

        static bool SerializeObject<T>(T obj, out byte[] bytes) where T : class
        {
            bytes = null;
            if(typeof(T) == typeof(Texture2D))
            {
                bytes = (obj as Texture2D).EncodeToPNG();
            }
            else if(typeof(T) == typeof(StringContainer))
            {
                bytes = FileUtility.StringToBytes((obj as StringContainer).text);
            }
            else if (obj.GetType().IsSerializable)
            {
                bytes = FileUtility.Serialize(obj);
            }
            else
            {
                Debug.LogErrorFormat("QJResourceManager: type {0} is not serializable", typeof(T));
                return false;
            }

            return true;
        }

        static bool DeserializeObject<T>(byte[] bytes, out T obj) where T : class
        {
            obj = null;

            if (typeof(T) == typeof(Texture2D))
            {
                // LoadImage replaces the 1 by 1 size with the decoded image's size.
                Texture2D texture2D = new Texture2D(1, 1);
                texture2D.LoadImage(bytes);
                obj = texture2D as T;
            }
            else if (typeof(T) == typeof(StringContainer))
            {
                string json = FileUtility.BytesToString(bytes);
                obj = new StringContainer(json) as T;
            }
            else if (typeof(T).IsSerializable)
            {
                obj = FileUtility.Deserialize<T>(bytes);
            }
            else
            {
                Debug.LogErrorFormat("QJResourceManager: type {0} is not deserializable", typeof(T));
                return false;
            }

            return true;
        }

        static void LoadFromRemote<T>(string url, uint version, Action<T, CacheAsset> onDone,
            Action<EProgressState, string> onError = null, Action<EProgressState, float> onProgress = null) where T : class
        {
            Action<string> actualOnError = SetNullableAction<string, string>(onError, (error) => { onError(EProgressState.Downloading, error); });
            Action<float> actualOnProgress = SetNullableAction<float, float>(onProgress, (progress) => { onProgress(EProgressState.Downloading, progress); });

            // Bundles are cached but never written to disk, matching LoadFromDisk, which sends
            // bundles straight here.
            if (typeof(T) == typeof(AssetBundle))
            {
                QJDownloader.LoadAssetBundle(url, version,
                    (bundle) => {
                        CacheAsset cache = SaveToCache(url, version, ref bundle);
                        onDone(cache.asset as T, cache);
                    },
                    actualOnError, actualOnProgress);
                return;
            }

            // Text is downloaded as a string and wrapped in StringContainer before caching, so
            // what goes to disk is the raw text.
            if (typeof(T) == typeof(StringContainer))
            {
                QJDownloader.LoadRawAsset<string>(url,
                    (text) =>
                    {
                        StringContainer asset = new StringContainer(text);
                        CacheAsset cache = SaveToCache(url, version, ref asset);
                        SaveToDisk(url, version, ref asset);
                        onDone(cache.asset as T, cache);
                    },
                    actualOnError, actualOnProgress);
                return;
            }

            QJDownloader.LoadRawAsset<T>(url,
                (asset) => {
                    CacheAsset cache = SaveToCache(url, version, ref asset);
                    SaveToDisk(url, version, ref asset);
                    onDone(cache.asset as T, cache);
                },
                actualOnError, actualOnProgress);
        }

        /// <summary>
        /// Returns the wrapper only when the caller gave a callback, so a wrapper that would invoke
        /// a null delegate is never passed on; for a null onError the downloader receives null.
        /// </summary>
        static Action<TypeFrom> SetNullableAction<TypeFrom, TypeTo>(Action<EProgressState, TypeTo> actualAction, Action<TypeFrom> wrapperAction)
        {
            if (actualAction != null)
            {
                return wrapperAction;
            }

            return null;
        }
    }
}
