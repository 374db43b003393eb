/*
 * Displays one hidden image fetched by id, with its name, note, user info, linked element name and
 * spreadsheet text, plus a row of pooled items for the elements linked to it. Show fetches the
 * record over the network, downloads the texture, fits the image into the size the Image had at
 * Awake, and builds the linked items. Hide resets every text and counter and returns the pooled
 * items. The collect toggle sends users who are not logged in to the login page. ClickChangeText
 * steps a numeric counter label up or down and caps it at a "1k" label.
 */
using System;
using System.Collections.Generic;
using FENVALIX.ExhibitionHall;
using FENVALIX.Common;
using UnityEngine;
using UnityEngine.UI;

namespace _Test.SyraTro
{
    public class HideImage2DpageAPP : BasePage
    {
        /// <summary>
        /// Pooled linked-element items currently shown; ClearClone returns them to the pool and
        /// empties the list.
        /// </summary>
        [HideInInspector] public List<ShowElementImgAPPItem> showImgAPPItemList = new List<ShowElementImgAPPItem>();
        /// <summary>
        /// Mobile platforms use one page name and other platforms "HideImgPage", so both variants
        /// are opened through the same property.
        /// </summary>
        public  static string PageName {

            get {
                return  ExhibitionHallTool.IsMobilePlat?"HideImage2DpageAPP":"HideImgPage"; 
            }
        }
        public Image showImg;
        /// <summary>
        /// Image size captured in Awake and used as the bounding box when each downloaded texture
        /// is adapted.
        /// </summary>
        private Vector2 maxSize;

        public Button shareBtn, closeBtn;
        public Toggle collectTog;

        public Button commentBtn, goodBtn;
        public Text collectText;
        public Text commentText;
        public Text goodText;

        public Text codeText;
        public Text nameText;
        public Text excelText;
        public Text userInfoText;
        public Text qjImageLinkElementText;


        public Transform imgParentTra;
        private const int COLLECT_EPORT_STATE = 1;
        private const int SHARE_TYPE_ELEMENT = 1;

        private float xoffectMin;
        private float xStartPos;
        private float xEndPos;

        private HideImageBackVO hideBackVO;

        public void Awake()
        {
            this.xoffectMin = (Screen.width / 10f);
            maxSize = maxSize = this.showImg.rectTransform.sizeDelta;
            this.shareBtn.onClick.AddListener(ClickShareBtn);
            this.closeBtn.onClick.AddListener(Hide);
            this.collectTog.onValueChanged.AddListener(ClickCollectBtn);
            this.commentBtn.onClick.AddListener(CommentBtnClick);
            this.goodBtn.onClick.AddListener(GoodToggleChange);
        }

        private void GoodToggleChange()
        {
        }

        private void CommentBtnClick()
        {
        }

        private void ClickCollectBtn(bool isOn)
        {

            // Without a logged-in user, the toggle is forced back off and the login page opens
            // instead of collecting.
            if (GameManager.Instance.cUserBackVO == null)
            {
                this.collectTog.isOn = false;
                this.collectTog.SetIsOnWithoutNotify(this.collectTog.isOn);
                PageManager.Instance.LoadPage(LoginPageAPP.PageName, "",
                            (obj) =>
                            {
                            });
                return;
            }
            // For a logged-in user, the toggle is locked against further clicks.
            this.collectTog.interactable = false;
        }

        private void ClickShareBtn()
        {
        }

        public override void Show(object args, Action<object> action)
        {
            if (args == null) return;
            // args must be a boxed long hide-image id; any other type throws on this cast.
            long hideId = (long)args;
            NetApiFactory.GetFactor<HideImageNetApi>().GetItem(hideId, (hideImgBackVo) =>
            {
                // Everything below runs inside the network callback, so earlier clones are cleared
                // only when the new record arrives.
                ClearClone();
                this.hideBackVO = hideImgBackVo;
                GameManager.Instance.SwitchCameraStates(false);
                nameText.text = this.hideBackVO.name;

                WebGLSiteHelper.Instance.SetText(codeText, hideBackVO.note);
                WebGLSiteHelper.Instance.SetText(userInfoText, hideBackVO.userInfo);

                WebGLSiteHelper.Instance.SetText(qjImageLinkElementText, hideBackVO.linkElementName);
                // The page becomes visible before the texture finishes downloading; the image is
                // filled in later.
                this.gameObject.SetActive(true);
                var info = new BottomInfoDateAPP("http://www.baidu.com", "我是景图", null);
                PageManager.Instance.LoadPage(BottomInfoPageAPP.PageName, info);
                QJDownloader.LoadRawAsset<Texture2D>(ExhibitionHallConst.RESOURCES_URL + hideBackVO.url, _texture =>
                {
                    // The whole texture becomes the sprite rect, and Vector2.zero places the
                    // sprite's pivot at its bottom-left corner.
                    showImg.sprite = Sprite.Create(_texture, new Rect(0, 0, _texture.width, _texture.height), Vector2.zero);
                    // The Image is resized from the texture's dimensions within the box saved in
                    // maxSize; linked items and spreadsheet text are built only after the texture
                    // arrives.
                    showImg.rectTransform.sizeDelta = Utils.GetAdaptSize(maxSize.x, maxSize.y, _texture.width, _texture.height);
                    CreateCorrelationElementImg(hideBackVO);
                    this.excelText.text = WebGLSiteHelper.Instance.GetExcelFromDic(ExcelManager.Instance.hiddenImageExcelDic, hideBackVO.id);
                    CollectElementState();
                });
            });
        }

        public void CollectElementState()
        {
            var user = GameManager.Instance.cUserBackVO;
            if (user == null) return;
        }

        public override void Hide()
        {
            // Clears every text field and resets the three counters to "0" so a later Show starts
            // blank.
            this.nameText.text = "";
            this.codeText.text = "";
            this.excelText.text = "";
            userInfoText.text = qjImageLinkElementText.text = "";
            goodText.text = commentText.text = collectText.text = "0";
            showImg.sprite = null;
            ClearClone();
            // Re-enables the camera controllers that Show turned off.
            GameManager.Instance.SwitchCameraStates(true);
            PageManager.Instance.UnLoadPage(BottomInfoPageAPP.PageName);
            this.gameObject.SetActive(false);
        }

        /// <summary>
        /// Loads one pooled item per linked element id, parents it under imgParentTra at unit
        /// scale, and fills it once that element's data arrives from the network; a null id list
        /// adds nothing.
        /// </summary>
        public void CreateCorrelationElementImg(HideImageBackVO backVo)
        {
            if (backVo.elementIds == null) return;
            foreach (var pic in backVo.elementIds)
            {
                ShowElementImgAPPItem linkElement = MonoSingleton<PoolManager>.Instance.LoadItem<ShowElementImgAPPItem>(ShowElementImgAPPItem.Name);
                linkElement.transform.SetParent(this.imgParentTra);
                linkElement.transform.localScale = Vector3.one;
                this.showImgAPPItemList.Add(linkElement);
                // Each id is a string parsed with long.Parse, which throws on non-numeric text;
                // the current currency code is sent with the request.
                NetApiFactory.GetFactor<ElementNetApi>().GetItem(long.Parse(pic), GameManager.Instance.currency.code,
                    (_elementVo => { linkElement.Init(_elementVo); }));
            }
        }

        public void ClearClone()
        {
            foreach (var item in showImgAPPItemList)
            {
                item.UnLoad();
            }
            this.showImgAPPItemList.Clear();
        }

        /// <summary>
        /// Steps a counter label by one: "5" becomes "6" when isRight is true and "4" otherwise.
        /// Going up from 999 gives "1k", any label containing "k" stays as it is, and 0 does not go
        /// below zero.
        /// </summary>
        public void ClickChangeText(Text text, bool isRight)
        {
            var content = text.text;
            if (content.Contains("k"))
            {
                text.text = content;
                return;
            }
            // Labels without "k" must be plain integers, since int.Parse throws otherwise.
            int currentStatus = int.Parse(content);

            if (isRight)
            {
                if (currentStatus == 999)
                {
                    text.text = "1k";
                    return;
                }
                currentStatus += 1;
                text.text = currentStatus.ToString();
            }
            else
            {
                if (currentStatus <= 0) return;
                currentStatus -= 1;
                text.text = currentStatus.ToString();
            }
        }
    }
}
