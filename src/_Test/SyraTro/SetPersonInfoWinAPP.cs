/*
 * Edit window for the user's avatar, nickname, email and signature. ShowWin(true) clears the
 * inputs, puts the current values in the placeholders, shows the phone read-only and downloads the
 * avatar; inputs left blank later fall back to those values. Picking an image from the gallery
 * previews it and stores its path in imgPath, which is reset each time the window opens. Confirm
 * checks the email, uploads the picked image and uses the returned url (or keeps the current
 * avatar), then sends the profile update and closes through pageApp on success.
 */
using RALNOZA.Manager.Net;
using FENVALIX.Common;
using FENVALIX.ExhibitionHall;
using UnityEngine;
using UnityEngine.UI;

namespace _Test.SyraTro
{
    public class SetPersonInfoWinAPP : MonoBehaviour
    {
        public PersonalInformationPageAPP pageApp;
        public Button returnBtn;
        public Button sureBtn;
        public Image avatarImg;
        private Button avatarImgBtn;

        public InputField phoneText;//手机 默认不可输入
        public InputField nikeNameInput;//昵称
        public InputField emailInput;//电子邮件
        public InputField infoInput;//个性签名 info
        private Text nikeNameTipText;
        private Text emailTipText;
        private Text infoTipText;
        public Text inputNumText;


        /// <summary>
        /// Avatar box size captured in Awake; it is the bound passed to GetAdaptSize for every
        /// loaded picture.
        /// </summary>
        private Vector2 maxVec;
        private string imgPath;

        private void Awake()
        {
            maxVec = avatarImg.GetComponent<RectTransform>().sizeDelta;
            avatarImgBtn = avatarImg.GetComponent<Button>();
            avatarImgBtn.onClick.AddListener(ChangeAvatarImg);
            returnBtn.onClick.AddListener(HideWin);
            sureBtn.onClick.AddListener(ClickSureBtn);

            phoneText.interactable = false;
            nikeNameTipText = nikeNameInput.placeholder.GetComponent<Text>();
            emailTipText = emailInput.placeholder.GetComponent<Text>();
            infoTipText = infoInput.placeholder.GetComponent<Text>();

            // Updates the signature character counter on every change.
            infoInput.onValueChanged.AddListener(ChangeTextNum);  
        }


        /// <summary>
        /// 修改图片
        /// </summary>
        private void ChangeAvatarImg()
        {
            NativeGallery.GetImageFromGallery((string _imgPath) =>
            {

                imgPath = _imgPath;
                Debug.Log(imgPath);
                // The picture is loaded with a maximum size of 1024; null means it could not be
                // read.
                Texture2D texture2D = NativeGallery.LoadImageAtPath(imgPath, 1024, true, true, false);
                if (texture2D == null)
                {
                    PageManager.Instance.LoadPage(TipPage.PageName, "读取图片失败");
                }
                else
                {
                    Debug.Log("读取图片成功");
                    avatarImg.sprite = Sprite.Create(texture2D, new Rect(0, 0, texture2D.width, texture2D.height), Vector2.zero);
                    avatarImg.gameObject.SetActive(texture2D != null);
                    // The image box is resized from the stored box size and the picture's own
                    // width and height.
                    avatarImg.rectTransform.sizeDelta = Utils.GetAdaptSize(maxVec.x, maxVec.y, texture2D.width, texture2D.height);
                }
            }, "请选择一张图片", "image/*");
        }

        /// <summary>
        /// 点击确定按钮
        /// </summary>
        private void ClickSureBtn()
        {
            CUserBackVO cUserBackVO = GameManager.Instance.cUserBackVO;
            // Blank fields fall back to the stored profile values, so fields the user did not
            // touch are sent as they were.
            string nikeName = string.IsNullOrEmpty(nikeNameInput.text) ? cUserBackVO.nickName : nikeNameInput.text;//昵称
            string email = string.IsNullOrEmpty(emailInput.text) ? cUserBackVO.email : emailInput.text;//电子邮件
            string info = string.IsNullOrEmpty(infoInput.text) ? cUserBackVO.info : infoInput.text;//个性签名

            // The check also applies to a fallback email; on failure a tip is shown, the mask page
            // is removed and nothing is sent.
            if (!WebGLSiteHelper.Instance.EmailisTrue(email))
            {

                PageManager.Instance.LoadPage(TipPage.PageName, "输入的邮箱不正确");
                PageManager.Instance.UnLoadPage(UIMaskPage.PageName);
                return;
            }
            UpLoadTexture(nikeName, email, info);
        }


        /// <summary>
        /// 上传图片
        /// </summary>
        /// <param name="nikeName"></param>
        /// <param name="email"></param>
        /// <param name="info"></param>
        public void UpLoadTexture(string nikeName, string email, string info)
        {
            // An upload happens only when a picture was picked since the window last opened,
            // because ShowWin resets imgPath.
            if (!string.IsNullOrEmpty(imgPath))
            {
                byte[] byteAssets = WebGLSiteHelper.Instance.ReadTexture(imgPath);
                // The file is named after the Id with ".png"; the reply's data is written to JSON
                // and read back as FileBackVO to get its url.
                NetApiFactory.GetFactor<FileNetApi>().PostFile(byteAssets, ExhibitionHallFileManager.Instance.Id.ToString(), ExhibitionHallFileManager.Instance.Id.ToString() + ".png", (QCResultVO resultVO) =>
                {
                    string json = Newtonsoft.Json.JsonConvert.SerializeObject(resultVO.data);
                    FileBackVO fileBackVO = Newtonsoft.Json.JsonConvert.DeserializeObject<FileBackVO>(json);
                    SetUserInfo(nikeName, email, info, fileBackVO.url);
                });
            }
            else
            {
                SetUserInfo(nikeName, email, info, GameManager.Instance.cUserBackVO.avatar);
            }
        }

        /// <summary>
        /// 设置信息
        /// </summary>
        /// <param name="nikeName"></param>
        /// <param name="email"></param>
        /// <param name="info"></param>
        /// <param name="avatar"></param>
        public void SetUserInfo(string nikeName, string email, string info, string avatar)
        {

            // On success a tip is shown and pageApp closes the window.
            NetApiFactory.GetFactor<CUserNetApi>().UpdateUserInfo
                   (nikeName, email, info, avatar,
                      () =>
                     {
                        PageManager.Instance.LoadPage(TipPage.PageName, "修改成功");
                         pageApp.ShowWin(false);
                     });
        }

        /// <summary>
        /// 显示窗口
        /// </summary>
        /// <param name="bshow"></param>
        public void ShowWin(bool bshow)
        {
            if (bshow)
            {
                gameObject.SetActive(true);
                imgPath = null;
                // Clears all four fields in one chained assignment; the phone is filled again
                // below.
                infoInput.text = phoneText.text = nikeNameInput.text = emailInput.text = "";
                DownLoadAvatarImg(GameManager.Instance.cUserBackVO.avatar);

                // The placeholders show the current values, so an empty field reads as "keep this
                // value".
                nikeNameTipText.text = GameManager.Instance.cUserBackVO.nickName;
                emailTipText.text = GameManager.Instance.cUserBackVO.email;
                infoTipText.text = GameManager.Instance.cUserBackVO.info;
                phoneText.text = GameManager.Instance.cUserBackVO.phone;
            }
            else
            {
                gameObject.SetActive(false);
            }
        }
        private void DownLoadAvatarImg(string imgUrl)
        {
            // Avatar paths are relative and are prefixed with RESOURCES_URL.
            QJDownloader.LoadRawAsset<Texture2D>(ExhibitionHallConst.RESOURCES_URL + imgUrl, (Texture2D _texture) =>
            {
                avatarImg.sprite = Sprite.Create(_texture, new Rect(0, 0, _texture.width, _texture.height), Vector2.zero);
                avatarImg.rectTransform.sizeDelta = Utils.GetAdaptSize(maxVec.x, maxVec.y, _texture.width, _texture.height);

            }, null, null);
        }

        /// <summary>
        /// 隐藏窗口
        /// </summary>
        public void HideWin()
        {
            pageApp.ShowWin(false);
        }

        private void ChangeTextNum(string str)
        {
            // Example: "hello" gives "5/115".
            inputNumText.text = str.Length + "/115";
        }

    }
}
