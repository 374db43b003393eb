/*
 * Drives a window for building camera-roaming paths out of existing points: a dropdown picks or
 * creates a path, clicks on points in the scene append them to it, and pooled list items show them
 * and remove them. Show takes the pointer-down event away from the parent page and turns off
 * general object selection until Hide hands both back. Every server change (adding or removing a
 * path or a point) first puts up a mask page. Local controllers, the dropdown and the list are
 * only updated inside the success callback. ResetDisplay clears the list and the used and sort
 * marks on the points, and each call of LoadPathList comes after one, rebuilding them for the
 * selected path.
 */
using System.Collections.Generic;
using System.Linq;
using FENVALIX.ExhibitionHall;
using UnityEngine;
using UnityEngine.UI;

namespace _Test.SyraTro
{
    /// <summary>
    /// Dropdown option that carries the path it stands for; the placeholder option carries null.
    /// </summary>
    public class PathDropDownData : Dropdown.OptionData
    {
        public ABasePathModel pathModel;

        public PathDropDownData(string text,ABasePathModel pathModel):base(text)
        {
            this.pathModel = pathModel;
        }
    }

    /// <summary>
    /// Dropdown option that carries a point model.
    /// </summary>
    public class PointDropDownData : Dropdown.OptionData
    {
        public ABasePointModel pointModel;

        public PointDropDownData(string text, ABasePointModel pointModel) : base(text)
        {
            this.pointModel = pointModel;
        }
    }
    public class XWPathEditWin : MonoBehaviour
    {
        private XWPointEditPage parentPage;

        [HideInInspector] public XWPathController selectedXWPathCtrl;
        [HideInInspector] public XWPathModel selectedXWPathModel;

        /// <summary>
        /// Size pointParent had at Start; LoadPathList never makes the list area shorter than this
        /// height.
        /// </summary>
        private Vector2 bgOriginSizeDelta;
        /// <summary>
        /// Dropdown index to select after Show, adding or deleting a path. 0 is the placeholder,
        /// and a path's index is one plus its place in sort order. It starts at -1, and
        /// LoadPathList does nothing while it is 0 or less.
        /// </summary>
        private int curPathIndex;

        public RectTransform pointParent;
        public Button addPathBtn;
        public Button deletePathBtn;
        public Button closeBtn;
        public Dropdown xwPathDropDown;
        public Button editBtn;
        public XWPathPropertyWin xwPathPropertyWin;

        private XWPointModel selectedPointModel;
        private XWPointController selectedPointCtrl;

        private void Start()
        {
            closeBtn.onClick.AddListener(OnCloseBtnClicked);
            addPathBtn.onClick.AddListener(OnAddPathBtnClicked);
            deletePathBtn.onClick.AddListener(OnDeletePathBtnClicked);
            editBtn.onClick.AddListener(OnEdit);
            xwPathDropDown.onValueChanged.AddListener(OnDropDownSelected);

            bgOriginSizeDelta = pointParent.GetComponent<RectTransform>().sizeDelta;
            curPathIndex = -1;
            // The window starts hidden once its listeners are wired; Show opens it.
            gameObject.SetActive(false);
        }

        private void Register()
        {
            NotificationCenter.Instance.AddListener(SelectAbility.POINTER_DOWN_EVENT, RecivePointClickEvent);
        }

        private void UnRegister()
        {
            NotificationCenter.Instance.RemoveListener(SelectAbility.POINTER_DOWN_EVENT, RecivePointClickEvent);
        }

        public void Show(XWPointEditPage parentPage)
        {
            this.parentPage = parentPage;
            gameObject.SetActive(true);
            xwPathPropertyWin.Hide();
            // From here on, scene clicks go to RecivePointClickEvent instead of general object
            // selection; Hide reverses both.
            SelectObjectManager.Instance.SetActive(false);
            Register();
            ResetDisplay();
            InitDropDown();
            // With N paths, option N is the last one in sort order, so the window opens on it.
            // Setting value raises OnDropDownSelected only when it differs from the current value.
            curPathIndex = Singleton<PathManager>.Instance.GetPathControllers<XWPathController>().Count;
            xwPathDropDown.value = curPathIndex;
        }

        private void Hide()
        {
            // Gives each point back its own model sort, undoing the list positions written by
            // LoadPathList and ResetDisplay.
            foreach (XWPointController controller in parentPage.XWPointList)
            {
                controller.SetSort(controller.model.sort,true);
            }

            gameObject.SetActive(false);
            UnRegister();
            // The parent page resumes handling pointer-down events.
            parentPage.Register();
            SelectObjectManager.Instance.SetActive(true);
        }

        private void RecivePointClickEvent(object obj)
        {
            // Only clicks raised by a SelectPointAbility that has a model are taken; other senders
            // are ignored.
            PointerEvent e = obj as PointerEvent;
            if (e.sender is SelectPointAbility)
            {
                SelectPointAbility selectPointAbility = e.sender as SelectPointAbility;
                if (selectPointAbility.model != null)
                {
                    selectedPointModel = selectPointAbility.model as XWPointModel;
                    selectedPointCtrl = selectedPointModel.controller as XWPointController;
                    OnPointSelected();
                }
            }
        }

        private void OnPointSelected()
        {
            // Points can only be added to a selected path, and a point already marked used by
            // LoadPathList is refused with a tip.
            if (selectedXWPathCtrl == null)
            {
                PageManager.Instance.LoadPage(TipPage.PageName, "请先选择或者创建一个相位路径");
                return;
            }

            if (selectedPointModel.used)
            {
                PageManager.Instance.LoadPage(TipPage.PageName, "此相位点已经被使用");
                return;
            }

            // The mask blocks input until the server confirms. The point is only appended locally
            // then, and the list is rebuilt so the new point gets its position number.
            PageManager.Instance.LoadPage(UIMaskPage.PageName);
            NetApiFactory.GetFactor<XWPathNetApi>().AddPoint(selectedXWPathModel.netId
                , new List<long>() { selectedPointModel.netId }, () =>
                {
                    PageManager.Instance.UnLoadPage(UIMaskPage.PageName);
                    selectedXWPathCtrl.AddPoint(selectedPointModel);
                    ResetDisplay();
                    LoadPathList();
                });
        }

        public void OnItemDeleted(XWPointItem item)
        {
            // Removes the item's point on the server first. Locally it is then dropped from the
            // path, marked unused and given back its model sort, and the list is rebuilt.
            PageManager.Instance.LoadPage(UIMaskPage.PageName);
            NetApiFactory.GetFactor<XWPathNetApi>().DeletePoint(selectedXWPathModel.netId, new List<long>() { item.point.netId }, 
                () =>
                {
                    PageManager.Instance.UnLoadPage(UIMaskPage.PageName);
                    selectedXWPathCtrl.DeletePoint(item.point);
                    XWPointController pointController = item.point.controller as XWPointController;
                    pointController.SetUsed(false);
                    pointController.SetSort(item.point.sort,false);
                    ResetDisplay();
                    LoadPathList();
                });
        }

        private void OnCloseBtnClicked()
        {
            Hide();
        }

        private void OnAddPathBtnClicked()
        {
            // The new path is named from the default route name followed by its sort number (sort
            // 3 appends 3) and takes the default camera height and speed.
            int curSort = Singleton<PathManager>.Instance.GetNewSortNum<XWPathController>();
            XWPathModel model = new XWPathModel(
                ExhibitionHallConst.USER_DEFAULT_DATA.cameraRouteName + curSort,
                "漫游备注",
                curSort,
                ExhibitionHallConst.USER_DEFAULT_DATA.routeCameraHeight,
                ExhibitionHallConst.USER_DEFAULT_DATA.routeSpeed,
                0.01f,
                0,
                1,
                GameManager.Instance.cameraRig,
                false,
                GameManager.Instance.lan);

            PageManager.Instance.LoadPage<UIMaskPage>(UIMaskPage.PageName);
            
            // Saves the path, then fetches the stored record by the returned id. Only after that
            // is a local controller created and filled from the record, and the dropdown rebuilt
            // with the index set to the path count.
            NetApiFactory.GetFactor<XWPathNetApi>().AddPath(model,
                GameManager.Instance.currentExhibitionHall.id,
                GameManager.Instance.lan, data =>
                {
                    NetApiFactory.GetFactor<XWPathNetApi>().GetItem(data.id, backVo =>
                    {
                        PageManager.Instance.UnLoadPage(UIMaskPage.PageName);
                        selectedXWPathCtrl = Singleton<PathManager>.Instance.CreatePath(model, null) as XWPathController;
                        selectedXWPathCtrl.SetData(backVo);
                        selectedXWPathModel = selectedXWPathCtrl.model as XWPathModel;
                        curPathIndex = Singleton<PathManager>.Instance.GetPathControllers<XWPathController>().Count;
                        InitDropDown();
                        xwPathDropDown.value = curPathIndex;
                    });
                });
        }

        public void OnDeletePathBtnClicked()
        {
            if (selectedXWPathModel == null)
            {
                return;
            }

            PageManager.Instance.LoadPage(UIMaskPage.PageName);
            NetApiFactory.GetFactor<XWPathNetApi>().Remove(selectedXWPathModel.netId, () =>
            {
                PageManager.Instance.UnLoadPage(UIMaskPage.PageName);
                // The index DeletePath returns becomes the dropdown index shown after the rebuild.
                curPathIndex = Singleton<PathManager>.Instance.DeletePath(selectedXWPathCtrl.netId);
                selectedXWPathCtrl = null;
                selectedXWPathModel = null;
                InitDropDown();
                ResetDisplay();
                xwPathDropDown.value = curPathIndex;
            });
        }

        private void OnEdit()
        {
            if (selectedXWPathCtrl == null)
            {
                return;
            }
            
            xwPathPropertyWin.Show(this);
        }

        private void InitDropDown()
        {
            List<XWPathModel> models = Singleton<PathManager>.Instance.GetModels<XWPathModel>();
            List<Dropdown.OptionData> list = new List<Dropdown.OptionData>();
            // Index 0 is a placeholder with no path, so for i of 1 or more, option i is path i-1
            // in ascending sort order.
            list.Add(new PathDropDownData("请选择一条路径", null));
            foreach (XWPathModel path in models.OrderBy(path=>path.sort).ToList())
            {
                list.Add(new PathDropDownData(path.name, path));
            }

            xwPathDropDown.ClearOptions();
            xwPathDropDown.AddOptions(list);
        }

        public void UpdateDropName(string name)
        {
            // Renames the current option and also sets the caption directly, since the caption
            // shows the selected option's text.
            xwPathDropDown.options[xwPathDropDown.value].text = name;
            xwPathDropDown.captionText.text = name;
        }

        private void OnDropDownSelected(int value)
        {
            // Picking the placeholder changes nothing and leaves the previous path selected.
            if (value <= 0)
            {
                return;
            }
            
            // The previous path's items are cleared before the option is checked, so an option
            // with no path leaves the list empty.
            ResetDisplay();
            PathDropDownData option = xwPathDropDown.options[xwPathDropDown.value] as PathDropDownData;
            if (option.pathModel == null)
            {
                return;
            }

            selectedXWPathModel = option.pathModel as XWPathModel;
            selectedXWPathCtrl = selectedXWPathModel.controller as XWPathController;
            LoadPathList();
        }

        private List<XWPointItem> xwPointItemList = new List<XWPointItem>();
        /// <summary>
        /// Builds one pooled item per point of the selected path, in path order, numbered from 1.
        /// Each point is marked used and takes that number as its sort. Items are appended to
        /// xwPointItemList, so ResetDisplay must run first.
        /// </summary>
        private void LoadPathList()
        {
            // Dropdown selection does not change curPathIndex; only Show, adding a path and
            // deleting a path set it.
            if (curPathIndex <= 0)
            {
                return;
            }

            if (selectedXWPathModel == null)
            {
                return;
            }

            int index = 0;
            float lenth = 0;
            foreach (long pointId in selectedXWPathModel.pointList)
            {
                index++;
                
                XWPointItem item = MonoSingleton<PoolManager>.Instance.LoadItem<XWPointItem>(XWPointItem.PrefabName);
                xwPointItemList.Add(item);
                item.transform.SetParent(pointParent);
                XWPointController pointController = Singleton<PointManager>.Instance.GetPointController<XWPointController>(pointId);
                XWPointModel model = pointController.model as XWPointModel;
                item.Init(this,model,index);
                pointController.SetUsed(true);
                pointController.SetSort(index,false);
                if (lenth == 0)
                {
                    // Row height is read from the first item and used for every row.
                    lenth = item.GetComponent<RectTransform>().sizeDelta.y;
                }
            }

            // Example: rows 60 high and 5 points give 320. With an original height of 400 the area
            // stays 400; with 300 it grows to 320.
            float tempLenth = lenth * selectedXWPathModel.pointList.Count + 20;
            Vector2 newVector2 = new Vector2(bgOriginSizeDelta.x, bgOriginSizeDelta.y > tempLenth ? bgOriginSizeDelta.y : tempLenth);
            pointParent.GetComponent<RectTransform>().sizeDelta = newVector2;
        }

        /// <summary>
        /// Returns all list items to the pool and clears the used flag and sort (set to -1) on
        /// every point of the parent page, so Show must have set parentPage first.
        /// </summary>
        private void ResetDisplay()
        {
            foreach (XWPointItem item in xwPointItemList)
            {
                item.UnLoad();
            }
            
            xwPointItemList.Clear();
            
            foreach (XWPointController pointController in parentPage.XWPointList)
            {
                pointController.SetUsed(false);
                pointController.SetSort(-1,false);
            }
        }
    }
}
