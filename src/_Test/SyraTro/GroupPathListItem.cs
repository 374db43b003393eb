/*
 * Shows one group path as a row with its name, id and child count, and deletes it after a
 * confirmation popup. Init binds the row to a GroupPathController and fills all three texts, while
 * UpdateCount later refreshes only the count. A confirmed delete is handed to
 * GroupPathEditPage.DeletePath.
 */
using FENVALIX.ExhibitionHall;
using System;
using MiriTor;
using UnityEngine;
using UnityEngine.UI;

namespace _Test.SyraTro
{
    public class GroupPathListItem : NineButton
    {
        /// <summary>
        /// 预制体路径
        /// </summary>
        public static string PrefabName = "Items/Path/GroupPathListItem";

        public Button deleteBtn; // 删除按钮
        /// <summary>
        /// Found on the first confirmed delete and reused afterwards.
        /// </summary>
        GroupPathEditPage parentPage;
        public Text pathName;
        public Text pathId;
        public Text pathChildCount;

        [HideInInspector]
        public GroupPathController curGroupPathctrl;

        // Start is called before the first frame update
        void Start()
        {
            //注册删除按钮事件
            deleteBtn.onClick.AddListener(() =>
            {
            //创建一个弹窗询问用户是否确定删除该路径
                PageManager.Instance.LoadPage(PopWinPage.PageName, "确定删除路径？", delegate (object confirm)
                 {
                     // The popup's result is unboxed as bool; only true deletes, and a null or
                     // non-bool value throws.
                     if ((bool)confirm)
                     {
                         if (parentPage == null)
                         {
                             parentPage = PageManager.Instance.GetPage<GroupPathEditPage>(GroupPathEditPage.PageName);
                         }
                         parentPage.DeletePath(this);
                     }
                 });
            });
        }

        public override void Init(object args, Action<object> onComplete)
        {
            base.Init(args, onComplete);

            // args must be a GroupPathController, otherwise curGroupPathctrl is null and GetModel
            // throws.
            curGroupPathctrl = args as GroupPathController;
            var model = curGroupPathctrl.GetModel<GroupPathModel>();

            pathName.text = "名称：" + model.name;
            pathId.text = string.Format("路径id：{0}", model.netId);
            pathChildCount.text = string.Format("子路劲数量：{0}", model.childList.Count);
            // SetParent in the page keeps world scale by default, so local scale is reset to one
            // here.
            transform.localScale = Vector3.one;
        }

        internal void UpdateCount()
        {
            // Rereads the live child list from the model, so the count reflects changes made after
            // Init.
            var count = curGroupPathctrl.GetModel<GroupPathModel>().childList.Count;
            pathChildCount.text = string.Format("子路劲数量：{0}", count);
        }
    }
}
