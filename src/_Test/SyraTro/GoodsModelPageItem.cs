/*
 * Shows one goods model as a toggle with a thumbnail and tells the owning GoodsModelListPage which
 * model code was picked. Awake finds the toggle and image, so Init must come after it. Init joins
 * the page's toggle group, so only one model is on at a time, and starts the thumbnail download.
 * Clear readies the item for reuse.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using FENVALIX.Common;
using FENVALIX.SELVELIA.Utility;

namespace _Test.SyraTro
{
	/// <summary>
	/// 选择商品模型Item 单个
	/// </summary>
	public class GoodsModelPageItem : MonoBehaviour
	{
		public static string PrefabName = "Items/GoodsModelPageItem";
		private Toggle toggle;
		private Image img;
		private string goodsModelCode;

		private GoodsModelListPage page;
		private RectTransform imgRect;
		private float maxSize = 200;

		void Awake()
		{
			toggle = GetComponent<Toggle>();
			img = GetComponentInChildren<Image>();
			toggle.onValueChanged.AddListener(OnSelect);

			imgRect = img.GetComponent<RectTransform>();
		}

		private void OnSelect(bool arg0)
		{
			if (arg0)
			{
				page.OnGoodsModelItemSelect(goodsModelCode);
			}
		}
		public void Init(string _goodsModelCode, string _thumbnailUrl, string _assetUrl, GoodsModelListPage _page)
		{
			page = _page;
			goodsModelCode = _goodsModelCode;
			toggle.group = _page.toggleGroup;

			
			if (string.IsNullOrEmpty(_thumbnailUrl))
				return;
			
			// Only the scheme and host of the model URL built from the asset's file name are kept,
			// and the thumbnail path is appended to them, so any port or path in that URL is
			// dropped.
			string key = Path.GetFileName(_assetUrl);

			Uri uri = new Uri(UrlHelper.GetModelUrl(key, "prod", "https://resources.example"));
			string requestCode = goodsModelCode;
			QJDownloader.LoadRawAsset<Texture2D>(uri.Scheme + "://" + uri.Host + _thumbnailUrl, texture =>
			{
				// The download can finish after the item is destroyed or reused for another model,
				// so the image and the model are checked before it is used.
				if (img != null && goodsModelCode == requestCode)
				{
					img.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), Vector2.zero);
					
					//等比缩放图片
					if (texture.width > texture.height)
					{
						// Fits the longer side to maxSize and keeps the aspect ratio: a 400×100
						// texture becomes 200×50, a 100×400 one becomes 50×200, and a square one
						// becomes 200×200.
						imgRect.sizeDelta = new Vector2(maxSize, texture.height * (maxSize / texture.width));
					}
					else
					{
						imgRect.sizeDelta = new Vector2(texture.width * (maxSize / texture.height), maxSize);
					}
				}
			});
		}

		public void Clear()
		{
			toggle.SetIsOnWithoutNotify(false);
			// An empty code no longer matches any pending download's request code, so a late
			// thumbnail is dropped.
			goodsModelCode = string.Empty;
			img.sprite = null;
		}
	}
}
