/*
 * Shows a scene background image as a named toggle in a SceneImgBackPage and reports its image id
 * to the page when switched on. Init must follow Awake. It joins the page's toggle group and, for
 * a non-empty url, downloads the picture from the resources URL and fits its longer side to 200.
 */
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using FENVALIX.Common;
using FENVALIX.ExhibitionHall;

namespace _Test.SyraTro
{
	/// <summary>
	/// 作为背景使用的图片item
	/// </summary>
	public class SceneImgBackItem : MonoBehaviour
	{
		public static string PrefabName = "Items/SceneImgBackItem";
		public long imageId;
		//选中会出现的 背景
		public Image checkmark;
		
		private Toggle toggle;
		private Image img;

		private Text nameText;

		private SceneImgBackPage page;
		private RectTransform imgRect;
		private float maxSize = 200;

		void Awake()
		{
			toggle = GetComponent<Toggle>();
			img	   = GetComponentInChildren<Image>();
			nameText = toggle.GetComponentInChildren<Text>();

			toggle.onValueChanged.AddListener(OnSelect);

			imgRect = img.GetComponent<RectTransform>();
		}

		private void OnSelect(bool arg0)
		{
			// Only turning on notifies the page. The checkmark resize below runs for both on and
			// off.
			if (arg0)
			{
				page.OnImageItemSelect(imageId);
			}
			//这里修改 checkmark的大小为按钮相同大小
			checkmark.rectTransform.sizeDelta = GetComponent<RectTransform>().sizeDelta;
		}

		public void Init(long _imageId, string _imageName, string _imageUrl, SceneImgBackPage _page)
		{
			page		= _page;
			imageId		= _imageId;

			nameText.text = _imageName;

			toggle.group = _page.toggleGroup;


			if (string.IsNullOrEmpty(_imageUrl))
				return;

			// The callback applies the texture only if imageId is unchanged. Clear sets it to 0,
			// so a finished download for a cleared item is dropped.
			long requestId = imageId;
			QJDownloader.LoadRawAsset<Texture2D>(ExhibitionHallConst.RESOURCES_URL + _imageUrl, texture =>
			{
				if (img != null && imageId == requestId)
				{
					img.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), Vector2.zero);
					
					//等比缩放图片
					if (texture.width > texture.height)
					{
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
			imageId = 0;
			nameText.text = "";
			img.sprite = null;
		}
	}
}
