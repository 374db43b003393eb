/*
 * Shows one ViewImageBackVO as a named toggle in a ViewImgBackPage, hands the item itself to the
 * page when switched on, and returns it to the pool through UnLoad. Init must follow Awake. It
 * joins the page's group and downloads the picture only when the url is non-empty.
 */
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using FENVALIX.Common;
using FENVALIX.ExhibitionHall;

namespace _Test.SyraTro
{
    public class ViewImgBackItem : MonoBehaviour
    {
        public static string PrefabName = "Items/ViewImgBackItem";
        public ViewImageBackVO imgBackVO;

        private Toggle toggle;
        private Image img;
        private Text nameText;

        private ViewImgBackPage page;
        private RectTransform imgRect;
        private float maxSize = 200;

        void Awake()
        {
            toggle = GetComponent<Toggle>();
            img    = GetComponentInChildren<Image>();
            nameText = toggle.GetComponentInChildren<Text>();

            toggle.onValueChanged.AddListener(OnSelect);

            imgRect = img.GetComponent<RectTransform>();
        }

        private void OnSelect(bool arg0)
        {
            if (arg0)
            {
                page.OnSelect(this);
            }
        }

        public void Init(ViewImageBackVO _imgBackVO, ViewImgBackPage _page)
        {
            page       = _page;
            imgBackVO  = _imgBackVO;
            nameText.text = _imgBackVO.name;
            toggle.group = _page.group;

            if (string.IsNullOrEmpty(imgBackVO.url))
                return;

            var requestVO = imgBackVO;
            QJDownloader.LoadRawAsset<Texture2D>(ExhibitionHallConst.RESOURCES_URL + imgBackVO.url, texture =>
            {
                // The reference check drops a download whose item was given another VO by a later
                // Init.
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
                        // Tall or square pictures fill the height: a 100×300 texture becomes about
                        // 66.7×200.
                        imgRect.sizeDelta = new Vector2(texture.width * (maxSize / texture.height), maxSize);
                    }
                }
            });
        }

        public void UnLoad()
        {
            // The toggle is switched off before pooling, which fires OnSelect(false) and so never
            // reaches the page. imgBackVO and the name are left as they are.
            toggle.isOn = false;

            PoolManager.Instance.UnLoadItem(gameObject);
        }
    }
}
