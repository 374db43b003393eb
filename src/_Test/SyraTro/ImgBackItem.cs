/*
 * Shows one entry of an ImgBackPage list. A folder (type 1) gets the inspector-set folder sprite,
 * and anything else downloads its picture with a progress overlay. The img, processImg,
 * processText, checkMark and folderSprite fields must be set in the inspector, since Awake reads
 * img. Selecting the item hands the item itself to the page, and UnLoad returns it to the pool.
 */
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using FENVALIX.Common;
using FENVALIX.ExhibitionHall;
using Debug = UnityEngine.Debug;

namespace _Test.SyraTro
{
	public class ImgBackItem : MonoBehaviour
	{
		public static string PrefabName = "Items/ImgBackItem";
		public ImgBackVO imgBackVO;

		//选中会出现的背景
		public Image checkMark;
        
        public Text processText;
        public Image img;
        public Image processImg;
		
		private Toggle toggle;
		private Text nameText;
		
		private ImgBackPage page;
		private RectTransform imgRect;
		private float maxSize = 200;

		public Sprite folderSprite;
		
		void Awake()
		{
			toggle = GetComponent<Toggle>();
			nameText = toggle.GetComponentInChildren<Text>();
			toggle.onValueChanged.AddListener(OnSelect);
			
			imgRect = img.GetComponent<RectTransform>();
		}

		private void OnSelect(bool arg0)
		{
			if (arg0)
			{
				page.OnImgSelect(this);
			}   

			checkMark.rectTransform.sizeDelta = GetComponent<RectTransform>().sizeDelta;
		}
        
		public void Init(ImgBackVO _imgBackVO, ImgBackPage _page)
		{
			page = _page;
			imgBackVO = _imgBackVO;

			nameText.text = _imgBackVO.name;
			toggle.group = _page.group;
			
           if(imgBackVO.type == 1) { //文件夹
               Debug.Log("文件夹");
               img.sprite = folderSprite;
               // Folders use a fixed 200×200 box and need no download, so the progress widgets are
               // hidden.
               imgRect.sizeDelta = Vector2.one * maxSize;
               processImg.gameObject.SetActive(false);
               processText.gameObject.SetActive(false);
           }
           else {
               var requestVO = imgBackVO;
               QJDownloader.LoadRawAsset<Texture2D>(ExhibitionHallConst.RESOURCES_URL + imgBackVO.url, texture =>
               {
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
               }, null, process => {
					// Progress from an earlier request is ignored. Otherwise the text shows the
					// raw fraction and the overlay fill shrinks as it grows, e.g. 0.25 gives a
					// fill of 0.75.
					if (imgBackVO != requestVO) return;
					processText.text = process.ToString();
					processImg.fillAmount = 1 - process;
               });
               this.transform.localScale = Vector3.one;
           }
		}

		public void UnLoad()
		{
			// Turning the toggle off fires OnSelect(false), which does not touch page, so page can
			// be cleared after it. Clearing imgBackVO makes pending download callbacks ignore
			// their results.
			toggle.isOn = false;
			nameText.text = string.Empty;
			imgBackVO = null;
			page = null;
			
			PoolManager.Instance.UnLoadItem(gameObject);
		}
	}
}
