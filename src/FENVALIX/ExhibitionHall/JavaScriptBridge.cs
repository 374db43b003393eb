/*
 * A singleton that passes each string message it receives, which its summary says comes from
 * JavaScript, through NotificationCenter under "ON_JS_MESSAGE". Subscribers never need a reference
 * to the bridge.
 */
using UnityEngine;
using UnityEngine.Events;

namespace FENVALIX.ExhibitionHall {
    /// <summary>
    /// JS与脚本桥接
    /// </summary>
    public class JavaScriptBridge : MonoSingleton<JavaScriptBridge> {
        internal static readonly string JAVA_SCRIPT_MESSAGE = "ON_JS_MESSAGE";

        public void Init() {
            Debug.LogError("JavaScriptBridge.Init()");
            Debug.LogError(gameObject.name);
        }

        /// <summary>
        /// 接受JS消息
        /// </summary>
        public void ReceiveJavaScriptMessage(string str) {
            NotificationCenter.Instance.SendNotification(JAVA_SCRIPT_MESSAGE, str);
        }
    }
}
