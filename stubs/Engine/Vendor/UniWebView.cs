// Stand-in for UniWebView (the in-app web view): Load fetches the page through the network setting and reports it with OnPageFinished; Show/Hide only say so.
using UnityEngine;
using UnityEngine.Networking;

public enum UniWebViewTransitionEdge
{
    None = 0
}

public class UniWebView : MonoBehaviour
{
    public delegate void PageFinishedDelegate(UniWebView webView, int statusCode, string url);

    public event PageFinishedDelegate OnPageFinished;

    public void Load(string url)
    {
        var request = UnityWebRequest.Get(url);
        request.SendWebRequest().completed += op =>
        {
            // A page that could not be reached raises no OnPageFinished, as the web view reports it as an error instead.
            if (request.responseCode == 0)
            {
                Debug.LogError("UniWebView: " + url + " failed: " + request.error);
                return;
            }
            Debug.Log("UniWebView: loaded " + url + " (" + request.responseCode + ")");
            OnPageFinished?.Invoke(this, (int)request.responseCode, url);
        };
    }

    public void Show(bool fade, UniWebViewTransitionEdge edge, float duration) { Debug.Log("UniWebView: shown"); }

    public void Hide(bool fade, UniWebViewTransitionEdge edge, float duration) { Debug.Log("UniWebView: hidden"); }
}
