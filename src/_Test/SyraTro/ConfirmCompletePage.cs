/*
 * Unity page shown after editing. It offers the current hall's name, a default-path dropdown,
 * background-music and previous-scene pickers, save and save-as actions, preview links, and a
 * share panel with a QR code. Awake wires the buttons once, and Show refreshes the name and the
 * dropdown from GameManager and PathManager each time the page opens. Saving is delegated to
 * ConfirmCompleteMeditor, whose completion callbacks write the name back into the non-interactive
 * input field. Choices made on the audio and previous-scene pages are only kept in fields on this
 * page.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using BestHTTP;
using FENVALIX.ExhibitionHall;
using Newtonsoft.Json;
using RALNOZA.Manager.Net;

namespace _Test.SyraTro
{
    public class ConfirmCompletePage : BasePage
    {
        public const string PageName = "ConfirmCompletePage";

        [SerializeField] private InputField inputName;
        [SerializeField] private Button cancelBtn;
        [SerializeField] private Text urlText;
        [SerializeField] private Button previewBtn;
        [SerializeField] private Button pubPreviewBtn;
        [SerializeField] private Button copyLinkBtn;
        [SerializeField] private Button shareBtn;
        [SerializeField] private Button preSceneBtn;
        public Button setBgMusBtn;
        /// <summary>
        /// Options are PathDropDownData entries. Index 0 is a placeholder with no model, so option
        /// i+1 holds path i.
        /// </summary>
        public Dropdown pathSelectDropDown;
        [SerializeField] private Button saveBtn;

        [SerializeField] private Button saveAsBtn;
        [SerializeField] private Button highSettingBtn;

        [SerializeField] private RawImage qrcodeImg;

        public GameObject shareInfoWin;

        /// <summary>
        /// QR code texture, created anew on each share.
        /// </summary>
        private Texture2D texture;
        /// <summary>
        /// Last item picked on the previous-scene list page; null until one is chosen.
        /// </summary>
        public YFileBackVO yFileBackVO;
        private AudioBackVO bgAudio;
        /// <summary>
        /// Static hook raised with the new name after a normal save finishes; save-as does not
        /// raise it.
        /// </summary>
        public static Action<string> onSiteNameChange;
        private void Awake()
        {   
            previewBtn.onClick.AddListener(OpenStationBtnClick);
            pubPreviewBtn.onClick.AddListener(OnPubPreviewBtn);
            copyLinkBtn.onClick.AddListener(CopyLinkBtnClick);
            cancelBtn.onClick.AddListener(Hide);
            saveBtn.onClick.AddListener(OnSave);
            saveAsBtn.onClick.AddListener(OnSaveAs);
            shareBtn.onClick.AddListener(OnShare);
            preSceneBtn.onClick.AddListener(OnPreSceneBtnClicked);
            highSettingBtn.onClick.AddListener(OnHighSettingClick);
            setBgMusBtn.onClick.AddListener(OnSetBgMus);
            copyLinkBtn.gameObject.SetActive(false);
            
        }
        private void Register()
        {
        }
        private void UnRegister()
        {
        }
        private void OnNetApiProcess(string message)
        {
        }
        /// <summary>
        /// Closes the progress page shown during network work.
        /// </summary>
        private void OnNetApiProcessClose()
        {
            PageManager.Instance.UnLoadPage(ProcessPage.PageName);
        }

        private void OnNetApiError(string value)
        {
        }
        private void OnSetBgMus()
        {
            // The audio page returns its choice as object, which is cast to AudioBackVO. A null
            // result leaves the button label unchanged.
            PageManager.Instance.LoadPage(AudioBackPage.PageName, "", audio =>
            {
                bgAudio = (AudioBackVO)audio;
                if (bgAudio != null)
                {
                    setBgMusBtn.GetComponentInChildren<Text>().text = bgAudio.name;
                }
            });
        }
        

        private void OnHighSettingClick()
        {
            UnityEngine.Application.OpenURL(ExhibitionHallConst.SITE_MANAGER_WEB);
        }

        /// <summary>
        /// Only deactivates the object. Fields such as bgAudio and yFileBackVO stay set for the
        /// next Show.
        /// </summary>
        public override void Hide()
        {
            this.gameObject.SetActive(false);
        }

        /// <summary>
        /// Reads currentExhibitionHall.name before any null check, so a current hall must exist
        /// when the page is shown.
        /// </summary>
        public override void Show(object args, Action<object> action)
        {
            this.gameObject.SetActive(true);
            shareInfoWin.SetActive(false);
            PageManager.Instance.GetPage<TopBarPage>("TopBarPage").SetActiveSlot(false);
            inputName.interactable = false;
            inputName.text = GameManager.Instance.currentExhibitionHall.name;

            List<ABasePathModel> models = Singleton<PathManager>.Instance.modelList;
            List<global::UnityEngine.UI.Dropdown.OptionData> optionDatas = new List<global::UnityEngine.UI.Dropdown.OptionData>();
            optionDatas.Add(new PathDropDownData("请选择默认路径", null));
            foreach (ABasePathModel model in models)
            {
                optionDatas.Add(new PathDropDownData(model.name, model));
            }
            // With no paths, only the placeholder exists and the dropdown is locked.
            pathSelectDropDown.interactable = models.Count>0;
            pathSelectDropDown.ClearOptions();
            pathSelectDropDown.AddOptions(optionDatas);
            // A routeId of 0 leaves the placeholder selected. Otherwise the path index is shifted
            // past the placeholder; for example, a route at path index 2 selects option 3.
            if(GameManager.Instance.currentExhibitionHall!=null&& GameManager.Instance.currentExhibitionHall.routeId != 0)
            {
                int pathIndex = Singleton<PathManager>.Instance.GetPathIndex(GameManager.Instance.currentExhibitionHall.routeId);
                pathSelectDropDown.value = pathIndex+1;
            }
        }

        private void OpenStationBtnClick()
        {
            // Opens whatever URL OnShare last wrote into urlText.
            UnityEngine.Application.OpenURL(urlText.text);
        }
        private void OnPubPreviewBtn()
        {
            // The public preview URL is the constant prefix followed by the hall id.
            UnityEngine.Application.OpenURL(ExhibitionHallConst.PUB_WEBGL_URL + GameManager.Instance.currentExhibitionHall.id);
        }
        private void CopyLinkBtnClick()
        {
            GUIUtility.systemCopyBuffer = urlText.text;
        }

        


        public void OnSave()
        {
            // Passes the displayed name, so a normal save keeps the existing name. The callback
            // writes back the saved name and notifies onSiteNameChange listeners.
            ConfirmCompleteMeditor.OnSave(inputName.text, (string siteName) =>
            {
                inputName.text = siteName;
                onSiteNameChange?.Invoke(siteName);
            });
        }

        private void OnSaveComplete(string siteName)
        {

        }
        public void OnSaveAs()
        {
            // Asks for a name on the input page, then saves a new site under it. On completion the
            // field shows the entered value.
            PageManager.Instance.LoadPage(InputPage.PageName,"输入景站名称", (inputValue) =>
            {
                ConfirmCompleteMeditor.SaveSiteAction(inputValue.ToString(), (string siteName) =>
                {
                    inputName.text = inputValue.ToString();
                });
            });
        }
        private void OnShare()
        {
            // Sharing needs a saved hall, because its id forms the share URL.
            if (GameManager.Instance.currentExhibitionHall == null)
            {
              return;
            }
            // The viewable update is queued without waiting, and the panel and QR code are built
            // right away.
            UpdateViewable();
            shareInfoWin.SetActive(true);
            var backVO = GameManager.Instance.currentExhibitionHall;
            string url = ExhibitionHallConst.WEBGL_URL + backVO.id.ToString();
            urlText.text = url;
            // The new texture copies the size of the texture qrcodeImg currently holds, so the QR
            // code keeps the image's resolution.
            texture = new Texture2D(qrcodeImg.texture.width, qrcodeImg.texture.height);

            // Only URLs starting with http are encoded. Otherwise the new texture goes unused and
            // the old image remains.
            if (!string.IsNullOrEmpty(url) && url.StartsWith("http"))
            {
                // The encoded pixels are copied in with SetPixels32 and take effect only after
                // Apply.
                Color32[] textureData = Singleton<ExhibitionHallHelper>.Instance.EncodeQR(url, texture.width, texture.height);
                texture.SetPixels32(textureData);
                texture.Apply();
                qrcodeImg.texture = texture;
            }

        }

        private void UpdateViewable()
        {
            QCNetRequest qCNetRequest = new QCNetRequest();
            qCNetRequest.api = "privenia/v1/site/viewable/update";
            qCNetRequest.httpMethods = HTTPMethods.Post;
            Debug.Log(GameManager.Instance.currentExhibitionHall.id);
            // The hall id is sent as the data field.
            qCNetRequest.AddData("data",GameManager.Instance.currentExhibitionHall.id);
            qCNetRequest.OnRequestCompleted = delegate (QCNetRequest req, QCResultVO result, string json)
            {
                // Only the success code shows a tip; other results produce no message here.
                if (result.code == QCNetManager.ERROR_0000)
                {
                    PageManager.Instance.LoadPage(TipPage.PageName,"访问状态更新成功");
                }
            };
            QCNetManager.instance.Add(qCNetRequest);
        }

        private void OnPreSceneBtnClicked()
        {
            // The chosen YFileBackVO is stored, and its name is shown on the button's first child
            // label.
            PageManager.Instance.LoadPage(YFileListPage.PageName, null, (data) =>
            {
                yFileBackVO = data as YFileBackVO;
                preSceneBtn.transform.GetChild(0).GetComponent<Text>().text = yFileBackVO.name;
            });
        }
    }
}
