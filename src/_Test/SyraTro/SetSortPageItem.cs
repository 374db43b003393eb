/*
 * Toggle row in a SetSortPage list that shows a display id and reports it to its page when
 * switched on. SetSortPage must link the page before the toggle turns on. Reset returns the row to
 * an empty, off and interactable state for reuse.
 */
using UnityEngine;
using UnityEngine.UI;

namespace _Test.SyraTro
{
    public class SetSortPageItem : MonoBehaviour
    {
        public static string PrefabName = "Items/SetSortPageItem";

        public Text idText;

        Toggle toggle;

        SetSortPage setSortPage;

        int displayId;

        void Awake()
        {
            this.toggle = GetComponent<Toggle>();
            toggle.onValueChanged.AddListener(OnSelected);
        }

        void Start()
        {

        }

        void Update()
        {

        }

        public void Reset()
        {
            toggle.interactable = true;
            // Turning the toggle off fires OnSelected(false), which does nothing, so clearing
            // setSortPage on the next line is fine.
            toggle.isOn = false;

            setSortPage = null;
            displayId = 0;
            idText.text = "";
        }

        /// <summary>
        /// 设置关联的Page
        /// </summary>
        /// <param name="page"></param>
        public void SetSortPage(SetSortPage page)
        {
            setSortPage = page;
        }

        /// <summary>
        /// 设置display ID
        /// </summary>
        /// <param name="id"></param>
        public void SetDisplayId(int id)
        {
            displayId = id;
            idText.text = id.ToString();
        }

        /// <summary>
        /// 设置是否可用
        /// </summary>
        /// <param name="interactable"></param>
        public void SetInteractable(bool interactable)
        {
            toggle.interactable = interactable;
        }

        public void SetToggled()
        {
            // Setting isOn fires OnSelected only when the value changes, so an item that is
            // already on does not report its id again.
            toggle.isOn = true;
            toggle.Select();
        }

        void OnSelected(bool isSelected)
        {
            if(isSelected)
            {
                setSortPage.SetCurSelectedId(displayId);
            }
        }
    }
}
