/*
 * A Unity UI page for editing roaming paths in an exhibition hall: picking a path from a dropdown,
 * creating and deleting paths, adding points at the camera rig's position, and moving between a
 * top-down and a first-person camera. Show moves the camera to the top-down view, fills the
 * dropdown, loads the first path and then calls Register to attach the button and notification
 * listeners. Hide detaches them again through UnRegister. Point and path edits go through the
 * NetApi calls first, and only their callbacks update the PointManager and PathManager singletons
 * and the dropdown. In top-down mode, Update turns scroll and right-drag into rig movement, and
 * OnMouseScrollEnd rescales the shown points from the rig's height.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FENVALIX.ExhibitionHall;
using UnityEngine;
using UnityEngine.UI;

namespace _Test.SyraTro
{
    public class RoamingEditPage : BasePage
    {
        /// <summary>
        /// Page key passed to PageManager.LoadPage when this page is opened.
        /// </summary>
        public static string PageName = "PathPoint/RoamingEditPage";

        /*********** win property start ************/
        public RoamingPointEditWin roamingPointEditWin;
        /// <summary>
        /// Given this page through Init in Register and shown for the selected path from
        /// OnPathPropertyBtnClicked.
        /// </summary>
        public RoamingPathEditWin roamingPathEditWin; 
        /// <summary>
        /// Opened by the preview-point button; the previous and next buttons on this page only
        /// invoke this window's own buttons.
        /// </summary>
        public RoamingPreviewPointWin roamingPreviewPointWin;
        /// <summary>
        /// Shown by the rotate-path button and told the new point scale after every
        /// UpdatePointesScale.
        /// </summary>
        public RotatePathEditWin rotatePathEditWin;
        /*********** win property end************/
        
        /*********** UI property start************/
        public Button backTopBarPageBtn; // 返回上一级按钮 
        /*********** point property*/
        public Button previewPointBtn;   // 预览点 
        public Button prevPreviewPointBtn; // 上一个点
        public Button nextPreviewPointBtn; // 下一个点
        public Button addPointBtn; // 添加点
        /**********path property*/
        public Button createPathBtn;
        public Button mgrRotatePathBtn; // 路径属性更新 
        public Button deletePathBtn; // 删除路径 
        /**********(自由/镜头)切换模式*/
        public Button editModeBtn; // 编辑(自由/镜头)切换模式按钮
        public Button previewBtn; // 切换预览模式按钮 
        public Button pathPropertyBtn; // 路径属性修改 
        public Text previewPointText; // 预览点文本  
        public GameObject pathEditPlane; // 整个路径编辑窗口 
        public Dropdown pathDropDown; // 下方路径下拉框
        /*********** UI property end ************/
        
        [HideInInspector]
        public EditMode curEditMode = EditMode.TopDown;
        /// <summary>
        /// Only read in UpdateDropDownItemList, where the Roaming value turns the add-point button
        /// on.
        /// </summary>
        [HideInInspector]
        public PathType curPathType = PathType.Roaming;
        
        /*********** model and controller ***********/
        public ABasePointController selectedPointCtrl;
        /// <summary>
        /// Kept after OnPointUnSelected clears the controller, so it can still hold the last point
        /// that was clicked.
        /// </summary>
        public RoamingPointModel selectedPointModel;
        
        /// <summary>
        /// Set by LoadPath or by path creation, and cleared whenever another path is loaded, the
        /// placeholder item is chosen or the path is deleted; many handlers return early while it
        /// is null.
        /// </summary>
        public RoamingPathController selectedPathCtrl;
        public RoamingPathModel selectedPathModel;
        
        public RotatePathModel curRotatePath;

        /*********** SELF property start ************/
        private Vector3 cameraRigPosTmp = Vector3.zero;
        /// <summary>
        /// Filled in Init from ExhibitionHallHelper and used as the camera pose in Show and each
        /// time TopDown mode is entered.
        /// </summary>
        private Vector3 topDownPos, topDownRotation;
        /// <summary>
        /// Pose for first-person mode when no point is selected; it is overwritten with the rig's
        /// pose when leaving first person without a selected point.
        /// </summary>
        private Vector3 fpPos = new Vector3(0, 1.5f, 0),  fpRot = Vector3.zero;
        
        /// <summary>
        /// Scroll and drag speeds are recomputed from the rig height in OnMouseScrollEnd, so the
        /// starting values only apply until the first call.
        /// </summary>
        private float mouseScrollSpeed = 17, tlSpeedX = 5, tlSpeedY = 5,  yPos = 1, xPos;
        
        /// <summary>
        /// Rig height when the last scroll or top-down move ended; every point scale here is this
        /// value times pointScale.
        /// </summary>
        private float curCameraPosY; // 当前屏幕下，末端点的Y值
        /// <summary>
        /// Set while the wheel moves, so that the first frame with no scroll runs OnMouseScrollEnd
        /// a single time.
        /// </summary>
        private bool isScroll;
        public float curPointScale; 
        /// <summary>
        /// Multiplier from rig height to point size: at a height of 30 the points are drawn at
        /// scale 1.5.
        /// </summary>
        private readonly float pointScale = 0.05f;
        /*********** SELF property end ************/

        

        public void Register()
        {
            // add listener
            backTopBarPageBtn.onClick.AddListener(OnBackTopBarPageBtnClicked);
            // Each AddListener here is paired with a RemoveListener in UnRegister, and Show calls
            // this once on every opening, which keeps handlers from piling up across Show and
            // Hide.
            previewPointBtn.onClick.AddListener(OnPreviewPointBtnClicked);
            prevPreviewPointBtn.onClick.AddListener(OnPrevPreviewPointBtnClicked);
            nextPreviewPointBtn.onClick.AddListener(OnNextPreviewPointBtnClicked);
            addPointBtn.onClick.AddListener(OnAddPointClicked);
            createPathBtn.onClick.AddListener(OnCreateNewPathBtnClicked);
            mgrRotatePathBtn.onClick.AddListener(OnMgrRotationPath);
            deletePathBtn.onClick.AddListener(OnDeletePathBtnClicked);
            
            pathDropDown.onValueChanged.AddListener(OnPathDropDownValueChanged);
            editModeBtn.onClick.AddListener(OnEditModeBtnClicked);
            previewBtn.onClick.AddListener(OnPreviewBtnClicked);
            pathPropertyBtn.onClick.AddListener(OnPathPropertyBtnClicked);
            
            roamingPathEditWin.Init(this); // 等于注册事件
            
            // Point clicks and point drags reach the page through NotificationCenter and not
            // through UI events.
            NotificationCenter.Instance.AddListener(SelectAbility.POINTER_DOWN_EVENT, RecivePointClickEvent);
            NotificationCenter.Instance.AddListener(PointMoveAbility.POINT_MOVE_EVENT, RecivePointMoveEvent);
            // Preview is only allowed once at least one path controller exists; this replaces the
            // false set earlier in Show.
            previewBtn.interactable = Singleton<PathManager>.Instance.GetPathControllers<ABasePathController>().Count > 0;
        }

        /// <summary>
        /// Called at the end of Hide, after the page object has already been deactivated.
        /// </summary>
        public void UnRegister()
        {
            // remove listener
            backTopBarPageBtn.onClick.RemoveListener(OnBackTopBarPageBtnClicked);
            previewPointBtn.onClick.RemoveListener(OnPreviewPointBtnClicked);
            prevPreviewPointBtn.onClick.RemoveListener(OnPrevPreviewPointBtnClicked);
            nextPreviewPointBtn.onClick.RemoveListener(OnNextPreviewPointBtnClicked);
            addPointBtn.onClick.RemoveListener(OnAddPointClicked);
            createPathBtn.onClick.RemoveListener(OnCreateNewPathBtnClicked);
            mgrRotatePathBtn.onClick.RemoveListener(OnMgrRotationPath);
            deletePathBtn.onClick.RemoveListener(OnDeletePathBtnClicked);
            
            pathDropDown.onValueChanged.RemoveListener(OnPathDropDownValueChanged);
            editModeBtn.onClick.RemoveListener(OnEditModeBtnClicked);
            previewBtn.onClick.RemoveListener(OnPreviewBtnClicked);
            pathPropertyBtn.onClick.RemoveListener(OnPathPropertyBtnClicked);
            
            NotificationCenter.Instance.RemoveListener(SelectAbility.POINTER_DOWN_EVENT, RecivePointClickEvent);
            NotificationCenter.Instance.RemoveListener(PointMoveAbility.POINT_MOVE_EVENT, RecivePointMoveEvent);
        }
        
        /// <summary>
        /// Only events whose sender is a SelectPointAbility are handled; the clicked point becomes
        /// the selection and any playing sound is stopped first.
        /// </summary>
        private void RecivePointClickEvent(object obj)
        {
            var pointerEvent = obj as PointerEvent;
            if (pointerEvent.sender is SelectPointAbility)
            {
                MonoSingleton<AudioManager>.Instance.StopSound();
                var pointModel = (pointerEvent.sender as SelectPointAbility).model as RoamingPointModel;
                selectedPointModel = pointModel;
                selectedPointCtrl = pointModel.controller;  

                OnPointSelected();
            }
        }
        
        private void RecivePointMoveEvent(object obj)
        {
            // When a point is dragged, its new position is forwarded to the point edit window's
            // preview camera page, if that page exists.
            if (obj is Transform && roamingPathEditWin != null && roamingPointEditWin.previewCameraPage != null)
            {
                var pos = (obj as Transform).position;
                roamingPointEditWin.previewCameraPage.UpdatePosition(pos);
            }
        }

        /// <summary>
        /// Requires selectedPathCtrl to be set: every highlight on the path is cleared, then the
        /// point is selected by netId and the point edit window opens.
        /// </summary>
        public void OnPointSelected()
        {
            selectedPathCtrl.UnSelectAllPoint();
            selectedPathCtrl.SelectOnePoint(selectedPointModel.netId);
            roamingPointEditWin.Show(this, null); // 打开点编辑区域
        }
        
        /// <summary>
        /// Only the controller is cleared here; selectedPointModel keeps the old point.
        /// </summary>
        public void OnPointUnSelected()
        {
            selectedPointCtrl = null; 
            selectedPathCtrl.UnSelectAllPoint();
            roamingPointEditWin.Hide();
        }
        
        /// <summary>
        /// The add-point button stays disabled until LoadPath or path creation has a path to add
        /// to. SwitchEditBtnState then moves the camera to the top-down pose, because curEditMode
        /// has just been set to TopDown.
        /// </summary>
        private void Init()
        {
            topDownPos = Singleton<ExhibitionHallHelper>.Instance.GetCurrentTopPos();
            topDownRotation = new Vector3(90, 0, 0); // 相机俯视图朝向
            curEditMode = EditMode.TopDown;
            addPointBtn.interactable = false; // 刚开始不能添加
            SwitchEditBtnState();
        }

        /// <summary>
        /// Hides the points of the current path, closes the edit windows and turns the ceiling back
        /// on before the page is deactivated, which also stops Update.
        /// </summary>
        public override void Hide()
        {
            MonoSingleton<AudioManager>.Instance.StopSound();
            // hide point
            if (selectedPathCtrl != null)
            {
                // Points are looked up one by one through PointManager; an id with no controller
                // is skipped by the null-conditional call.
                foreach (var pointNetId in selectedPathModel.pointList)
                {
                    Singleton<PointManager>.Instance.GetPointController<RoamingPointController>(pointNetId)?.SetDisplayView(false);
                }
            }
            selectedPointCtrl = null;
            selectedPathCtrl = null;
            
            // win
            HideEditPathWin();
            roamingPathEditWin.Hide();
            Singleton<ExhibitionHallHelper>.Instance.SwitchMultipleCeiling(true); // 显示天花板
            gameObject.SetActive(false);
            UnRegister(); 
        }

        /// <summary>
        /// The order matters: point scale and the top-down pose are set before the camera moves,
        /// and the camera is moved before the dropdown is filled.
        /// </summary>
        public override void Show(object args, Action<object> action)
        {
            gameObject.SetActive(true);
            roamingPointEditWin.Initlization();
            roamingPreviewPointWin.gameObject.SetActive(false);
            previewBtn.interactable = false;
            curPointScale = pointScale;
            Init();
            // camera
            GameManager.Instance.SwitchCameraStates(false);
            // The camera's transform info is saved before ChangeCameraPosRot moves it to the
            // top-down view.
            GameManager.Instance.SaveCameraTransInfo();
            GameManager.Instance.SwitchJoyCameraState(false);
            Singleton<ExhibitionHallHelper>.Instance.SwitchMultipleCeiling(false); // 不显示天花板
            
            // When the move finishes, OnMouseScrollEnd reads the new rig height and sets the
            // speeds and point sizes from it.
            GameManager.Instance.ChangeCameraPosRot(topDownPos, topDownRotation, true, pos =>
            {
                OnMouseScrollEnd();
            });
            UpdateDropDownItemList(); // 没有路径则pathDropDown无法交互 
            
            // Option 0 is the placeholder, so 1 picks the path with the lowest sort. Because the
            // dropdown listener is added only later in Register, setting the value does not load
            // anything, and LoadPath is called directly.
            if (Singleton<PathManager>.Instance.Count > 0)
            {
                pathDropDown.value = 1;
                LoadPath();
            }
            Register();
        }

        #region Click Events
        
        /// <summary>
        /// Leaving is blocked, with a popup, while any roaming path has fewer than two points;
        /// otherwise the camera is reset, the top bar page is loaded and the free camera controls
        /// are turned back on before this page hides.
        /// </summary>
        private void OnBackTopBarPageBtnClicked()
        {
            bool isNot = false;
            foreach (var pathCtrl in Singleton<PathManager>.Instance.GetPathControllers<RoamingPathController>())
            {
                if (pathCtrl.PointCount() < 2)
                {
                    isNot = true; 
                }
            }
            
            if (isNot)
            {
                PageManager.Instance.LoadPage(PopWinPage.PageName, "请确保所有的路径的路径点大于2个");
                return;
            }

            GameManager.Instance.ResetCameraToOrigin();
            PageManager.Instance.LoadPage("TopBarPage");
            GameManager.Instance.SwitchJoyCameraState(true);
            GameManager.Instance.SwitchCameraStates(true);
            Hide();
        }
        
        /// <summary>
        /// Needs a selected point; without one a tip page is shown and the preview window stays
        /// closed.
        /// </summary>
        private void OnPreviewPointBtnClicked()
        {
            if (selectedPointCtrl == null)
            {
                PageManager.Instance.LoadPage(TipPage.PageName, "请选择一个路径点");
                return;
            }
            roamingPreviewPointWin.Show(this);
        }
        
        /// <summary>
        /// Goes through the preview window's own button, so its click handlers run exactly as if
        /// that button were pressed.
        /// </summary>
        private void OnPrevPreviewPointBtnClicked()
        {
            roamingPreviewPointWin.preBtn.onClick.Invoke();
        }
        
        private void OnNextPreviewPointBtnClicked()
        {
            roamingPreviewPointWin.nextBtn.onClick.Invoke();
        }
        
        /// <summary>
        /// Index 0 is the placeholder with no path model: the current path's points are hidden and
        /// the selection is cleared. Any other index is resolved by LoadPath from the dropdown's
        /// current value.
        /// </summary>
        private void OnPathDropDownValueChanged(int index)
        {
            Debug.Log($"OnPathDropDownValueChanged:{index}");
            if (index <= 0)
            {
                // 是 "请选择路径的item"
                // 1. UnSelected current path list
                if (selectedPathCtrl != null)
                {
                    foreach (var pointNetId in selectedPathModel.pointList)
                    {
                        Singleton<PointManager>.Instance.GetPointController<RoamingPointController>(pointNetId)?.SetDisplayView(false);
                    }
                    selectedPathCtrl = null;
                }
                return;
            }
            
            LoadPath();
        }
        
        /// <summary>
        /// A point is sent to the server first and created locally only in the callback, while a UI
        /// mask page covers the screen.
        /// </summary>
        private void OnAddPointClicked()
        {
            if (selectedPathCtrl == null)
            {
                PageManager.Instance.LoadPage(TipPage.PageName, "请创建/选择一条路径进行编辑");
                return;
            }

            Vector3 pos, eulerAngle;
            if (curEditMode == EditMode.TopDown)
            {
                // In top-down mode the point sits under the rig, at a height taken from the path's
                // cameraHeight scaled by 0.001, so a cameraHeight of 1500 gives y = 1.5, with no
                // rotation.
                pos = new Vector3(GameManager.Instance.cameraRig.position.x, selectedPathModel.cameraHeight * 0.001f, GameManager.Instance.cameraRig.position.z);
                eulerAngle = Vector3.zero;
            }
            else
            {
                pos = GameManager.Instance.cameraRig.position.SetY(GameManager.Instance.cameraRig.position.y);
                eulerAngle = GameManager.Instance.cameraRig.rotation.eulerAngles;
            }
            // A new point takes the next sort number after the path's current points: a path with
            // 3 points gives 4.
            int sortNum = selectedPathCtrl.PointCount() + 1;
            
            var netId = Guid.NewGuid();
            var model = new RoamingPointModel(selectedPathCtrl.netId, sortNum, GameManager.Instance.lan, pos, eulerAngle, selectedPathModel.cameraHeight, true);
            PageManager.Instance.LoadPage(UIMaskPage.PageName);
            
            // There are two nested calls: AddPoint stores the model, then GetItem fetches it again
            // by its netId. The mask page is removed only when the second call returns.
            NetApiFactory.GetFactor<RoamingPointNetApi>().AddPoint(model, GameManager.Instance.currentExhibitionHall.id, GameManager.Instance.lan, roamingPointBackVO =>
            {
                NetApiFactory.GetFactor<RoamingPointNetApi>().GetItem(model.netId, pointBackVo =>
                {
                    PageManager.Instance.UnLoadPage(UIMaskPage.PageName);
                    Singleton<PointManager>.Instance.CreatePoint(model); 
                    Singleton<PointManager>.Instance.UpdateData(pointBackVo);
                    // Point size follows the top-down rule of rig height times pointScale; in
                    // first person it is 0, which matches ToFirstPersonFinished.
                    Singleton<PathManager>.Instance.AddPoint(selectedPathCtrl.netId, model);
                    (model.controller as RoamingPointController).SetScale(curEditMode == EditMode.TopDown ? curCameraPosY * pointScale : 0f);
                });
            });
        }
        
        /// <summary>
        /// The button stays disabled until the camera move's finish callback turns it back on, so a
        /// second click cannot start another switch while one is still running.
        /// </summary>
        private void OnEditModeBtnClicked()
        {
            editModeBtn.interactable = false;
            if (curEditMode == EditMode.FirstPerson)
            {
                curEditMode = EditMode.TopDown;

                // Leaving first person with no selected point saves the rig's pose, so the next
                // first-person switch returns to it.
                if (selectedPointCtrl == null)
                {
                    fpPos = GameManager.Instance.cameraRig.position;
                    fpRot = GameManager.Instance.cameraRig.rotation.eulerAngles;
                }
            }
            else if (curEditMode == EditMode.TopDown)
            {
                curEditMode = EditMode.FirstPerson;
            }
            SwitchEditBtnState();
        }
        
        /// <summary>
        /// Loads the roaming page and hides this one, which also detaches its listeners.
        /// </summary>
        private void OnPreviewBtnClicked()
        {
            PageManager.Instance.LoadPage(RoamingPage.PageName);
            Hide();
        }
        
        /// <summary>
        /// Does nothing while no path is selected.
        /// </summary>
        private void OnPathPropertyBtnClicked()
        {
            if (selectedPathCtrl == null)
            {
                return;
            }
            roamingPathEditWin.Show(selectedPathCtrl);
        }

        /// <summary>
        /// The previous path's points are hidden and the selection is dropped before the new path
        /// is sent; the new path is selected only once the server returns it.
        /// </summary>
        private void OnCreateNewPathBtnClicked()
        {
            if (selectedPathCtrl != null)
            {
                // 原路径的点全都隐藏
                foreach (var pointNetId in selectedPathModel.pointList)
                {
                    Singleton<PointManager>.Instance.GetPointController<RoamingPointController>(pointNetId)?.SetDisplayView(false);
                }
                selectedPathCtrl = null;
            }
            
            // The path's sort number comes from PathManager; the model is built from the camera
            // rig and the current language.
            int pathSortNum = Singleton<PathManager>.Instance.GetNewSortNum<RoamingPathController>();
            var model = new RoamingPathModel(pathSortNum, GameManager.Instance.cameraRig, true, GameManager.Instance.lan);

            PageManager.Instance.LoadPage(UIMaskPage.PageName);
            
            NetApiFactory.GetFactor<RoamingPathNetApi>().AddPath(model, GameManager.Instance.currentExhibitionHall.id, GameManager.Instance.lan, pathBackVO =>
            {
                NetApiFactory.GetFactor<RoamingPathNetApi>().GetItem(pathBackVO.id, backVo =>
                {
                    PageManager.Instance.UnLoadPage(UIMaskPage.PageName);
                    
                    selectedPathCtrl = Singleton<PathManager>.Instance.CreatePath(model) as RoamingPathController;
                    selectedPathCtrl.SetData(backVo);
                    selectedPathModel = selectedPathCtrl.GetModel<RoamingPathModel>();
                    
                    addPointBtn.interactable = true;
                    
                    UpdateDropDownItemList(); 
                    // This index is one past the last option, and Unity's Dropdown clamps it to
                    // the last entry. Since the listener is registered, setting it runs
                    // OnPathDropDownValueChanged, and through it LoadPath.
                    pathDropDown.value = Singleton<PathManager>.Instance.GetModels<RoamingPathModel>().Count + 1;
                    previewBtn.interactable = Singleton<PathManager>.Instance.Count > 0;
                });
            });
            
        }
        
        /// <summary>
        /// The point edit window is hidden while the rotate-path window is open.
        /// </summary>
        private void OnMgrRotationPath()
        {
            rotatePathEditWin.Show(this);
            roamingPointEditWin.Hide();
        }
        
        /// <summary>
        /// Deletion needs a selected path and a confirmation from the popup, whose callback
        /// receives a bool.
        /// </summary>
        private void OnDeletePathBtnClicked()
        {
            if (selectedPathCtrl == null)
            {
                return;
            }
            
            PageManager.Instance.LoadPage(PopWinPage.PageName, "确定删除当前路径吗？", confirm =>
            {
                if (!(bool)confirm)
                {
                    return;
                }

                // Checked again inside the callback, because the selection can change while the
                // popup is open.
                if (selectedPathCtrl == null)
                {
                    return;
                }

                PageManager.Instance.LoadPage<UIMaskPage>(UIMaskPage.PageName);
                NetApiFactory.GetFactor<RoamingPathNetApi>().Remove(selectedPathModel.netId, () =>
                {
                    PageManager.Instance.UnLoadPage(UIMaskPage.PageName);
                    
                    // The path's points are removed before the path itself, and both happen only
                    // after the server removal succeeds.
                    Singleton<PointManager>.Instance.DeletePointByPathId(selectedPathCtrl.netId);
                    Singleton<PathManager>.Instance.DeletePath(selectedPathCtrl.netId);
                    selectedPathCtrl = null;
                    selectedPathModel = null;
                    UpdateDropDownItemList();
                    // After deletion this again points one past the last option and is clamped to
                    // the last remaining path.
                    pathDropDown.value = Singleton<PathManager>.Instance.GetPathControllers<RoamingPathController>().Count + 1;
                    previewBtn.interactable = Singleton<PathManager>.Instance.Count > 0;
                    
                    roamingPointEditWin.Hide();
                });
                
            });
        }

        /// <summary>
        /// Passes the value straight to the selected path controller, so a path must already be
        /// selected.
        /// </summary>
        public void UpdatePathHeight(int value)
        {
            selectedPathCtrl.SetHeight(value);
        }
        #endregion

        #region UI Controller
        /// <summary>
        /// First hides the points of the current path and clears the selection, then loads the path
        /// in the dropdown option at the current value. Any early return leaves no path selected.
        /// </summary>
        private void LoadPath()
        {
            if (Singleton<PathManager>.Instance.Count <= 0)
            {
                return;
            }
            
            // UnSelected pre path list
            if (selectedPathCtrl != null)
            {
                foreach (var pointNetId in selectedPathModel.pointList)
                {
                    Singleton<PointManager>.Instance.GetPointController<RoamingPointController>(pointNetId)?.SetDisplayView(false);
                }
                selectedPathCtrl = null;
            }

            // The options are only filled by UpdateDropDownItemList, which leaves them as they are
            // when there are no paths.
            if (pathDropDown.options.Count <= 0)
            {
                return;
            }
            // Every option is added as a PathDropDownData, and the placeholder holds a null model,
            // which returns just below.
            var optionData = pathDropDown.options[pathDropDown.value] as PathDropDownData;

            if (optionData.pathModel == null)
            {
                return;
            }
            selectedPathModel = optionData.pathModel as RoamingPathModel;
            selectedPathCtrl = selectedPathModel.controller as RoamingPathController;

            if (selectedPathCtrl == null)
            {
                return;
            }
            
            // Only the points of the newly loaded path are made visible.
            foreach (var pointNetId in selectedPathModel.pointList)
            {
                Singleton<PointManager>.Instance.GetPointController<RoamingPointController>(pointNetId)?.SetDisplayView(true);
            }
            
            addPointBtn.interactable = true;
        }
        
        /// <summary>
        /// Resizes every point of the selected path and passes the same scale to the rotate-path
        /// window.
        /// </summary>
        private void UpdatePointesScale(float scale)
        {
            if (selectedPathCtrl == null)
            {
                return;
            }

            foreach (var pointNetId in selectedPathCtrl.GetModel<RoamingPathModel>().pointList)
            {
                Singleton<PointManager>.Instance.GetPointController<RoamingPointController>(pointNetId)?.SetScale(scale);
            }
            
            // Called even when the rotate-path window is not shown, so that window always gets the
            // latest scale.
            rotatePathEditWin.OnMouseScrollEnd(scale);
        }

        /// <summary>
        /// Clears the point selection together with its window; leaving first person uses this to
        /// drop the selected point.
        /// </summary>
        private void HideEditPathWin()
        {
            roamingPointEditWin.Hide();
            selectedPointCtrl = null;
        }
        
        /// <summary>
        /// Rebuilds the dropdown from PathManager's roaming path models. With none, the path
        /// controls are disabled and the old options are left as they are.
        /// </summary>
        private void UpdateDropDownItemList()
        {
            var selectedPathList = Singleton<PathManager>.Instance.GetModels<RoamingPathModel>();
            Debug.Log(selectedPathList.Count);
            if (selectedPathList.Count <= 0)
            {
                pathDropDown.interactable = false;
                pathPropertyBtn.interactable = false;
                deletePathBtn.interactable =  false;
                addPointBtn.interactable = false;
                return;
            }

            // The placeholder always takes index 0, so path indices start at 1.
            var optionDataList = new List<Dropdown.OptionData>();
            optionDataList.Add(new PathDropDownData("请选择漫游路径", null));
            // Ordered by sort, so dropdown positions follow sort order and not PathManager's
            // storage order.
            selectedPathList = selectedPathList.OrderBy(model => model.sort).ToList();
            foreach (var pathModel in selectedPathList)
            {
                optionDataList.Add(new PathDropDownData(pathModel.name, pathModel));
            }
            
            pathDropDown.ClearOptions();
            pathDropDown.AddOptions(optionDataList);
            pathDropDown.interactable = true;
            if (curPathType == PathType.Roaming)
            {
                addPointBtn.interactable = curPathType == PathType.Roaming;
            }
            pathPropertyBtn.interactable = true;
            deletePathBtn.interactable = true;
        }
        
        /// <summary>
        /// Applies curEditMode to the camera, the joystick and the ceiling; the mode label and the
        /// edit button are updated in the finish callbacks.
        /// </summary>
        private void SwitchEditBtnState()
        {
            switch (curEditMode)
            {
                case EditMode.FirstPerson:
                    // Points are first resized by the top-down rule, then hidden by a scale of 0
                    // in ToFirstPersonFinished once the move is done.
                    UpdatePointesScale(curCameraPosY * pointScale);
                    GameManager.Instance.SwitchCameraStates(true);
                    GameManager.Instance.SwitchJoyCameraState(true);
                    
                    if (selectedPointCtrl == null)
                    {
                        // With no selected point the camera goes to the saved first-person pose;
                        // otherwise it goes to the selected point's stored position and rotation.
                        GameManager.Instance.ChangeCameraPosRot(fpPos, fpRot, true, ToFirstPersonFinished);
                    }
                    else
                    {
                        GameManager.Instance.ChangeCameraPosRot(selectedPointModel.position, selectedPointModel.rotation, true, ToFirstPersonFinished);
                    }
                    
                    // Runs after the target pose is chosen, because it clears selectedPointCtrl,
                    // which that choice reads.
                    HideEditPathWin();
                    
                    Singleton<ExhibitionHallHelper>.Instance.SwitchMultipleCeiling(true); // 显示天花板
                    break;
                case EditMode.TopDown:
                    GameManager.Instance.SwitchCameraStates(false);
                    GameManager.Instance.SwitchJoyCameraState(false);
                    GameManager.Instance.ChangeCameraPosRot(topDownPos, topDownRotation, true, ToTopDownFinished);
                    
                    Singleton<ExhibitionHallHelper>.Instance.SwitchMultipleCeiling(false); // 不显示天花板
                    break;
            }
        }

        /// <summary>
        /// Turns the edit button back on, sets the mode label and sets every point of the selected
        /// path to scale 0 in first person.
        /// </summary>
        private void ToFirstPersonFinished(Vector3 pos)
        {
            editModeBtn.interactable = true;
            editModeBtn.transform.GetChild(0).GetComponent<Text>().text = curEditMode == EditMode.FirstPerson ? "第一人称模式" : "顶视图模式";

            // Without a selected path there are no points to hide.
            if (selectedPathCtrl != null)
            {
                foreach (var pointNetId in selectedPathModel.pointList)
                {
                    Singleton<PointManager>.Instance.GetPointController<RoamingPointController>(pointNetId)?.SetScale(0);
                }
            }
        }

        
        /// <summary>
        /// Recomputes speeds and point sizes for the height the rig has just reached, then turns
        /// the button back on and sets the label.
        /// </summary>
        private void ToTopDownFinished(Vector3 pos)
        {
            OnMouseScrollEnd();
            
            editModeBtn.interactable = true;
            // Reads the height again after OnMouseScrollEnd and scales the points with it a second
            // time.
            curCameraPosY = GameManager.Instance.cameraRig.position.y;

            UpdatePointesScale(curCameraPosY * pointScale);
            
            editModeBtn.transform.GetChild(0).GetComponent<Text>().text = curEditMode == EditMode.FirstPerson ? "第一人称模式" : "顶视图模式";
        }

        /// <summary>
        /// The shown caption is set as well, because changing only the option text does not refresh
        /// the caption Unity's Dropdown is already showing.
        /// </summary>
        public void updatePathDropDownItemName(string name)
        {
            pathDropDown.options[pathDropDown.value].text = name;
            pathDropDown.captionText.text = name;
        }
        
        #endregion

        /// <summary>
        /// All camera input here is top-down only; first-person movement is left to the camera and
        /// joystick states turned on in SwitchEditBtnState.
        /// </summary>
        private void Update()
        {
            if (curEditMode == EditMode.FirstPerson)
            {
                return;
            }
            
            float scrollWheelValue = Input.GetAxis("Mouse ScrollWheel");
            if (scrollWheelValue != 0)
            {
                // Scrolling raises or lowers the rig by the wheel value times mouseScrollSpeed: a
                // value of 0.1 at speed 6 moves it 0.6.
                cameraRigPosTmp.Set(GameManager.Instance.cameraRig.position.x, GameManager.Instance.cameraRig.position.y + scrollWheelValue * mouseScrollSpeed, GameManager.Instance.cameraRig.position.z);
                GameManager.Instance.cameraCtrl.cameraRig.position = cameraRigPosTmp;
                isScroll = true;
            }
            else if (isScroll)
            {
                // Runs on the first frame with no scroll after scrolling, so the point sizes and
                // speeds are updated once per scroll and not every frame.
                isScroll = false;
                OnMouseScrollEnd();
            }
            
            // While the right button is held, the rig moves against the mouse along this page's
            // right and forward axes, at speeds tied to the rig height.
            if (Input.GetMouseButton(1))
            {
                xPos = tlSpeedX * Input.GetAxis("Mouse X");
                yPos = tlSpeedY * Input.GetAxis("Mouse Y");
                GameManager.Instance.cameraCtrl.cameraRig.position -= (transform.right * xPos + transform.forward * yPos);
            }
        }

        /// <summary>
        /// Everything here is tied to the rig height: at y = 20 both drag speeds are 1, the scroll
        /// speed is 6 and the point scale is 1.
        /// </summary>
        public void OnMouseScrollEnd()
        {
            curCameraPosY = GameManager.Instance.cameraRig.position.y;
            // Higher views pan and zoom faster, so one mouse movement covers a similar share of
            // the screen at any height.
            tlSpeedX = curCameraPosY * 0.05f;
            tlSpeedY = curCameraPosY * 0.05f;
            mouseScrollSpeed = curCameraPosY * 0.3f;
            curPointScale = curCameraPosY * pointScale;
            UpdatePointesScale(curPointScale);
        }
        
    }
}
