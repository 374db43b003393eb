/*
 * Dropdown, driven by a toggle, that lists the currencies of the current exhibition hall. Each
 * Show first returns the earlier items to the pool, then either hides or requests the list. For
 * each record it builds one pooled CurrencyItem under parent and passes the toggle on to that
 * item.
 */
using System.Collections.Generic;
using FENVALIX.ExhibitionHall;
using UnityEngine;
using UnityEngine.UI;
using static UnityEngine.UI.Toggle;

namespace _Test.SyraTro
{
    public class CurrencyListWin : MonoBehaviour
    {
        public Transform parent;
        /// <summary>
        /// Items made by the last request; ClearList unloads them before any rebuild.
        /// </summary>
        List<CurrencyItem> currencyItemList = new List<CurrencyItem>();

        public void Show(Toggle to, bool show)
        {
            ClearList();
            if (!show)
            {
                gameObject.SetActive(false);
                return;
            }

            FENVALIX.ExhibitionHall.NetApiFactory.GetFactor<CurrencyNetApi>().GetList(GameManager.Instance.currentExhibitionHall.id, (CurrencyListBackVO list) =>
            {
                foreach (CurrencyBackVO item in list.records)
                {
                    CurrencyItem lanItem = MonoSingleton<PoolManager>.Instance.LoadItem<CurrencyItem>("Items/CurrencyItem");
                    lanItem.transform.SetParent(parent);
                    currencyItemList.Add(lanItem);
                    lanItem.Init(to, item);
                }

                FindChooseItem();
                // The window only appears when the server sent back at least one record.
                if (list.records != null && list.records.Length > 0)
                {
                    gameObject.SetActive(true);
                }
            });

        }


        private void FindChooseItem()
        {
            // Skips recoloring when no currency has been chosen yet.
            if (GameManager.Instance.currency == null)
            {
                return;
            }
            foreach (CurrencyItem item in currencyItemList)
            {
                item.ChangeTextColor(item.code);
            }
        }



        void ClearList()
        {
            foreach (CurrencyItem lanItem in currencyItemList)
            {
                lanItem.Unload();
            }
            currencyItemList.Clear();
        }
    }

}
