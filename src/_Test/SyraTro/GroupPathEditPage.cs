/*
 * Lists every group path held by the path manager as pooled list items, and lets the user add a
 * new group path through a network call, delete one, or pick one to show its child paths in the
 * child list window. itemList mirrors the rows on screen: Show rebuilds it, CreatePath adds to it,
 * DeletePath removes from it, and UpdateChildCount searches it. Show registers the button
 * listeners and Hide removes them, so the two must alternate or each click would run twice.
 * Closing is refused while any group path has no child path.
 */
using FENVALIX.ExhibitionHall;
using System;
using System.Collections.Generic;
using MiriTor;
using UnityEngine;
using UnityEngine.UI;

namespace _Test.SyraTro
{
    /// <summary>
    /// 组合路径编辑面板
    /// </summary>
    public class GroupPathEditPage : BasePage
    {
        public Button closeBtn; //关闭按钮
        public Button addPathBtn; //添加路径按钮

        private GroupPathModel selectedPathModel; // 存储选中的组合路径模型
        /// <summary>
        /// GroupPathListItem uses this name to look the page up through PageManager.GetPage when it
        /// has no reference to the page yet.
        /// </summary>
        public static string PageName = "PathPoint/GroupPathEditPage";

        GroupPathController selectedPathCtrl; //当前选择的控制器
        /// <summary>
        /// Holds only the rows made by CreatePath, in creation order; rows are matched by
        /// reference, not by path id.
        /// </summary>
        List<GroupPathListItem> itemList = new List<GroupPathListItem>(); //存储所有组合路径列表项

        public GroupPathChildListWin groupPathChildListWin; //子路径列表面板

        public Transform groupPathParent; //组合路径子物体父对象

        //注册事件
        private void Register()
        {
            closeBtn.onClick.AddListener(OnCloseBtnClicked);
            addPathBtn.onClick.AddListener(OnAddPathBtnClicked);
        }

        //取消事件
        private void UnRegister()
        {
            closeBtn.onClick.RemoveListener(OnCloseBtnClicked);
            addPathBtn.onClick.RemoveListener(OnAddPathBtnClicked);
        }

        /// <summary>
        /// Called from a row's confirmed delete. The path is removed from the manager by netId,
        /// then the row leaves itemList and goes back through UnLoadItem. If the row's data is not
        /// a GroupPathController, currentCtrl is null and reading netId throws.
        /// </summary>
        internal void DeletePath(GroupPathListItem item)
        {
            var currentCtrl = item.GetData() as GroupPathController;

            Singleton<PathManager>.Instance.DeletePath(currentCtrl.netId);
            itemList.Remove(item);
            // The child window is cleared whichever path it was showing, since it may be showing
            // the one just deleted.
            groupPathChildListWin.Clear();

            item.UnLoadItem();
        }

        //显示本页面
        public override void Show(object args, Action<object> action)
        {
            Register();

            //显示当前物体
            gameObject.SetActive(true);

            //首先卸载所有子物体
            foreach (var item in itemList)
            {
                // Old rows are unloaded and the list emptied before rebuilding, so a repeated Show
                // does not leave duplicate rows.
                item.UnLoadItem();
            }
            itemList.Clear();

            var allGroupPath = Singleton<PathManager>.Instance.GetPathControllers<GroupPathController>();

            foreach (var item in allGroupPath)
            {
                CreatePath(item.GetModel<GroupPathModel>());
            }
        }

        //隐藏面板
        public override void Hide()
        {
            gameObject.SetActive(false);
            groupPathChildListWin.Clear();
            UnRegister();
        }

        /// <summary>
        /// 关闭按钮
        /// </summary>
        private void OnCloseBtnClicked()
        {
            //检查目前所有的路径数量是否大于零
            var allGroupPath = Singleton<PathManager>.Instance.GetPathControllers<GroupPathController>();
            // Example: three group paths with 2, 0 and 1 children give one empty controller, so
            // the popup appears and the page stays open.
            var emptyGroupPathControllers = allGroupPath.FindAll((ctrl) => { return ctrl.GetModel<GroupPathModel>().childList.Count == 0 ; } );
            if (emptyGroupPathControllers.Count != 0)
            {
                PageManager.Instance.LoadPage(PopWinPage.PageName, "请确保每条组合路径至少有一条子路径" ,null);
                return;
            }

            // The top bar is loaded only after the check passes, and the page then hides itself.
            PageManager.Instance.LoadPage("TopBarPage", null, null);

            Hide();
        }



        private void OnAddPathBtnClicked()
        {
            //创建一个路径
            GroupPathModel model = new GroupPathModel(Singleton<PathManager>.Instance.GetNewSortNum<GroupPathController>());
            // The mask page covers the UI while the request runs and is removed only inside the
            // success callback below.
            PageManager.Instance.LoadPage(UIMaskPage.PageName, null, null);
            NetApiFactory.GetFactor<GroupPathNetApi>().Add(GameManager.Instance.currentExhibitionHall.id, model, delegate (GroupPathBackVO data)
            {
                // The manager registers the new path first; CreatePath then reads model.controller
                // to build the row.
                Singleton<PathManager>.Instance.CreatePath(model, null);
                CreatePath(model);
                PageManager.Instance.UnLoadPage(UIMaskPage.PageName);
            });
        }

        /// <summary>
        /// 更新组合路径下的子路径数量
        /// </summary>
        internal void UpdateChildCount(GroupPathController pathCtrl)
        {
            // Linear search by controller reference; only the first match is refreshed, and a
            // controller with no row does nothing.
            foreach (var item in itemList)
            {
                if (item.curGroupPathctrl == pathCtrl)
                {
                    item.UpdateCount();
                    return;
                }
            }
        }

        /// <summary>
        /// Given to every row as its selection callback; data that is not a GroupPathController is
        /// ignored.
        /// </summary>
        public void OnPathSelected(object data)
        {
            if (data is GroupPathController)
            {
                var pathCtrl = data as GroupPathController;
                groupPathChildListWin.Show(this, pathCtrl);
            }
        }

        /// 创建组合路径
        private void CreatePath(GroupPathModel model)
        {
            // The pooled row is parented under groupPathParent and bound to the model's controller
            // and to OnPathSelected.
            var item = PoolManager.Instance.LoadItem<GroupPathListItem>(GroupPathListItem.PrefabName);
            item.transform.SetParent(groupPathParent);
            
            item.Init(model.controller, OnPathSelected);
            itemList.Add(item);
        }


    }
}
