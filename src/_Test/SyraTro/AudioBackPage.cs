/*
 * Shows a popup where the user picks one audio clip from one of two server lists, their own clips
 * or public material, 40 per page, and passes the chosen clip to the callback given to Show. Show
 * activates the page, sends a list request through Init and stores the preselected id and the
 * callback. The reply handler returns the old rows to the pool and rebuilds the list with a "none"
 * row first, then switches on the row whose id matches the stored one. Rows report selection back
 * through OnSelect. currentPage is shared by the paging buttons, the toggles and the reply, which
 * overwrites it with the server's page.
 */
using RALNOZA.Manager.Net;
using FENVALIX.ExhibitionHall;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace _Test.SyraTro
{
    public class AudioBackPage : BasePage
    {
        public static string PageName = "AudioBackPage";
        public Button mgrAudioBtn;
        public Button refreshBtn;
        public Button auditionBtn;
        public Text languageText;
        public Button closeBtn;
        public Button confirmBtn;
        public Transform parent;
        public ToggleGroup group;
        public UIAudioItem currentSelect;
        public Text pageText;
        public Button nextBtn;
        public Button preBtn;
        /// <summary>
        /// Page number sent with every list request; each successful reply replaces it with
        /// listInfo.current.
        /// </summary>
        private int currentPage = 1;
        private AudioListBackVO listInfo; //后台数据
        private Action<AudioBackVO> onConfirmAction;
        public Toggle myAudioToggle; //是否显示我的音频
        public Toggle commAudioToggle; //是否显示公共素材音频
        /// <summary>
        /// Set by Show from its args and compared with record ids in each reply; 0 matches only the
        /// "none" row, which is the default selection.
        /// </summary>
        private long currentAudioId; //当前选中的音频id

        // Start is called before the first frame update
        void Start()
        {
            mgrAudioBtn.onClick.AddListener(OnManagerPic);
            refreshBtn.onClick.AddListener(OnRefresh);
            auditionBtn.onClick.AddListener(OnAuditionBtnClicked);
            closeBtn.onClick.AddListener(OnClose);
            confirmBtn.onClick.AddListener(OnConfirm);
            nextBtn.onClick.AddListener(OnNext);
            preBtn.onClick.AddListener(OnPre);

            // Switching lists starts the other list at its first page.
            myAudioToggle.onValueChanged.AddListener(value => { currentPage = 1; OnDisplayMyAudio(value); });
            commAudioToggle.onValueChanged.AddListener(value => { currentPage = 1; OnDisplayCommAudio(value); });
        }

        /// <summary>
        /// 显示我的音频
        /// </summary>
        /// <param name="value"></param>
        private void OnDisplayMyAudio(bool value)
        {
            // A toggle also fires when it turns off, so this return lets only the list being
            // switched on send a request.
            if (!value) return;
            QCNetRequest req = new QCNetRequest();
            req.api = "privenia/v1/audio/list";
            req.httpMethods = BestHTTP.HTTPMethods.Get;
            req.AddData("page", currentPage);
            // 40 rows per page; the reply's pages count is what OnNext checks against.
            req.AddData("limit", 40);
            // Both list requests share this callback, so each reply rebuilds the same list.
            req.OnRequestCompleted = OnGetListCallBack;
            QCNetManager.instance.Add(req);
        }

        /// <summary>
        /// 显示公共素材
        /// </summary>
        /// <param name="value"></param>
        private void OnDisplayCommAudio(bool value)
        {
            if (!value) return;
            QCNetRequest req = new QCNetRequest();
            req.api = "privenia/v1/public/audio/list";
            req.httpMethods = BestHTTP.HTTPMethods.Get;
            req.AddData("page", currentPage);
            req.AddData("limit", 40);
            req.OnRequestCompleted = OnGetListCallBack;
            QCNetManager.instance.Add(req);
        }

        private void OnManagerPic()
        {
            Application.OpenURL("http://shop-dev.example/site/site");
        }
        private void OnRefresh()
        {
            // Refresh and paging reload the list that is shown.
            Init();
        }

        /// <summary>
        /// 音频试听按钮
        /// </summary>
        private void OnAuditionBtnClicked()
        {
            if (currentSelect != null)
                MonoSingleton<AudioManager>.Instance.PlaySound(currentSelect.audioBackVO.id,
                    currentSelect.audioBackVO.audioType, false);
        }

        private void OnClose()
        {
            Hide();
        }

        private void OnNext()
        {
            // listInfo stays null until the first successful reply, so Next does nothing before
            // that.
            if (listInfo == null)
            {
                return;
            }

            // Example: with pages = 3, Next on page 2 loads page 3, and Next on page 3 shows the
            // "last page" popup.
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

        /// <summary>
        /// Chooses the list from commAudioToggle alone: when it is off, the user's own list is
        /// requested whatever myAudioToggle shows.
        /// </summary>
        private void Init()
        {
            if (commAudioToggle.isOn)
                OnDisplayCommAudio(true);
            else
                OnDisplayMyAudio(true);
        }

        public void OnSelect(UIAudioItem _uiAudioItem)
        {
            currentSelect = _uiAudioItem;
            // Tags the clip with the list it came from, so the audition button passes the matching
            // type to PlaySound.
            currentSelect.audioBackVO.audioType = commAudioToggle.isOn ? "public" : "user";
        }

        /// <summary>
        /// 音频列表返回
        /// </summary>
        /// <param name="req"></param>
        /// <param name="res"></param>
        /// <param name="json"></param>
        private void OnGetListCallBack(QCNetRequest req, QCResultVO res, string json)
        {
            // On an error code the message is shown and the old rows and listInfo stay as they
            // were.
            if (res.code != QCNetManager.ERROR_0000)
            {
                PageManager.Instance.LoadPage(PopWinPage.PageName, res.message);
                return;
            }
            // res.data is written back to JSON and read again to turn it into a typed
            // AudioListBackVO.
            string dataJson = Newtonsoft.Json.JsonConvert.SerializeObject(res.data);

            listInfo = Newtonsoft.Json.JsonConvert.DeserializeObject<AudioListBackVO>(dataJson);

            //清空之前的列表
            UIAudioItem[] originList = parent.GetComponentsInChildren<UIAudioItem>();
            for (int i = 0; i < originList.Length; i++)
            {
                originList[i].UnLoad();
            }

            // The "none" row has id 0 and an empty type, is added before the records, and stays
            // selected when no record matches currentAudioId.
            var noneAudioItem = MonoSingleton<PoolManager>.Instance.LoadItem<UIAudioItem>(UIAudioItem.PrefabName);
            noneAudioItem.transform.SetParent(parent);
            AudioBackVO noneAudio = new AudioBackVO();
            noneAudio.name = "不设音频";
            noneAudio.id = 0;
            noneAudio.audioType = "";
            noneAudioItem.Init(noneAudio, this);
            UIAudioItem selectItem = noneAudioItem;
            foreach (var item in listInfo.records)
            {
                UIAudioItem audioItem = MonoSingleton<PoolManager>.Instance.LoadItem<UIAudioItem>(UIAudioItem.PrefabName);
                audioItem.Init(item, this);
                audioItem.transform.SetParent(parent);
                //主动匹配之前选中的素材项
                if (item.id == currentAudioId) selectItem = audioItem;
            }

            if (selectItem != null)
                selectItem.toggle.isOn = true;
            // Example: current = 2 and pages = 5 give the label "2/5".
            currentPage = listInfo.current;
            pageText.text = listInfo.current + "/" + listInfo.pages;
        }


        private void OnConfirm()
        {
            if (currentSelect == null)
            {
                PageManager.Instance.LoadPage(TipPage.PageName, "请选择一个音频");
            }
            else
            {
                // On confirm the type comes from myAudioToggle: "user" when it is on, otherwise
                // "public".
                currentSelect.audioBackVO.audioType = myAudioToggle.isOn ? "user" : "public";
                // The callback from Show may be null, in which case only Hide runs.
                onConfirmAction?.Invoke(currentSelect.audioBackVO);
                Hide();
            }
        }

        public override void Hide()
        {
            gameObject.SetActive(false);
        }

        public override void Show(object args, Action<object> action)
        {
            this.gameObject.SetActive(true);
            Init();
            // The id is read after Init has sent its request, which works because the reply comes
            // later; args that are not a number (null, "") leave no clip selected.
            long.TryParse(args?.ToString(), out currentAudioId); //参数是当前选中的音频id
            // The language label is filled from the default user data each time the page opens.
            languageText.text = ExhibitionHallConst.USER_DEFAULT_DATA.lng;
            onConfirmAction = action;
        }
    }
}
