/*
 * Pooled list row for the element picker. Init fills the labels from an ElementBackVO, marks the
 * row as used when any panel or slot model references the element's id, and sets the toggle from
 * the owning page's selection. Toggle changes and the picture button report back to that page.
 * UnLoad clears the row's references before returning it to PoolManager.
 */
using FENVALIX.ExhibitionHall;
using UnityEngine;
using UnityEngine.UI;

namespace _Test.SyraTro
{
    /// <summary>
    /// 成员选择界面子项
    /// </summary>
    public class ConnectElementItem : MonoBehaviour
    {

        //排序
        public Text sortText;
        public Toggle toggle;
        //成员名字
        public Text nameText;
        public Text codeText;
        public Text usedText;

        private ElementBackVO elementVo;
        private ConnectElementPage page;
        public Button showPicBtn;
        private void Start()
        {
            // Listeners are attached in Start. On a pooled item whose Start has already run, the
            // isOn assignment in Init calls OnSelect with the new element whenever the value
            // changes.
            toggle.onValueChanged.AddListener(OnSelect);
            showPicBtn.onClick.AddListener(OnShowInfo);
        }

        private void Update()
        {

        }

        private void OnShowInfo()
        {
            page.ShowInfo(elementVo);
        }

        private void OnSelect(bool isOn)
        {
            page.OnSelectItem(elementVo, isOn);
        }

        //初始化方法
        public void Init(ElementBackVO elementVo, ConnectElementPage page)
        {
            this.page = page;
            this.elementVo = elementVo;
            sortText.text = elementVo.sort.ToString();
            nameText.text = elementVo.name;
            codeText.text = elementVo.code;
            // Shows a check mark for elements already linked in the scene, and nothing otherwise.
            usedText.text = isUsed() ? "√" : "";
            toggle.isOn = page.HasSelected(elementVo);
        }
        public void SetGroup(ToggleGroup group)
        {
            toggle.group = group;
        }
        /// <summary>
        /// 放回对象池
        /// </summary>
        public void UnLoad()
        {
            nameText.text = string.Empty;
            elementVo = null;
            page = null;
            // Dropping the group before pooling keeps a reused row out of the ToggleGroup when it
            // is later used in multi-select mode.
            toggle.group = null;
            MonoSingleton<PoolManager>.Instance.UnLoadItem(this.gameObject, true);
        }

        private bool isUsed()
        {
            bool isUsed = false;
            // Panels are searched first, and slots only when no panel matches.
            isUsed = MPanelManager.Instance.GetAllMPanelModels().Find(model => { return model.elementId == elementVo.id; }) != null;
            if (isUsed)
            {
                return isUsed;
            }
            isUsed = SlotManager.Instance.GetAllSlotModels().Find(model => { return model.elementId == elementVo.id; }) != null;
            return isUsed;
        }
    }
}
