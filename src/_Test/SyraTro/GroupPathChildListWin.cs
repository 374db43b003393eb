/*
 * Keeps a scrolling list of rows for the child paths of one group path, taking rows from
 * PoolManager and returning them with UnLoadItem. Show binds the window to a group path controller
 * and rebuilds the rows from its model's childList. Adding and deleting go through
 * GroupPathChildNetApi, with a mask page shown during the request. The controller, the row list
 * and the parent page's child count change only in the success callback.
 */
using FENVALIX.ExhibitionHall;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace _Test.SyraTro
{
    public class GroupPathChildListWin : MonoBehaviour
    {
        public ScrollRect scrollRect;

        private GroupPathEditPage parentPage;

        private GroupPathController curGroupPathCtrl;

        private GroupPathModel curGroupPathModel;

        List<GroupPathChildListItem> itemList = new List<GroupPathChildListItem>();


        /// <summary>
        /// 清理
        /// </summary>
        public void Clear()
        {
            // Each row goes back to the pool before the list is emptied.
            foreach (var item in itemList)
            {
                item.UnLoadItem();
            }
            itemList.Clear();
        }

        /// <summary>
        /// Enabling the window empties it; Show activates the window first and then refills it.
        /// </summary>
        private void OnEnable()
        {
            Clear();
        }
        /// <summary>
        /// 组合路径窗口打开
        /// </summary>
        /// <param name="parentPage"></param>
        public void Show(GroupPathEditPage parentPage, GroupPathController ctrl)
        {
            gameObject.SetActive(true);
            this.parentPage = parentPage;
            curGroupPathCtrl = ctrl;
            curGroupPathModel = ctrl.GetModel<GroupPathModel>();

            foreach (var item in itemList)
            {
                item.UnLoadItem();
            }
            itemList.Clear();

            // One row per child entry; these rows get no completion callback.
            foreach (var childBackvo in ctrl.GetModel<GroupPathModel>().childList)
            {
                GroupPathChildListItem item = PoolManager.Instance.LoadItem<GroupPathChildListItem>(GroupPathChildListItem.PrefabName);
                item.transform.SetParent(scrollRect.content);
                item.SetParent(this);
                item.Init(childBackvo, null);
                itemList.Add(item);
            }
        }
        /// <summary>
        /// 路径被选择时候触发
        /// </summary>
        public void OnSinglePathSelected(ABasePathController ctrl)
        {
            // Adding needs a group path bound by Show; without one, only a tip is shown.
            if (curGroupPathCtrl == null)
            {
                PageManager.Instance.LoadPage(TipPage.PageName, "请先选择一条组合路径");
                return;
            }
            PageManager.Instance.LoadPage(UIMaskPage.PageName);
            NetApiFactory.GetFactor<GroupPathChildNetApi>().Add(ctrl.model, curGroupPathCtrl.netId, (childBackVo) =>
            {
                PageManager.Instance.UnLoadPage(UIMaskPage.PageName);

                // The controller and the new row get the child record returned by the server.
                curGroupPathCtrl.AddPath(childBackVo);

                GroupPathChildListItem item = PoolManager.Instance.LoadItem<GroupPathChildListItem>(GroupPathChildListItem.PrefabName);
                item.transform.SetParent(scrollRect.content);
                item.transform.localPosition = Vector3.zero;
                item.transform.localScale = Vector3.one;
                item.SetParent(this);
                item.Init(childBackVo, OnItemSelected);
                itemList.Add(item);

                parentPage.UpdateChildCount(curGroupPathCtrl);
            });
        }

        /// <summary>
        /// 删除组件
        /// </summary>
        /// <param name="groupPathChildListItem"></param>
        public void DeleteItem(GroupPathChildListItem groupPathChildListItem)
        {
            // The child is deleted on the server by its id. Only after the call succeeds is the
            // row removed from the controller and the list, the count refreshed, the row unloaded
            // and a success tip shown.
            GroupPathChildBackVO childBakVo = groupPathChildListItem.childBackvo;
            PageManager.Instance.LoadPage(UIMaskPage.PageName);

            NetApiFactory.GetFactor<GroupPathChildNetApi>().Delete(childBakVo.id, () =>
            {
                PageManager.Instance.UnLoadPage(UIMaskPage.PageName);

                curGroupPathCtrl.DeletePath(childBakVo);

                itemList.Remove(groupPathChildListItem);

                parentPage.UpdateChildCount(curGroupPathCtrl);

                groupPathChildListItem.UnLoadItem();
                PageManager.Instance.LoadPage(TipPage.PageName, "删除成功");
            });
        }

        private void OnItemSelected(object backVo)
        {
        }
    }
}
