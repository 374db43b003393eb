/*
 * Decides which asset bundles to load by comparing an asset version JSON on disk with one fetched
 * over the network. Init reads both in parallel, and each read marks its side loaded whether it
 * succeeded or not. onInitializedDone fires once both sides are in. UpdateAssetVersion loads the
 * remote bundle list when it is newer and falls back to the local list on failure. When a remote
 * set loads fully, its JSON is saved and becomes the local version. The static bundles array
 * doubles as a token for the current attempt, which lets callbacks from superseded or failed
 * attempts drop out.
 */
using System;
using UnityEngine;
using UnityEngine.Networking;

namespace FENVALIX.Common
{
    public static class VersionController
    {
        /// <summary>
        /// This is the shape of the version JSON. assetUrl lists the bundles, and version is
        /// compared numerically and passed with each URL to QJDownloader.LoadAssetBundle.
        /// </summary>
        [Serializable]
        public class AssetVersion
        {
            public string[] assetUrl;
            public uint version;
        }

        /// <summary>
        /// Save local asset version to disk
        /// </summary>
        public static string localAssetVersionFilePath = "/versionController/localAssetVersion.json";
        /// <summary>
        /// Fetch remote asset version from internet
        /// </summary>
        public static string remoteAssetVersionFilePath = "localAssetVersion.json";
        /// <summary>
        /// Set on a failure and cleared when a new load of that source starts. After a failure,
        /// every later callback of that load attempt is ignored.
        /// </summary>
        private static bool localVersionHasError = false;
        /// <summary>
        /// Follows the same rule as localVersionHasError, for loads of the remote list.
        /// </summary>
        private static bool remoteVersionHasError = false;

        public static AssetVersion localVersion { get; private set; }
        public static AssetVersion remoteVersion { get; private set; }

        /// <summary>
        /// Slots fill as bundles arrive. The array is replaced on each LoadVersion call and set to
        /// null after a failure.
        /// </summary>
        public static AssetBundle[] bundles { get; private set; }
        private static bool isInitialized { get
            {
                return localAssetVersionLoaded && remoteAssetVersionLoaded;
            }
        }
        private static bool localAssetVersionLoaded = false;
        private static bool remoteAssetVersionLoaded = false;
        /// <summary>
        /// This flag is never cleared, so together with the isInitialized check, Init runs its body
        /// at most once.
        /// </summary>
        private static bool isInitializing = false;

        /// <summary>
        /// Must be assigned before both reads finish. CheckInitializeDone is only called from those
        /// callbacks, so a handler assigned later is never invoked for this Init.
        /// </summary>
        public static Action onInitializedDone;
        public static Action onBundleLoaded;
        public static Action onBundleLoadError;
        public static Action<float> onBundleDownloadProgress;

        public static void Init()
        {
            if (isInitialized || isInitializing)
            {
                return;
            }
            isInitializing = true;
            
            FileUtility.LoadFromDisk(localAssetVersionFilePath, (data) =>
            {
                localVersion = JsonUtility.FromJson<AssetVersion>(System.Text.Encoding.UTF8.GetString(data));
                localAssetVersionLoaded = true;
                CheckInitializeDone();
            }, (error) =>
            {
                // A missing or unreadable local file counts as no local version, which makes
                // HasNewVersion return true.
                localVersion = null;
                localAssetVersionLoaded = true;
                CheckInitializeDone();
            });

            QJDownloader.LoadText(remoteAssetVersionFilePath, (json) =>
            {
                remoteVersion = JsonUtility.FromJson<AssetVersion>(json);
                remoteAssetVersionLoaded = true;
                CheckInitializeDone();
            }, error =>
            {
                remoteVersion = null;
                remoteAssetVersionLoaded = true;
                CheckInitializeDone();
            });
        }

        private static void CheckInitializeDone()
        {
            if (onInitializedDone == null)
            {
                return;
            }
            // The first of the two reads to finish returns here. The second finds both flags set
            // and fires the event.
            if (!isInitialized)
            {
                return;
            }
            onInitializedDone();
        }

        /// <summary>
        /// With no local version, the result is true, and an error is logged if the remote version
        /// is also missing. A local version without a remote one gives false. Otherwise the version
        /// numbers decide: 3 against 4 gives true, and 4 against 4 gives false.
        /// </summary>
        public static bool HasNewVersion()
        {
            if (localVersion == null)
            {
                if (remoteVersion == null)
                {
                    Debug.LogError("No asset version could be found!");
                }
                return true;
            }
            else
            {
                if (remoteVersion == null)
                {
                    return false;
                }
                else
                {
                    return localVersion.version < remoteVersion.version;
                }
            }
        }

        public static void UpdateAssetVersion()
        {
            // With neither version present, execution continues past this check. LoadVersion fails
            // at once on the null remote version and falls back to LoadLocalVersion, which also
            // fails and raises onBundleLoadError.
            if (!HasNewVersion())
            {
                return;
            }

            LoadVersion(remoteVersion, true, () => 
            {
                Debug.LogError("VersionController: Fall back to local version");
                LoadLocalVersion();
            });
        }

        public static void LoadLocalVersion()
        {
            LoadVersion(localVersion, false, () => 
            {
                if (onBundleLoadError != null)
                {
                    onBundleLoadError();
                }
            });
        }

        private static void LoadVersion(AssetVersion assetVersion, bool isRemoteVersion, System.Action onErrorHandling)
        {
            if (assetVersion == null || assetVersion.assetUrl == null)
            {
                onErrorHandling();
                return;
            }
            // Holds per-bundle progress for averaging. An empty assetUrl array starts no load, so
            // no completion or error callback ever runs.
            float[] percentUnit = new float[assetVersion.assetUrl.Length];
            AssetBundle[] attemptBundles = new AssetBundle[assetVersion.assetUrl.Length];
            // Publishing the new array before any download starts lets each callback compare
            // bundles with its own attemptBundles. Once a newer attempt has replaced the array,
            // the older callbacks ignore themselves.
            bundles = attemptBundles;
            if (isRemoteVersion)
            {
                remoteVersionHasError = false;
            }
            else
            {
                localVersionHasError = false;
            }
            for (int i = 0; i < assetVersion.assetUrl.Length; i++)
            {
                // Copies the loop variable so that each lambda keeps its own slot index instead of
                // sharing the loop counter.
                int index = i;
                QJDownloader.LoadAssetBundle(assetVersion.assetUrl[index], assetVersion.version, (bundle) =>
                {
                    if (bundles != attemptBundles)
                    {
                        return;
                    }
                    if (isRemoteVersion && remoteVersionHasError)
                    {
                        return;
                    }
                    if (!isRemoteVersion && localVersionHasError)
                    {
                        return;
                    }
                    // Every success rechecks whether all slots are filled.
                    bundles[index] = bundle;
                    CheckAssetLoadingDone(isRemoteVersion);
                }, (error) =>
                {
                    Debug.LogError("VersionController: " + error);
                    if (bundles != attemptBundles)
                    {
                        return;
                    }
                    if (isRemoteVersion && remoteVersionHasError)
                    {
                        return;
                    }
                    if (!isRemoteVersion && localVersionHasError)
                    {
                        return;
                    }
                    // The flag is raised before cleanup so that the remaining callbacks of this
                    // attempt return early.
                    if (isRemoteVersion)
                    {
                        remoteVersionHasError = true;
                    }
                    if (!isRemoteVersion)
                    {
                        localVersionHasError = true;
                    }
                    for (int j = 0; j < attemptBundles.Length; j++)
                    {
                        if (attemptBundles[j] != null)
                        {
                            // Unload(true) also destroys objects that were already loaded from
                            // these bundles.
                            attemptBundles[j].Unload(true);
                        }
                    }
                    // Clearing bundles also makes every later callback of this attempt fail the
                    // identity check.
                    bundles = null;
                    onErrorHandling();
                }, (progress) =>
                {
                    percentUnit[index] = progress;
                    float totalProgress = 0.0f;
                    for (int j = 0; j < percentUnit.Length; j++)
                    {
                        totalProgress += percentUnit[j];
                    }
                    // This averages the per-bundle progress, so 1.0, 0.5 and 0.0 over three
                    // bundles report 0.5.
                    totalProgress /= percentUnit.Length;
                    if (onBundleDownloadProgress != null)
                    {
                        onBundleDownloadProgress(totalProgress);
                    }
                });
            }
        }

        private static void CheckAssetLoadingDone(bool saveRemoteVersion = false)
        {
            if (bundles == null)
            {
                return;
            }
            for (int i = 0; i < bundles.Length; i++)
            {
                if (bundles[i] == null)
                {
                    return;
                }
            }

            // Only a completed remote attempt persists its version; local reloads leave the file
            // as it is.
            if (saveRemoteVersion)
            {
                SaveRemoteVersionToDisk();
            }

            if (onBundleLoaded != null)
            {
                onBundleLoaded();
            }
        }

        private static void SaveRemoteVersionToDisk()
        {
            // Nothing is written when the remote version is missing, for example after an earlier
            // save has already moved it to local.
            if (remoteVersion == null)
            {
                return;
            }

            byte[] bytes = System.Text.Encoding.UTF8.GetBytes(JsonUtility.ToJson(remoteVersion));
            FileUtility.SaveToDisk(localAssetVersionFilePath, bytes, () =>
            {
                // After a successful write, the remote version becomes the local one and remote is
                // cleared. HasNewVersion then returns false, because remote is null.
                localVersion = remoteVersion;
                remoteVersion = null;
            }, null, null);
        }
    }
}
