/*
 * Search screen that switches between an input window and a result window. It keeps the active
 * search-type triggers as query arguments. Triggers are added and removed by id, and only when
 * their link type matches the search trigger type. GetTriggerSearchArgList hands out a copy of the
 * stored arguments. Hiding the page moves the camera back to the path's zero viewpoint.
 */
using System.Collections.Generic;
using FENVALIX.ExhibitionHall;
using UnityEngine;
using static FENVALIX.ExhibitionHall.VfileSearchNetApi;

namespace _Test.SyraTro
{
    public class SearchPage : BasePage
    {
        public SearchWin searchWin;
        public SearchResultWin resultWin;
        public static string PageName = "SearchPage";
        public VfileSearchResultListBackVO SearchResultListVO { get; set; }

        /// <summary>
        /// Keyed by trigger id, so each trigger adds at most one argument.
        /// </summary>
        private Dictionary<long, TriggerSearchArg> triggerSearchArgList = new Dictionary<long, TriggerSearchArg>();

        public override void Show(object args, System.Action<object> action)
        {
            gameObject.SetActive(true);
            searchWin.gameObject.SetActive(true);
            // Each Show starts on the input window with the results hidden.
            resultWin.gameObject.SetActive(false);
        }

        public override void Hide()
        {
            gameObject.SetActive(false);
            // Same zero-point lookup as the return button on MainPage.
            long xwPointNetId = ExhibitionHallFileManager.Instance.exhibitionHallData.pathData.zeroXWPointNetId;
            XWPointModel gxPointModel = PointManager.Instance.GetPointModel<XWPointModel>(xwPointNetId);
            GameManager.Instance.ChangeCameraPosRot(gxPointModel.GetCameraPosition(), gxPointModel.rotation);
        }

        public void OnGotSearchResult(VfileSearchResultListBackVO listVO)
        {
            searchWin.gameObject.SetActive(false);
            resultWin.gameObject.SetActive(true);
            // The result window gets the list only after it has been turned on.
            resultWin.OnGotSearchResult(listVO);
        }

        public void OnResultWinClose()
        {
            searchWin.gameObject.SetActive(true);
            resultWin.gameObject.SetActive(false);
        }

        public void AddOption(TriggerModel _triggerModel)
        {
            // Triggers of any other link type are ignored.
            if (_triggerModel.linkType != ExhibitionHallTool.GetTriggerTypeIdByName("搜索"))
                return;
            if (triggerSearchArgList.ContainsKey(_triggerModel.id))
                return;
            // typeValue becomes the category code, subValue1 the schema code and subValue2 the
            // value.
            TriggerSearchArg _triggerSearchArg = new TriggerSearchArg()
            {
                vfileCategoryCode = _triggerModel.typeValue,
                schemaCode = _triggerModel.subValue1,
                value = _triggerModel.subValue2
            };
            triggerSearchArgList.Add(_triggerModel.id, _triggerSearchArg);
        }

        public void RemoveOption(TriggerModel _triggerModel)
        {
            if (_triggerModel.linkType != ExhibitionHallTool.GetTriggerTypeIdByName("搜索"))
                return;
            if (!triggerSearchArgList.ContainsKey(_triggerModel.id))
                return;
            triggerSearchArgList.Remove(_triggerModel.id);
        }

        public List<TriggerSearchArg> GetTriggerSearchArgList()
        {
            // A new list is returned, so callers cannot change the dictionary through it.
            return new List<TriggerSearchArg>(triggerSearchArgList.Values);
        }

        public void ClearTriggerSearchArgs()
        {
            foreach (long triggerId in triggerSearchArgList.Keys)
            {
                // Hides the trigger view for each stored id. This loop must finish before Clear,
                // because changing the dictionary while enumerating its Keys would throw.
                SlotManager.Instance.GetSlotController<TriggerSlotController>(triggerId).GetView<TriggerView>().DisplayTrigger(false);
            }
            triggerSearchArgList.Clear();
        }
    }
}
