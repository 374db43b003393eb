// Stand-in for MobLink (com.moblink.unity3d), the deep-link SDK, and its MiniJSON: the start hands a link in with MobLink.OpenLink; the restore-scene listener gets its scene.
using System.Collections;
using Newtonsoft.Json;
using UnityEngine;

namespace com.moblink.unity3d
{
    public class MobLinkScene
    {
        public Hashtable customParams;
    }

    public static class MobLink
    {
        public delegate void RestoreSceneHandler(MobLinkScene scene);

        static RestoreSceneHandler listener;
        static MobLinkScene pending;

        /// <summary>A fresh start of the app has no listener and no link yet.</summary>
        static MobLink() { EngineLoop.OnReset += () => { listener = null; pending = null; }; }

        /// <summary>A link that opened the app before the listener was set is delivered now, as the SDK does.</summary>
        public static void setRestoreSceneListener(RestoreSceneHandler handler)
        {
            listener = handler;
            if (pending != null && handler != null)
            {
                var scene = pending;
                pending = null;
                handler(scene);
            }
        }

        /// <summary>The start's way in: the app was opened by a link carrying these parameters.</summary>
        public static void OpenLink(Hashtable customParams)
        {
            var scene = new MobLinkScene { customParams = customParams };
            Debug.Log("MobLink: link opened with " + MiniJSON.jsonEncode(customParams));
            if (listener == null)
            {
                pending = scene;
            }
            else
            {
                listener(scene);
            }
        }
    }

    public static class MiniJSON
    {
        public static string jsonEncode(object json)
        {
            return JsonConvert.SerializeObject(json);
        }
    }
}
