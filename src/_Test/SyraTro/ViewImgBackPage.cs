/*
 * Paged picker that lists view images and attaches the chosen one to an image slot's model. Show
 * receives the QJImageSlotController to edit. A list response fills the page with pooled items,
 * and clicks arrive through OnSelect. Confirm appends the selected image's id to the model's
 * viewImgList and closes. The paging buttons keep currentPage within 1..pages and call Init again.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using RALNOZA.Manager.Net;
using FENVALIX.ExhibitionHall;
using UnityEngine;
using UnityEngine.UI;

namespace _Test.SyraTro
{
    public class ViewImgBackPage : BasePage
    {
        public static string PageName = "ViewImgBackPage";

        public Button mgrPicBtn;

        public Button refreshBtn;

        public Button closeBtn;

        public Button confirmBtn;

        public ViewImgBackItem prefab;

        public Transform parent;

        public ToggleGroup group;

        public ViewImgBackItem currentSelect;

        public Text pageText;

        public Button nextBtn;

        public Button preBtn;

        private ViewImageListBackVO listInfo;

        /// <summary>
        /// 1-based page number, overwritten with the server's current page on each successful
        /// response.
        /// </summary>
        private int currentPage = 1;

        private List<ViewImgBackItem> viewImgList = new List<ViewImgBackItem>();

        private QJImageSlotController currentQJImageSlot;

        private void Start()
        {
            mgrPicBtn.onClick.AddListener(OnManagerPic);
            refreshBtn.onClick.AddListener(OnRefresh);
            closeBtn.onClick.AddListener(OnClose);
            confirmBtn.onClick.AddListener(OnConfirm);
            nextBtn.onClick.AddListener(OnNext);
            preBtn.onClick.AddListener(OnPre);
        }

        private void OnManagerPic()
        {
            // Opens the site manager address through Application.OpenURL.
            Application.OpenURL(ExhibitionHallConst.SITE_MANAGER_WEB);
        }

        private void OnRefresh()
        {
            Init();
        }

        private void OnClose()
        {
            Hide();
        }

        private void OnNext()
        {
            // Does nothing until a list response has set listInfo.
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
            // Page 1 is the lower bound; below it a popup says this is the first page and no
            // request is made.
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
        }

        public void OnSelect(ViewImgBackItem _linkImgBackItem)
        {
            currentSelect = _linkImgBackItem;
        }

        private void OnGetListCallBack(QCNetRequest req, QCResultVO res, string json)
        {
            // On an error code the message is shown and the current list stays on screen.
            if (res.code != QCNetManager.ERROR_0000)
            {
                PageManager.Instance.LoadPage(PopWinPage.PageName, res.message);
                return;
            }

            // res.data is serialized again so it can be read into the typed list VO.
            string dataStr = JsonConvert.SerializeObject(res.data);
            listInfo = JsonConvert.DeserializeObject<ViewImageListBackVO>(dataStr);

            // The old selection is dropped because its item is about to be unloaded.
            currentSelect = null;
            foreach (var viewImgBackItem in viewImgList)
            {
                viewImgBackItem.UnLoad();
            }

            viewImgList.Clear();

            foreach (var data in listInfo.records)
            {
                ViewImgBackItem viewImgBackItem =
                    MonoSingleton<PoolManager>.Instance.LoadItem<ViewImgBackItem>(ViewImgBackItem.PrefabName);
                viewImgBackItem.Init(data, this);
                viewImgBackItem.transform.SetParent(parent);
                // Each item is placed under parent and moved to its local origin.
                viewImgBackItem.transform.localPosition = Vector3.zero;
                viewImgList.Add(viewImgBackItem);
            }

            currentPage = listInfo.current;
            // Shows, for example, "2/5" for page 2 of 5.
            pageText.text = listInfo.current + "/" + listInfo.pages;
        }

        private void OnConfirm()
        {
            if (currentSelect == null)
            {
                PageManager.Instance.LoadPage(TipPage.PageName, "请选择一个图片");
                return;
            }

            var qJImageModel = currentQJImageSlot.GetModel<QJImageModel>();
            // The list is created on first use, so existing entries are kept and the new one is
            // appended; picking the same image again adds a second entry.
            if (qJImageModel.viewImgList == null)
            {
                qJImageModel.viewImgList = new List<ViewImageModel>();
            }

            var viewImgModel = new ViewImageModel();
            viewImgModel.priveniaImgId = currentSelect.imgBackVO.id;
            qJImageModel.viewImgList.Add(viewImgModel);
            PageManager.Instance.LoadPage(TipPage.PageName,
                $"添加成功，当前有[{qJImageModel.viewImgList.Count}]个观图");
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
            // The cast requires args to be a QJImageSlotController; it is stored only after Init
            // has been called.
            currentQJImageSlot = ((QJImageSlotController)args);
        }
    }
}
