/*
 * Adapts the base download handler to asset bundles. Requests go through
 * UnityWebRequestAssetBundle with the caller's version, and the finished download is turned into
 * an AssetBundle for caching. Unloading releases bundles from both the cache dictionary and Unity.
 */
using System;
using System.Collections.Generic;
using UnityEngine.Networking;
using UnityEngine;
using System.Linq;


namespace FENVALIX.Common
{
    class QJDownloaderAssetBundleHandler : QJDownloaderBasehandler<AssetBundle>
    {
        protected override UnityWebRequest OnRequestUnityWebRequest<T>(string url, uint version)
        {
            // The version is passed to Unity's bundle request; a CRC of 0 skips the checksum
            // check.
            return UnityWebRequestAssetBundle.GetAssetBundle(url, version, 0);
        }

        protected override AssetBundle OnCacheHandling<T>(UnityWebRequest www)
        {
            return (www.downloadHandler as DownloadHandlerAssetBundle).assetBundle;
        }

        public override void UnloadAllCachedAsset()
        {
            // Walks the dictionary backwards by index and unloads each bundle without the assets
            // already loaded from it, then clears the dictionary in one step.
            for (int i = cachedAsset.Count - 1; i >= 0; i--)
            {
                KeyValuePair<string, CachedAsset> element = cachedAsset.ElementAt(i);

                element.Value.asset.Unload(false);
                UnityEngine.Object.Destroy(element.Value.asset);
            }

            cachedAsset.Clear();

        }

        public override void UnloadCachedAsset(string url)
        {
            try
            {
                // Unknown URLs return at once, and any exception while unloading or removing is
                // swallowed.
                if (!cachedAsset.ContainsKey(url))
                    return;

                CachedAsset cachedAssetBundle = cachedAsset[url];

                cachedAssetBundle.asset.Unload(false);
                UnityEngine.Object.Destroy(cachedAssetBundle.asset);
                cachedAsset.Remove(url);
            }
            catch
            {
            }
        }
    }


}
