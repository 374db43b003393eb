/*
 * Shows a TriggerModel as an icon pinned to a world position. Init caches the image and camera,
 * parents the icon under the page, and takes the position from the controller's view or from the
 * overload's viewPos. It also applies scale and color from the model. Update projects that
 * position into the page every frame. Hovering highlights the icon and, for models with an
 * elementId, fetches and plays price audio in the current currency. A click stops the path manager
 * and then either opens the sale page or hands the model to CommodityLinkType.
 */
using FENVALIX.ExhibitionHall;
using FENVALIX.Common;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace _Test.SyraTro
{
    public class CommodityHudItem : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerClickHandler
    {
        public static string PrefabName = "Items/CommodityHudItem";
        public TriggerModel comModel;

        public Sprite normalSp;
        public Sprite choosedSp;
        private Image commodityImg;
        public Image animImg;

        private Camera uiCamera;
        private RectTransform parentRect;
        private RectTransform myRect;
        /// <summary>
        /// Captured once in Init, so later movement of the trigger's view is not followed.
        /// </summary>
        private Vector3 viewPosition;

        public void Init(TriggerModel _commodityModel, BasePage _basePage)
        {
            if (commodityImg == null)
            {
                commodityImg = this.GetComponentInChildren<Image>();
                if (!ExhibitionHallTool.IsMobilePlat)
                {
                    uiCamera = GameObject.Find("Canvas/Camera").GetComponent<Camera>();
                }
            }
            parentRect = _basePage.GetComponent<RectTransform>();
            myRect = transform.GetComponent<RectTransform>();
            transform.SetParent(parentRect);
            comModel = _commodityModel;
            // With no controller, viewPosition keeps whatever it held before, which on a pooled
            // instance is the previous icon's position.
            if (_commodityModel.controller!=null)
            {
                viewPosition = _commodityModel.controller.view.transform.position;
            }
            InitInfo();
        }
        /// <summary>
        /// The base Init runs first, then the given viewPos replaces the controller position it
        /// set.
        /// </summary>
        public void Init(TriggerModel _commodityModel,BasePage _basePage, Vector3 viewPos)
        {
            Init(_commodityModel, _basePage);
            viewPosition = viewPos;
        }
        private void InitInfo()
        {
            // The corrected size is written back into the shared model, so later readers of
            // iconSize also see 1 instead of 0 or a negative value.
            if (comModel.iconSize <=0)
            {
                comModel.iconSize = 1;
            }
            this.transform.localScale = Vector3.one * comModel.iconSize;
            commodityImg.color = ExhibitionHallTool.GetColorByString(comModel.iconColor);
        }

        void Update()
        {
            if (comModel == null)
                return;
            World2UI();
        }

        private void OnClickLinkBtn()
        {
            if (Singleton<PathManager>.Instance.IsForce)
                return;
            commodityImg.sprite = normalSp;
            Singleton<PathManager>.Instance.Stop();
            // The sale page opens only on mobile and only for a non-zero elementId. For example,
            // elementId 0 on mobile, or any id on desktop, goes to LinkTypeTo instead.
            if (comModel.elementId != 0 && ExhibitionHallTool.IsMobilePlat)
            {
                PageManager.Instance.LoadPage(ElementSalePageAPP.PageName, comModel.elementId);
            }
            else
            {
                CommodityLinkType.Instance.LinkTypeTo(comModel);
            }
        }
        public void World2UI()
        {
            Vector3 tragetPos = viewPosition;
            Vector3 screenPoint = Camera.main.WorldToScreenPoint(tragetPos);
            Vector2 screenPos = new Vector2(screenPoint.x, screenPoint.y);
            // Angles of 90 degrees or more mean the point is beside or behind the camera, where
            // the projected screen point is mirrored, so the icon is hidden and stops taking
            // clicks.
            float distanceToCameraForward = Vector3.Angle((tragetPos - Camera.main.transform.position).normalized, 
                Camera.main.transform.forward);
            if(distanceToCameraForward < 90) {
                commodityImg.enabled = true;
                commodityImg.raycastTarget = true;
            } else {
                commodityImg.enabled = false;
                commodityImg.raycastTarget = false;
            }

            Vector2 canvasPos;
            RectTransformUtility.ScreenPointToLocalPointInRectangle(parentRect, screenPos, uiCamera, out canvasPos);
            myRect.anchoredPosition = canvasPos;
        }
        public void Unload()
        {
            // Clearing the model stops Update before it calls World2UI again.
            comModel = null;
            Resources.UnloadUnusedAssets();
            MonoSingleton<PoolManager>.Instance.UnLoadItem(gameObject, true);
        }
        public void OnPointerEnter(PointerEventData eventData)
        {
            commodityImg.sprite = choosedSp;
            // Each hover with a non-zero elementId sends a new request. Its callback plays
            // whatever URL comes back.
            if(comModel.elementId != 0) {
                NetApiFactory.GetFactor<ElementNetApi>().GetElementPriceAudio(comModel.elementId, GameManager.Instance.currency.code, (url) => {
                    MonoSingleton<AudioManager>.Instance.PlaySound(url, false);
                });
            }
        }
        public void OnPointerExit(PointerEventData eventData)
        {
            commodityImg.sprite = normalSp;
        }
        public void OnPointerClick(PointerEventData eventData)
        {
            OnClickLinkBtn();
        }
    }
}
