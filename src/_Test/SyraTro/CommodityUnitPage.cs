/*
 * Desktop-only hover card for a sale element. Show takes a TriggerModel, fetches the element's
 * data in the current currency, downloads its sale image and shows it next to the mouse. The image
 * goes on the opposite side of the screen from where the pointer was when the request started.
 * Hide clears the remembered model so the same trigger can be shown again.
 */
using FENVALIX.Common;
using FENVALIX.ExhibitionHall;
using UnityEngine;
using UnityEngine.UI;

namespace _Test.SyraTro
{
    public class CommodityUnitPage : BasePage
    {
        public new const string PageName = "CommodityUnitPage";
        /// <summary>
        /// The model now on display; Show ignores a repeat call with the same instance until Hide
        /// resets this.
        /// </summary>
        TriggerModel commodity;

        Vector3 mousePos;

        /// <summary>
        /// Target width passed to Utils.GetAdaptSizeByWidth when sizing both images.
        /// </summary>
        const int WIDTH_MAX = 600;
        public Image rightImg;
        public Image leftImg;

        public string url;

        public override void Show(object args, System.Action<object> action)
        {
            // Mobile platforms never show this card.
            if (ExhibitionHallTool.IsMobilePlat)
                return;
            TriggerModel commodity = args as TriggerModel;
            if (commodity.elementId == 0)
                return;
            if (commodity == this.commodity)
                return;
            this.commodity = commodity;
            // Both images stay hidden until the texture arrives, so only one side ever appears.
            leftImg.gameObject.SetActive(false);
            rightImg.gameObject.SetActive(false);
            Init(commodity);
            gameObject.SetActive(true);
        }
        void Init(TriggerModel _commodity)
        {
            // Taken before the async fetch, so placement follows where the pointer was when the
            // card was asked for, not where it is when the image loads.
            mousePos = Input.mousePosition;
            NetApiFactory.GetFactor<ElementNetApi>().GetItem(_commodity.elementId, GameManager.Instance.currency.code, (ElementBackVO res) =>
            {
                url = ExhibitionHallConst.RESOURCES_URL + res.saleImageUrl;
                QJDownloader.LoadRawAsset<Texture2D>(url, (Texture2D texture) =>
                {
                    SetTexture(texture);
                }, null, null);
            });
        }

        void SetTexture(Texture2D _texture)
        {
            // A pivot of Vector2.zero puts the sprite's origin at its bottom-left corner.
            Sprite sprite = Sprite.Create(_texture, new Rect(0, 0, _texture.width, _texture.height), Vector2.zero);
            leftImg.sprite = sprite;
            rightImg.sprite = sprite;
            Vector3 adaptSize = Utils.GetAdaptSizeByWidth(WIDTH_MAX, _texture.width, _texture.height);
            leftImg.rectTransform.sizeDelta = adaptSize;
            rightImg.rectTransform.sizeDelta = adaptSize;

            // Example: on a screen 1920 pixels wide, a mouse at x = 1500 is past 960, so the left
            // image shows.
            if (mousePos.x > Screen.width / 2)
            {
                leftImg.gameObject.SetActive(true);
            }
            else
            {
                rightImg.gameObject.SetActive(true);
            }
        }

        public override void Hide()
        {
            commodity = null;
            leftImg.sprite = null;
            rightImg.sprite = null;
            leftImg.gameObject.SetActive(false);
            rightImg.gameObject.SetActive(false);
            gameObject.SetActive(false);
        }
    }
}
