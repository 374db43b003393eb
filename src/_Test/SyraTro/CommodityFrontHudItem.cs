/*
 * Shows an icon for a TriggerModel at the on-screen position of that trigger's view and runs the
 * trigger's link on click. Awake caches the image, the Canvas rect, its child Camera and the main
 * page's roaming UI. Init stores the model and page, and Start reparents the icon under the page.
 * Hovering shows the top tip page with the model. Leaving restores the sprite and, unless the
 * front view is active, returns the icon to the pool. A click, unless a forced path is running,
 * unloads the tip page and acts on the link type name: it moves the camera, opens a URL, plays
 * audio, opens a file page or starts a roaming path.
 */
using FENVALIX.ExhibitionHall;

using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace _Test.SyraTro
{
    public class CommodityFrontHudItem : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerClickHandler
    {
        public static string PrefabName = "Items/CommodityFrontHudItem";
        private TriggerModel commodityModel;
        private BasePage basePage;

        public Sprite normalSp;
        public Sprite choosedSp;
        private Image commodityImg;

        private Camera uiCamera;
        private RectTransform parentRect;
        private RectTransform myRect;
        private CameraRoamingUI cameraRoamingUI;

        /// <summary>
        /// A null model returns at once and leaves any previous model in place. The final parent is
        /// the page's RectTransform; parenting to the Canvas first doesn't change where it ends up.
        /// </summary>
        public void Init(BasePage _basePage, TriggerModel _commodityModel)
        {
            if (_commodityModel == null)
            {
                return;
            }
            commodityModel = _commodityModel;
            basePage = _basePage;
            // Reparenting happens here only once Awake has found parentRect. Otherwise Start does
            // it.
            if (parentRect != null && basePage != null)
            {
                transform.SetParent(parentRect);
                transform.SetParent(basePage.GetComponent<RectTransform>());
            }
        }
        private void Awake()
        {
            commodityImg = GetComponentInChildren<Image>();
            parentRect = GameObject.Find("Canvas").GetComponent<RectTransform>();
            myRect = transform.GetComponent<RectTransform>();
            uiCamera = parentRect.Find("Camera").GetComponent<Camera>();
            cameraRoamingUI = PageManager.Instance.GetPage<MainPage>(MainPage.PageName).GetCameraRoamingUI();
        }

        /// <summary>
        /// basePage must have been set by Init before Start runs, or basePage.GetComponent throws a
        /// NullReferenceException.
        /// </summary>
        private void Start()
        {
            transform.SetParent(parentRect);
            transform.SetParent(basePage.GetComponent<RectTransform>());
        }
        void Update()
        {
            if (commodityModel == null)
                return;
            // The position is read every frame, so the icon follows the trigger's view if it
            // moves. The model's controller must be a TriggerSlotController, or the cast gives
            // null and the access throws.
            World2UI((commodityModel.controller as TriggerSlotController).view.transform.position);
        }
        /// <summary>
        /// Player用功能源
        /// </summary>
        private void OnclickLinkBtn()
        {
            if (Singleton<PathManager>.Instance.IsForce)
                return;
            commodityImg.sprite = normalSp;
            // 关闭top link tip
            PageManager.Instance.UnLoadPage("TopUITipPage");
            LinkTypeTo(commodityModel);
        }
        /// <summary>
        /// 跳转
        /// </summary>
        /// <param name="_commodityModel"></param>
        public void LinkTypeTo(TriggerModel _commodityModel)
        {
            if (_commodityModel == null)
                return;
            // The switch compares the exact names returned by this lookup. Names that match no
            // case do nothing, and so does the video-playing case.
            var linkTypeStr = ExhibitionHallTool.GetTriggerTypeNameById(_commodityModel.linkType);
            switch (linkTypeStr)
            {
                case "站内跳转":
                    MoveCameraPos(_commodityModel.typeValue);
                    break;
                case "站外跳转":
                    string outerurl = _commodityModel.typeValue;
                    GameManager.Instance.OpenPageUrl(outerurl);
                    break;
                case "播放音频":
                    AudioPlayOfCommodity(_commodityModel.typeValue);
                    break;
                case "播放视频":
                    break;
                case "打开vfile":
                    ShowVFileLinkType(_commodityModel.typeValue);
                    break;
                case "打开bfile":
                    ShowBFileLinkType(_commodityModel.typeValue);
                    break;
                case "开启体验路径":
                    RoamingPthLinkType(_commodityModel.typeValue);
                    break;
            }
        }
        private void MoveCameraPos(string linkStr)
        {
            // typeValue must be a numeric point id, or long.Parse throws FormatException. An
            // unknown point leaves the camera untouched.
            var newCameraPos = Singleton<PointManager>.Instance.GetPointModel<XWPointModel>(long.Parse(linkStr));
            if (newCameraPos != null)
            {
                // The current camera transform is saved before ChangeCameraPosRot overwrites it.
                // The point is then passed to the tip page, and its audio plays.
                GameManager.Instance.SaveCameraTransInfo();
                GameManager.Instance.ChangeCameraPosRot(newCameraPos.GetCameraPosition(), newCameraPos.rotation);
                GameManager.Instance.SwitchJoyCameraState(false);
                PageManager.Instance.LoadPage("TopUITipPage", newCameraPos);
                MonoSingleton<AudioManager>.Instance.PlaySound(newCameraPos.audioId, "user");
            }
        }
        private void AudioPlayOfCommodity(string linkId)
        {
            string id = linkId;
            // An empty id or "0" means no audio is attached, so nothing plays.
            if (!string.IsNullOrEmpty(id) && id != "0")
            {
                MonoSingleton<AudioManager>.Instance.PlaySound(long.Parse(id), "user");
            }
        }
        /// <summary>
        /// 外链bfile
        /// </summary>
        /// <param name="linkBFile"></param>
        private void ShowBFileLinkType(string linkBFile)
        {
            // The URL is the base constant plus the value, joined as is with no encoding or
            // separator.
            var bFileUrl = ExhibitionHallConst.WEBGL_URL + linkBFile;
            GameManager.Instance.OpenPageUrl(bFileUrl);
        }
        /// <summary>
        /// 外链vfile
        /// </summary>
        /// <param name="linkVFile"></param>
        private void ShowVFileLinkType(string linkVFile)
        {
            string vFileUrl = ExhibitionHallConst.VFILE_URL + linkVFile;
            GameManager.Instance.OpenPageUrl(vFileUrl);
        }
        /// <summary>
        /// 体验路径跳转
        /// </summary>
        /// <param name="typeValue"></param>
        private void RoamingPthLinkType(string typeValue)
        {
            // Falls back to searching the main page's children if Awake found no roaming UI.
            if (cameraRoamingUI == null)
                cameraRoamingUI = PageManager.Instance.GetPage<MainPage>(MainPage.PageName).GetComponentInChildren<CameraRoamingUI>();
            cameraRoamingUI.SelectPath(long.Parse(typeValue));
        }

        public void World2UI(Vector3 wpos)
        {
            Vector3 tragetPos = Camera.main.WorldToScreenPoint(wpos);
            Vector2 screenPos = new Vector2(tragetPos.x, tragetPos.y);
            Vector2 canvasPos;
            // Converts the screen point into the Canvas rect's local space and applies it as
            // anchoredPosition. uiCamera is the Camera found under the Canvas in Awake.
            RectTransformUtility.ScreenPointToLocalPointInRectangle(parentRect, screenPos, uiCamera, out canvasPos);
            myRect.anchoredPosition = canvasPos;
        }
        public void Unload()
        {
            MonoSingleton<PoolManager>.Instance.UnLoadItem(gameObject, true);
        }
        public void OnPointerEnter(PointerEventData eventData)
        {
            commodityImg.sprite = choosedSp;
            if (commodityModel == null)
            {
                return;
            }
            // The tip page gets the model. A click unloads it again in OnclickLinkBtn.
            PageManager.Instance.LoadPage<TopUITipPage>("TopUITipPage", commodityModel);
        }
        public void OnPointerExit(PointerEventData eventData)
        {
            commodityImg.sprite = normalSp;
            // Outside the front view the icon exists only while hovered: leaving it returns it to
            // the pool.
            if (GameManager.Instance.isFrontViewActive)
            {
                return;
            }
            Unload();
        }
        public void OnPointerClick(PointerEventData eventData)
        {
            OnclickLinkBtn();
        }
    }
}
