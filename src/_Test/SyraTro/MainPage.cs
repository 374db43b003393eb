/*
 * Mobile main screen of the hall. Awake wires buttons that move the camera to default spaces or
 * back to the path start, and it also starts loading the app spreadsheet data. Show turns on the
 * roaming UI and the joystick camera and loads four event-listener pages. Each of the three space
 * buttons looks up a space type id by its name, asks SpaceManager for that space's default camera
 * position, and acts only when one exists.
 */
using UnityEngine;
using UnityEngine.UI;
using FENVALIX.ExhibitionHall;

namespace _Test.SyraTro
{
    public class MainPage : BasePage
    {
        public Button returnPhaseBtn;
        public GameObject myInfoBtnObjParent;
        public MyInfoMenuUI myInfoMenuUI;
        public GameObject roamingParentObj;
        /// <summary>
        /// A static field, not a constant; this class passes it to UnLoadPage to remove itself.
        /// </summary>
        public static string PageName = "MainPage_Mobile";
        public Button toDefaultSearchSpaceBtn;
        public Button toDefaultSortSpaceBtn;
        public Button toDefaultStrollSpaceBtn;
        public Toggle showMyInfo;

        private void Awake()
        {
            returnPhaseBtn.onClick.AddListener(ReturnPhasePosClick);
            toDefaultSearchSpaceBtn.onClick.AddListener(ToDefaultSearchSpace);
            toDefaultSortSpaceBtn.onClick.AddListener(ToDefaultSortSpace);
            toDefaultStrollSpaceBtn.onClick.AddListener(ToDefaultStrollSpace);
            showMyInfo.onValueChanged.AddListener(ShowMyInfoClick);

            ExcelManager.Instance.GetAPPExcelData();
        }

        /// <summary>
        /// Turning the toggle off also closes any open submenus of the info menu, not just the
        /// button row.
        /// </summary>
        private void ShowMyInfoClick(bool arg0)
        {
            myInfoBtnObjParent.SetActive(arg0);
            if(arg0==false)
            {
                myInfoMenuUI.HideChildObj();
            }
        }

        void ReturnPhasePosClick()
        {
            // Does nothing while PathManager reports a forced path.
            if (PathManager.Instance.IsForce)
                return;


            // The path's zero viewpoint is the return target, and its camera position and rotation
            // are applied directly.
            long netId = ExhibitionHallFileManager.Instance.exhibitionHallData.pathData.zeroXWPointNetId;
            XWPointModel lastPhaseXWPoint = PointManager.Instance.GetPointModel<XWPointModel>(netId);
            GameManager.Instance.ChangeCameraPosRot(lastPhaseXWPoint.GetCameraPosition(), lastPhaseXWPoint.rotation);
            // Restarts the hall's background music; it repeats only when isAudioRepeat equals 1.
            MonoSingleton<AudioManager>.Instance.PlayMusic(GameManager.Instance.currentExhibitionHall.audioId, "user", GameManager.Instance.currentExhibitionHall.isAudioRepeat == 1, GameManager.Instance.currentExhibitionHall.isAudioInterrupt);

            PathManager.Instance.Stop();
            GameManager.Instance.SwitchJoyCameraState(true);
        }

        private void ToDefaultSearchSpace()
        {
            long spaceTypeID = ExhibitionHallTool.GetSpaceTypeIdByName("搜索");
            if (SpaceManager.Instance.GetDefaultSpaceCameraPos(spaceTypeID, out Vector3 pos))
            {
                // Rotation is reset to zero, so the camera faces the same fixed direction each
                // time it arrives.
                GameManager.Instance.ChangeCameraPosRot(pos, Vector3.zero);
                // The search space also opens SearchPage and removes this page. Hiding SearchPage
                // later returns the camera to the path start.
                PageManager.Instance.LoadPage<SearchPage>(SearchPage.PageName);
                PageManager.Instance.UnLoadPage(PageName);
            }
        }
        private void ToDefaultSortSpace()
        {
            long spaceTypeID = ExhibitionHallTool.GetSpaceTypeIdByName("分类");
            if (SpaceManager.Instance.GetDefaultSpaceCameraPos(spaceTypeID, out Vector3 pos))
            {
                // The sort space keeps this page loaded, unlike the search and stroll spaces.
                GameManager.Instance.ChangeCameraPosRot(pos, Vector3.zero);
            }
        }
        private void ToDefaultStrollSpace()
        {
            long spaceTypeID = ExhibitionHallTool.GetSpaceTypeIdByName("暇逛");
            if (SpaceManager.Instance.GetDefaultSpaceCameraPos(spaceTypeID, out Vector3 pos))
            {
                GameManager.Instance.ChangeCameraPosRot(pos, Vector3.zero);
                PageManager.Instance.UnLoadPage(PageName);
            }
        }

        public override void Show(object args, System.Action<object> action)
        {
            gameObject.SetActive(true);
            GetComponentInChildren<CameraRoamingUI>().Show();

            GameManager.Instance.SwitchJoyCameraState(true);
            if (ExhibitionHallTool.IsMobilePlat)
            {
                // On mobile, collection state is refreshed only when a user is logged in.
                if (GameManager.Instance.cUserBackVO != null)
                    myInfoMenuUI.CollectSiteState();
            }
            // These listener pages are loaded again on every Show.
            PageManager.Instance.LoadPage("TriggerEventListenerPage");
            PageManager.Instance.LoadPage(XWPointEventListenerPage.PageName);
            PageManager.Instance.LoadPage("QJImgEventListenerPage");
            PageManager.Instance.LoadPage(VideoEventListenerPage.PageName);
        }

        public override void Hide()
        {
            gameObject.SetActive(false);
        }

        public CameraRoamingUI GetCameraRoamingUI()
        {
            return GetComponentInChildren<CameraRoamingUI>();
        }

        public void Update()
        {

        }


    }
}
