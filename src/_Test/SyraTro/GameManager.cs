/*
 * Central MonoBehaviour that starts the app and holds session state. On Start it registers the
 * server for its platform, installs the network hooks and requests an auth token. When the token
 * arrives, it opens the first page for that platform. It keeps the current hall, vfile, space id,
 * user and light intensity, most of which ResetData clears. Camera helpers save and restore the
 * rig's pose and move the rig when a target is chosen, switching spaces through
 * ExhibitionHallHelper off Windows. On Windows it also intercepts quitting to ask for confirmation
 * and to save an open hall first.
 */
using System;
using System.Collections.Generic;
using RALNOZA.Core;
using RALNOZA.Core.Main;
using RALNOZA.Manager.Server;
using RALNOZA.Manager.Net;
using Library.Com.QJ.Manager.CameraDpad;
using Library.Com.QJ.Manager.CameraJoystick;
using FENVALIX.Common;
using FENVALIX.CameraController;
using FENVALIX.ExhibitionHall;
using com.moblink.unity3d;
using UnityEngine;

namespace _Test.SyraTro
{
    public class GameManager: MonoBehaviour
    {
        /// <summary>
        /// 验证码查询网站id
        /// </summary>
        public string searchSiteId = "YOUR_SEARCH_SITE_ID";

        /// <summary>
        /// Assigned in Awake. Static code such as ApplicationWantsToQuit, and other classes, reach
        /// the scene instance through it.
        /// </summary>
        public static GameManager Instance;

        public ExhibitionHallBackVO currentExhibitionHall;
        public FENVALIX.ExhibitionHall.VfileBackVO currentVfile;

        [HideInInspector]
        public bool isFrontViewActive;
        
        /// <summary>
        /// 当前所在的房间（space）所对应的 ID
        /// </summary>
        public long currentSpaceId;

        #region Serialized Fileds

        public UserBackVO user;

        [HideInInspector]
        public Vector3 originCameraPos = Vector3.zero;
        [HideInInspector]
        public Vector3 originCameraRot;
        public AutoSaveData autoSaveData;

        /// <summary>
        /// InitCamera creates only one of these two controllers, chosen by IsMobilePlat. The other
        /// one stays null.
        /// </summary>
        private CameraControlDpadController mMobileCameraControlController;
        public CameraControlJoystickController mCameraControlJoystickController;

        /// <summary>
        /// Filled by InitCamera. SwitchCameraStates dereferences it, so InitCamera must run first.
        /// </summary>
        private CameraStates mCameraStates;

        private float _lightIntensity = 0;
        private CUserBackVO userBackVO;

        public static System.Action OnEscKeyDown;

        private Rect cameraOrigRect;

        public Light myLight;

        public CUserBackVO cUserBackVO {
            get {
                return userBackVO;
            }
            set {
                this.userBackVO = value;
            }
        }

        /// <summary>
        /// Resolves the singleton on every read: the desktop CameraController unless on a mobile
        /// platform, where MobileCameraController is returned.
        /// </summary>
        public ACameraController cameraCtrl
        {
            get
            {
                if (!ExhibitionHallTool.IsMobilePlat)
                {
                    return FENVALIX.CameraController.CameraController.GetInstance();
                }
                else
                {
                    return FENVALIX.MobileCameraController.MobileCameraController.GetInstance();
                }
            }
        }

        public CameraRig cameraRig {
            get {
                return this.cameraCtrl.cameraRig;
            }
        }

        public int owner = 1;

        #endregion

        public float lightIntensity {
            get { return _lightIntensity; }
            set {
                // myLight is found in Awake and must be non-null before this is set. ResetData
                // writes 0 through this setter.
                myLight.intensity = value;
                _lightIntensity = value;
            }
        }

        public FENVALIX.ExhibitionHall.SettingData settingData = new FENVALIX.ExhibitionHall.SettingData();

        public FENVALIX.ExhibitionHall.CurrencyBackVO currency;

        public string lan {
            get {
                // This fallback is what SetHeader sends as x-local before any hall is loaded.
                if (currentExhibitionHall != null) return currentExhibitionHall.lng;
                return "cn";
            }
            // The language is kept on the current hall, where the getter reads it.
            set {
                // With no current hall the assignment is dropped, so the getter keeps returning
                // "cn".
                if (currentExhibitionHall != null) currentExhibitionHall.lng = value;
            }
        }

        public H5BackVO h5BackVO;

        void Awake()
        {
            // Set in Awake so other components can use Instance from their Start methods.
            Instance = this;
            SwitchBranch();

            // FindObjectOfType returns one Light from the scene, and lightIntensity drives that
            // light.
            myLight = FindObjectOfType<Light>();
        }

        void Start()
        {
            // When neither platform flag is set, no server is registered and no token is
            // requested. Only CameraMovePage and the MobLink listener are set up.
            if (ExhibitionHallTool.IsWindowsPlatform)
            {
                InitCamera();

                /* 组装server */
                QCServerManager.AddServer(
                    QCConfig.currentEnvironment,
                    QCDefaults.DEFAULT,
                    new QCServer(
                        ExhibitionHallConst.SERVER_NAME,
                        0,
                        QCDefaults.PLATFORM_TYPE.NULL,
                        "",
                        "",
                    ExhibitionHallConst.environmentType == EnvironmentType.pro));

                NetManager.Instance.Init();
                // NetManager.Init runs before the auth request, so the header, retry and error
                // hooks already apply to it.
                NetApiFactory.GetFactor<LoginNetApi>().GetAuthorizations(OnAuthReqCompleted);

                autoSaveData = new AutoSaveData();

                // The event payload is cast to long in OnRemoveSpace.
                NotificationCenter.Instance.AddListener("remove_space_event", OnRemoveSpace);

                PageManager.Instance.LoadPage(DeveloperPage.PageName);

                PageManager.Instance.LoadPage(MessagePage.PageName);

            }
            else if (ExhibitionHallTool.IsMobilePlat)
            {
                QCServerManager.AddServer(
                        QCConfig.currentEnvironment,
                        QCDefaults.DEFAULT,
                        new QCServer(
                            ExhibitionHallConst.APP_SERVER_NAME,
                            0,
                            QCDefaults.PLATFORM_TYPE.NULL,
                            "", "", true));

                NetManager.Instance.Init();
                NetApiFactory.GetFactor<LoginNetApi>().GetAuthorizations(OnAuthReqCompleted);
            }

            PageManager.Instance.LoadPage(CameraMovePage.PageName);

            // Registered on every platform. OnRestoreScene fills h5BackVO when a link restores a
            // scene.
            MobLink.setRestoreSceneListener(OnRestoreScene);
        }

        public void SwitchBranch()
        {
        }

        protected void OnRestoreScene(MobLinkScene scene)
        {
            // The link's custom parameters are re-encoded to JSON and parsed into H5BackVO. Its
            // currentSiteId then becomes WebGlStartPage.appSiteId.
            h5BackVO = H5BackVO.Deserialize(MiniJSON.jsonEncode(scene.customParams));
            WebGlStartPage.appSiteId = h5BackVO.currentSiteId;
        }

        private void OnRemoveSpace(object obj)
        {
            // obj must be a boxed long, otherwise the cast throws InvalidCastException.
            long spaceId = (long)obj;
            List<ASlotControllerBase> slotCtrls = SlotManager.Instance.GetAllSlotBySpaceId(spaceId);
            // Deletes each slot of the space by id, walking the list that was fetched before any
            // deletion.
            for (int i = 0; i < slotCtrls.Count; i++)
            {
                SlotManager.Instance.DeleteSlot(slotCtrls[i].id);
            }
        }

        void Update()
        {
            if (ExhibitionHallTool.IsWindowsPlatform)
            {
                if (Input.GetKeyDown(KeyCode.Escape))
                {
                    OnEscKeyDown?.Invoke();
                }

                if (Input.GetKey(KeyCode.LeftControl) && Input.GetKeyDown(KeyCode.D))
                {
                    Debug.LogError("DevelopePage test");
                }

                if (Input.GetKeyDown(KeyCode.F9))
                {
                    PageManager.Instance.LoadPage<RecordVideoPage>("RecordVideoPage");
                }
            }
            // This check sits outside the Windows block, so L opens VRImageBackPage on any
            // platform.
            if (Input.GetKeyDown(KeyCode.L))
            {
                PageManager.Instance.LoadPage(VRImageBackPage.PageName);
            }
        }

        /// <summary>
        /// Runs once at load without needing a GameManager in the scene. A wantsToQuit handler that
        /// returns false cancels the quit.
        /// </summary>
        [RuntimeInitializeOnLoadMethod]
        static void RunOnStart()
        {
            if (ExhibitionHallTool.IsWindowsPlatform)
            {
                Application.wantsToQuit += ApplicationWantsToQuit;
            }
        }

        /// <summary>
        /// Set only after the user confirms and any save has finished. The following
        /// Application.Quit re-enters ApplicationWantsToQuit, which then returns true.
        /// </summary>
        static bool confirmQuite = false;
        private static bool ApplicationWantsToQuit()
        {
            if (confirmQuite)
            {
                return true;
            }
            // The quit is cancelled right away by returning false. The popup callback receives a
            // bool and calls Application.Quit itself if the user confirms.
            PageManager.Instance.LoadPage<PopWinPage>(PopWinPage.PageName, "确定关闭窗口？", (object op) =>
            {
                bool isConfirm = (bool)op;
                if (isConfirm)
                {
                    //关闭时，如果在编辑中，全部保存一遍
                    if (Instance.currentExhibitionHall != null)
                    {
                        PageManager.Instance.LoadPage(UIMaskPage.PageName);

                        // With a hall open, a mask page covers the UI while the hall is saved
                        // under its name. The app quits only from the save callback.
                        ConfirmCompleteMeditor.OnSave(Instance.currentExhibitionHall.name, (string siteName) =>
                        {
                            PageManager.Instance.UnLoadPage(UIMaskPage.PageName);

                            confirmQuite = true;
                            Application.Quit();

                        });
                    }
                    else
                    {
                        confirmQuite = true;
                        Application.Quit();
                    }
                }
                else
                {
                    // Declining hides the popup and leaves the app running.
                    PageManager.Instance.UnLoadPage(PopWinPage.PageName);
                }
            });
            return false;
        }


        private void OnAuthReqCompleted(AuthorTokenBackVO result)
        {
            // The token is stored before any page opens, so requests made from those pages carry
            // it in their headers.
            ExhibitionHallNetHelper.authorization = result.authCode;

            Debug.Log("result.authCode received");

            if (ExhibitionHallTool.IsWindowsPlatform)
            { /* Windows load LoginPage */
                PageManager.Instance.LoadPage(LoginPage.PageName, "");
            }
            else if (ExhibitionHallTool.IsEditor||!ExhibitionHallTool.IsMobilePlat)
            {/* webGl load WebGlStartPage */
                PageManager.Instance.LoadPage<WebGlStartPage>(WebGlStartPage.PageName, null);
            }
            else
            {/* other platform (android) */
                // Remaining mobile platforms show VersionComparePage first. WebGlStartPage opens
                // only when that page reports false; true does nothing here.
                PageManager.Instance.LoadPage<VersionComparePage>(VersionComparePage.PageName, null, (object confirm) =>
                {
                    if ((bool)confirm) { }
                    else
                    {
                        PageManager.Instance.LoadPage<WebGlStartPage>(WebGlStartPage.PageName, null);
                    }
                });
            }
        }
        #region CameraControls
        public void InitCamera()
        {
            // Each controller is created once and reused on later calls. Every call ends with the
            // joystick hidden.
            if (ExhibitionHallTool.IsMobilePlat)
            {
                if (mMobileCameraControlController == null)
                    mMobileCameraControlController = new CameraControlDpadController(cameraCtrl);
            }
            else
            {
                if (mCameraControlJoystickController == null)
                    mCameraControlJoystickController = new CameraControlJoystickController(cameraCtrl);
            }
            mCameraStates = this.cameraCtrl.cameraStates;
            SwitchJoyCameraState(false);
        }

        /// <summary>
        /// 切换摇杆显示隐藏
        /// </summary>
        /// <param name="active"></param>
        public void SwitchJoyCameraState(bool active)
        {
            if (ExhibitionHallTool.IsMobilePlat)
            {
                // Hides by scaling to zero rather than deactivating. The controller for this
                // platform must already exist from InitCamera.
                mMobileCameraControlController.m_view.transform.localScale = active ? Vector3.one : Vector3.zero;
            }
            else
            {
                mCameraControlJoystickController.view.transform.localScale = active ? Vector3.one : Vector3.zero;
            }
        }

        /// <summary>
        /// 切换相机锁定状态
        /// </summary>
        /// <param name="active"></param>
        public void SwitchCameraStates(bool active)
        {
            if (!ExhibitionHallTool.IsMobilePlat)
            {
                // active true unfreezes both rotation axes of the IRV state's motor; false locks
                // them.
                mCameraStates.GetStateGameObject(CameraStates.State.IRV).GetComponent<RotateMotor>().freezeX = !active;
                mCameraStates.GetStateGameObject(CameraStates.State.IRV).GetComponent<RotateMotor>().freezeY = !active;
            }
            else
            {
                mCameraStates.GetStateGameObject(CameraStates.State.IRV).GetComponent<MobileRotateMotor>().freezeX = !active;
                mCameraStates.GetStateGameObject(CameraStates.State.IRV).GetComponent<MobileRotateMotor>().freezeY = !active;
            }
        }

        public void SaveCameraTransInfo()
        {
            // Stores the viewport rect, position and Euler rotation, which LoadCameraTransInfo and
            // ResetCameraToOrigin restore.
            this.cameraOrigRect = this.cameraRig.camera.rect;

            this.originCameraPos = this.cameraRig.position;
            this.originCameraRot = this.cameraRig.rotation.eulerAngles;
        }

        public void LoadCameraTransInfo(Action<Vector3> action = null)
        {
            if (ExhibitionHallTool.IsWindowsPlatform)
            {
                this.cameraRig.MoveTo(this.originCameraPos, true);
                this.cameraRig.RotateTo(this.originCameraRot, true);
                // Each call adds action to positionMovementCompleted again; this method never
                // removes it.
                this.cameraRig.positionMovementCompleted += action;
                this.cameraRig.camera.rect = this.cameraOrigRect;
            }
            else
            {
                // Zero means no pose was saved. The hall's zeroXWPointNetId waypoint supplies the
                // start position and rotation.
                if (this.originCameraPos == Vector3.zero)
                {
                    long pointId= Singleton<ExhibitionHallFileManager>.Instance.exhibitionHallData.pathData.zeroXWPointNetId;
                    XWPointModel pointModel = Singleton<PointManager>.Instance.GetPointModel<XWPointModel>(pointId);
                    this.cameraRig.MoveTo(pointModel.GetCameraPosition(), true);
                    this.cameraRig.RotateTo(pointModel.rotation, true);
                }
                else {
                    // Restores the pose only when the saved position lies in the current space;
                    // otherwise it returns without moving.
                    long spaceId = SpaceManager.Instance.FindSpaceIdContainsPosition(this.originCameraPos);
                    if (this.currentSpaceId != spaceId) { return; }
                    this.cameraRig.MoveTo(this.originCameraPos, true);
                    this.cameraRig.RotateTo(this.originCameraRot, true);
                }
            }
        }

        public void SwitchSpace(Vector3 pos, long newSpaceID = 0, System.Action onComplete = null)
        {
            // 0 means no id was given, so the space is looked up from pos.
            if (newSpaceID == 0)
                newSpaceID = SpaceManager.Instance.FindSpaceIdContainsPosition(pos);

            SpaceManager.Instance.GetSpaceCtrlById(newSpaceID);

            // If the space is unchanged, nothing happens and onComplete is not invoked.
            if (this.currentSpaceId != newSpaceID)
            {

                PageManager.Instance.UnLoadPage("CommodityBtnShowPage");

                // The id is updated before the asynchronous load, so SwitchPageByCurSpaceType in
                // the callback sees the new space.
                this.currentSpaceId = newSpaceID;

                // The mask blocks the UI until the load callback unloads it.
                PageManager.Instance.LoadPage<UIMaskPage>(UIMaskPage.PageName);

                /* loding space*/
                Singleton<ExhibitionHallHelper>.Instance.SwitchSpace(newSpaceID, () =>
                {
                    PageManager.Instance.LoadPage<CommodityBtnShowPage>("CommodityBtnShowPage", newSpaceID);
                    Singleton<WebGLSiteHelper>.Instance.SwitchPageByCurSpaceType(this.currentSpaceId);

                    onComplete?.Invoke();

                    PageManager.Instance.UnLoadPage(UIMaskPage.PageName);
                });
            }
        }

        public void ResetCameraToOrigin(Action<Vector3> action = null)
        {
            // Passes no tween flag and has no platform branch, unlike LoadCameraTransInfo.
            this.cameraRig.MoveTo(this.originCameraPos);
            this.cameraRig.RotateTo(this.originCameraRot);
            this.cameraRig.positionMovementCompleted += action;
            this.cameraRig.camera.rect = this.cameraOrigRect;
        }

        public void ChangeCameraPosRot(Vector3 pos, Vector3 rot, bool useDoTween = true, Action<Vector3> action = null, long newSpaceID = 0, System.Action onSwitchSpaceFinished = null)
        {
            if (ExhibitionHallTool.IsWindowsPlatform)
            {
                // On Windows the rig moves directly with no space switch, and action goes to
                // MoveTo instead of the completion event.
                this.cameraRig.MoveTo(pos, useDoTween, action);
                this.cameraRig.RotateTo(rot, useDoTween);
            }
            else
            {
                /* 判断此次展位是否为360，如果为360则需要切换spaceID*/
                if (SpaceManager.Instance.GetSpaceType(newSpaceID) == ExhibitionHallTool.GetSpaceTypeIdByName("360"))
                {

                    this.SwitchSpace(pos, newSpaceID, () =>
                    {
                        onSwitchSpaceFinished?.Invoke();
                    });

                    long pointId = SlotManager.Instance.GetSlotController<SpaceSlotController>(newSpaceID).GetModel<SpaceSlotModel>().space360WaypointId;
                    XWPointModel pointModel = Singleton<PointManager>.Instance.GetPointModel<XWPointModel>(pointId);
                    /* 如果WayPoint是有的话就去跳转，没有的话就直接跳转到Pos和Rot*/
                    if (pointModel != null)
                    {
                        this.cameraRig.MoveTo(pointModel.position, useDoTween);
                        this.cameraRig.RotateTo(pointModel.rotation, useDoTween);
                    }
                    else {
                        this.cameraRig.MoveTo(pos, useDoTween);
                        this.cameraRig.RotateTo(rot, useDoTween);
                    }
                }
                else {
                    this.SwitchSpace(pos, newSpaceID, () =>
                    {
                        onSwitchSpaceFinished?.Invoke();
                    });

                    this.cameraRig.MoveTo(pos, useDoTween);
                    this.cameraRig.RotateTo(rot, useDoTween);
                }
                // Off Windows, action is subscribed to positionMovementCompleted again on every
                // call.
                this.cameraRig.positionMovementCompleted += action;
            }
        }
        #endregion

        public void OpenPageUrl(string str)
        {
            if (!str.Contains("http://") && !str.Contains("https://"))
            {
                if (str.StartsWith("//"))
                {
                    str = str.Remove(0, 2);
                }
                else if (str.StartsWith("/"))
                {
                    str = str.Remove(0, 1);
                }
                str = "http://" + str;
            }
            if (!str.StartsWith("http://") && !str.StartsWith("https://"))
            {
                Debug.LogError("外联地址错误，" + str);
                return;
            }
            PageManager.Instance.LoadPage(BrowserPageAPP.PageName, str);
        }

        public void SetCameraRect(Rect _rect)
        {
            this.cameraRig.camera.rect = _rect;
        }

        public int webglWidth;
        public int webglHeight;
        public void ResetSolution(string size)
        {
            // Expects "width:height": "1280:720" sets a 1280×720 window. Any other part count is
            // ignored, and non-numeric parts make int.Parse throw.
            string[] _size = size.Split(':');
            if (_size.Length == 2)
            {
                webglWidth = int.Parse(_size[0]);
                webglHeight = int.Parse(_size[1]);
                Screen.SetResolution(webglWidth, webglHeight, false);
            }
        }

        private void OnGUI()
        {
            // Draws the application version label on every GUI pass.
            GUILayout.Label("version:"+Application.version);
        }

        /// <summary>
        /// Clears the hall, vfile, space and view state and sets the light to 0. The user, currency
        /// and settings are not touched.
        /// </summary>
        public void ResetData()
        {
            this.lightIntensity = 0;
            this.currentExhibitionHall = null;
            this.currentVfile = null;
            this.currentSpaceId = 0;
            this.isFrontViewActive = false;
        }

        void OnDestroy()
        {
            // Stops pending downloads, queued requests and all BestHTTP traffic when this object
            // is destroyed.
            QJDownloader.Instance.Abort();
            QCNetManager.instance.Abort();
            BestHTTP.HTTPManager.AbortAll();
         
        }
    }
}
