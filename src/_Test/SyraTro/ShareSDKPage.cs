/*
 * Page that opens the ShareSDK platform list for a ShareContent passed as args and reports share
 * results as tips. Show gets the ShareSDK component on this GameObject and hooks OnShareHandler
 * before sharing, so the results of this share reach the handler.
 */
using System;
using System.Collections;
using UnityEngine;

namespace _Test.SyraTro
{
    public class ShareSDKPage : BasePage
    {
        public static readonly string PageName = "ShareSDKPage";

        cn.sharesdk.unity3d.ShareSDK ssdk;

        public override void Hide()
        {
            gameObject.SetActive(false);
        }

        public override void Show(object args, Action<object> action)
        {
            gameObject.SetActive(true);

            PageManager.Instance.LoadPage(TipPage.PageName, "分享连接已经打开", null);

            ssdk = gameObject.GetComponent<cn.sharesdk.unity3d.ShareSDK>();
            ssdk.shareHandler = OnShareHandler;

            // With null args, the tip and handler are still set but no platform list opens. Any
            // other args must be a ShareContent, because the as-cast gives null otherwise.
            if (args == null)
                return;

            cn.sharesdk.unity3d.ShareContent content = args as cn.sharesdk.unity3d.ShareContent;

            content.SetEnableClientShare(true);
            ssdk.ShowPlatformList(null, content, 100, 100);
        }

        void OnShareHandler(int reqID, cn.sharesdk.unity3d.ResponseState state, cn.sharesdk.unity3d.PlatformType type, Hashtable result)
        {
            // Success shows nothing. Fail builds a tip from the result's "stack" and "msg"
            // entries, and Cancel shows a fixed tip.
            if (state == cn.sharesdk.unity3d.ResponseState.Success)
            {
            }
            else if (state == cn.sharesdk.unity3d.ResponseState.Fail)
            {
                string msg = string.Empty;
                msg = string.Format("fail! throwable stack = {0}   error msg = {1} ",
                    result["stack"], result["msg"]);
                PageManager.Instance.LoadPage(TipPage.PageName, msg, null);
            }
            else if (state == cn.sharesdk.unity3d.ResponseState.Cancel)
            {
                PageManager.Instance.LoadPage(TipPage.PageName, "用户取消分享！", null);
            }
        }
    }
}
