/*
 * Holds a UnityWebRequest next to a callback that takes a Status and a UnityWebRequest; the
 * constructor sets only the callback.
 */
using System;
using UnityEngine.Networking;


namespace FENVALIX.Common
{
    public class DownLoadAssetInfo
    {
        public Action<Status, UnityWebRequest> callBack;
        public UnityWebRequest request;
        public DownLoadAssetInfo(Action<Status, UnityWebRequest> callBack)
        {
            this.callBack = callBack;
        }
    }
}
