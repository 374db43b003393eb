/*
 * Exposes static entry points for downloading raw assets, asset bundles and assets inside bundles,
 * all routed through one lazily created component that survives scene loads. Its Awake builds two
 * handlers, one for asset bundles and one for everything else, and each public call forwards to
 * the matching handler with the caller's callbacks. Loading an asset out of a bundle chains a
 * bundle download with a coroutine that loads the named asset, and each stage reports half of the
 * progress. Cache queries and unloads go to both handlers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using System.IO;

namespace FENVALIX.Common
{
    public class QJDownloader : MonoBehaviour
    {
        private static QJDownloader _instance = null;

        internal static QJDownloader Instance
        {
            get
            {
                if (_instance == null)
                {
                    // AddComponent runs Awake at once, so both handlers exist before Instance
                    // returns, and DontDestroyOnLoad keeps the object alive across scene changes.
                    _instance = new GameObject().AddComponent<QJDownloader>();
                    _instance.name = "QJDownloader";
                    DontDestroyOnLoad(_instance.gameObject);
                }

                return _instance;
            }
        }

        private QJDownloaderAssetBundleHandler assetBundleHandler;
        private QJDownloaderAssetHandler assetHandler;

        //all the assets will have the same version id
        public static void LoadRawAsset<T>(string url, Action<T> onDone, Action<string> onError = null, Action<float> onProgress = null) where T : class
        {
            Instance.assetHandler.LoadAsset<T>(url, 0, onDone, onError, onProgress);
        }

        public static void LoadFromAssetBundle<T>(string url, uint version, Action<T> onDone, Action<string> onError = null, Action<float> onProgress = null) where T : UnityEngine.Object
        {
            // The asset name is the URL's last path segment in lower case, so bundles/Hero yields
            // hero.
            string assetName = Path.GetFileName(url).ToLower();

            LoadFromAssetBundle<T>(url, assetName, version, onDone, onError, onProgress);
        }

        public static void LoadFromAssetBundle<T>(string url, string assetName, uint version, Action<T> onDone, Action<string> onError = null, Action<float> onProgress = null) where T : UnityEngine.Object
        {
            // Progress is split in two: the bundle download reports 0 to 0.5 and the asset load
            // 0.5 to 1. A download progress of 0.4 shows as 0.2, and a load progress of 0.4 shows
            // as 0.7.
            Instance.assetBundleHandler.LoadAsset<AssetBundle>(url, version,
            (AssetBundle asset) =>
            {
                Instance.StartCoroutine(Instance.LoadAssetBundleAsync(asset, assetName, onDone, (progress) =>
                {
                    onProgress?.Invoke(progress * 0.5f + 0.5f);
                }));
            }, onError, (progress) =>
            {
                onProgress?.Invoke(progress * 0.5f);
            });
        }


        public static void LoadAssetBundle(string url, uint version, Action<AssetBundle> onDone, Action<string> onError = null, Action<float> onProgress = null)
        {
            Instance.assetBundleHandler.LoadAsset(url, version, onDone, onError, onProgress);
        }


        public static void LoadText(string url, Action<string> onDone, Action<string> onError = null, Action<float> onProgress = null)
        {
            LoadRawAsset(url, onDone, onError, onProgress);
        }

        [Obsolete("Wrong naming... Use UnloadAllCachedAsset instead")]
        public static void UnloadAllAssetBundle()
        {
            UnloadAllCachedAsset();
        }


        public static void UnloadAllCachedAsset()
        {
            Instance.assetBundleHandler.UnloadAllCachedAsset();
            Instance.assetHandler.UnloadAllCachedAsset();

            // Once both handler caches are cleared, Resources.UnloadUnusedAssets frees Unity
            // assets that nothing references any more.
            Resources.UnloadUnusedAssets();
        }

        public static void UnloadCachedAsset(string url)
        {
            Instance.assetBundleHandler.UnloadCachedAsset(url);
            Instance.assetHandler.UnloadCachedAsset(url);
        }

        public static string[] GetCachedBundleIds()
        {
            List<string> names = new List<string>();

            // Bundle ids come first, then raw asset ids; an id cached in both handlers appears
            // twice.
            names.AddRange(Instance.assetBundleHandler.GetCachedAssetIds());
            names.AddRange(Instance.assetHandler.GetCachedAssetIds());

            return names.ToArray();
        }

        public static bool IsDownloading()
        {
            return Instance.assetBundleHandler.IsDownloading() || Instance.assetHandler.IsDownloading();
        }

        public static bool IsAssetMissing<T>(T asset) where T : class
        {
            // Null counts as missing for any type; objects that are not Unity objects are judged
            // by this check alone.
            bool isMissing = asset == null;

            if (isMissing)
                return true;

            // Every type deriving from UnityEngine.Object is probed, including deeper
            // subclasses such as Texture2D.
            if (asset is UnityEngine.Object)
            {
                UnityEngine.Object obj = asset as UnityEngine.Object;
                // Unity's overloaded == treats a destroyed object as null even though the
                // reference itself is not null.
                isMissing = obj == null;

                //this value only called when asset is released
                //and Unity token back the memory
                try
                {
                    string assetName = obj.name;
                }
                catch
                {
                    isMissing = true;
                }
            }

            return isMissing;
        }
        
        private void Awake()
        {
            assetBundleHandler = new QJDownloaderAssetBundleHandler();
            assetHandler = new QJDownloaderAssetHandler();
        }

        private void OnDestroy()
        {
            assetBundleHandler?.OnDestroy();
            assetHandler?.OnDestroy();
        }

        /// <summary>
        /// Polls the asynchronous load every frame and reports its progress, then reports 1.0 and
        /// passes the asset cast to T. A name that is not in the bundle, or an asset of another
        /// type, gives onDone null.
        /// </summary>
        private IEnumerator LoadAssetBundleAsync<T>(AssetBundle bundle, string assetName, Action<T> onDone, Action<float> onProgress = null) where T : UnityEngine.Object
        {
            AssetBundleRequest request = bundle.LoadAssetAsync(assetName);

            while (!request.isDone)
            {
                onProgress?.Invoke(request.progress);

                yield return null;
            }

            onProgress?.Invoke(1.0f);

            onDone(request.asset as T);
        }

        public void Abort()
        {
            // Stopping all coroutines stops pending in-bundle asset loads before their onDone
            // runs; only the raw asset handler's Abort is called here.
            Instance.StopAllCoroutines();
            Instance.assetHandler.Abort();

        }
    }
}
