/*
 * Shows one child path of a group path as a list row. Init looks up the path by the child's
 * routeId and fills in its name, id and a type label. The delete button asks for confirmation and
 * then passes the row to its parent window's DeleteItem. SetParent has to run first for a delete
 * to reach the window.
 */
using FENVALIX.ExhibitionHall;
using MiriTor;
using UnityEngine;
using UnityEngine.UI;

namespace _Test.SyraTro
{
    public class GroupPathChildListItem : NineButton
    {
        public static string PrefabName = "Items/Path/GroupPathChildListItem";

        public Button deleteBtn;

        private GroupPathChildListWin parentWin;

        public Text pathNam;
        public Text pathId;
        public Text pathType;

        [HideInInspector]
        public GroupPathChildBackVO childBackvo;
        void Start()
        {
            deleteBtn.onClick.AddListener(() =>
            {
                PageManager.Instance.LoadPage(PopWinPage.PageName, "确定删除路径？", confirm =>
                {
                    if ((bool)confirm)
                    {
                        // A confirmed delete does nothing when the row has no child data or no
                        // parent window.
                        if (childBackvo != null)
                        {
                            parentWin?.DeleteItem(this);
                        }
                    }
                });
            });
        }

        public override void SetParent(object obj)
        {
            base.SetParent(obj);
            parentWin = obj as GroupPathChildListWin;
        }
        public override void Init(object args, System.Action<object> onComplete)
        {
            base.Init(args, onComplete);
            childBackvo = args as GroupPathChildBackVO;

            ABasePathModel path = Singleton<PathManager>.Instance.GetModel<ABasePathModel>(childBackvo.routeId);
            pathNam.text = "名称：" + path.name;
            pathId.text = string.Format("路径ID：{0}", path.netId);
            // The type text is picked by path subclass; any other type keeps the label's previous
            // text.
            if (path is XWPathModel)
            {
                pathType.text = "相位路径";
            }
            else if (path is RoamingPathModel)
            {
                pathType.text = "漫游路径";
            }
            else if (path is RotatePathModel)
            {
                pathType.text = "旋转路径";
            }
            // Scale is reset to one after the row is placed under the scroll content.
            transform.localScale = Vector3.one;
        }
    }
}
