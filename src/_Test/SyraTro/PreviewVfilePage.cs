/*
 * Previews a downloaded site model and, on confirmation, adds it to the current exhibition hall as
 * a new space. Show validates its argument and calls LoadPreviewVfile, which instantiates the
 * bundle's prefab far from the hall and moves the camera to it. Confirming runs SaveScene, which
 * places the space beyond the existing ones along z and posts it to the server. OnLoadSpace then
 * runs when the space view reports it has loaded: it registers sub-parts and M panels, discards
 * the preview object and opens AddVfilePage. curCallPage, set in Show, selects the start-page or
 * add-page flow in these steps and in cancel and reselect.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DG.Tweening;
using FENVALIX;
using FENVALIX.Common;
using FENVALIX.ExhibitionHall;
using FENVALIX.SELVELIA.Utility;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace _Test.SyraTro
{
    public class PreviewVfilePage : BasePage
    {
        /// <summary>
        /// Show rejects INVALID_PAGE, so the zero value doubles as "caller not set".
        /// </summary>
        public enum CallPage
        {
            INVALID_PAGE = 0,
            START_PAGE,
            ADD_VFILE_PAGE,
        }

        public class PreviewVfileShowArg
        {
            public ExhibitionHallBackVO hallBackVO;
            public SiteModelBackVO vfileBackVO;
            public CallPage callPage;

            /// <summary>
            /// All three members must be filled before Show; leaving callPage at its default makes
            /// Show refuse the argument.
            /// </summary>
            public PreviewVfileShowArg()
            {
                this.callPage = CallPage.INVALID_PAGE;
            }
        }

        /// <summary>
        /// Dropdown entry that carries the space guid; OnPreviewSpace casts every option except
        /// index 0 to this type.
        /// </summary>
        private class SpaceDropDownOption : Dropdown.OptionData
        {
            public Guid spacedataGuid;

            public SpaceDropDownOption(Guid guid, string spaceName) : base(spaceName)
            {
                this.spacedataGuid = guid;
            }
        }

        public static string PageName = "PreviewVfilePage";
        /// <summary>
        /// Gap in world units left along z between the existing spaces and a newly placed one.
        /// </summary>
        private const int VFILE_EDGE_DISTANCE = 5;
        public Dropdown selectSpaceDropdown;
        public Button overlookBtn;
        public Button confirmUseBtn;
        public Button reselectVfileBtn;
        public Button cancelBtn;

        private SiteModelBackVO vfileBackVOToSave;
        private ExhibitionHallBackVO hallBackVO;
        /// <summary>
        /// Looked up by OnPreviewSpace with a dropdown option's guid; a guid with no entry makes
        /// that selection do nothing.
        /// </summary>
        private Dictionary<Guid, Bounds> spaceBounds = new Dictionary<Guid, Bounds>();

        /// <summary>
        /// Set when a preview finishes loading and read by OverlookVfile to frame the top view.
        /// </summary>
        private Bounds vfileBounds = new Bounds();
        private Vector3 curVfilePos;

        private CallPage curCallPage;

        /// <summary>
        /// Preview instance, which is destroyed in OnLoadSpace or when a different model is chosen;
        /// SaveScene also hands it to CreateSlotByModel.
        /// </summary>
        public GameObject curLoadSpaceObj;
        public Bounds curLoadSpaceBounds;
        private long curAddSpaceId;

        private void Start()
        {
            selectSpaceDropdown.onValueChanged.AddListener(this.OnPreviewSpace);
            overlookBtn.onClick.AddListener(this.OnOverlookClicked);
            confirmUseBtn.onClick.AddListener(this.OnConfirmUseBtnClicked);
            reselectVfileBtn.onClick.AddListener(this.OnReselectVfileBtnClicked);
            cancelBtn.onClick.AddListener(this.OnCancel);
        }

        /// <summary>
        /// Places the new space just past the far z side of all existing spaces. With existing
        /// bounds centred at z 10 with extent 5, and a new space of extent 3, posZ = 10 + 5 + 3 + 5
        /// = 23, so its near face sits at 20, five units past the old far face at 15. Y is the half
        /// height, so a box centred here rests its bottom on y = 0. With no spaces, z is 0.
        /// </summary>
        private Vector3 GetNewSpacePos(Bounds spaceBounds)
        {
            float posZ = 0;
            if (SpaceManager.Instance.GetSpaceCount() > 0)
            {
                var bounds = SpaceManager.Instance.GetAllSpaceBounds();
                posZ = bounds.center.z + bounds.extents.z + spaceBounds.extents.z + VFILE_EDGE_DISTANCE;
                return Vector3.zero.SetZ(posZ).SetY(spaceBounds.extents.y);
            }

            return Vector3.zero.SetY(spaceBounds.extents.y);
        }

        /// <summary>
        /// The bundle name is the file name of assetUrl, and the prefab inside it is expected to be
        /// that name plus ".Prefab". The progress page is hidden in both the success and the error
        /// callback.
        /// </summary>
        private void LoadPreviewVfile(SiteModelBackVO selectVfileBackVO)
        {
            PageManager.Instance.LoadPage(TipPage.PageName, "加载景模");

            ProcessPage ppage = PageManager.Instance.LoadPage<ProcessPage>(ProcessPage.PageName);
            string abName = Path.GetFileName(selectVfileBackVO.assetUrl);
            string url = UrlHelper.GetModelUrl(abName, "prod", "https://resources.example");
            AssetDownloadHelper.instance.GetAssetbundle(url, (name, ab) =>
            {
                var spaceName = abName;
                var spaceObj = ab.LoadAsset<GameObject>(spaceName + ".Prefab");
                curLoadSpaceObj = Instantiate(spaceObj);
                // Puts the preview at -1000 on every axis, away from the hall's content.
                curLoadSpaceObj.transform.localPosition = Vector3.one * -1000;
                curLoadSpaceObj.transform.localRotation = Quaternion.identity;
                vfileBounds = SpaceManager.Instance.CalculateSpaceBounds(curLoadSpaceObj);

                // A camera inside the prefab supplies the viewpoint and is then switched off;
                // otherwise the main camera goes to the object's origin raised 1.5 units (-1000 to
                // -998.5).
                Camera camera = curLoadSpaceObj.GetComponentInChildren<Camera>();
                if (camera != null)
                {
                    camera.gameObject.SetActive(false);
                    GameManager.Instance.ChangeCameraPosRot(camera.transform.position, camera.transform.eulerAngles);
                }
                else
                {
                    GameManager.Instance.ChangeCameraPosRot(curLoadSpaceObj.transform.position.SetY(-998.5f),
                        curLoadSpaceObj.transform.eulerAngles);
                }
                
                GameManager.Instance.cameraCtrl.cameraComponent.ToggleCameraPerspective(false);
                GameManager.Instance.cameraCtrl.cameraComponent.SetCameraFOV(60, false);

                ppage.Hide();
                PageManager.Instance.LoadPage(TipPage.PageName, "景模加载完成");
            }, (error1, error2) =>
            {
                ppage.Hide();
                PageManager.Instance.LoadPage(TipPage.PageName, "景模加载出错");
            }, (name, progress) =>
            {
                ppage.UpdateProcess(progress, name + "加载中...");
            });
        }

        /// <summary>
        /// Top-down view of the preview. The orthographic size is half the larger horizontal extent
        /// plus 2: bounds 30 by 20 give 30 * 0.5 + 2 = 17. The camera sits 100 units above the
        /// centre, pitched 90 degrees to look straight down. Joystick and camera state switching
        /// are turned off here; Hide and OnPreviewSpace turn them back on.
        /// </summary>
        public void OverlookVfile()
        {
            var width = vfileBounds.max - vfileBounds.min;
            GameManager.Instance.cameraCtrl.cameraComponent.ToggleCameraPerspective(true);
            GameManager.Instance.cameraCtrl.cameraComponent.SetCameraOrthoSize((Mathf.Max(width.x, width.z) * 0.5f) + 2);

            Vector3 cameraOffest = new Vector3(0, 100, 0);
            Vector3 cameraPos = vfileBounds.center + cameraOffest;
            Quaternion cameraRot = Quaternion.Euler(90, 0f, 0);


            GameManager.Instance.SwitchJoyCameraState(false);
            GameManager.Instance.SwitchCameraStates(false);

            GameManager.Instance.cameraCtrl.cameraRig.MoveTo(cameraPos, false, null);
            GameManager.Instance.cameraCtrl.cameraRig.RotateTo(cameraRot, false, null);
        }

        /// <summary>
        /// Bad arguments only load a tip, and the page stays inactive. Object selection is switched
        /// off while previewing, and Hide switches it back on.
        /// </summary>
        public override void Show(object args, Action<object> action)
        {
            if (!(args is PreviewVfileShowArg))
            {
                PageManager.Instance.LoadPage(TipPage.PageName, "参数错误");
                return;
            }

            var arg = args as PreviewVfileShowArg;

            if (arg.vfileBackVO == null || arg.hallBackVO == null || arg.callPage == CallPage.INVALID_PAGE)
            {
                PageManager.Instance.LoadPage(TipPage.PageName, "参数成员非法");
                return;
            }

            this.gameObject.SetActive(true);
            this.curCallPage = arg.callPage;
            this.vfileBackVOToSave = arg.vfileBackVO;
            this.hallBackVO = arg.hallBackVO;

            SelectObjectManager.Instance.SetActive(false);

            LoadPreviewVfile(this.vfileBackVOToSave);
        }

        public override void Hide()
        {
            GameManager.Instance.SwitchJoyCameraState(true);
            GameManager.Instance.SwitchCameraStates(true);
            SelectObjectManager.Instance.SetActive(true);
            this.gameObject.SetActive(false);
        }

        /// <summary>
        /// Index 0 of the dropdown is the overview entry. Any other entry puts the camera at the
        /// space's horizontal centre, 1.5 units above its floor (bounds.min.y), with no rotation.
        /// </summary>
        private void OnPreviewSpace(int value)
        {
            if (value == 0)
            {
                OverlookVfile();
                return;
            }

            SpaceDropDownOption op = selectSpaceDropdown.options[value] as SpaceDropDownOption;
            var spaceGuid = op.spacedataGuid;
            if (!spaceBounds.ContainsKey(spaceGuid))
            {
                return;
            }

            GameManager.Instance.SwitchJoyCameraState(true);
            GameManager.Instance.SwitchCameraStates(true);

            Bounds bounds = spaceBounds[spaceGuid];
            GameManager.Instance.cameraCtrl.cameraComponent.ToggleCameraPerspective(false);
            GameManager.Instance.ChangeCameraPosRot(
                new Vector3(bounds.center.x, bounds.min.y + 1.5f, bounds.center.z), Quaternion.identity.eulerAngles);
        }

        private void OnOverlookClicked()
        {
            // Set without notifying, so OnPreviewSpace is not triggered a second time.
            selectSpaceDropdown.SetValueWithoutNotify(0);
            OverlookVfile();
        }

        /// <summary>
        /// A mask page blocks the UI until the server returns the new point, whose id becomes
        /// zeroXWPointNetId.
        /// </summary>
        private void CreateZeroXWPoint(SpaceSlotView _view)
        {
            PageManager.Instance.LoadPage(UIMaskPage.PageName);
            XWPointMeditor.CreatePoint(_view.cameraPos, _view.cameraRot, (xwPointBackVO) =>
            {
                Singleton<PointManager>.Instance.zeroXWPointNetId = xwPointBackVO.id;
                PageManager.Instance.UnLoadPage(UIMaskPage.PageName);
            });
        }

        private void DisplaySort(bool isDisplay)
        {
        }

        private void SaveScene()
        {
            // Registered before the space is created so OnLoadSpace catches the view's load-done
            // notification; OnLoadSpace removes it again.
            NotificationCenter.Instance.AddListener(SpaceSlotView.ON_SPACE_LOAD_DONE, OnLoadSpace);

            curLoadSpaceBounds = SpaceManager.Instance.CalculateSpaceBounds(curLoadSpaceObj);
            // Offset from the bounds centre to the object's pivot, stored with the model together
            // with the new position.
            var offest = curLoadSpaceObj.transform.position - curLoadSpaceBounds.center;
            var newPos = GetNewSpacePos(curLoadSpaceBounds);
            List<SpaceSlotController> curSpaceSlotControllers =
                SlotManager.Instance.GetSlotControllers<SpaceSlotController>();
            // Count + 1 gives the new space the next number after the existing space slots.
            SpaceSlotModel spaceModel = new SpaceSlotModel(0, vfileBackVOToSave, curSpaceSlotControllers.Count + 1,
                newPos, curLoadSpaceBounds, offest);

            NetApiFactory.GetFactor<SpaceNetApi>()
                .AddSpace(spaceModel, GameManager.Instance.currentExhibitionHall.id, () =>
                {
                    SlotManager.Instance.CreateSlotByModel(spaceModel, null, curLoadSpaceObj);
                    SpaceManager.Instance.OnSpaceAdded(spaceModel.id);
                }, null);
        }

        /// <summary>
        /// The first space added to a hall becomes the zero space. Sub-parts are registered from
        /// the view before the preview object is destroyed.
        /// </summary>
        private void OnLoadSpace(object args)
        {
            SpaceSlotView view = args as SpaceSlotView;
            Debug.Log(view.name);

            curAddSpaceId = view.controller.id;

            NotificationCenter.Instance.RemoveListener(SpaceSlotView.ON_SPACE_LOAD_DONE, OnLoadSpace);

            if (SpaceManager.Instance.GetZeroSpace() == null)
            {
                SpaceManager.Instance.SetZeroSpace(view.controller as SpaceSlotController);
            }

            AddSubPartView(view);
            Destroy(curLoadSpaceObj);
            curLoadSpaceObj = null;
            if (curCallPage == CallPage.START_PAGE)
            {
                CreateZeroXWPoint(view);
            }

            GameManager.Instance.ChangeCameraPosRot(view.cameraPos, view.cameraRot);

            //检测是否有Mapnle
            var mPanels = view.GetComponentsInChildren<Collider>().ToList();
            // Only colliders whose GameObject name starts with the M_ constant become M panels,
            // numbered from 1 in collider order.
            mPanels = mPanels.FindAll((child) => child.gameObject.name.StartsWith(ExhibitionHallConst.M_));

            if (mPanels.Count > 0)
            {
                MapnelRequsetListVO requestBathVO = new MapnelRequsetListVO();
                for (int i = 0; i < mPanels.Count; i++)
                {
                    var mPanelVO = new MapnelRequsetVO();
                    mPanelVO.sceneSpaceId = view.controller.id;
                    mPanelVO.sort = i + 1;
                    mPanelVO.color = "#" + ColorUtility.ToHtmlStringRGBA(Color.white);
                    mPanelVO.code = ExhibitionHallConst.USER_DEFAULT_DATA.panelName;
                    mPanelVO.name = ExhibitionHallConst.USER_DEFAULT_DATA.panelName;
                    mPanelVO.imageName = "";
                    requestBathVO.AddMPanelVO(mPanelVO);
                }

                NetApiFactory.GetFactor<MPanelNetApi>().BatchAddMPanel(requestBathVO, (backVoList) =>
                {
                    // Record i is paired with mPanels[i], so this relies on the server returning
                    // records in request order.
                    for (int i = 0; i < backVoList.records.Length; i++)
                    {
                        var mPanelVo = backVoList.records[i];
                        MPanelModel mPanelModel = new MPanelModel(
                            mPanelVo.sceneSpaceId, mPanelVo.id, mPanelVo.sort, mPanelVo.code, mPanelVo.name,
                            mPanelVo.color, mPanelVo.sceneSiteId, GameManager.Instance.lan, mPanels[i].transform);
                        SlotManager.Instance.CreateSlotByModel(mPanelModel, null, null);
                    }

                    SwitchToAddSpacePage();
                });
            }
            else
            {
                SwitchToAddSpacePage();
            }
        }

        /// <summary>
        /// Both branches unload the process and mask pages, run the save confirmation and open
        /// AddVfilePage with the new space id. From the start page, the hall's path data is updated
        /// on the server first.
        /// </summary>
        private void SwitchToAddSpacePage()
        {
            if (curCallPage == CallPage.START_PAGE)
            {
                NetApiFactory.GetFactor<XWPathNetApi>()
                    .AddUpdate(GameManager.Instance.currentExhibitionHall.id, () =>
                    {
                        PageManager.Instance.UnLoadPage(ProcessPage.PageName);
                        PageManager.Instance.UnLoadPage(UIMaskPage.PageName);
                        ConfirmCompleteMeditor.OnSave(GameManager.Instance.currentExhibitionHall.name, str =>
                        {
                            PageManager.Instance.LoadPage(AddVfilePage.PageName, curAddSpaceId);
                        });
                    });
            }
            else
            {
                PageManager.Instance.UnLoadPage(ProcessPage.PageName);
                PageManager.Instance.UnLoadPage(UIMaskPage.PageName);
                ConfirmCompleteMeditor.OnSave(GameManager.Instance.currentExhibitionHall.name, str =>
                {
                    PageManager.Instance.LoadPage(AddVfilePage.PageName, curAddSpaceId);
                });
            }
        }

        /// <summary>
        /// From the start page, the hall must be current before SaveScene reads its id. Hide runs
        /// right away and keeps the stored fields; the save and OnLoadSpace finish later,
        /// asynchronously.
        /// </summary>
        private void OnConfirmUseBtnClicked()
        {
            if (this.curCallPage == CallPage.START_PAGE)
            {
                GameManager.Instance.currentExhibitionHall = this.hallBackVO;
            }

            SaveScene();

            Hide();
        }

        /// <summary>
        /// After this, curCallPage is INVALID_PAGE, so a further OnCancel does nothing.
        /// </summary>
        private void ClearPreviewVfile()
        {
            curAddSpaceId = 0;
            curCallPage = CallPage.INVALID_PAGE;
            this.vfileBackVOToSave = null;
            this.hallBackVO = null;
        }

        /// <summary>
        /// Drops the preview; from the start page the whole hall and all cached bundles are also
        /// unloaded so the next model loads fresh. From the add page the hall keeps its bundles.
        /// </summary>
        private void OnReselectVfileBtnClicked()
        {
            if (curCallPage == CallPage.START_PAGE)
            {
                Singleton<ExhibitionHallHelper>.Instance.UnLoadAll();
                QJDownloader.UnloadAllCachedAsset();
                AssetBundle.UnloadAllAssetBundles(true);
            }
            Destroy(this.curLoadSpaceObj);
            this.curLoadSpaceObj = null;

            // The list page gets the hall id as a string and reports its choice through
            // OnReselectVfileComplete.
            PageManager.Instance.LoadPage(VfileListPage.PageName, this.hallBackVO.id.ToString(),
                OnReselectVfileComplete);
        }

        private void OnReselectVfileComplete(object selectVfile)
        {
            // A null choice means no model was picked, so control returns to the calling page.
            if (selectVfile == null)
            {
                OnCancel();
                return;
            }

            this.gameObject.SetActive(true);

            this.vfileBackVOToSave = selectVfile as SiteModelBackVO;
            LoadPreviewVfile(this.vfileBackVOToSave);
        }

        /// <summary>
        /// Returns to whichever page opened the preview. AddVfilePage receives 0 here instead of a
        /// new space id.
        /// </summary>
        private void OnCancel()
        {
            if (this.curCallPage == CallPage.START_PAGE)
            {
                ClearPreviewVfile();
                Hide();
                PageManager.Instance.LoadPage(StartPage.PageName);
            }
            else if (this.curCallPage == CallPage.ADD_VFILE_PAGE)
            {
                ClearPreviewVfile();
                Hide();
                PageManager.Instance.LoadPage(AddVfilePage.PageName, 0L);
            }
        }

        /// <summary>
        /// GetComponentsInChildren also returns the root's own colliders, which are skipped. Every
        /// other collider becomes its own SubPartModel with a fresh id under the space's id, so an
        /// object with two colliders gives two sub-parts.
        /// </summary>
        private void AddSubPartView(SpaceSlotView siteModel)
        {
            var subParts = siteModel.GetComponentsInChildren<Collider>();
            if (subParts.Length == 0) return;
            foreach (var subPart in subParts)
            {
                if (subPart.transform == siteModel.transform)
                {
                    continue;
                }

                SubPartModel subPartModel =
                    new SubPartModel(ExhibitionHallTool.NewId(), subPart.gameObject, siteModel.controller.id);
                SlotManager.Instance.CreateSlotByModel(subPartModel, null, null);
            }
        }
    }
}
