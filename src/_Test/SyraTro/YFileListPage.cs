/*
 * Paged picker for YFile entries that hands the chosen entry back to the caller that opened it.
 * Show stores the callback and requests a page. Each response replaces the item objects under
 * parent. Confirm passes the selected item's yfileBackVO to the callback before hiding. Next and
 * previous stay within 1..pages and show a popup at either end.
 */
using System;
using Newtonsoft.Json;
using RALNOZA.Manager.Net;
using FENVALIX.ExhibitionHall;
using UnityEngine;
using UnityEngine.UI;

namespace _Test.SyraTro
{
    public class YFileListPage : BasePage
    {
        public static string PageName = "YFileListPage";

        public Button closeBtn;

        public Button confirmBtn;

        public YFileBackItem prefab;

        public Transform parent;

        public ToggleGroup group;

        public YFileBackItem currentSelect;

        public Text pageText;

        public Button nextBtn;

        public Button preBtn;

        private YFileListBackVO listInfo;
        private int currentPage = 1;
        /// <summary>
        /// Replaced on every Show and called once per confirm; when it is null, confirm only hides
        /// the page.
        /// </summary>
        private Action<object> confirmAction;

        private void Start()
        {
            closeBtn.onClick.AddListener(OnClose);
            confirmBtn.onClick.AddListener(OnConfirm);
            nextBtn.onClick.AddListener(OnNext);
            preBtn.onClick.AddListener(OnPre);
        }

        private void OnClose()
        {
            Hide();
        }

        private void OnNext()
        {
            if (listInfo == null)
            {
                return;
            }

            if (listInfo.pages > currentPage)
            {
                currentPage++;
                Init();
            }
            else
            {
                PageManager.Instance.LoadPage(PopWinPage.PageName, "已经到最后一页");
            }
        }

        private void OnPre()
        {
            if (currentPage > 1)
            {
                currentPage--;
                Init();
            }
            else
            {
                PageManager.Instance.LoadPage(PopWinPage.PageName, "已经到第一页");
            }
        }

        private void Init()
        {
            // Each request asks for 14 entries of type A on currentPage; the reply arrives in
            // OnGetListCallBack.
            QCNetRequest request = new QCNetRequest();
            request.api = "privenia/v1/yfile/list";
            request.httpMethods = BestHTTP.HTTPMethods.Get;
            request.AddData("type", "A");
            request.AddData("page", currentPage);
            request.AddData("limit", 14);
            request.OnRequestCompleted = OnGetListCallBack;
            QCNetManager.instance.Add(request);
        }

        public void OnSelect(YFileBackItem _yFileBackItem)
        {
            currentSelect = _yFileBackItem;
        }

        private void OnGetListCallBack(QCNetRequest req, QCResultVO res, string json)
        {
            if (res.code != QCNetManager.ERROR_0000)
            {
                // On failure the prefixed message is shown and the existing items stay.
                PageManager.Instance.LoadPage(PopWinPage.PageName, ("获取YFile列表：" + res.message));
                return;
            }

            string dataStr = JsonConvert.SerializeObject(res.data);
            listInfo = YFileListBackVO.Deserialize(dataStr);


            // Old items are removed before new ones are made; Unity's Destroy takes effect at the
            // end of the frame.
            foreach (Transform child in parent.transform)
            {
                Destroy(child.gameObject);
            }

            foreach (var data in listInfo.records)
            {
                // Each item is instantiated from the prefab under parent and given its record and
                // this page.
                YFileBackItem yFileBackItem = Instantiate<YFileBackItem>(prefab, parent);
                yFileBackItem.Init(data, this);
            }

            // The server's page number takes precedence, so currentPage matches the label, for
            // example "3/7".
            currentPage = listInfo.current;
            pageText.text = listInfo.current + "/" + listInfo.pages;
        }

        private void OnConfirm()
        {
            if (currentSelect == null)
            {
                PageManager.Instance.LoadPage(TipPage.PageName, "请选择一个链图");
                return;
            }

            // The callback receives the selected item's yfileBackVO as a plain object.
            confirmAction?.Invoke(currentSelect.yfileBackVO);
            Hide();
        }

        public override void Hide()
        {
            gameObject.SetActive(false);
        }

        public override void Show(object args, System.Action<object> action)
        {
            gameObject.SetActive(true);
            Init();
            confirmAction = action;
        }
    }
}
