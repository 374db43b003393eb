/*
 * Collection page. Show activates it and queues a POST on QCNetManager carrying the current user's
 * id. The request is a single QCNetRequest built in Awake and reused by every call. Rows are kept
 * in jzCollectItemList and released through ClearCollectClone. Dropdown changes are routed to
 * ChangeCollect.
 */
using BestHTTP;
using RALNOZA.Manager.Net;
using FENVALIX.ExhibitionHall;
using System;
using System.Collections.Generic;
using UnityEngine.UI;

namespace _Test.SyraTro
{
    public class MyCollectPage : BasePage
    {
        public static string PageName = nameof(MyCollectPage);
        [UnityEngine.SerializeField] private Dropdown _collectListDropDown;
        public Button closeBtn;

        private QCNetRequest _request;

        List<JzCollectItem> jzCollectItemList = new List<JzCollectItem>();
        private void Awake()
        {
            // Created once and shared by every GetCollectList call.
            _request = new QCNetRequest();
            closeBtn.onClick.AddListener(OnClickCloseBtn);
            _collectListDropDown.onValueChanged.AddListener(ChangeCollect);
         
        }

        private void ChangeCollect(int index)
        {
         
        }

        private void OnClickCloseBtn()
        {
            Hide();
        }

        public override void Show(object args, Action<object> action)
        {
            gameObject.SetActive(true);
            GetCollectList();
        }

        public override void Hide()
        {
            gameObject.SetActive(false);
        }

        /// <summary>
        /// Each row returns itself to the pool, then the list is emptied so no row is released
        /// twice.
        /// </summary>
        void ClearCollectClone()
        {
            foreach (JzCollectItem item in jzCollectItemList)
            {
                item.UnLoad();
            }
            jzCollectItemList.Clear();
        }
        void GetCollectList()
        {
            // cUserBackVO must be set before Show, since its id is read here.
            _request.AddData("id", GameManager.Instance.cUserBackVO.id);
            _request.httpMethods = HTTPMethods.Post;
            _request.OnRequestCompleted = (req, result, json) =>
            {
            };
            QCNetManager.instance.Add(_request);
        }
    }
}
