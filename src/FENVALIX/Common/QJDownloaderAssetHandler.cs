/*
 * Adapts the base download handler to plain GET downloads. The requested type chooses a texture or
 * audio download handler, and the finished request becomes a Texture2D, AudioClip, string or byte
 * array before caching. Unloading destroys cached values whose direct base type is
 * UnityEngine.Object and drops the rest.
 */
using System;
using System.Collections.Generic;
using UnityEngine.Networking;
using UnityEngine;
using System.Linq;


namespace FENVALIX.Common
{
    class QJDownloaderAssetHandler : QJDownloaderBasehandler<object>
    {
        /// <summary>
        /// Fixes maxCacheCount at zero for this handler, overriding the base class value.
        /// </summary>
        public override int maxCacheCount { get
            {
                return 0;
            }
        }
        protected override UnityWebRequest OnRequestUnityWebRequest<T>(string url, uint version)
        {
            UnityWebRequest www = UnityWebRequest.Get(url);

            Type T_TYPE = typeof(T);

            if (T_TYPE == typeof(Texture2D))
            {
                www.downloadHandler = new DownloadHandlerTexture();
            }
            else if (T_TYPE == typeof(AudioClip))
            {
                www.downloadHandler = new DownloadHandlerAudioClip(url, AudioType.UNKNOWN);
            }

            // Other types, string and byte[] among them, keep the default download handler that
            // UnityWebRequest.Get installs.
            return www;
        }


        /// <summary>
        /// Maps T to the matching download handler output; LoadText asks for string and so receives
        /// downloadHandler.text.
        /// </summary>
        protected override object OnCacheHandling<T>(UnityWebRequest www)
        {
            Type T_TYPE = typeof(T);

            if (T_TYPE == typeof(Texture2D))
            {
                return (www.downloadHandler as DownloadHandlerTexture).texture;
            }
            else if (T_TYPE == typeof(AudioClip))
            {
                return (www.downloadHandler as DownloadHandlerAudioClip).audioClip;
            }
            else if (T_TYPE == typeof(string))
            {
                return www.downloadHandler.text;
            }
            else if (T_TYPE == typeof(byte[]))
            {
                return www.downloadHandler.data;
            }

            // Unsupported types are logged but still get the raw downloaded bytes back.
            Debug.LogErrorFormat("QJDownloader: type {0} is not supported", T_TYPE.Name);

            return www.downloadHandler.data;
        }

        public override void UnloadAllCachedAsset()
        {
            for (int i = cachedAsset.Count - 1; i >= 0; i--)
            {
                KeyValuePair<string, CachedAsset> element = cachedAsset.ElementAt(i);

                // Only values whose immediate base type is UnityEngine.Object are destroyed;
                // strings and byte arrays are released when the dictionary is cleared.
                if(element.Value.asset.GetType().BaseType == typeof(UnityEngine.Object))
                {
                    UnityEngine.Object.Destroy(element.Value.asset as UnityEngine.Object);
                }
            }

            cachedAsset.Clear();

        }

        public override void UnloadCachedAsset(string url)
        {
            try
            {
                // Unknown URLs return at once, and any exception during removal is swallowed.
                if (!cachedAsset.ContainsKey(url))
                    return;

                CachedAsset cachedAssetBundle = cachedAsset[url];

                if (cachedAssetBundle.asset.GetType().BaseType == typeof(UnityEngine.Object))
                {
                    UnityEngine.Object.Destroy(cachedAssetBundle.asset as UnityEngine.Object);
                }

                cachedAsset.Remove(url);
            }
            catch
            {
            }
        }
    }


}
