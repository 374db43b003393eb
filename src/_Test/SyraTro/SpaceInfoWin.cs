/*
 * Edits the properties of the currently selected exhibition space: name, sort, size, type, display
 * mode, a default flag, a mouse-wheel flag, a panorama image and the list of spaces loaded
 * together with it. SetSelectedSpace fills the fields from the space's model without firing change
 * handlers. User changes then write back to the model and push updates through SpaceNetApi or
 * SpaceManager. Switching a space into or out of the "360" type also creates or deletes that
 * space's default point. The sync-load list is edited in a separate SyncLoadSpaceWin.
 */
using FENVALIX.ExhibitionHall;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace _Test.SyraTro
{
    public class SpaceInfoWin : MonoBehaviour
    {
        /// <summary>
        /// Notification name sent with the new space type id after every type change on a selected
        /// space.
        /// </summary>
        public const string SPACE_TYPE_MODIFY_EVENT = "space_type_modify_event";
        /// <summary>
        /// Null when no space is selected; the dropdown and panorama handlers then do nothing.
        /// </summary>
        private SpaceSlotController curSelectedSpaceCrtl;
        public Text spaceCountText;
        public Text spaceSortText;
        public InputField spaceNameInput;
        public Text mpanelCountText;
        public Text spaceLengthText;
        public Text spaceWidthText;
        public Text spaceHeightText;
        public Dropdown spaceTypeDropdown;
        public Dropdown spaceDisplayModeDropdown;
        public Toggle defualtToggle;
        public Toggle allowMouseWheelToggle;
        public Button panoBtn;
        public Button openSyncLoadSpaceWinBtn;

        public SyncLoadSpaceWin syncLoadSpaceWin;

        /// <summary>
        /// Dropdown entry that carries the space type id, so a selected index maps back to an id
        /// instead of relying on list position.
        /// </summary>
        private class SpaceTypeOption : Dropdown.OptionData
        {
            public long spaceType;
            public SpaceTypeOption(long type, string displayText)
                : base(displayText)
            {
                spaceType = type;
            }
        }

        /// <summary>
        /// Dropdown entry carrying a display mode code from 0 to 3; code 3 is labelled as combining
        /// the restrictions of codes 1 and 2.
        /// </summary>
        private class SpaceDisplayModeOption : Dropdown.OptionData
        {
            public int modeValue;
            public SpaceDisplayModeOption(int displayModeCode, string displayModeid) : base(displayModeid)
            {
                modeValue = displayModeCode;
            }
        }

        /// <summary>
        /// Index 0 is a "not selected" entry with type 0; the records follow in list order, so
        /// record i sits at dropdown index i + 1.
        /// </summary>
        private void InitSpaceTypeDropdown()
        {
            var options = new List<Dropdown.OptionData>();
            var noneOption = new SpaceTypeOption(0, "未选择");
            options.Add(noneOption);
            foreach (var type in ExhibitionHallConst.SPACE_TYPE_LIST.records)
            {
                var option = new SpaceTypeOption(type.id, type.name);
                options.Add(option);
            }
            spaceTypeDropdown.ClearOptions();
            spaceTypeDropdown.AddOptions(options);
            spaceTypeDropdown.onValueChanged.AddListener(OnSelectSpaceType);
        }

        private void InitDisplayModeDropdown()
        {
            var options = new List<Dropdown.OptionData>();
            var normalOption = new SpaceDisplayModeOption(0, "正常");
            options.Add(normalOption);
            var forbidFrontOption = new SpaceDisplayModeOption(1, "禁止正视");
            options.Add(forbidFrontOption);
            var forbid2DOption = new SpaceDisplayModeOption(2, "禁止2D");
            options.Add(forbid2DOption);
            var forbidFrontAnd2DOption = new SpaceDisplayModeOption(3, "禁止正视和2D");
            options.Add(forbidFrontAnd2DOption);
            spaceDisplayModeDropdown.ClearOptions();
            spaceDisplayModeDropdown.AddOptions(options);
            // Selecting "normal" without notification avoids pushing an update while no space is
            // selected.
            spaceDisplayModeDropdown.SetValueWithoutNotify(0);
            spaceDisplayModeDropdown.onValueChanged.AddListener(OnDisplayModeChanged);
        }

        private void Awake()
        {
            InitSpaceTypeDropdown();
            InitDisplayModeDropdown();

            defualtToggle.onValueChanged.AddListener(OnDefaultValueChanged);
            allowMouseWheelToggle.onValueChanged.AddListener(OnAllowMouseWheelChanged);
            panoBtn.onClick.AddListener(OnSetPano);
            openSyncLoadSpaceWinBtn.onClick.AddListener(OnOpenSyncLoadSpaceWin);
        }

        /// <summary>
        /// Opens the panorama picker and stores the returned PanoramaBackVO on the space that was
        /// selected when the button was pressed.
        /// </summary>
        private void OnSetPano()
        {
            if (curSelectedSpaceCrtl != null)
            {
                PageManager.Instance.LoadPage(VRImageBackPage.PageName, null, (img) => 
                {
                    PanoramaBackVO vo = img as PanoramaBackVO;
                    curSelectedSpaceCrtl.SetPanoData(vo);
                    Debug.Log("设置全景图完成：" + vo.url);
                });
            }
        }

        /// <summary>
        /// With a null controller the text fields reset to an empty name, zeros and a zero size
        /// from a default Bounds, while the dropdowns and toggles keep their previous values.
        /// </summary>
        public void SetSelectedSpace(SpaceSlotController _spaceController)
        {
            var name = "";
            var sort = 0;
            var mpanelCount = 0;
            curSelectedSpaceCrtl = _spaceController;
            // With no controller the model is null and the defaults are shown.
            var model = curSelectedSpaceCrtl != null ? curSelectedSpaceCrtl.GetModel<SpaceSlotModel>() : null;
            if (curSelectedSpaceCrtl != null)
            {
                name = model.name;
                sort = model.sort;
                mpanelCount = model.MPanelCount;
            }
            mpanelCountText.text = mpanelCount.ToString();
            spaceNameInput.text = name;
            spaceSortText.text = sort.ToString();
            var bounds = model != null ? model.bounds : new Bounds();
            // Size is max minus min; for min (0,0,0) and max (10,3,6), length shows 10 (x), width
            // 6 (z) and height 3 (y).
            var size = bounds.max - bounds.min;
            spaceLengthText.text = size.x.ToString();
            spaceWidthText.text = size.z.ToString();
            spaceHeightText.text = size.y.ToString();
            if (model == null)
            {
                return;
            }
            // Selects the entry whose id matches the model; if no entry matches, the dropdown
            // keeps its earlier selection.
            for (int i = 0; i < spaceTypeDropdown.options.Count; i++)
            {
                if ((spaceTypeDropdown.options[i] as SpaceTypeOption).spaceType == model.spaceType)
                {
                    // Setting without notification keeps OnSelectSpaceType from running, which
                    // would otherwise touch points and push an update.
                    spaceTypeDropdown.SetValueWithoutNotify(i);
                    break;
                }
            }
            for (int i = 0; i < spaceDisplayModeDropdown.options.Count; i++)
            {
                if ((spaceDisplayModeDropdown.options[i] as SpaceDisplayModeOption).modeValue == model.displayMode)
                {
                    spaceDisplayModeDropdown.SetValueWithoutNotify(i);
                    break;
                }
            }
            // Stored integers count as on when greater than zero; the silent setters avoid calling
            // SpaceManager and showing tip pages.
            defualtToggle.SetIsOnWithoutNotify(model.isDefult > 0);
            allowMouseWheelToggle.SetIsOnWithoutNotify(model.isAllowMouseWheel > 0);
        }

        public void SetSpaceCount(int spaceCount)
        {
            spaceCountText.text = spaceCount.ToString();
        }

        /// <summary>
        /// A type change on a selected space first adjusts the default 360 point, then updates the
        /// model, then notifies listeners.
        /// </summary>
        private void OnSelectSpaceType(int value)
        {
            if (curSelectedSpaceCrtl != null)
            {
                var model = curSelectedSpaceCrtl.GetModel<SpaceSlotModel>();
                var newType = (spaceTypeDropdown.options[value] as SpaceTypeOption).spaceType;
                // Re-selecting the current type changes nothing and sends no notification.
                if (model.spaceType == newType)
                {
                    return;
                }
                // The 360 type id is looked up by name, so the point logic applies only to the
                // type registered under that name.
                var space360TypeId = ExhibitionHallTool.GetSpaceTypeIdByName("360");
                if(model.spaceType == space360TypeId && newType != space360TypeId)
                {
                    DeleteSpaceDefault360XWPoint(curSelectedSpaceCrtl);
                }
                else if(model.spaceType != space360TypeId && newType == space360TypeId)
                {
                    CreateDefault360XWPointForSpace(curSelectedSpaceCrtl);
                }
                model.spaceType = newType;
                // Type 0 is the "not selected" entry; the model still takes it and the
                // notification still fires, but no server update is sent.
                if (model.spaceType != 0)
                {
                    NetApiFactory.GetFactor<SpaceNetApi>().UpdateSpace(curSelectedSpaceCrtl, GameManager.Instance.currentExhibitionHall.id, GameManager.Instance.lan);
                }
                NotificationCenter.Instance.SendNotification(SPACE_TYPE_MODIFY_EVENT, model.spaceType);
            }
        }

        private void OnDisplayModeChanged(int value)
        {
            if (curSelectedSpaceCrtl != null)
            {
                // The dropdown index maps to the mode code stored in the option, and the whole
                // space is then sent to the server.
                curSelectedSpaceCrtl.GetModel<SpaceSlotModel>().displayMode = (spaceDisplayModeDropdown.options[value] as SpaceDisplayModeOption).modeValue;
                NetApiFactory.GetFactor<SpaceNetApi>().UpdateSpace(curSelectedSpaceCrtl, GameManager.Instance.currentExhibitionHall.id, GameManager.Instance.lan);
            }
        }

        /// <summary>
        /// Expects a selected space. The toggle's new state is applied through SpaceManager, and a
        /// tip page reports success or failure.
        /// </summary>
        private void OnDefaultValueChanged(bool isToggle)
        {
            if (SpaceManager.Instance.SetSpaceToDefault(curSelectedSpaceCrtl.id, isToggle))
            {
                PageManager.Instance.LoadPage(TipPage.PageName, "设置默认空间成功");
            }
            else
            {
                PageManager.Instance.LoadPage(TipPage.PageName, "设置默认空间失败");
            }
        }

        private void OnAllowMouseWheelChanged(bool isToggle)
        {
            // The success message depends on whether the mouse wheel was enabled or disabled; a
            // failure shows one shared message.
            if (SpaceManager.Instance.SetSpaceAllowMouseWheel(curSelectedSpaceCrtl.id, isToggle))
            {
                if (isToggle)
                {
                    PageManager.Instance.LoadPage(TipPage.PageName, "空间启用鼠标滚轮成功");
                }
                else
                {
                    PageManager.Instance.LoadPage(TipPage.PageName, "空间禁用鼠标滚轮成功");
                }
            }
            else
            {
                PageManager.Instance.LoadPage(TipPage.PageName, "设置空间鼠标滚轮状态失败");
            }
        }

        /// <summary>
        /// Places a point at the centre of the space's bounds with zero rotation; the returned
        /// point id is stored on the controller only when the creation callback runs.
        /// </summary>
        public void CreateDefault360XWPointForSpace(SpaceSlotController spaceController)
        {
            Debug.Log(spaceController.GetModel<SpaceSlotModel>().bounds.center);

            XWPointMeditor.CreatePoint(spaceController.GetModel<SpaceSlotModel>().bounds.center, Quaternion.identity.eulerAngles, (XWPointBackVO xwPointBackVO) => {
                spaceController.Set360SpaceDefaultXWPointId(xwPointBackVO.id);

            });
        }

        public void DeleteSpaceDefault360XWPoint(SpaceSlotController spaceController)
        {
            // A waypoint id of 0 means the space has no default point, so nothing is removed.
            if (spaceController.GetModel<SpaceSlotModel>().space360WaypointId == 0)
                return;
             NetApiFactory.GetFactor<XWPointNetApi>().Remove(spaceController.GetModel<SpaceSlotModel>().space360WaypointId, () => {
                 //从界面移除
                 PointManager.Instance.DeletePoint(spaceController.GetModel<SpaceSlotModel>().space360WaypointId);
                 spaceController.Delete360SpaceDefaultXWPointId();
             });
        }

        private void OnOpenSyncLoadSpaceWin()
        {
            // Activating first runs the window's OnEnable, which enters selection mode, before the
            // edited space is handed over.
            syncLoadSpaceWin.gameObject.SetActive(true);
            syncLoadSpaceWin.SetCurEditSpaceController(curSelectedSpaceCrtl);
        }

    }
}
