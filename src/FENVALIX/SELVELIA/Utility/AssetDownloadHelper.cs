/*
 * Downloads asset bundles and materials through QJResourceManager, passing a lazily created
 * singleton component as the owner of each load. Bundle requests are merged by URL: the first
 * starts the download, later ones for the same URL while it is active only add callbacks, and
 * completion or error fires the combined callbacks once and clears every record for that URL.
 * Materials skip this bookkeeping and load straight from a per-material bundle URL.
 */
using System;
using System.Collections.Generic;
using FENVALIX.Common;
using UnityEngine;
using UnityEngine.Networking;

namespace FENVALIX.SELVELIA.Utility
{
	public class AssetDownloadHelper : MonoBehaviour
	{
		/// <summary>
		/// Serialises the check-and-create in the instance getter.
		/// </summary>
		private static object lockObj = new object();

		private static AssetDownloadHelper _instance;

		/// <summary>
		/// URLs with a download in flight; membership decides whether a request starts a load or
		/// joins one.
		/// </summary>
		private List<string> abActive = new List<string>();

		/// <summary>
		/// Callbacks keyed by URL; an entry holds several combined delegates when requests overlap.
		/// </summary>
		private Dictionary<string, Action<string, AssetBundle>> abOnDone = new Dictionary<string, Action<string, AssetBundle>>();

		private Dictionary<string, Action<string, string>> abOnError = new Dictionary<string, Action<string, string>>();

		private Dictionary<string, Action<string, float>> abOnProgress = new Dictionary<string, Action<string, float>>();

		public static AssetDownloadHelper instance
		{
			get
			{
				lock (lockObj)
				{
					if (_instance == null)
					{
						// Created on first access on a new GameObject named after the class.
						_instance = new GameObject("AssetDownloadHelper").AddComponent<AssetDownloadHelper>();
					}
					return _instance;
				}
			}
		}

		/// <summary>
		/// Invalid names are reported through onError with nothing loaded; onComplete gets null
		/// when the bundle is missing or holds no material of that name.
		/// </summary>
		public void GetMaterial(string materialName, Action<float> onProgress, Action<string> onError, Action<Material> onComplete, string serverUrl = "https://resources.example")
		{
			if (!SELVELIANameHelper.IsValidMaterialName(materialName))
			{
				if (onError != null)
				{
					onError("Invalid material name::" + materialName);
				}
				return;
			}
			string materialUrl = UrlHelper.GetMaterialUrl(materialName, "prod", serverUrl);
			// Version 0 is passed, and this path does not use the per-URL records, so each call
			// starts its own load request.
			QJResourceManager.LoadAsset(this, materialUrl, 0u, delegate(AssetBundle ab)
			{
				if (ab != null)
				{
					Material material = ab.LoadAsset<Material>(materialName);
					if (material != null && onComplete != null)
					{
						onComplete(material);
						return;
					}
				}
				if (onComplete != null)
				{
					onComplete(null);
				}
			}, delegate(QJResourceManager.EProgressState state, string error)
			{
				if (onError != null)
				{
					onError(error);
				}
			}, delegate(QJResourceManager.EProgressState state, float progress)
			{
				if (onProgress != null)
				{
					onProgress(progress);
				}
			});
		}

		public void GetAssetbundle(string url, Action<string, AssetBundle> onDone, Action<string, string> onError = null, Action<string, float> onProgress = null, uint version = 0u)
		{
			if (!abActive.Contains(url))
			{
				abActive.Add(url);
				if (onDone != null)
				{
					abOnDone[url] = onDone;
				}
				if (onError != null)
				{
					abOnError[url] = onError;
				}
				if (onProgress != null)
				{
					abOnProgress[url] = onProgress;
				}
				// Handlers look the URL up when they run, so callbacks added by later requests
				// before completion still fire.
				QJResourceManager.LoadAsset(this, url, version, delegate(AssetBundle ab)
				{
					HandleDownloadComplete(url, ab);
				}, delegate(QJResourceManager.EProgressState state, string error)
				{
					HandleDownloadError(url, error);
				}, delegate(QJResourceManager.EProgressState state, float progress)
				{
					HandleDownloadProgress(url, progress);
				});
			}
			else
			{
				if (onDone != null)
				{
					if (abOnDone.ContainsKey(url))
					{
						// Delegate.Combine appends, so callbacks run in request order.
						abOnDone[url] = (Action<string, AssetBundle>)Delegate.Combine(abOnDone[url], onDone);
					}
					else
					{
						abOnDone[url] = onDone;
					}
				}
				if (onError != null)
				{
					if (abOnError.ContainsKey(url))
					{
						abOnError[url] = (Action<string, string>)Delegate.Combine(abOnError[url], onError);
					}
					else
					{
						abOnError[url] = onError;
					}
				}
				if (onProgress == null)
				{
					return;
				}
				if (abOnProgress.ContainsKey(url))
				{
					abOnProgress[url] = (Action<string, float>)Delegate.Combine(abOnProgress[url], onProgress);
				}
				else
				{
					abOnProgress[url] = onProgress;
				}
			}
		}

		/// <summary>
		/// Progress leaves the records in place; only completion and error remove them.
		/// </summary>
		private void HandleDownloadProgress(string url, float progress)
		{
			if (abOnProgress.ContainsKey(url))
			{
				abOnProgress[url](url, progress);
			}
		}

		private void HandleDownloadError(string url, string error)
		{
			if (abOnError.ContainsKey(url))
			{
				abOnError[url](url, error);
			}
			// Records are cleared after notifying, so the next request starts a fresh download; a
			// callback that requests the same URL while being notified joins the old entry and is
			// cleared with it.
			abOnDone.Remove(url);
			abOnError.Remove(url);
			abOnProgress.Remove(url);
			abActive.Remove(url);
		}

		private void HandleDownloadComplete(string url, AssetBundle ab)
		{
			if (abOnDone.ContainsKey(url))
			{
				abOnDone[url](url, ab);
			}
			abOnDone.Remove(url);
			abOnError.Remove(url);
			abOnProgress.Remove(url);
			abActive.Remove(url);
		}
	}
}
