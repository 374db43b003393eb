/*
 * Shows one point of a path being edited, with its order, name and delay, plus a delete button.
 * Init stores the editing window and the point and fills the labels; the delete button reports the
 * item to that window through OnItemDeleted. UnLoad empties the labels and point and returns the
 * object to the pool.
 */
using FENVALIX.Common;
using FENVALIX.ExhibitionHall;
using UnityEngine;
using UnityEngine.UI;

namespace _Test.SyraTro
{

    public class XWPointItem : MonoBehaviour
    {
        public static string PrefabName = "Items/Point/XWPointItem";

        public Button deleteBtn;

        public Text nameText;
        public Text delayText;

        XWPathEditWin parentPage;

        [HideInInspector]
        public XWPointModel point;

        private void Start()
        {
            deleteBtn.onClick.AddListener(OnDeleteBtnClicked);
        }

        public void Init(XWPathEditWin parentPage, XWPointModel point, int sort)
        {
            this.parentPage = parentPage;
            this.point = point;
            // E.g. sort 2 and name A give "[2]  A", and a delay of 3 gives "3秒".
            nameText.text = string.Format("[{0}]  {1}", sort, this.point.name);
            delayText.text = string.Format("{0}秒", point.delay);
            transform.localScale = Vector3.one;
        }

        private void OnDeleteBtnClicked()
        {
            if (parentPage == null)
            {
                return;
            }
            parentPage.OnItemDeleted(this);
        }

        public void UnLoad()
        {
            nameText.text = string.Empty;
            delayText.text = string.Empty;
            point = null;
            Resources.UnloadUnusedAssets();
            MonoSingleton<PoolManager>.Instance.UnLoadItem(this.gameObject);
        }
    }
}
