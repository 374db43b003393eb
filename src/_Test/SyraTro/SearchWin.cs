/*
 * Search bar of SearchPage. The return button hides the page. The search button reads the page's
 * trigger search arguments and shows a tip when there are none; otherwise it requests a result
 * list and passes it to the SearchPage on this object's parent. Ending an input edit does nothing.
 */
using FENVALIX.ExhibitionHall;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace _Test.SyraTro
{
    public class SearchWin : MonoBehaviour
    {
        public SearchPage page;

        public Button returnBtn;

        public Button searchBtn;

        public InputField inputText;

        private void Start()
        {
            returnBtn.onClick.AddListener(OnReturnBtnClicked);
            searchBtn.onClick.AddListener(OnSearchBtnClicked);
            inputText.onEndEdit.AddListener(OnSearchInputEnded);
        }

        private void OnReturnBtnClicked()
        {
            page.Hide();
        }

        private void OnSearchBtnClicked()
        {
            // The arguments come from the page registered in PageManager, not from the page field.
            List<VfileSearchNetApi.TriggerSearchArg> searchArgs = PageManager.Instance.GetPage<SearchPage>(SearchPage.PageName).GetTriggerSearchArgList();
            if (searchArgs.Count <= 0)
            {
                PageManager.Instance.LoadPage(TipPage.PageName, "未设置搜索条件");
                return;
            }

            NetApiFactory.GetFactor<VfileSearchNetApi>().SearchVfileGetList(0, 500, searchArgs, (resultListVO) =>
            {
                // The parent's SearchPage is looked up when the reply arrives, not when the search
                // starts.
                transform.parent.GetComponent<SearchPage>().OnGotSearchResult(resultListVO);
            });
        }

        private void OnSearchInputEnded(string inputText)
        {
        }
    }
}
