// Stand-in for ShareSDK (cn.sharesdk.unity3d), the share SDK component: ShowPlatformList logs what it shares and answers the shareHandler as a finished share.
using System.Collections;
using Newtonsoft.Json;
using UnityEngine;

namespace cn.sharesdk.unity3d
{
    public enum PlatformType
    {
        Unknown = 0
    }

    public enum ResponseState
    {
        Begin = 0,
        Success = 1,
        Fail = 2,
        Cancel = 3
    }

    public class ContentType
    {
        public const int Webpage = 4;
    }

    public class ShareContent
    {
        readonly Hashtable content = new Hashtable();

        public void SetTitle(string title) { content["title"] = title; }
        public void SetText(string text) { content["text"] = text; }
        public void SetImageUrl(string imageUrl) { content["imageUrl"] = imageUrl; }
        public void SetUrl(string url) { content["url"] = url; }
        public void SetShareType(int shareType) { content["shareType"] = shareType; }
        public void SetEnableClientShare(bool enable) { content["clientShare"] = enable; }

        public override string ToString() { return JsonConvert.SerializeObject(content); }
    }

    public class ShareSDK : MonoBehaviour
    {
        public delegate void EventHandler(int reqID, ResponseState state, PlatformType type, Hashtable data);

        public EventHandler shareHandler;
        int reqID;

        public int ShowPlatformList(PlatformType[] platforms, ShareContent content, int x, int y)
        {
            reqID++;
            Debug.Log("ShareSDK: shared " + content);
            // Reports success at once with empty data, whereas ShareSDK shows a platform menu and
            // answers only after the user shares, cancels or fails.
            shareHandler?.Invoke(reqID, ResponseState.Success, PlatformType.Unknown, new Hashtable());
            return reqID;
        }
    }
}
