/*
 * Lists the current user's own elements. Show releases any previously listed items, switches the
 * camera state off, covers the UI with a mask and requests page 1 with up to 999 records. The
 * callback removes the mask and, for each record, takes a pooled item, places it under content
 * with reset position and scale, and initialises it from the record. Hide releases the items and
 * switches the camera state back on.
 */
using System;
using System.Collections.Generic;
using FENVALIX.Common;
using FENVALIX.ExhibitionHall;
using UnityEngine;
using UnityEngine.UI;

namespace _Test.SyraTro
{
    public class MyElementPublishPageAPP : BasePage
    {
        /// <summary>
        /// 我的己元界面
        /// </summary>
        public static readonly string PageName = "MyElementPublishPageAPP";

        public Button closeBtn;
        public Transform content;

        /// <summary>
        /// Items currently shown, kept so Show and Hide can release them.
        /// </summary>
        private List<MyElementItem> itemList = new List<MyElementItem>();

        void Awake()
        {
            closeBtn.onClick.AddListener(OnCloseBtn);
        }

        private void OnCloseBtn()
        {
            Hide();
        }

        public override void Show(object args, Action<object> action)
        {
            gameObject.SetActive(true);
            foreach(MyElementItem item in itemList)
            {
                item.UnLoad();
            }
            itemList.Clear();
            GameManager.Instance.SwitchCameraStates(false);
            PageManager.Instance.LoadPage(UIMaskPage.PageName, null);
            NetApiFactory.GetFactor<BaoElementNetApi>().MyElementListGet(1, 999, (dataList) =>
            {
                PageManager.Instance.UnLoadPage(UIMaskPage.PageName);
                for (int i = 0; i < dataList.records.Length; i++)
                {
                    MyElementItem myListItemViewItem =
                        PoolManager.Instance.LoadItem<MyElementItem>(MyElementItem.PrefabName);
                    itemList.Add(myListItemViewItem);
                    //////设置父对象
                    myListItemViewItem.transform.SetParent(content);
                    myListItemViewItem.transform.localPosition = Vector3.zero;
                    myListItemViewItem.transform.localScale = Vector3.one;
                    myListItemViewItem.Init(dataList.records[i]);
                }
            });
        }


        public override void Hide()
        {
            foreach(MyElementItem item in itemList)
            {
                item.UnLoad();
            }
            itemList.Clear();
            GameManager.Instance.SwitchCameraStates(true);
            gameObject.SetActive(false);
        }
    }
}
