/*
 * Drives the editor's top toolbar. Most buttons either open another page through PageManager,
 * often hiding this bar first, or toggle a state across every slot of one controller type through
 * SlotManager. A space dropdown is filled from the space slot models, each option carrying its
 * space id, and is kept in step with renames, the camera's current space and space-type events.
 * The bar can collapse so only its hide button stays visible, and entering full-screen does the
 * same. Awake wires the manager callbacks, Start wires the other buttons and restores per-user
 * auto-save settings, and Show refreshes labels and the dropdown each time the page opens.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using Newtonsoft.Json;
using FENVALIX.ExhibitionHall;
using UnityEngine;
using UnityEngine.UI;

namespace _Test.SyraTro
{
    public class TopBarPage : BasePage
    {
        public const string PageName = "TopBarPage";

        public Button lightSettingBtn;
        public Button cameraResetBtn;
        public Button cameraRoaingEditBtn;
        public Button xwPointEditBtn;
        public Button groupPathEditBtn;
        public Button backBtn;
        public Button saveExhibitionHallBtn;
        public Button addCamePosPointBtn;
        public Button editDWPointBtn;
        public Button spaceAddBtn;
        public Button setMSlotMeshColorBtn;
        public Button switchImageSlotBtn;
        public Button switchSortIdBtn;
        public Button autoSavePageBtn;
        public Button switchQJImgColliderBtn;
        public Button switchImgSlotColliderBtn;
        public Button switchTriggerColliderBtn;
        public Button moveCameraToSpaceCenterBtn;
        public Text versionText;
        public Text userNameText;
        public Text siteName;
        public Text spaceDesc;
        public Dropdown spaceDropDown;
        public Button hideBtn;
        public Button fullScreenBtn;
        public Button synServerDataBtn;
        public Button openVRTextureCapturePageBtn;
        public Button zeroBtn; //置零按钮
        public Button setImgSlotColorBtn;

        /// <summary>
        /// Set once InitSpaceDropdown has filled the options; Show builds them only while this is
        /// false.
        /// </summary>
        bool spaceDropdownInited = false; //是否初始化过空间选项
        /// <summary>
        /// True while hideBtn sits outside this page so it stays visible when the bar is hidden;
        /// MoveToTop checks it so the button moves only once each way.
        /// </summary>
        bool isHideInTop = false; //隐藏按钮是否在顶栏里。

        /// <summary>
        /// Mirrors the render state applied by SetActiveSlot; it starts true, matching the label
        /// set in Start.
        /// </summary>
        private bool imgSlotEnable = true; //标记卡槽是否显示
        /// <summary>
        /// Starts true, so the first OnSwitchSortId call hides the sort numbers.
        /// </summary>
        private bool isDisplaySort = true; //是否显示序号的flag


        public Button settingBtn;
        private void Awake()
        {
            SettingAwake();

            zeroBtn.onClick.AddListener(OnZeroBtnclick); //置零按钮 添加点击事件监听
            // Both callbacks are assigned with =, replacing any handler SpaceManager held before;
            // the dropdown can then be built as soon as space data is ready.
            SpaceManager.Instance.OnDataInited = InitSpaceDropdown;
            SpaceManager.Instance.OnChangeSpaceName = OnSpaceNameChanged;
            //场馆搬迁同步记录按钮
            synServerDataBtn.onClick.AddListener(OnSycServerData);
            // 打开VR纹理截取页面
            openVRTextureCapturePageBtn.onClick.AddListener(OnOpenVRTexturePage);

            // The payload of this event is a space type id boxed as a long.
            NotificationCenter.Instance.AddListener("space_type_modify_event", OnSpaceTypeModified);
        }


        void Start()
        {
            lightSettingBtn.onClick.AddListener(OnSetLight);
            cameraResetBtn.onClick.AddListener(OnResetCameraPosition);
            cameraRoaingEditBtn.onClick.AddListener(OnCameraRoaingEditBtnClicked);
            xwPointEditBtn.onClick.AddListener(OnXWPointEditBtnClicked);
            groupPathEditBtn.onClick.AddListener(OnGroupPathEditBtnClicked);
            saveExhibitionHallBtn.onClick.AddListener(OnSaveHall);
            setMSlotMeshColorBtn.onClick.AddListener(OnSetMSlotColor);
            setImgSlotColorBtn.onClick.AddListener(OnSetImgSlotColor);
            switchImageSlotBtn.onClick.AddListener(OnSwitchImgSlotBtnClickd);
            autoSavePageBtn.onClick.AddListener(OnAutoSavePageBtnClicked);
            addCamePosPointBtn.onClick.AddListener(OnAddXWPointBtn);
            editDWPointBtn.onClick.AddListener(OnAddDWPointBtn);
            switchQJImgColliderBtn.onClick.AddListener(OnSwitchQJImgCollider);
            switchImgSlotColliderBtn.onClick.AddListener(OnSwitchImgSlotCollider);
            switchTriggerColliderBtn.onClick.AddListener(OnSwitchTriggerCollider);
            backBtn.onClick.AddListener(OnBack);
            versionText.text = "version:" + Application.version;
            spaceAddBtn.onClick.AddListener(OnAddSpace);
            hideBtn.onClick.AddListener(OnMoveTop);
            switchSortIdBtn.onClick.AddListener(OnSwitchSortId);
            fullScreenBtn.onClick.AddListener(OnFullScreen);
            spaceDropDown.onValueChanged.AddListener(OnSpaceDropDownValueChanged);
            // GameManager.OnEscKeyDown also calls EscapeFullScreen, which restores the windowed
            // label and the bar.
            GameManager.OnEscKeyDown += EscapeFullScreen;
            // These labels describe the starting state; each collider toggle later rewrites its
            // label from the live collider state.
            switchImgSlotColliderBtn.GetComponentInChildren<Text>().text = "景图碰撞盒(打开)";
            switchImageSlotBtn.GetComponentInChildren<Text>().text = "卡槽(隐藏)";
            switchTriggerColliderBtn.GetComponentInChildren<Text>().text = "触发器碰撞盒(打开)";
            moveCameraToSpaceCenterBtn.onClick.AddListener(CameraMoveSpaceCenter);

            // Auto-save settings are stored per user under the user's phone plus "_autoSaveData";
            // with no saved key, GameManager.autoSaveData keeps whatever value it already had.
            if (PlayerPrefs.HasKey(GameManager.Instance.user.phone + "_autoSaveData"))
            {
                var dataStr = PlayerPrefs.GetString(GameManager.Instance.user.phone + "_autoSaveData");
                GameManager.Instance.autoSaveData = AutoSaveData.Deserialize(dataStr);
                // The timer starts only when the restored settings are marked open.
                if (GameManager.Instance.autoSaveData.open)
                {
                    GameManager.Instance.autoSaveData.StartTimer();
                }
            }
        }

        //置零按钮
        private void OnZeroBtnclick()
        {
            long zeroId = Singleton<PointManager>.Instance.zeroXWPointNetId;
            // Looks up the zero XW point whose id PointManager records and moves the camera there.
            XWPointController xwPointCtrl = Singleton<PointManager>.Instance.GetPointController<XWPointController>(zeroId);
            Vector3 pos = xwPointCtrl.model.position;
            Vector3 rotation = xwPointCtrl.model.rotation;
            // Only the height is replaced: cameraHeight is scaled by 0.001, so a cameraHeight of
            // 1600 puts the camera at y = 1.6 above the point's x and z.
            GameManager.Instance.ChangeCameraPosRot(pos.SetY(xwPointCtrl.GetModel<XWPointModel>().cameraHeight * 0.001f), rotation, true);
        }


        void OnAddSpace()
        {
            Hide();
            PageManager.Instance.LoadPage(AddVfilePage.PageName, 0L);
        }

        void OnMoveTop()
        {
            // Passing activeSelf collapses the bar when it is visible and restores it when it is
            // hidden, so one button works both ways.
            MoveToTop(this.gameObject.activeSelf);
        }

        void OnSetImgSlotColor()
        {
            // The picker opens at white and returns its choice as an object, which is cast back to
            // Color and applied to every ImageSlotController.
            PageManager.Instance.LoadPage(ColorSelectPage.PageName, Color.white, (color) =>
            {
                var imgSlotCtrls = SlotManager.Instance.GetSlotControllers<ImageSlotController>();
                foreach (var slotCtrl in imgSlotCtrls)
                {
                    slotCtrl.SetColor((Color)color);
                }
            });
        }

        void OnSetMSlotColor()
        {
            PageManager.Instance.LoadPage(ColorSelectPage.PageName, Color.white, (color) =>
            {
                MPanelManager.Instance.SetAllPanelColor((Color)color);
            });
        }

        private void OnBack()
        {
            // Leaving always goes through a save; cancelling the popup keeps the editor open.
            PageManager.Instance.LoadPage(PopWinPage.PageName, "保存后才可以退出!", delegate (object confirm)
            {
                if ((bool)confirm)
                {
                    // UIMaskPage stays loaded from before the save until the save callback runs.
                    PageManager.Instance.LoadPage(UIMaskPage.PageName);
                    ConfirmCompleteMeditor.OnSave(GameManager.Instance.currentExhibitionHall.name, delegate (string siteName)
                    {
                        PageManager.Instance.UnLoadPage(UIMaskPage.PageName);

                        Hide();
                        // 资源销毁代码
                        Singleton<ExhibitionHallHelper>.Instance.UnLoadAll();

                        PageManager.Instance.LoadPage(StartPage.PageName);
                    });
                }
            });
        }

        public void OnLoadVfile()
        {
        }

        public void OnSwitchSortId()
        {
            isDisplaySort = !isDisplaySort;
            // The label names the next action: while numbers are shown it offers to hide them.
            switchSortIdBtn.GetComponentInChildren<Text>().text = isDisplaySort ? "隐藏序号" : "显示序号";
            MPanelManager.Instance.DisplayPanelSortId(isDisplaySort);
            // Sort numbers live both on MPanels and on QJ image slots, so both are set to the same
            // flag.
            var qjImgSlotCtrls = SlotManager.Instance.GetSlotControllers<QJImageSlotController>();
            foreach (var qjImgSlotCtrl in qjImgSlotCtrls)
            {
                qjImgSlotCtrl.DisplaySortNum(isDisplaySort);
            }
        }

        public void OnFullScreen()
        {
            if (Screen.fullScreen == false)
            {
                // The last entry of Screen.resolutions is used as the full-screen size, and
                // fullScreen is then set as well.
                var resolutions = Screen.resolutions;
                Screen.SetResolution(resolutions[resolutions.Length - 1].width, resolutions[resolutions.Length - 1].height, true);
                Screen.fullScreen = true;

                fullScreenBtn.GetComponentInChildren<Text>().text = "退出\r\n全屏";

                // Entering full-screen also collapses the bar, leaving only hideBtn.
                MoveToTop(true);
            }
            else
            {
                //退出全屏
                EscapeFullScreen();
            }
        }

        /// <summary>
        /// 移动到顶部
        /// </summary>
        public void MoveToTop(bool isToTop)
        {
            if (isToTop)
            {
                if (isHideInTop == false)
                {
                    // hideBtn moves to this page's parent before Hide deactivates this GameObject,
                    // so it stays visible and can bring the bar back.
                    hideBtn.transform.SetParent(this.transform.parent);
                    isHideInTop = true;
                    this.Hide();
                }
            }
            else
            {
                //移回原来的父节点
                if (isHideInTop)
                {
                    // The page is reactivated directly rather than through Show, and hideBtn is
                    // moved back under it.
                    this.gameObject.SetActive(true);
                    hideBtn.transform.SetParent(this.transform);
                    isHideInTop = false;
                }
            }
        }

        private void EscapeFullScreen()
        {
            // Calling this while already windowed only resets the label and restores the bar if it
            // is collapsed.
            Screen.fullScreen = false;
            fullScreenBtn.GetComponentInChildren<Text>().text = "进入\r\n全屏";
            MoveToTop(false);
        }

        void OnSiteNameChnage(string _siteName)
        {
            siteName.text = _siteName;
        }

        public override void Show(object args, Action<object> _action)
        {
            this.gameObject.SetActive(true);
            // The site name callback is registered only while the page is shown; Hide clears it.
            ConfirmCompletePage.onSiteNameChange = this.OnSiteNameChnage;

            if (GameManager.Instance.user != null)
            {
                userNameText.text = GameManager.Instance.user.name;
            }
            // The label is recomputed from imgSlotEnable so it matches the slot state after the
            // page was hidden and reopened.
            switchImageSlotBtn.GetComponentInChildren<Text>().text = imgSlotEnable ? "卡槽(隐藏)" : "卡槽(显示)";

            // The options are built here only if OnDataInited has not already done so; the
            // selection is refreshed on every Show.
            if (!spaceDropdownInited)
                InitSpaceDropdown();
            SetSpaceDropdownSelectIndex();
            // With no current exhibition hall, the null-conditional leaves the site name text
            // null.
            siteName.text = GameManager.Instance.currentExhibitionHall?.name;
        }

        public override void Hide()
        {
            // Clearing the callback stops ConfirmCompletePage from writing into this page's label
            // while it is hidden.
            ConfirmCompletePage.onSiteNameChange = null;
            this.gameObject.SetActive(false);
        }

        void OnSetLight()
        {
            Hide();
            PageManager.Instance.LoadPage(LightSettingPage.PageName, "");
        }

        void OnResetCameraPosition()
        {
            // The space is found from the rig position, and the camera takes the view's stored
            // cameraPos and cameraRot; outside every space nothing moves.
            var spaceSlot = SpaceManager.Instance.GetSpaceInfoContainsPosition(GameManager.Instance.cameraRig.position);
            if (spaceSlot != null)
            {
                GameManager.Instance.cameraRig.MoveTo(spaceSlot.GetView<SpaceSlotView>().cameraPos);
                GameManager.Instance.cameraRig.RotateTo(spaceSlot.GetView<SpaceSlotView>().cameraRot);
            }
        }

        void OnCameraRoaingEditBtnClicked()
        {
            PageManager.Instance.LoadPage(RoamingEditPage.PageName);
            Hide();
        }

        void OnXWPointEditBtnClicked()
        {
            PageManager.Instance.LoadPage(XWPointEditPage.PageName);
            Hide();
        }

        void OnGroupPathEditBtnClicked()
        {
            PageManager.Instance.LoadPage(GroupPathEditPage.PageName);
            Hide();
        }

        void OnSaveHall()
        {
            PageManager.Instance.LoadPage("ConfirmCompletePage", null);
        }

        void OnSwitchImgSlotBtnClickd()
        {
            imgSlotEnable = !imgSlotEnable;
            // Toggle, then apply; SetActiveSlot also rewrites the button label.
            SetActiveSlot(imgSlotEnable);
        }

        void OnAutoSavePageBtnClicked()
        {
            PageManager.Instance.LoadPage(AutoSavePage.PageName);
        }

        /// <summary>
        /// 添加一个相位点
        /// </summary>
        void OnAddXWPointBtn()
        {
            // The new point takes the next sort number, the floor height under the rig, and the
            // rig's position and Euler rotation.
            int newSortNum = Singleton<PointManager>.Instance.GetNewSortNum<XWPointController>();
            float floorHeight = XWPointMeditor.GetFloorHeight(GameManager.Instance.cameraRig.position);
            XWPointModel model = new XWPointModel(newSortNum, floorHeight
                , GameManager.Instance.cameraRig.transform.position
                , GameManager.Instance.cameraRig.rotation.eulerAngles, false);

            // The point is created locally only after the server answers, then updated with the
            // returned VO.
            NetApiFactory.GetFactor<XWPointNetApi>().AddPoint(model, GameManager.Instance.currentExhibitionHall.id, (xwPointBackVO) =>
            {
                Singleton<PointManager>.Instance.CreatePoint(model);
                Singleton<PointManager>.Instance.UpdateData(xwPointBackVO);
                PageManager.Instance.LoadPage(TipPage.PageName, "成功添加了一个相位点");
            });
        }

        void OnAddDWPointBtn()
        {
            PageManager.Instance.LoadPage(DWPointEditPage.PageName);
            Hide();
        }

        public void SetActiveSlot(bool active)
        {
            // The label names the opposite action: while slots are rendered it offers to hide
            // them.
            switchImageSlotBtn.GetComponentInChildren<Text>().text = active ? "卡槽(隐藏)" : "卡槽(显示)";
            List<ImageSlotController> controllers = SlotManager.Instance.GetSlotControllers<ImageSlotController>();
            foreach (var controller in controllers)
            {
                controller.EnabelRender(active);
            }
        }

        void OnSwitchQJImgCollider()
        {
            // The new state is the inverse of the first controller's collider and is then applied
            // to all ImageSlotControllers, so mixed states become uniform; with no controllers
            // neither the label nor any collider changes.
            List<ImageSlotController> controllers = SlotManager.Instance.GetSlotControllers<ImageSlotController>();
            if (controllers.Count == 0) return;
            bool active = !controllers[0].GetView<ImageSlotView>().GetBoxColliderActive();
            switchQJImgColliderBtn.GetComponentInChildren<Text>().text
                = active ? "卡槽碰撞盒(打开)" : "卡槽碰撞盒(关闭)";

            SlotManager.Instance.SwitchBoxCollider<ImageSlotController>(active);
        }

        void OnSwitchImgSlotCollider()
        {
            // Same inverse-of-first rule as OnSwitchQJImgCollider, applied here to
            // QJImageSlotController colliders.
            List<QJImageSlotController> controllers = SlotManager.Instance.GetSlotControllers<QJImageSlotController>();
            if (controllers.Count == 0) return;
            bool active = !controllers[0].GetView<QJImageView>().GetBoxColliderActive();
            switchImgSlotColliderBtn.GetComponentInChildren<Text>().text
                = active ? "景图碰撞盒(打开)" : "景图碰撞盒(关闭)";

            SlotManager.Instance.SwitchBoxCollider<QJImageSlotController>(active);
        }

        void OnSwitchTriggerCollider()
        {
            // Same inverse-of-first rule, applied to TriggerSlotController colliders.
            List<TriggerSlotController> controllers = SlotManager.Instance.GetSlotControllers<TriggerSlotController>();
            if (controllers.Count == 0) return;
            bool active = !controllers[0].GetView<TriggerView>().GetBoxColliderActive();
            switchTriggerColliderBtn.GetComponentInChildren<Text>().text
                = active ? "触发器碰撞盒(打开)" : "触发器碰撞盒(关闭)";

            SlotManager.Instance.SwitchBoxCollider<TriggerSlotController>(active);
        }


        void InitSpaceDropdown()
        {
            // One option is built per space slot model, in list order, each carrying its space id.
            List<ASlotModelBase> spaceModels = SlotManager.Instance.GetSlotModels<SpaceSlotController>();
            // With no spaces the flag stays false, so the next Show tries again.
            if (spaceModels.Count <= 0) return;
            List<Dropdown.OptionData> list = new List<Dropdown.OptionData>();
            // 用id来定位最新唯一的界面选项。界面显示的还是名称。
            for (int i = 0; i < spaceModels.Count; i++)
            {
                var data = new SpaceDropdownOption((spaceModels[i] as SpaceSlotModel).name, (spaceModels[i] as SpaceSlotModel).id);
                list.Add(data);
            }
            // Existing options are cleared first, so a repeat call rebuilds the list instead of
            // appending to it.
            spaceDropDown.ClearOptions();
            spaceDropDown.AddOptions(list);
            spaceDropdownInited = true;
        }

        void SetSpaceDropdownSelectIndex()
        {
            List<ASlotModelBase> spaceModels = SlotManager.Instance.GetSlotModels<SpaceSlotController>();
            if (spaceModels.Count <= 0) return;
            // The selection follows the space that contains the camera rig; outside every space
            // the description reads unknown and index 0 is selected.
            SpaceSlotController spaceSlotController = SpaceManager.Instance.GetSpaceInfoContainsPosition(GameManager.Instance.cameraRig.position);
            if (spaceSlotController == null)
            {
                spaceDesc.text = "未知";
                // SetValueWithoutNotify keeps OnSpaceDropDownValueChanged from firing, so syncing
                // the selection does not move the camera.
                spaceDropDown.SetValueWithoutNotify(0);
                return;
            }

            spaceDesc.text = ExhibitionHallTool.GetSpaceTypeNameById(spaceSlotController.GetModel<SpaceSlotModel>().spaceType);

            for (int i = 0; i < spaceModels.Count; i++)
            {
                // Matching compares option text with the space name, and the first match wins; if
                // none matches, the previous selection stays.
                if (spaceDropDown.options[i].text == spaceSlotController.GetModel<SpaceSlotModel>().name)
                {
                    spaceDropDown.SetValueWithoutNotify(i);
                    break;
                }
            }
        }

        void OnSpaceDropDownValueChanged(int selectIndex)
        {
            // The id comes from the SpaceDropdownOption at that index, not from its text.
            long selectSpaceId = (spaceDropDown.options[selectIndex] as SpaceDropdownOption).spaceNetId;
            spaceDesc.text = ExhibitionHallTool.GetSpaceTypeNameById(SpaceManager.Instance.GetSpaceType(selectSpaceId));

            // The camera moves only if SpaceManager yields a camera position for the space, and
            // its rotation is reset to zero Euler angles.
            if (SpaceManager.Instance.GetCameraPosInSpace(selectSpaceId, out var pos))
            {
                GameManager.Instance.ChangeCameraPosRot(pos, Quaternion.identity.eulerAngles, false);
            }
        }

        /// <summary>
        /// 解析相机角度
        /// </summary>
        /// <param name="cameraAnglesStr">空间id消息包中的相机角度</param>
        /// <param name="cameraRot">相机转动角度</param>
        /// <returns></returns>
        bool ParseCameraAngles(string cameraAnglesStr, out Vector3 cameraRot)
        {
            // cameraRot is zeroed first so it has a value on every false return.
            cameraRot = Vector3.zero;
            string[] angles = cameraAnglesStr.Split(';');
            // The string must hold exactly two parts split by ';': "a;b;c", or a value with no
            // ';', returns false.
            if (angles.Length != 2)
                return false;
            if (float.TryParse(angles[0], out var angeleX) && float.TryParse(angles[1], out var curAngleY))
            {
                // Both parts are radians turned into degrees, with X's sign flipped: "1.5708;0.5"
                // gives X ≈ -90 and Y ≈ 28.65, and Z stays 0.
                angeleX = angeleX * -180 / Mathf.PI;
                curAngleY = curAngleY * 180 / Mathf.PI;
                cameraRot = cameraRot.SetX(angeleX).SetY(curAngleY);
                return true;
            }
            return false;
        }

        /// <summary>
        /// 相机移动到空间中心
        /// </summary>
        void CameraMoveSpaceCenter()
        {
            // The target is the dropdown's current selection, looked up by its stored id.
            long selectSpaceId = (spaceDropDown.options[spaceDropDown.value] as SpaceDropdownOption).spaceNetId;
            SpaceSlotModel spaceSlotModel = SlotManager.Instance.GetSlotController<SpaceSlotController>(selectSpaceId).GetModel<SpaceSlotModel>();
            // With no parsable cameraAngle the rotation falls back to zero.
            if (!(!string.IsNullOrEmpty(spaceSlotModel.cameraAngle) && ParseCameraAngles(spaceSlotModel.cameraAngle, out var cameraRot)))
            {
                cameraRot = Vector3.zero;
            }

            // For a space whose type name is "360" and whose pano angle is not "0", that pano
            // angle ("x;y" in radians) overrides X and Y with the same conversion, keeping Z.
            if (ExhibitionHallTool.GetSpaceTypeNameById(spaceSlotModel.spaceType) == "360" && spaceSlotModel.panoBackVO != null
                && spaceSlotModel.panoBackVO.angle != "0")
            {
                var angles = spaceSlotModel.panoBackVO.angle.Split(';');
                float angleX = float.Parse(angles[0]) * 180 / Mathf.PI * -1;
                float curAngleY = float.Parse(angles[1]) * 180 / Mathf.PI;
                cameraRot = new Vector3(angleX, curAngleY, cameraRot.z);
                GameManager.Instance.ChangeCameraPosRot(spaceSlotModel.bounds.center, cameraRot, false);
            }
            // This move to the bounds centre runs in every case, with whatever cameraRot was set
            // above.
            GameManager.Instance.ChangeCameraPosRot(spaceSlotModel.bounds.center, cameraRot, false);
        }

        void OnSpaceNameChanged(long _spaceNetId, string _spaceName)
        {
            // The loop does not stop at the first match, so every option with that id takes the
            // new name.
            foreach (var item in spaceDropDown.options)
            {
                var drop = item as SpaceDropdownOption;
                if (drop.spaceNetId == _spaceNetId)
                {
                    drop.text = _spaceName;
                }
            }

            // The caption is written directly only when the renamed space is the one currently
            // selected.
            if ((spaceDropDown.options[spaceDropDown.value] as SpaceDropdownOption).spaceNetId == _spaceNetId)
            {
                spaceDropDown.captionText.text = _spaceName;
            }
        }

        /// <summary>
        /// 快手同步后台端数据
        /// </summary>
        void OnSycServerData()
        {
            // The mask stays up through both chained steps, server sync and then batch image add,
            // and is removed only in the innermost callback.
            PageManager.Instance.LoadPage(UIMaskPage.PageName);
            Singleton<ExhibitionHallHelper>.Instance.SynchronizeServerInfo(() =>
            {
                Singleton<ExhibitionHallHelper>.Instance.DealWithBatchAddImgByServer(() =>
                {
                    PageManager.Instance.LoadPage(TipPage.PageName, "快手同步后台端数据完成");
                    PageManager.Instance.UnLoadPage(UIMaskPage.PageName);
                });
            });
        }

        /// <summary>
        /// 打开VR纹理截取页面
        /// </summary>
        void OnOpenVRTexturePage()
        {
            PageManager.Instance.LoadPage(VRCapturePage.PageName);
        }

        #region 空间类型响应

        private void OnSpaceTypeModified(object obj)
        {
            // The payload is unboxed as a long; 0 means no space type is selected.
            var spaceTypeNetId = (long)obj;
            if (spaceTypeNetId == 0)
            {
                spaceDesc.text = "未选择";
            }
            else
            {
                spaceDesc.text = ExhibitionHallTool.GetSpaceTypeNameById(spaceTypeNetId);
            }
        }
        #endregion


        void SettingAwake()
        {
            // Called from Awake, so the settings button is wired before Start runs.
            settingBtn.onClick.AddListener(OnSettingBtn);
        }

        void OnSettingBtn()
        {
            PageManager.Instance.LoadPage(SettingPage.PageName);
        }

        /// <summary>
        /// 下拉选择项
        /// </summary>
        private class SpaceDropdownOption : Dropdown.OptionData
        {
            /// <summary>
            /// 伪唯一
            /// </summary>
            public long spaceNetId;

            /// <summary>
            /// Keeps the space id beside the display text, so lookups go by id while the dropdown
            /// shows the name.
            /// </summary>
            public SpaceDropdownOption(string text, long _spaceGuid) : base(text)
            {
                this.spaceNetId = _spaceGuid;
            }
        }
    }
}
