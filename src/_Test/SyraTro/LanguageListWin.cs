/*
 * Same flow as the currency list, but for the hall's languages. Every Show clears the pooled
 * items, then either hides or fetches the list, builds one LanguageItem per record and recolors
 * them.
 */
using System.Collections.Generic;
using FENVALIX.ExhibitionHall;
using UnityEngine;
using UnityEngine.UI;

namespace _Test.SyraTro
{
    public class LanguageListWin : MonoBehaviour
    {
        public Transform parent;
        List<LanguageItem> languageItemList = new List<LanguageItem>();
        public void Show(Toggle to, bool show)
        {

            ClearList();
            if (!show)
            {
                gameObject.SetActive(false);
                return;
            }

            FENVALIX.ExhibitionHall.NetApiFactory.GetFactor<LanguageNetApi>().GetList(GameManager.Instance.currentExhibitionHall.id, (LanguageListBackVO list) =>
            {
                foreach (LanguageBackVO item in list.records)
                {
                    LanguageItem lanItem = MonoSingleton<PoolManager>.Instance.LoadItem<LanguageItem>(LanguageItem.ItemName);
                    lanItem.transform.SetParent(parent);
                    languageItemList.Add(lanItem);
                    lanItem.Init(to, item);
                }

                FindChooseItem();
                // Unlike the currency list, this window is shown even when the list comes back
                // empty.
                gameObject.SetActive(true);
            });
        }

        private void FindChooseItem()
        {
            foreach (LanguageItem item in languageItemList)
            {
                item.ChangeTextColor(item.code);
            }
        }

        /// <summary>
        /// Returns each item to the pool through Unload and empties the list, so a later Show
        /// starts fresh.
        /// </summary>
        void ClearList()
        {
            foreach (LanguageItem lanItem in languageItemList)
            {
                lanItem.Unload();
            }
            languageItemList.Clear();
        }
    }
}
