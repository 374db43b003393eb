/*
 * Read-only profile window. ShowWin(true) shows the window at once and asks the server for the
 * user's info; when the reply arrives, it is stored as GameManager.cUserBackVO and the texts and
 * avatar are filled, so until then the fields keep their previous contents. The set button asks
 * pageApp to open the edit window, and return hides pageApp.
 */
using FENVALIX.Common;
using FENVALIX.ExhibitionHall;
using UnityEngine;
using UnityEngine.UI;

namespace _Test.SyraTro
{
    public class ShowPersonInfoWinAPP : MonoBehaviour
    {
        public PersonalInformationPageAPP pageApp;
        public Button returnBtn;
        public Button setBtn;
        public Image avatarImg;
        public Text nikeName;
        public Text phoneText;
        public Text emailText;
        public Text infoText;

        private Vector2 maxVec;

        private void Awake()
        {
            maxVec = avatarImg.GetComponent<RectTransform>().sizeDelta;
            returnBtn.onClick.AddListener(HideWin);
            setBtn.onClick.AddListener(ClickSetBtn);
        }

        private void ClickSetBtn()
        {
            pageApp.ShowWin(true);
        }

        /// <summary>
        /// 显示窗口
        /// </summary>
        /// <param name="bshow"></param>
        public void ShowWin(bool bshow)
        {

            if (bshow)
            {
                GetUserInfo();
                gameObject.SetActive(true);
            }
            else
            {
                gameObject.SetActive(false);
            }
        }

        private void DownLoadAvatarImg(string imgUrl)
        {
            // The avatar path from the profile is relative and is prefixed with RESOURCES_URL.
            QJDownloader.LoadRawAsset<Texture2D>(ExhibitionHallConst.RESOURCES_URL + imgUrl, (Texture2D _texture) =>
            {
                avatarImg.sprite = Sprite.Create(_texture, new Rect(0, 0, _texture.width, _texture.height), Vector2.zero);
                avatarImg.rectTransform.sizeDelta = Utils.GetAdaptSize(maxVec.x, maxVec.y, _texture.width, _texture.height);

            }, null, null);
        }

        /// <summary>
        /// 获取信息
        /// </summary>
        public void GetUserInfo()
        {
            NetApiFactory.GetFactor<CUserNetApi>().GetUserInfo((CUserBackVO res) =>
            {
                Debug.LogError("ShowPerson:" + res.id);
                // Storing the reply in GameManager refreshes the copy that SetPersonInfoWinAPP
                // reads for its placeholders and blank-field fallbacks.
                CUserBackVO cUserBackVO = GameManager.Instance.cUserBackVO = res;
                DownLoadAvatarImg(cUserBackVO.avatar);
                this.nikeName.text = cUserBackVO.nickName;
                this.phoneText.text = cUserBackVO.phone;
                emailText.text = cUserBackVO.email;
                infoText.text = cUserBackVO.info;
            });

        }

        /// <summary>
        /// 隐藏窗口
        /// </summary>
        public void HideWin()
        {
            pageApp.Hide();
        }


        private void Update()
        {

        }
    }
}
