/*
 * Shows a screen-space icon that follows a point in the world and plays an element's voice text.
 * Init parents the icon under a page's RectTransform and applies the size and color from
 * ElementHUDData. When myElementId is non-zero, Init also requests that element and, if it has
 * audioText, turns the text into an audio URL in the current language and plays it. Each frame,
 * Update projects viewPosition through Camera.main into the parent rect. Clicking opens the
 * element info page for the id and stops the path manager. Unload clears the data, so Update stops
 * moving the icon, and returns the object to the pool.
 */
using FENVALIX.ExhibitionHall;

using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace _Test.SyraTro
{
    /// <summary>
    /// Plain data shared by reference: InitInfo writes a corrected iconSize back into this same
    /// object.
    /// </summary>
    public class ElementHUDData
    {
        public float iconSize;
        public Color iconColor;
        public Vector3 viewPosition;
        public long myElementId;
    }

    public class BaoMyElementHUDItem : MonoBehaviour, IPointerExitHandler, IPointerClickHandler
    {
        public static string PrefabName = "Items/BaoMyElementHUDItem";

        public Sprite normalSp;
        public Sprite choosedSp;
        private Image commodityImg;
        public Image animImg;

        private Camera uiCamera;
        private RectTransform parentRect;
        private RectTransform myRect;

        private ElementHUDData hudData;

        public void Init(BasePage _basePage, ElementHUDData hudData)
        {
            // The image and UI camera are looked up only on the first Init, so a pooled instance
            // reuses them. On mobile uiCamera stays null, which ScreenPointToLocalPointInRectangle
            // treats as a screen-space overlay canvas.
            if (commodityImg == null)
            {
                commodityImg = GetComponentInChildren<Image>();
                if (!ExhibitionHallTool.IsMobilePlat)
                {
                    uiCamera = GameObject.Find("Canvas/Camera").GetComponent<Camera>();
                }
            }
            parentRect = _basePage.GetComponent<RectTransform>();
            myRect = transform.GetComponent<RectTransform>();
            transform.SetParent(parentRect);
            this.hudData = hudData;
            InitInfo();

            // An id of 0 means there is no element to fetch, so the icon is shown without any
            // network request or sound.
            if (this.hudData.myElementId == 0)
            {
                return;
            }
            NetApiFactory.GetFactor<BaoElementNetApi>().BaoMyElementGet(this.hudData.myElementId, (BaoMyElementBackVO myElement) =>
            {

                if (string.IsNullOrEmpty(myElement.audioText))
                {
                    Debug.Log("audioText is null");
                    return;
                }
                NetApiFactory.GetFactor<TextToAudioNetApi>().GetAudioUrl(myElement.audioText, GameManager.Instance.lan, (TextToAudioBackVO res) =>
                 {
                     MonoSingleton<AudioManager>.Instance.PlaySound(res.url, false);
                 });

            });
        }
        /// <summary>
        /// Replaces the data without calling InitInfo again, so scale and color keep their old
        /// values and only the next World2UI picks up the new viewPosition.
        /// </summary>
        public void SetHudData(ElementHUDData hudData)
        {
            this.hudData = hudData;
        }
        private void InitInfo()
        {
            // A size of zero or below would shrink or flip the icon, so it becomes 1. For example,
            // 0 gives scale (1,1,1) and 2.5 gives (2.5,2.5,2.5).
            if (this.hudData.iconSize <= 0)
            {
                this.hudData.iconSize = 1;
            }
            this.transform.localScale = Vector3.one * this.hudData.iconSize;
            commodityImg.color = this.hudData.iconColor;

        }

        void Update()
        {
            if (this.hudData == null)
                return;
            World2UI();
        }

        private void OnClickLinkBtn()
        {
            // While a forced path is running, clicks are ignored and the sprite is left as it is.
            if (Singleton<PathManager>.Instance.IsForce)
                return;
            commodityImg.sprite = normalSp;
            PageManager.Instance.LoadPage(MyElementInfoPageAPP.PageName, this.hudData.myElementId);
            Singleton<PathManager>.Instance.Stop();
        }

        public void World2UI()
        {
            Vector3 tragetPos = this.hudData.viewPosition;
            Vector3 screenPoint = Camera.main.WorldToScreenPoint(tragetPos);
            Vector2 screenPos = new Vector2(screenPoint.x, screenPoint.y);
            // Angle in degrees between the camera's forward and the direction to the target. A
            // target straight behind the camera gives 180, so the icon is hidden.
            // WorldToScreenPoint mirrors points behind the camera, and hiding the icon avoids a
            // false icon. Turning raycastTarget off also stops it taking clicks.
            float distanceToCameraForward = Vector3.Angle((tragetPos - Camera.main.transform.position).normalized,
                Camera.main.transform.forward);
            if(distanceToCameraForward < 90)
            {
                commodityImg.enabled = true;
                commodityImg.raycastTarget = true;
            }
            else
            {
                commodityImg.enabled = false;
                commodityImg.raycastTarget = false;
            }

            Vector2 canvasPos;
            RectTransformUtility.ScreenPointToLocalPointInRectangle(parentRect, screenPos, uiCamera, out canvasPos);
            myRect.anchoredPosition = canvasPos;
        }
        public void Unload()
        {
            // With hudData null, Update returns before World2UI, so a pooled instance stops
            // tracking until Init runs again.
            hudData = null;
            Resources.UnloadUnusedAssets();
            MonoSingleton<PoolManager>.Instance.UnLoadItem(gameObject, true);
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
