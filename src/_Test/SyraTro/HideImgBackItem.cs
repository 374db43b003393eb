/*
 * Shows a background image option as a named toggle inside a HideImgBackPage and passes its
 * HideImageBackVO to the page when switched on. Init must follow Awake. It joins the page's toggle
 * group and downloads the picture from the resources URL plus the VO's url, scaled so its longer
 * side is 200.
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
	public class HideImgBackItem : MonoBehaviour
	{
		public static string PrefabName = "Items/ViewImgBackItem";
		public HideImageBackVO imgBackVO;
		//选中会出现的 背景
		public Image checkmark;
		
		private Toggle toggle;
		private Image img;

		private Text nameText;

		private HideImgBackPage page;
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

		/// <summary>
		/// Runs on both on and off. Only turning on notifies the page, but the checkmark is resized
		/// to the item's own size every time.
		/// </summary>
		private void OnSelect(bool arg0)
		{
			if (arg0)
			{
				page.OnImageItemSelect(imgBackVO);
			}
			//这里修改 checkmark的大小为按钮相同大小
			checkmark.rectTransform.sizeDelta = GetComponent<RectTransform>().sizeDelta;
		}

		public void Init(HideImageBackVO _imgBackVO, HideImgBackPage _page)
		{
			page		= _page;
			imgBackVO	= _imgBackVO;

			nameText.text = _imgBackVO.name;

			toggle.group = _page.toggleGroup;


			if (string.IsNullOrEmpty(imgBackVO.url))
				return;

			var requestVO = imgBackVO;
			QJDownloader.LoadRawAsset<Texture2D>(ExhibitionHallConst.RESOURCES_URL + imgBackVO.url, texture =>
			{
				// The VO is compared by reference, so after Clear or a new Init the finished
				// download is ignored.
				if (img != null && imgBackVO == requestVO)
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
			imgBackVO = null;
			nameText.text = "";
			img.sprite = null;
		}
	}
}
