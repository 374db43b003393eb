/*
 * Runs a top-down editing mode for the spaces of an exhibition hall. Show takes a boxed long space
 * id, saves the camera, frames all spaces from above, shows the space views, turns off slot
 * colliders and registers OnSpaceSelected so clicks pick a space. Only the space whose id was
 * passed to Show can then be moved along X and Z, through paired sliders and input fields that
 * update each other without re-notifying. Adding opens the vfile list and sends a chosen file to
 * the preview page, and removing asks for confirmation, deletes the space on the server, then
 * deletes it locally. Finishing checks that every space has a type, goes through the save dialog
 * when something changed, and then restores the normal camera and UI.
 */
using System;
using Newtonsoft.Json;
using Paroxe.PdfRenderer;
using FENVALIX.ExhibitionHall;
using UnityEngine;
using UnityEngine.UI;
using _Test.SyraTro;
using DG.Tweening;
using ICSharpCode.SharpZipLib.Zip;
using Random = UnityEngine.Random;

namespace _Test.SyraTro
{
public class AddVfilePage : BasePage
{
    /// <summary>
    /// Holds the class name, in the same way the other pages' PageName values are passed to
    /// PageManager.LoadPage.
    /// </summary>
    public static string PageName = nameof(AddVfilePage);
    /// <summary>
    /// Means that no newly added space exists: Show with this value disables saving and moving, and
    /// Hide resets the field to it.
    /// </summary>
    public const long INVALID_NEW_ADDED_SPACE_ID = 0;
    public Button addBtn;
    public Button removeBtn;        // 删除选择的空间
    public Button closeBtn;
    public Button completeBtn;      // 编辑完成，应用当前所选中的空间数据
    
    public InputField xPosInputField;
    public Slider xPosSlider;
    
    public InputField zPosInputField;
    public Slider zPosSlider;
    
    public Text zoomSpeedText;
    public Slider zoomSpeedSlider;
    
    public SpaceInfoWin spaceInfoWin;
    public GameObject spaceEditWinObj;

    private SpaceSlotController curSelectSpaceController; //当前选中的空间（存在选中和未选中状态）
    private long newAddedSpaceId;                         // 新添加的空间id
    /// <summary>
    /// Set in Show when a nonzero id arrives and again after a removal; OnEditComplete reads it to
    /// decide whether to open the save dialog before leaving.
    /// </summary>
    private bool needSaveBfile;
    
    /// <summary>
    /// Starts from the bounds computed in SetCamereArgsByBounds and is then raised or lowered by
    /// the mouse wheel in Update.
    /// </summary>
    float cameraOrthoSize;
    /// <summary>
    /// Height added above the top of the space bounds when the camera is placed; for example, a
    /// centre y of 2 and an extents y of 3 put the camera at y 105.
    /// </summary>
    float additiveOffset = 100;
    float cameraZoomSpeed = 2;  //相机缩放速度

    /// <summary>
    /// Listeners are wired once; close and complete share one handler, so closing also runs the
    /// type check and may save.
    /// </summary>
    void Awake()
    {
        addBtn.onClick.AddListener(OnAddSpace);
        closeBtn.onClick.AddListener(OnEditComplete);
        completeBtn.onClick.AddListener(OnEditComplete);
        removeBtn.onClick.AddListener(OnRemove);

        xPosInputField.onEndEdit.AddListener(OnXPosInput);
        xPosSlider.onValueChanged.AddListener(OnXPosChange);

        zPosInputField.onEndEdit.AddListener(OnZPosInput);
        zPosSlider.onValueChanged.AddListener(OnZPosChange);

        zoomSpeedSlider.onValueChanged.AddListener(OnZoomSpeedChanged);
    }
    
    private void Update()
    {
        // Update only runs while this page's object is active. A positive scroll shrinks the size:
        // with speed 2 and a scroll of 0.1, the size drops by 0.2.
        float scroll = Input.GetAxis("Mouse ScrollWheel");
        if (scroll != 0)
        {
            cameraOrthoSize -= scroll * cameraZoomSpeed;
            GameManager.Instance.cameraCtrl.cameraComponent.SetCameraOrthoSize(cameraOrthoSize, false);
        }
    }

    //打开空间编辑时打开
    private void OnAddSpace()
    {
        //打开vfileListPage，如果有选择，就加载对应的vfile模型
        PageManager.Instance.LoadPage(VfileListPage.PageName, "", OnSelectSpaceCallBack);
    }
    
    /// <summary>
    /// Chains three steps: it serializes the hall, uploads the text, then updates the site info.
    /// onComplete runs only after both network callbacks have returned, and it may be null.
    /// </summary>
    private void SaveBfile(System.Action onComplete)
    {
        //1、序列化当前的展厅数据
        string str = null;
        str = Singleton<ExhibitionHallFileManager>.Instance.Serialize(SlotManager.Instance.GetAllSlotModels(), GameManager.Instance.lightIntensity, 
            Singleton<PathManager>.Instance.GetModels<ABasePathModel>(),Singleton<PointManager>.Instance.GetModels<ABasePointModel>(),Singleton<PointManager>.Instance.zeroXWPointNetId,
            GameManager.Instance.settingData);
        //2、发送网络文件
        NetApiFactory.GetFactor<FileNetApi>().PostFile(str, 
            Singleton<ExhibitionHallFileManager>.Instance.Id.ToString().Replace("-",""), Singleton<ExhibitionHallFileManager>.Instance.Id.ToString() + ".qjb", (resultVo1) =>
            {
                //3、将返回的网址存储在网络中
                FileBackVO backVO = JsonConvert.DeserializeObject<FileBackVO>(JsonConvert.SerializeObject(resultVo1.data));
                // The returned URL is stored on the current hall before UpdateSiteInfo, so the
                // site update carries the new address.
                GameManager.Instance.currentExhibitionHall.url = backVO.url;
                NetApiFactory.GetFactor<SiteNetApi>().UpdateSiteInfo(GameManager.Instance.currentExhibitionHall, () =>
                {
                    if(onComplete != null)
                        onComplete();
                });
            });
    }
    
    
    /// <summary>
    /// Hide runs first, which clears the select callback, hides the space views, re-enables
    /// colliders and locks movement. Then the camera, the input and the top bar are restored.
    /// </summary>
    private void QuitAddVfileState()
    {
        Hide();

        //0、完成切换相机为正交模式
        GameManager.Instance.cameraCtrl.cameraComponent. ToggleCameraPerspective(false);
        // SelectObjectManager.SetActive also clears any object selection.
        SelectObjectManager.Instance.SetActive(true);
        GameManager.Instance.SwitchCameraStates(true);
        GameManager.Instance.SwitchJoyCameraState(true);
        
        //判断最开始的相机位置是否在某个空间内，没有的话就将要回到最开始的xw点上，否则直接回到最开始地方
        SpaceSlotController spaceSlotModel = SpaceManager.Instance.GetSpaceInfoContainsPosition(GameManager.Instance.originCameraPos);
        // When the saved origin camera position lies inside no space, the camera goes to the zero
        // XW point instead of back to the origin.
        if (spaceSlotModel == null)
        {
            XWPointModel xwst = Singleton<PointManager>.Instance.GetPointModel<XWPointModel>(Singleton<PointManager>.Instance.zeroXWPointNetId);
            if (xwst == null)
            {
                Debug.LogError($"AddVfilePage:zeroPoint is null,and zeroXWPointNetId={Singleton<PointManager>.Instance.zeroXWPointNetId}");
                // The last fallback places the camera at Vector3.one with its y set to 1.5, using
                // a zero rotation.
                GameManager.Instance.ChangeCameraPosRot(Vector3.one.SetY(1.5f), Vector3.zero);
            }
            else
            {
                GameManager.Instance.ChangeCameraPosRot(xwst.GetCameraPosition(), xwst.rotation);
            }
        }
        else
        {
            GameManager.Instance.ResetCameraToOrigin();
        }
        
        ExhibitionHallHelper.Instance.ForbidenSelectView();

        //1、请求打开topbar页面
        PageManager.Instance.LoadPage(TopBarPage.PageName);
    }
    
    /// <summary>
    /// Shared by the close and complete buttons. If any space still lacks a type, a tip names the
    /// first such space and the page stays open.
    /// </summary>
    private void OnEditComplete()
    {
        //1、检查是否所有空间都选择了类型，如果有一个未选择空间类型，就提示当前未选
        SpaceSlotController spaceController = SpaceManager.Instance.GetFirstSpaceControllerWithoutType();
        if(spaceController != null)
        {
            PageManager.Instance.LoadPage(TipPage.PageName, $"存在未选择类型的空间:{spaceController.GetModel<SpaceSlotModel>().name}");
            return;
        }
        
        //3、是否添加了空间，未添加的话就回退这个状态
        if (needSaveBfile)
        {
            // The page is left only inside the save callback, so the edit mode stays until the
            // save dialog reports back.
            ConfirmCompleteMeditor.OnSave(GameManager.Instance.currentExhibitionHall.name,
                (path) =>
                {
                    QuitAddVfileState();
                });
        }
        else
        {
            QuitAddVfileState();
        }
    }
    
    //选择vfile后的回调
    private void OnSelectSpaceCallBack(object selectVfile)
    {
        //没有选择漫游，回到原始页面
        if (selectVfile == null)
        {
            // Null means nothing was picked, so the page object is simply re-activated, keeping
            // the camera and callbacks it already had.
            gameObject.SetActive(true);
        }
        else
        {
            // Tags the request with ADD_VFILE_PAGE as the caller and passes the current hall
            // together with the chosen vfile.
            PreviewVfilePage.PreviewVfileShowArg arg = new PreviewVfilePage.PreviewVfileShowArg();
            arg.callPage = PreviewVfilePage.CallPage.ADD_VFILE_PAGE;
            arg.hallBackVO = GameManager.Instance.currentExhibitionHall;
            arg.vfileBackVO = selectVfile as SiteModelBackVO;
            // Hide resets newAddedSpaceId and restores the colliders before the preview page
            // loads.
            Hide();
            
            //跳转到加载预览页面
            PageManager.Instance.LoadPage(PreviewVfilePage.PageName, arg);
        }
    }

    /// <summary>
    /// 空间已经被移除，更新相机视野和参数信息
    /// </summary>
    /// <param name="obj"></param>
    void OnSpaceRemoved(object obj)
    {
        //移除空间监听
        NotificationCenter.Instance.RemoveListener(SpaceManager.REMOVE_SPACE_EVENT, OnSpaceRemoved);
        //当前页面没有打开时，不做相机转换
        if (!gameObject.activeSelf)
            return;
        //更新摄像机视野
        var spaceBounds = SpaceManager.Instance.GetAllSpaceBounds();
        // The listener is removed before the active check, so each removal request handles the
        // event at most once. The camera is then refit to the bounds of the remaining spaces.
        SetCamereArgsByBounds(spaceBounds);

        //针对空间数量更新UI显示
        spaceInfoWin.SetSpaceCount(FENVALIX.ExhibitionHall.SlotManager.Instance.GetSlotControllers<SpaceSlotController>().Count);
        // Closes the tip and the mask that OnRemove opened while the deletion was in progress.
        PageManager.Instance.UnLoadPage(TipPage.PageName);
        //关闭遮罩
        PageManager.Instance.UnLoadPage(UIMaskPage.PageName);
    }

    //将选择空间进行删除
    private void OnRemove()
    {
        // Three guards come before the confirmation: a space must be selected, its view must
        // exist, and it must not be the zero space.
        if (curSelectSpaceController == null)
        {
            PageManager.Instance.LoadPage(TipPage.PageName, "未选择空间...");
            return;
        }

        SpaceSlotView currentSelectSpaceView = curSelectSpaceController.GetView<SpaceSlotView>();
        if (currentSelectSpaceView == null)
        {
            PageManager.Instance.LoadPage(TipPage.PageName, "未找到空间实体...");
            return;
        }
        
        //判断是否是00号空间
        if(currentSelectSpaceView.controller.id == SpaceManager.Instance.GetZeroSpace().id)
        {
            PageManager.Instance.LoadPage(TipPage.PageName, "0号空间不可删除！");
            return;
        }
        
        // The popup returns a bool, where true means the user confirmed.
        PageManager.Instance.LoadPage(PopWinPage.PageName, "是否删除空间？", (obj) =>
        {
            //选择确认按钮
            if ((bool)obj)
            {
                //加载遮罩
                PageManager.Instance.LoadPage(UIMaskPage.PageName, null);
                // The mask and tip stay up until OnSpaceRemoved unloads them, which is why that
                // listener is added before the request.
                PageManager.Instance.LoadPage(TipPage.PageName, "正在删除空间，请稍候");
                
                //添加监听，当空间删除完毕后更新当前空间数量
                NotificationCenter.Instance.AddListener(SpaceManager.REMOVE_SPACE_EVENT, OnSpaceRemoved);
                // Once the server call succeeds, the slot is deleted locally and SpaceManager is
                // told. needSaveBfile then makes finishing go through the save dialog.
                NetApiFactory.GetFactor<SpaceNetApi>().RemoveSpace(currentSelectSpaceView.controller.id, () =>
                {
                    long removedSpaceId = curSelectSpaceController.id;
                    //删除空间
                    SlotManager.Instance.DeleteSlot(removedSpaceId);
                    //处理空间删除后的事件
                    SpaceManager.Instance.OnSpaceRemoved(removedSpaceId);
                    //关闭相关空间信息UI
                    spaceInfoWin.gameObject.SetActive(false);
                    needSaveBfile = true;
                });
            }
            //选择关闭按钮
            else
            {
                // Cancelling only closes the popup and leaves the selection unchanged.
                PageManager.Instance.UnLoadPage(PopWinPage.PageName);
            }
        });
    }

    /// <summary>
    /// 当前选中的空间可以操作
    /// </summary>
    private bool IsCurSelectedSpaceCanMove()
    {
        // A space is movable only when Show got a nonzero id and the selected controller has that
        // id; for example, after Show(42), selecting space 42 gives true and selecting space 7
        // gives false.
        if(newAddedSpaceId == INVALID_NEW_ADDED_SPACE_ID)
            return false;

        if (curSelectSpaceController.id != newAddedSpaceId)
            return false;
        
        return true;
    }

    /// <summary>
    /// 转换XYZ坐标编辑功能是否可以操作
    /// True可以移动，False暂停
    /// </summary>
    /// <param name="isOpen"></param>
    private void SwitchMoveOperate(bool isOpen)
    {
        //X
        xPosSlider.interactable = isOpen;
        // Only the X and Z controls exist; Show turns them off, and OnSpaceSelected turns them on
        // according to IsCurSelectedSpaceCanMove.
        xPosInputField.interactable = isOpen;
        //Z
        zPosSlider.interactable = isOpen;
        zPosInputField.interactable = isOpen;
    }

    /// <summary>
    /// Commits typed X values when editing ends. If the input is refused, the field goes back to
    /// the model value, or to blank when nothing is selected, without notifying listeners.
    /// </summary>
    private void OnXPosInput(string s)
    {
        //最开始有空间可以操作
        //点击了新创建的空间
        if (!IsCurSelectedSpaceCanMove())
        {
            PageManager.Instance.LoadPage(TipPage.PageName, "当前无可移动空间或当前所选空间不可移动");

            if (curSelectSpaceController == null)
            {
                xPosInputField.SetTextWithoutNotify("");
            }
            else
            {
                xPosInputField.SetTextWithoutNotify(curSelectSpaceController.GetModel<SpaceSlotModel>().position.x.ToString());
            }

            return;
        }

        float value = 0;
        try
        {
            // Text that is not a number, such as "abc" or an empty string, throws. The catch then
            // shows a tip and leaves the position unchanged.
            value = Convert.ToSingle(s);
        }
        catch (Exception e)
        {
            PageManager.Instance.LoadPage(TipPage.PageName, "输入的位置错误");
            return;
        }
        
        curSelectSpaceController.SetXPos(value);
        // The slider is updated without notification so that OnXPosChange does not apply the value
        // a second time.
        xPosSlider.SetValueWithoutNotify(value);
    }
    
    /// <summary>
    /// Called as the slider moves; refused changes snap the slider back to the model x, or to 0
    /// when nothing is selected.
    /// </summary>
    private void OnXPosChange(float value)
    {
        //最开始有空间可以操作
        //点击了新创建的空间
        if (!IsCurSelectedSpaceCanMove())
        {
            PageManager.Instance.LoadPage(TipPage.PageName, "当前无可移动空间或当前所选空间不可移动");

            if (curSelectSpaceController == null)
            {
                xPosSlider.SetValueWithoutNotify(0);
            }
            else
            {
                xPosSlider.SetValueWithoutNotify(curSelectSpaceController.GetModel<SpaceSlotModel>().position.x);
            }
            
            return;
        }
        
        curSelectSpaceController.SetXPos(value);
        // Mirrors the slider value into the text field without re-triggering OnXPosInput.
        xPosInputField.SetTextWithoutNotify(value.ToString());
    }

    /// <summary>
    /// Follows the same path as OnXPosInput, but on the z coordinate.
    /// </summary>
    private void OnZPosInput(string s)
    {
        //最开始有空间可以操作
        //点击了新创建的空间
        if (!IsCurSelectedSpaceCanMove())
        {
            PageManager.Instance.LoadPage(TipPage.PageName, "当前无可移动空间或当前所选空间不可移动");

            if (curSelectSpaceController == null)
            {
                zPosInputField.SetTextWithoutNotify("");
            }
            else
            {
                zPosInputField.SetTextWithoutNotify(curSelectSpaceController.GetModel<SpaceSlotModel>().position.z.ToString());
            }

            return;
        }

        float value = 0;
        try
        {
            value = Convert.ToSingle(s);
        }
        catch (Exception e)
        {
            PageManager.Instance.LoadPage(TipPage.PageName, "输入的位置错误");
            return;
        }
        
        curSelectSpaceController.SetZPos(value);
        zPosSlider.SetValueWithoutNotify(value);
    }
    
    /// <summary>
    /// Follows the same path as OnXPosChange, but on the z coordinate.
    /// </summary>
    private void OnZPosChange(float value)
    {
        //最开始有空间可以操作
        //点击了新创建的空间
        if (!IsCurSelectedSpaceCanMove())
        {
            PageManager.Instance.LoadPage(TipPage.PageName, "当前无可移动空间或当前所选空间不可移动");

            if (curSelectSpaceController == null)
            {
                zPosSlider.SetValueWithoutNotify(0);
            }
            else
            {
                zPosSlider.SetValueWithoutNotify(curSelectSpaceController.GetModel<SpaceSlotModel>().position.z);
            }

            return;
        }
        
        curSelectSpaceController.SetZPos(value);
        zPosInputField.SetTextWithoutNotify(value.ToString());
    }

    private void OnZoomSpeedChanged(float value)
    {
        // Update reads this value on the next wheel scroll.
        cameraZoomSpeed = value;
        zoomSpeedText.text = value.ToString();
    }

    /// <summary>
    /// The speed field is never reset, so a value chosen earlier carries over to the next Show.
    /// </summary>
    private void InitZoomSpeedUI()
    {
        zoomSpeedText.text = cameraZoomSpeed.ToString();
        zoomSpeedSlider.SetValueWithoutNotify(cameraZoomSpeed);
    }

    private void SetSceneColliderEnable(bool isEnable)
    {
        // 卡槽、图片、文本、触发器、视频的碰撞体，关闭后只拾取空间
        SlotManager.Instance.SwitchBoxCollider<ASlotControllerBase>(isEnable);
    }

    /// <summary>
    /// 隐藏，外界直接使用会导致相机层级问题，需要回复相机层级
    /// </summary>
    public override void Hide()
    {
        // Movement is locked until the next Show supplies a new id.
        FENVALIX.ExhibitionHall.SpaceEditHelper.Instance.ClearViewSelectCallback();
        //禁用空间可选择
        SpaceManager.Instance.HideAllSpaceView();
        SetSceneColliderEnable(true);
        newAddedSpaceId = INVALID_NEW_ADDED_SPACE_ID;
        gameObject.SetActive(false);
    }

    /// <summary>
    /// 当前不带有需要都已经存在的空间id的添加时，equal和less of = 0
    /// </summary>
    /// <param name="args"></param>
    public override void Show(object args, Action<object> action)
    {
        // args must be a boxed long; a boxed int such as 0 fails this check, shows a tip and
        // returns without activating the page.
        if (!(args is long))
        {
            PageManager.Instance.LoadPage(TipPage.PageName, $"调用添加vfile页面参数非法");
            return;
        }

        GameManager.Instance.SwitchCameraStates(false);
            
        // An id of 0 means there is nothing to save; any other id sets needSaveBfile.
        newAddedSpaceId = (long)args;
        if (newAddedSpaceId == INVALID_NEW_ADDED_SPACE_ID)
            needSaveBfile = false;
        else
            needSaveBfile = true;
        
        gameObject.SetActive(true);
        spaceInfoWin.gameObject.SetActive(false);
        InitZoomSpeedUI();
        //关闭原来的拾取数据
        SetSceneColliderEnable(false); 
        spaceInfoWin.SetSpaceCount(SpaceManager.Instance.GetSpaceCount());
        
        // The camera transform is saved before SetCamereArgsByBounds moves it below.
        GameManager.Instance.SaveCameraTransInfo();
        
        //1、设置相机
        Bounds bounds = SpaceManager.Instance.GetAllSpaceBounds();
        SetCamereArgsByBounds(bounds);

        //关闭相机飞行器
        GameManager.Instance.SwitchJoyCameraState(false);

        //2、显示所有空间
        SpaceManager.Instance.ShowAllSpaceView();

        //3、注册点击回调
        FENVALIX.ExhibitionHall.SpaceEditHelper.Instance.RegisterViewSelectCallback(OnSpaceSelected);
        
        // Movement stays locked until a space is selected.
        SwitchMoveOperate(false);
    }

    /// <summary>
    /// 通过所有空间边界来设置合适视角和最大远端距离
    /// </summary>
    /// <param name="bounds"></param>
    public void SetCamereArgsByBounds(Bounds bounds)
    {
        //1、计算最大的视野尺寸
        Vector3 sceneSize = bounds.max - bounds.min;
        // Uses half of the larger horizontal side; for example, bounds from (-10,0,-4) to (30,5,6)
        // give a size of (40,5,10) and a value of 20.
        cameraOrthoSize = Mathf.Max(sceneSize.x, sceneSize.z) * .5f;
        //切换相机为透视模式
        GameManager.Instance.cameraCtrl.cameraComponent.ToggleCameraPerspective(true);
        GameManager.Instance.cameraCtrl.cameraComponent.SetCameraOrthoSize(cameraOrthoSize, false);

        //2、设置相机到对应的位置上、
        Vector3 offsetY = new Vector3(0, bounds.extents.y + additiveOffset, 0);
        // The camera sits above the centre by the half-height plus additiveOffset, and a rotation
        // of 90 on X makes it look straight down.
        Vector3 pos = bounds.center + offsetY;
        Vector3 rot = new Vector3(90, 0, 0);
        GameManager.Instance.ChangeCameraPosRot(pos, rot);
    }
    
    /// <summary>
    /// Called by SpaceEditHelper when a space view is clicked. It stores the selection, opens the
    /// info window, enables moving if allowed, and loads the model position into the controls
    /// without notifying their listeners.
    /// </summary>
    private void OnSpaceSelected(SpaceSlotController _spaceController)
    {
        curSelectSpaceController = _spaceController;
        
        //设置信息窗口UI
        spaceInfoWin.gameObject.SetActive(true);
        spaceInfoWin.SetSelectedSpace(_spaceController);
        //判断是否可以移动当前空间
        SwitchMoveOperate(IsCurSelectedSpaceCanMove());

        //设置移动工具的数值
        Vector3 originalValue = curSelectSpaceController.GetModel<SpaceSlotModel>().position;
        xPosInputField.SetTextWithoutNotify(originalValue.x.ToString());
        xPosSlider.SetValueWithoutNotify(originalValue.x);

        zPosInputField.SetTextWithoutNotify(originalValue.z.ToString());
        zPosSlider.SetValueWithoutNotify(originalValue.z);
    }
}
}
