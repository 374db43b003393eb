/*
 * Configures the static VersionController with local and remote version file paths, subscribes to
 * its events and then calls Init. When initialization reports done, it updates assets if a newer
 * version exists and otherwise loads the local version. Download progress is shown as a percentage
 * on a scrollbar and label. Handlers are removed on destroy, and the two one-shot handlers also
 * remove themselves when they fire.
 */
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

namespace FENVALIX.Common.Demo
{
    public class VersionControllerDemo : MonoBehaviour
    {
        [SerializeField]
        private string localVersionPath = "/version/appversion.txt";
        [SerializeField]
        private string serverVersionPath = "http://203.0.113.10:53923/api/values/appversion";


        [SerializeField]
        private Scrollbar progressBar;
        [SerializeField]
        private Text progressText;

        private void Awake()
        {
            VersionController.localAssetVersionFilePath = localVersionPath;
            VersionController.remoteAssetVersionFilePath = serverVersionPath;

            // Subscribing before Init means an event raised during Init still reaches these
            // handlers.
            VersionController.onInitializedDone += VersionControllerInitialized;
            VersionController.onBundleDownloadProgress += VersionAssetDownloadProgress;
            VersionController.onBundleLoaded += VersionedAssetLoaded;

            VersionController.Init();
        }

        void OnDestroy()
        {
            // The events are static and outlive this component, so leftover handlers would point
            // at a destroyed object. Removing a handler that already removed itself does nothing.
            VersionController.onInitializedDone -= VersionControllerInitialized;
            VersionController.onBundleDownloadProgress -= VersionAssetDownloadProgress;
            VersionController.onBundleLoaded -= VersionedAssetLoaded;
        }

        private void VersionControllerInitialized()
        {
            // Unsubscribing here keeps a second done event from starting another update.
            VersionController.onInitializedDone -= VersionControllerInitialized;

            Debug.Log("Initialize done!");

            if (VersionController.HasNewVersion())
            {
                Debug.Log("Has new version!");

                VersionController.UpdateAssetVersion();
            }
            else
            {
                Debug.Log("Local version is already the latest");

                VersionController.LoadLocalVersion();
            }
        }
        private void VersionAssetDownloadProgress(float progress)
        {
            // progress runs from 0 to 1. For example, 0.375 becomes "Downloading: 37.50%", while
            // the bar size takes the raw 0.375.
            progressText.text = "Downloading: " + (progress * 100).ToString("F2") + "%";
            progressBar.size = progress;
        }
        private void VersionedAssetLoaded()
        {
            VersionController.onBundleLoaded -= VersionedAssetLoaded;

            Debug.Log("Asset loaded!");
        }
    }
}
