/*
 * Sends form POSTs with UnityWebRequest and reports the outcome through callbacks. Both Upload
 * overloads build the request and start the Post coroutine on a singleton component. That
 * component is created on first use and kept across scene loads. Post waits for completion,
 * polling upload progress each frame when asked. It then calls onError on failure and onDone in
 * either case, before disposing the request.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

namespace FENVALIX.Common
{
	public class QJUploader : MonoBehaviour
	{
        private static QJUploader _instance;
        internal static QJUploader Instance
        {
            get
            {
                if (_instance == null)
                {
                    // Coroutines need a live MonoBehaviour, so a GameObject is created on demand,
                    // and DontDestroyOnLoad keeps uploads running through scene changes.
                    _instance = new GameObject().AddComponent<QJUploader>();
                    _instance.name = "QJUploader";
                    DontDestroyOnLoad(_instance.gameObject);

                }
                return _instance;
            }
        }

        /// <summary>
        /// Form uploader
        /// </summary>
        public static void Upload(string url, WWWForm data, System.Action onDone, System.Action<string> onError = null, System.Action<float> onProgress = null)
        {
            UnityWebRequest www = UnityWebRequest.Post(url, data);  
            Instance.StartCoroutine(Instance.Post(www, onDone, onError, onProgress));
        }

        /// <summary>
        /// Form uploader
        /// </summary>
        public static void Upload(string url, List<IMultipartFormSection> data, System.Action onDone, System.Action<string> onError = null, System.Action<float> onProgress = null)
        {
            UnityWebRequest www = UnityWebRequest.Post(url, data);
            Instance.StartCoroutine(Instance.Post(www, onDone, onError, onProgress));
        }

        IEnumerator Post(UnityWebRequest request, System.Action onDone, System.Action<string> onError = null, System.Action<float> onProgress = null)
        {
            // The async operation is not yielded; completion is polled through isDone instead.
            request.SendWebRequest();
            if (onProgress != null)
            {
                // uploadProgress runs from 0 to 1 and is sampled once per frame. The loop exits as
                // soon as isDone is true, so the final value may never be reported.
                while (!request.isDone)
                {
                    onProgress(request.uploadProgress);
                    yield return null;
                }
            }
            else
            {
                yield return new WaitUntil(() => request.isDone);
            }

            // isHttpError covers responses with error status codes, and isNetworkError covers
            // connection failures.
            if (request.isNetworkError || request.isHttpError)
            {
                string error = "Upload Error: " + request.error;
                if (onError != null)
                {
                    onError(error);
                }
                // onDone follows onError, so a caller that waits only on onDone is released on
                // failure as well.
                if (onDone != null)
                {
                    onDone();
                }
                if (Debug.isDebugBuild)
                {
                    Debug.LogError(error);
                }
            }
            else
            {
                if (onDone != null)
                {
                    onDone();
                }
            }

            request.Dispose();
            request = null;
        }
    }
}
