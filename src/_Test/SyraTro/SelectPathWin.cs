/*
 * Fills a scroll list with one pooled SelectPathItem for each path controller that is not a group
 * path, rebuilding it on each enable. A click on a row comes back through OnSelectPathItem and is
 * passed on to the child list window.
 */
using FENVALIX.ExhibitionHall;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace _Test.SyraTro
{
    public class SelectPathWin : MonoBehaviour
    {
        /// <summary>
        /// 页面名称
        /// </summary>
        public static readonly string PageName = "SelectPathPage";

        public GroupPathChildListWin parentPage;
        public ScrollRect scrollRect;

        List<SelectPathItem> itemList = new List<SelectPathItem>();


        /// <summary>
        /// Runs on every activation, so the list reflects the manager's controllers at that moment.
        /// </summary>
        public void OnEnable()
        {
            //显示当前页面
            gameObject.SetActive(true);

            //卸载所有子项
            foreach (var item in itemList)
            {
                // Rows from the previous activation go back to the pool before the rebuild.
                item.UnLoadItem();
            }
            itemList.Clear();

            var pathItemsCtrl = Singleton<PathManager>.Instance.GetAllController();
            foreach (var ctrl in pathItemsCtrl)
            {
                if (ctrl is GroupPathController)
                {
                    // Group paths are never offered as choices.
                    continue;
                }

                SelectPathItem item = PoolManager.Instance.LoadItem<SelectPathItem>(SelectPathItem.PrefabName);
                // The running count gives rows the values 0, 1, 2 in order.
                item.Init(this, ctrl, itemList.Count);
                item.transform.SetParent(scrollRect.content);
                // Position and scale are reset after parenting so each row sits cleanly in the
                // scroll content.
                item.transform.localPosition = Vector3.zero;
                item.transform.localScale = Vector3.one;

                itemList.Add(item);
            }
        }



        /// <summary>
        /// 单个路径项被点击时
        /// </summary>
        /// <param name="pathCtrl"></param>
        internal void OnSelectPathItem(ABasePathController pathCtrl)
        {
            // If parentPage is unset, the selection is dropped.
            parentPage?.OnSinglePathSelected(pathCtrl);
        }
    }
}
