/*
 * The main menu page that hosts the site list window. Show disables the joystick camera, activates
 * the window and reloads its list, and each button acts on the window's current selection. Editing
 * loads the selected site through the window. Choosing a model clears the site on the server, then
 * opens the model list, and the chosen model opens a preview. The panorama button opens the
 * panorama settings, and clearing the cache wipes Unity's cache and all PlayerPrefs after
 * confirmation.
 */
namespace _Test.SyraTro
{
    using FENVALIX.Common;
    using FENVALIX.ExhibitionHall;
    using UnityEngine;
    using UnityEngine.UI;

    public class StartPage : BasePage
    {
        public static string PageName = "StartPage";
        public Button clearCacheBtn;
        public Button creatSiteBtn;
        public Button editSiteBtn;
        public Button selectBtn;
        public Button setPanoramaBtn;
        public MineExhibitionHallWin mineWin;
        ProcessPage processPage;
        public Text userNameText;

        void Start()
        {
            this.editSiteBtn.onClick.AddListener(this.OnEditSite);
            this.selectBtn.onClick.AddListener(this.OnSelectModel);
            this.setPanoramaBtn.onClick.AddListener(this.OnSetPanoramaBtn);
            this.clearCacheBtn.onClick.AddListener(this.OnClearCache);

            // The user name is read once, when the page starts.
            userNameText.text = GameManager.Instance.user.name;
            creatSiteBtn.onClick.AddListener(OnCreatSite);
        }

        private void OnCreatSite()
        {
            Application.OpenURL(ExhibitionHallConst.SITE_MANAGER_WEB);
        }

        void OnEditSite()
        {
            this.mineWin.OnConfirm();
        }

        private void OnSelectModel()
        {
            if (this.mineWin.currentSelect == null)
            {
                PageManager.Instance.LoadPage<TipPage>(TipPage.PageName, "请选择景站后再执行此操作");
                return;
            }

            // A site with content needs confirmation before it is cleared; an empty site still
            // goes through ClearSite, so the model list opens only from the removal callback in
            // both branches.
            if (!string.IsNullOrEmpty(this.mineWin.currentSelect.exhibitionHallVO.url))
            {
                PageManager.Instance.LoadPage(PopWinPage.PageName, "选择景模型，将会清空当前景站，确认清空？", (isConfirm) =>
                {
                    if (!(bool)isConfirm)
                        return;

                    this.mineWin.ClearSite(() =>
                    {
                        // The site id is passed as a string to the model list page, whose choice
                        // comes back through OnSelectVfile.
                        PageManager.Instance.LoadPage(VfileListPage.PageName, this.mineWin.currentSelect.exhibitionHallVO.id.ToString(), OnSelectVfile);
                    });
                });
            }
            else
            {
                this.mineWin.ClearSite(() =>
                {
                    PageManager.Instance.LoadPage(VfileListPage.PageName, this.mineWin.currentSelect.exhibitionHallVO.id.ToString(), OnSelectVfile);
                });
            }
        }

        void OnSetPanoramaBtn()
        {
            // Either a selection in the list or a site already held in GameManager is enough to
            // proceed; this page then hides behind the settings page.
            if (this.mineWin.currentSelect == null && GameManager.Instance.currentExhibitionHall == null)
            {
                PageManager.Instance.LoadPage(TipPage.PageName, "请先选择一个景站");
                return;
            }
            PageManager.Instance.LoadPage(PanoramaSettingPage.PageName);
            this.Hide();
        }

        /// <summary>
        /// 选择景模型回调
        /// </summary>
        /// <param name="selectVfile"></param>
        private void OnSelectVfile(object selectVfile)
        {
            // A null result means nothing was chosen, so this page is shown again instead of a
            // preview.
            if (selectVfile == null)
            {
                gameObject.SetActive(true);
                return;
            }
            PreviewVfilePage.PreviewVfileShowArg arg = new PreviewVfilePage.PreviewVfileShowArg();
            // The as cast yields null if the result is not a SiteModelBackVO, and callPage marks
            // this page as the caller.
            arg.vfileBackVO = selectVfile as SiteModelBackVO;
            arg.hallBackVO = this.mineWin.currentSelect?.exhibitionHallVO;
            arg.callPage = PreviewVfilePage.CallPage.START_PAGE;
            PageManager.Instance.LoadPage(PreviewVfilePage.PageName, arg);
            this.Hide();
            // The joystick camera is turned back on for the preview, reversing the Show call that
            // turned it off while this page is visible.
            GameManager.Instance.SwitchJoyCameraState(true);
        }

        void OnClearCache()
        {
            PageManager.Instance.LoadPage(PopWinPage.PageName, "确定要清空缓存？", (confirm) =>
            {
                if ((bool)confirm)
                {
                    // Runs only on confirmation, clearing Unity's cache and deleting every
                    // PlayerPrefs key.
                    Caching.ClearCache();
                    PlayerPrefs.DeleteAll();
                }
            });
        }

        public override void Show(object args, System.Action<object> action)
        {
            GameManager.Instance.SwitchJoyCameraState(false);
            gameObject.SetActive(true);
            this.mineWin.gameObject.SetActive(true);
            this.mineWin.Init();
        }

        public override void Hide()
        {
            gameObject.SetActive(false);
        }
    }
}
