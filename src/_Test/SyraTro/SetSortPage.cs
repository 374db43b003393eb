/*
 * Lets the user pick a sort number for one object. Show builds a pooled toggle for every number
 * from 1 to one past the highest, checks the object's current number and disables numbers held by
 * other objects. Confirm passes the chosen int to the callback from Show. The all-zero button
 * re-enables every item, selects the disable value, asks the caller to clear the space's sort ids
 * and closes without calling that callback.
 */
using System;
using System.Collections.Generic;
using FENVALIX.ExhibitionHall;
using UnityEngine;
using UnityEngine.UI;

namespace _Test.SyraTro
{
    public class SetSortPage : BasePage
    {
        public static string PageName = "SetSortPage";

        /// <summary>
        /// disableSort is the value the disable button offers. selectedObjSort is the edited
        /// object's current number. curSortList holds the numbers already in use in the space.
        /// </summary>
        public class SetSortArg
        {
            public int disableSort;
            public int selectedObjSort;
            public long spaceId;
            public Action<long> clearSortIdAction; 
            public List<int> curSortList;
        }

        public GameObject idItemParentGo;
        public ToggleGroup toggleGroup;
        public UnityEngine.UI.Text curSelectedText;
        public UnityEngine.UI.Button disableIdButton;
        public UnityEngine.UI.Button confirmButton;
        public UnityEngine.UI.Button cancelButton;
        public UnityEngine.UI.Button allZeroBtn;

        int curSelectedId;
        Action<object> onConfirmAction;
        int disableId;
        long spaceId;
        SetSortArg curArg;
        
        List<SetSortPageItem> itemList = new List<SetSortPageItem>();

        void Awake()
        {
            // The disable, confirm and cancel buttons are optional. allZeroBtn is required.
            disableIdButton?.onClick.AddListener(OnDefaultIdClick);
            confirmButton?.onClick.AddListener(OnConfirm);
            cancelButton?.onClick.AddListener(OnCancel);
            allZeroBtn.onClick.AddListener(OnAllZero);
            curSelectedText.text = "0";
        }

        /// <summary>
        /// Returns the larger of the list's count and its highest entry. For example, [1,2,5] gives
        /// 5, [1,1,1,1] gives 4, and an empty list gives 0.
        /// </summary>
        protected int GetItemCntByCurSortList(List<int> curSortList)
        {
            var itemNum = curSortList.Count;
            foreach (var num in curSortList)
            {
                if (num > itemNum)
                {
                    itemNum = num;
                }
            }

            return itemNum;
        }
        
        public override void Show(object args, Action<object> action)
        {
            if (toggleGroup == null)
            {
                // With no toggle group or with wrong arguments, the callback receives -1 and the
                // page is not shown.
                action.Invoke(-1);
                return;
            }
            
            var arg = args as SetSortArg;
            if (arg == null)
            {
                action.Invoke(-1);
                return;
            }

            curArg = arg;

            // Returns items left from an earlier Show to the pool before new ones are built.
            Reset();
            
            this.gameObject.SetActive(true);
            disableId = arg.disableSort;
            spaceId = arg.spaceId;

            disableIdButton.GetComponentInChildren<UnityEngine.UI.Text>().text = disableId.ToString();
            curSelectedId = disableId;
            curSelectedText.text = disableId.ToString();
            
            if (idItemParentGo == null)
            {
                idItemParentGo = toggleGroup.gameObject;
            }

            var itemNum = GetItemCntByCurSortList(arg.curSortList);
            // Adds one spare number past the highest. For example, [1,2,5] builds items 1 to 6.
            for (int i = 1; i <= itemNum + 1; i++)
            {
                var newPageItem = PoolManager.Instance.LoadItem<SetSortPageItem>(SetSortPageItem.PrefabName);
                itemList.Add(newPageItem);
                newPageItem.gameObject.transform.parent = idItemParentGo.transform;
                newPageItem.gameObject.GetComponent<Toggle>().group = toggleGroup;
                newPageItem.SetSortPage(this);
                newPageItem.SetDisplayId(i);
                if (i == arg.selectedObjSort)
                {
                    newPageItem.SetToggled();
                }
            }

            // The item for number n sits at index n-1. Numbers used by other objects are disabled,
            // while the disable value and the object's own number stay selectable.
            foreach (var sort in arg.curSortList)
            {
                if (sort != arg.disableSort &&
                    sort != arg.selectedObjSort)
                {
                    itemList[sort - 1].SetInteractable(false);
                }
            }
            
            // The callback is stored only after every item is built.
            onConfirmAction = action;
        }
        
        /// <summary>
        /// Returns items to the pool. onConfirmAction and curArg are kept until the next Show.
        /// </summary>
        public override void Hide()
        {
            foreach (var item in itemList)
            {
                item.Reset();
                PoolManager.Instance.UnLoadItem(item.gameObject);
            }
            itemList.Clear();
            
            this.gameObject.SetActive(false);
        }

        void Reset()
        {
            foreach (var item in itemList)
            {
                item.Reset();
                PoolManager.Instance.UnLoadItem(item.gameObject);
            }
            itemList.Clear();
            curSelectedText.text = "0";
        }

        /// <summary>
        /// Records the chosen number and shows it in curSelectedText.
        /// </summary>
        public void SetCurSelectedId(int id)
        {
            curSelectedId = id;
            curSelectedText.text = id.ToString();
        }

        void OnDefaultIdClick()
        {
            curSelectedId = disableId;
            curSelectedText.text = disableId.ToString();
        }

        void OnConfirm()
        {
            // The int is boxed as an object for the callback.
            onConfirmAction?.Invoke(curSelectedId);
            Hide();
        }
        
        void OnCancel()
        {
            Hide();
        }

        /// <summary>
        /// Order: re-enable every item, select the disable value through the button's listeners,
        /// pass curArg.spaceId to clearSortIdAction, then hide. onConfirmAction is not invoked.
        /// </summary>
        void OnAllZero()
        {
            foreach (var item in itemList)
            {
                item.SetInteractable(true);
            }

            disableIdButton.onClick.Invoke();
            
            curArg.clearSortIdAction?.Invoke(curArg.spaceId);

            Hide();
        }
    }
}
