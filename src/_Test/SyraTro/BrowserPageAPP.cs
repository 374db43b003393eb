/*
 * Shows a web page from a URL string inside an embedded UniWebView, with a loading overlay and a
 * close button. Show activates the page, loads the URL and reveals the web view. Hide deactivates
 * the page and hides the web view separately.
 */
using UnityEngine;
using UnityEngine.UI;
using FENVALIX.ExhibitionHall;
using System;

namespace _Test.SyraTro
{
    public class BrowserPageAPP : BasePage
    {
        public static string PageName = "BrowserPageAPP";


        public UniWebView browser;
        public Button closeBtn;
        public GameObject loadingObj;

        string elementUrl;

        private void Awake()
        {
            closeBtn.onClick.AddListener(Hide);
        }

        public override void Hide()
        {
            gameObject.SetActive(false);
            // The web view is hidden with its own call, using a non-fading transition with no edge
            // and a 0.4 second duration.
            browser.Hide(false, UniWebViewTransitionEdge.None, 0.4f);
        }

        public override void Show(object args, Action<object> action)
        {
            loadingObj.SetActive(true);
            gameObject.SetActive(true);
            // The URL is whatever args converts to as a string.
            elementUrl = args.ToString();
            if (elementUrl == null) return;

            browser.Load(elementUrl);
            browser.Show(false, UniWebViewTransitionEdge.None, 0.4f);
            // The loading overlay stays up until the web view reports a finished page; a handler
            // is added on every Show.
            browser.OnPageFinished += (UniWebView webView, int statusCode, string url) => {
                loadingObj.SetActive(false);
            };
        }
    }
}
