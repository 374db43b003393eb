/*
 * Shows one path in the selection popup as a row with its name, id and a type label chosen by
 * controller class. Init stores the owning window and the controller, and the add button later
 * passes that controller to the window's OnSelectPathItem. UnLoadItem returns the row to the pool.
 */
using FENVALIX.ExhibitionHall;
using MiriTor;
using UnityEngine;
using UnityEngine.UI;

namespace _Test.SyraTro
{
    /// <summary>
    /// 弹出框单条路径项
    /// </summary>
    public class SelectPathItem : MonoBehaviour
    {
        SelectPathWin parentWin;
        ABasePathController pathCtrl;

        /// <summary>
        /// 预制体路径
        /// </summary>
        public static readonly string PrefabName = "Items/Path/SelectPathItem";

        public Text pathName;
        public Text pathType;
        public Text pathId;
        public Button addPathBtn;

        // Start is called before the first frame update
        void Start()
        {
            // The lambda reads the fields when clicked, so it reports whatever controller the
            // latest Init stored.
            addPathBtn.onClick.AddListener(() =>
            {
                parentWin.OnSelectPathItem(pathCtrl);
            });
        }

        public void Init(SelectPathWin parentWin, ABasePathController ctrl, int sort)
        {
            this.parentWin = parentWin;
            pathCtrl = ctrl;

            // When the inspector references are unset, the texts are found by child name.
            if (pathName == null)
            {
                // These lookups are used only when the inspector left pathName unset.
                pathName = transform.Find("pathName").GetComponent<Text>();
                pathType = transform.Find("pathType").GetComponent<Text>();
                pathId = transform.Find("pathId").GetComponent<Text>();
            }

            // Only pathName is checked; the row is left unfilled if it could not be found.
            if (pathName == null)
            {
                Debug.LogError("pathName获取失败");
                return;
            }

            pathName.text = "路径名称："+ctrl.model.name;
            pathId.text = string.Format("路径ID：{0}",ctrl.model.netId);

            // A controller of any other class leaves pathType with its previous text.
            if (ctrl is XWPathController)
            {
                pathType.text = "相位路径";
            }
            else if (ctrl is RoamingPathController)
            {
                pathType.text = "漫游路径";
            }
            else if (ctrl is RotatePathController)
            {
                pathType.text = "旋转路径";
            }
        }


        /// <summary>
        /// 提供给页面调用的卸载方法
        /// </summary>
        public void UnLoadItem()
        {
            PoolManager.Instance.UnLoadItem(gameObject, true);
        }
    }
}
