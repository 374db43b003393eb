/*
 * A front-view page that moves the camera over the selected image slot and opens an image's link
 * when it is clicked. When Show gets true it saves the current camera pose and moves over
 * FenleRioHelper's selected slot. Show adds the pointer-click listener and Hide removes it, so
 * link opening only works while the page is shown. Closing replays the helper's rotate path and
 * restores the saved camera, and the 2D button loads FenleRio2DPage.
 */
using FENVALIX.Common;
using FENVALIX.ExhibitionHall;
using UnityEngine;
using UnityEngine.UI;

namespace _Test.SyraTro
{
    public class FenleRioFrontViewPage : BasePage
    {
        public static readonly string PageName = "FenleRio/FenleRioFrontViewPage";
        public Button closeBtn;
        public Button show2dBtn;
        public Button iconBtn;
        public Button loginBtn;
        public Text userNameText;
        
        void Awake()
        {
            closeBtn.onClick.AddListener(OnCloseBtn);
            show2dBtn.onClick.AddListener(OnShow2dBtn);
            iconBtn.onClick.AddListener(OnIconBtn);
            loginBtn.onClick.AddListener(OnLoginBtn);
        }
        
        void OnLoginBtn()
        {
            PageManager.Instance.LoadPage(LoginPage.PageName, null, res =>
            {
                DisplayLoginOrUserName();
            });
        }
        
        void DisplayLoginOrUserName()
        {
            if(GameManager.Instance.cUserBackVO != null)
            {
                userNameText.gameObject.SetActive(true);
                userNameText.text = GameManager.Instance.cUserBackVO.nickName;
                
                loginBtn.gameObject.SetActive(false);
            }
            else
            {
                userNameText.gameObject.SetActive(false);
                userNameText.text = string.Empty;
                
                loginBtn.gameObject.SetActive(true);
            }
        }
        
        void OnCloseBtn()
        {
            ToFenleRio3dPage();
        }
        
        void OnShow2dBtn()
        {
            ToFenleRio2dPage();
            Hide();
        }
        
        void OnIconBtn()
        {
            Debug.Log("OnIconBtn");
        }

        /// <summary>
        /// Restores the camera pose saved in Show, so it relies on a Show call with true having
        /// saved one.
        /// </summary>
        void ToFenleRio3dPage()
        {
            Singleton<PathManager>.Instance.Play(Singleton<FenleRioHelper>.Instance.rotatePathCtrl);
            GameManager.Instance.LoadCameraTransInfo();
            Hide();
        }
        
        void ToFenleRio2dPage()
        {
            PageManager.Instance.LoadPage(FenleRio2DPage.PageName);
            Hide();
        }


        public override void Hide()
        {
            NotificationCenter.Instance.RemoveListener(SelectAbility.POINTER_CLICK_EVENT, OnQJImageClicked);
            gameObject.SetActive(false);
        }

        public override void Show(object args, System.Action<object> action)
        {
            gameObject.SetActive(true);
            
            // args must be a boxed bool; true means the page was opened from the 3D hall and the
            // camera should move over the selected slot.
            if((bool)args)
            {
                // 记录关闭正屏视图后需要回到的3D大厅镜头
                GameManager.Instance.SaveCameraTransInfo();
                // 直接定位到图片上方
                Singleton<WebGLSiteHelper>.Instance.MoveCamera(Singleton<FenleRioHelper>.Instance.CurSelectImageSlot
                    .GetView<QJImageView>(), true);
            }

            DisplayLoginOrUserName();
            GameManager.Instance.SwitchCameraStates(false);
            NotificationCenter.Instance.AddListener(SelectAbility.POINTER_CLICK_EVENT, OnQJImageClicked);
        }
        
        void OnQJImageClicked(object obj)
        {
            // Assumes the notification carries a PointerEvent; only image slot senders open their
            // model's link URL.
            PointerEvent e = obj as PointerEvent;
            if (e.sender is SelectImageAbility)
            {
                QJImageModel model = (e.sender as SelectImageAbility).model;
                GameManager.Instance.OpenPageUrl(model.linkUrl);
            }
        }
        
        /// <summary>
        /// Shows the login button without a user, otherwise the icon button, and fits the
        /// downloaded avatar within the icon's current size.
        /// </summary>
        void ShowIconOrLoginBtn()
        {
            if(GameManager.Instance.cUserBackVO == null)
            {
                loginBtn.gameObject.SetActive(true);
                iconBtn.gameObject.SetActive(false);
            }
            else
            {
                loginBtn.gameObject.SetActive(false);
                iconBtn.gameObject.SetActive(true);

                QJDownloader.LoadRawAsset<Texture2D>(GameManager.Instance.cUserBackVO.avatar, texture =>
                {
                    Image image = iconBtn.GetComponent<Image>();
                    Vector2 size = image.GetComponent<RectTransform>().sizeDelta;
                    image.sprite = Sprite.Create(texture, new Rect(0 , 0, texture.width, texture.height), Vector2.zero);
                    image.rectTransform.sizeDelta = Utils.GetAdaptSize(size.x, size.y, texture.width, texture.height);
                });
            }
        }
    }
}
