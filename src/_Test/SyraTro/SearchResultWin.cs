/*
 * Lists search results as pooled items in one toggle group and shows the details of the selected
 * one. OnGotSearchResult returns old items to the pool and builds new ones, each reporting its
 * selection through OnVfileItemSelected, which fetches a detail text once per data id and caches
 * it in detailInfoDict. Confirm sends the selected id to the server and closes. Close empties the
 * cache and tells the parent SearchPage, and return first clears that page's trigger search
 * arguments.
 */
using FENVALIX.ExhibitionHall;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

namespace _Test.SyraTro
{
    public class SearchResultWin : MonoBehaviour
    {
        public Button returnBtn;
        public Button closeBtn;
        public Button confirmBtn;

        public Text detailText;
        public Transform itemParent;
        public ToggleGroup itemToggleGroup;

        /// <summary>
        /// Detail text per data id; emptied in OnClose, so after reopening, details are fetched
        /// again.
        /// </summary>
        private Dictionary<string, string> detailInfoDict = new Dictionary<string, string>();
        /// <summary>
        /// Data id of the selected item; reset to null for every new result list, and empty or null
        /// blocks confirm.
        /// </summary>
        private string selectedVfileDataId;

        private void Start()
        {
            confirmBtn.onClick.AddListener(OnConfirm);
            closeBtn.onClick.AddListener(OnClose);
            returnBtn.onClick.AddListener(OnReturn);
        }

        private void OnConfirm()
        {
            // Without a selection a confirm-style popup is shown and nothing is sent.
            if (string.IsNullOrEmpty(selectedVfileDataId))
            {
                PopWinPage popWinPage = PageManager.Instance.LoadPage<PopWinPage>(PopWinPage.PageName, "未选择场景");
                popWinPage.SetStyle(PopWinPage.PopWinStyle.POPWIN_STYLE_CONFIRM);
                return;
            }

            // The window closes only in the request's callback, so it stays open until the server
            // answers.
            NetApiFactory.GetFactor<VfileSearchNetApi>().NotifyServerChooseVfile(GameManager.Instance.searchSiteId, selectedVfileDataId, 
                ()=>{ OnClose(); });
        }

        private void OnClose()
        {
            detailInfoDict.Clear();
            transform.parent.GetComponent<SearchPage>().OnResultWinClose();
        }

        private void OnReturn()
        {
            PageManager.Instance.GetPage<SearchPage>(SearchPage.PageName).ClearTriggerSearchArgs();
            OnClose();
        }

        public void OnGotSearchResult(VfileSearchResultListBackVO searchResultListVO)
        {
            // Each old item is unloaded before pooling so its group, result and callback do not
            // carry over into its next use.
            foreach (SearchVfileResultItem item in itemParent.GetComponentsInChildren<SearchVfileResultItem>())
            {
                item.Unload();
                MonoSingleton<PoolManager>.Instance.UnLoadItem(item.gameObject, true);
            }

            foreach (VfileSearchResultBackVO vo in searchResultListVO.records)
            {
                SearchVfileResultItem item = MonoSingleton<PoolManager>.Instance.LoadItem<SearchVfileResultItem>(SearchVfileResultItem.Name);
                item.transform.parent = itemParent;
                item.Init(itemToggleGroup, vo);
                item.OnItemSelected = OnVfileItemSelected;
            }

            // Selection and detail text are cleared and toggles are switched off with sendCallback
            // false, so no selection callback fires for the fresh list.
            detailText.text = string.Empty;
            selectedVfileDataId = null;
            itemToggleGroup.SetAllTogglesOff(false);
        }

        private void OnVfileItemSelected(string vfileDataId)
        {
            selectedVfileDataId = vfileDataId;
            if (detailInfoDict.ContainsKey(vfileDataId))
            {
                detailText.text = detailInfoDict[vfileDataId];
            }
            else
            {
                // Two quick picks of the same uncached id send two requests; the later reply
                // stores its detail again, and a reply shows only while its id is still selected.
                NetApiFactory.GetFactor<VfileSearchNetApi>().GetVfileDetail(vfileDataId, (detailListVO) =>
                {
                    // Each record becomes one "name : value" line ending in CRLF; two records a=1
                    // and b=2 give "a : 1\r\nb : 2\r\n".
                    StringBuilder stringBuilder = new StringBuilder();
                    foreach (var detailVO in detailListVO.records)
                    {
                        stringBuilder.Append(detailVO.name + " : " + detailVO.value + "\r\n");
                    }
                    string detail = stringBuilder.ToString();
                    if (selectedVfileDataId == vfileDataId) detailText.text = detail;
                    detailInfoDict[vfileDataId] = detail;
                });
            }
        }
    }
}
