/*
 * Exercises QJDownloader by fetching a text and a texture from URLs, then starting several
 * concurrent loads of one asset bundle from a path under the project's data folder. OnDone counts
 * completions of that first batch. After the last one, it lists the cached bundle ids, unloads
 * every cached bundle and starts a smaller second batch routed to OnDone2, which leaves its bundle
 * cached. loadedCounter is shared by both batches and reset between them. The downloaded texture
 * is pushed onto every MeshRenderer in the scene whenever SetTexture runs.
 */
using UnityEngine;

namespace FENVALIX.Common.Demo
{
    public class QJDownloaderDemo : MonoBehaviour
    {
        /// <summary>
        /// Holds a path that Start prefixes with Application.dataPath and a slash before any bundle
        /// load uses it.
        /// </summary>
        [SerializeField]
        private string url = "";
        [SerializeField]
        private string textureUrl = "https://via.placeholder.com/600/92c952";
        [SerializeField]
        private string textUrl = "https://jsonplaceholder.typicode.com/todos/1";

        [SerializeField]
        private int multipleLoadCount = 10;

        Texture2D texture;

        int loadedCounter = 0;
        private void Start()
        {
            QJDownloader.LoadText(textUrl, (text) => 
            {
                Debug.Log("Text loaded: " + text);
            });

            QJDownloader.LoadRawAsset<Texture2D>(textureUrl, (tex) => 
            {
                texture = tex;
                // Applies the texture only to renderers that exist at this moment. OnDone2 calls
                // SetTexture again so that the copies instantiated later also receive it.
                SetTexture();
                Debug.Log("Texture loaded: " + (texture != null));
            });

            url = Application.dataPath + "/" + url;
            for (int i = 0; i < multipleLoadCount; i++)
            {
                QJDownloader.LoadFromAssetBundle<GameObject>(url, 0, OnDone, OnError, Progress);
            }
        }

        void OnDone(GameObject go)
        {
            Debug.Log("Done " + loadedCounter + ": " + go.name);
            GameObject newGo = Instantiate(go);
            newGo.name = "First: " + loadedCounter;
            newGo.transform.position = Random.insideUnitSphere * 5.0f;

            loadedCounter++;
            // Fires once the count reaches the batch size, for example on the tenth completion
            // with the default of 10.
            if (loadedCounter >= multipleLoadCount)
            {
                ShowCachedAssetBundle();
                QJDownloader.UnloadAllCachedAsset();
                Debug.Log("Unload all asset bundle caches");
                ShowCachedAssetBundle();
                
                loadedCounter = 0;
                // The counter is reset and the batch size overwritten before the second batch
                // starts, so OnDone2 compares its count against 5.
                multipleLoadCount = 5;
                for (int i = 0; i < multipleLoadCount; i++)
                {
                    QJDownloader.LoadFromAssetBundle<GameObject>(url, 0, OnDone2);
                }
            }
        }

        void OnError(string error)
        {
            Debug.Log("Error: " + error);
        }

        void Progress(float p)
        {
            Debug.Log("Progress: " + p);
        }

        void OnDone2(GameObject go)
        {
            Debug.Log("Done2: " + go.name);
            GameObject newGo = Instantiate(go);
            newGo.name = "Second: " + loadedCounter;
            newGo.transform.position = Random.onUnitSphere * 5.0f;
            loadedCounter++;
            if (loadedCounter >= multipleLoadCount)
            {
                ShowCachedAssetBundle();
                Debug.Log("Forgot to unload asset!!\nLook out for memory leak warning upon destroyed!");
                // SetTexture returns without effect if the texture download has not finished yet.
                SetTexture();
            }
        }

        private void ShowCachedAssetBundle()
        {
            string[] cachedIds = QJDownloader.GetCachedBundleIds();
            // A null result and an empty array are both reported as no cache.
            if (cachedIds != null && cachedIds.Length > 0)
            {
                string idString = "Cached Asset Bundle Ids:\n";
                foreach (var id in cachedIds)
                {
                    idString += "-  " + id + "\n";
                }
                Debug.Log(idString);
            }
            else
            {
                Debug.Log("No cache found");
            }
        }

        private void SetTexture()
        {
            if (texture == null)
            {
                return;
            }
            var renderers = GameObject.FindObjectsOfType<MeshRenderer>();
            foreach(var rend in renderers)
            {
                // Reading material gives each renderer its own material instance instead of
                // changing the shared material.
                rend.material.SetTexture("_MainTex", texture);
            }
        }

    }
}
