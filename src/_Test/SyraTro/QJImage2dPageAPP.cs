/*
 * Shows a scene image together with its view images in a page that swipes between them.
 * ViewDataApp pairs a texture with either a view-image record or a scene-image model, depending on
 * which constructor built it. Show takes a QJImageModel, fills the name and code texts and
 * downloads the scene image. Once that arrives, it becomes the first entry of viewDataList, and
 * the matching view images and linked element items are requested. A version counter bumped by
 * ClearList lets late view downloads from an earlier Show be dropped, and Hide clears the texts
 * and lists and switches the camera state back on.
 */
using System;
using System.Collections.Generic;
using cn.sharesdk.unity3d;
using FENVALIX.Common;
using FENVALIX.ExhibitionHall;
using UnityEngine;
using UnityEngine.UI;

namespace _Test.SyraTro
{
    /// <summary>
    /// Only the field set by the chosen constructor is filled; the other record field stays null,
    /// so readers must know which kind an entry is.
    /// </summary>
    public class ViewDataApp
    {
        public Texture2D texture;
        public ViewImageBackVO viewBackVO;
        //场景图
        public QJImageModel siteImgModel;

        /// <summary>
        /// 构造函数---视点图
        /// </summary>
        /// <param name="_texture2D">图片</param>
        /// <param name="_backVO">视点图对象</param>
        public ViewDataApp(Texture2D _texture2D, ViewImageBackVO _backVO)
        {
            texture = _texture2D;
            viewBackVO = _backVO;
        }

        /// <summary>
        /// 构造函数---场景图
        /// </summary>
        /// <param name="_texture2D">图片</param>
        /// <param name="_siteImgModel">场景图对象</param>
        public ViewDataApp(Texture2D _texture2D, QJImageModel _siteImgModel)
        {
            texture = _texture2D;
            siteImgModel = _siteImgModel;
        }
    }

    public class QJImage2dNonePageAPP : BasePage
    {
        private const int COLLECT_EPORT_STATE = 1;
        private const int SHARE_TYPE_ELEMENT = 1;
        /// <summary>
        /// The name is chosen on each read from the platform check, so mobile and other platforms
        /// load different pages.
        /// </summary>
        public static string PageName
        {
            get
            {
                if (ExhibitionHallTool.IsMobilePlat)
                {
                    return "QJImage2dNonePageAPP";
                }
                else
                {
                    return "Show2DNonePage";
                }
            }
        }
        public Image showImg;
        private Vector2 maxSize;
        public Button shareBtn;
        public Button closeBtn;
        public Toggle collectTog;
        public Button commentBtn;
        public Button goodBtn;

        public Text collectText, commentText, goodText, codeText, priceText, nameText, excelText, noteText, userInfoText,
            qjImageLinkElementText;

        public Transform imgParentTra;

        /// <summary>
        /// Holds the scene image once loaded, followed by view images in the order their downloads
        /// finish.
        /// </summary>
        [HideInInspector] private List<ViewDataApp> viewDataList = new List<ViewDataApp>();

        [HideInInspector] public List<ShowElementImgAPPItem> showImgAPPItemList = new List<ShowElementImgAPPItem>();
        private int viewDataListIndex;
        private float xoffectMin;
        private float xStartPos;
        private float xEndPos;
        private QJImageModel qjImg;
        /// <summary>
        /// Generation counter, incremented by ClearList, so download callbacks that captured an
        /// older value discard their result.
        /// </summary>
        private int viewDataVersion;

        public void Awake()
        {
            xoffectMin = Screen.width / 10f;
            maxSize = maxSize = showImg.rectTransform.sizeDelta;

            shareBtn.onClick.AddListener(ClickShareBtn);
            closeBtn.onClick.AddListener(Hide);
            collectTog.onValueChanged.AddListener(ClickCollectBtn);
            commentBtn.onClick.AddListener(CommentBtnClick);
            goodBtn.onClick.AddListener(GoodToggleChange);
        }

        private void GoodToggleChange(){}

        private void CommentBtnClick(){}

        private void ClickNextBtn()
        {
            viewDataListIndex++;
            UpdateImageExcel();
        }

        private void ClickLastBtn()
        {
            viewDataListIndex--;
            UpdateImageExcel();
        }

        /// <summary>
        /// Rebuilds a sprite from the clamped entry's texture and fits it inside maxSize. Index 0
        /// is the scene image, so its text comes from the scene table by siteImgModel id; later
        /// entries are view images and use the viewBackVO id.
        /// </summary>
        private void UpdateImageExcel()
        {
            if (viewDataList.Count == 0) return;
            viewDataListIndex = Mathf.Clamp(viewDataListIndex, 0, viewDataList.Count - 1);
            showImg.sprite = Sprite.Create(viewDataList[viewDataListIndex].texture,
                new Rect(0, 0, viewDataList[viewDataListIndex].texture.width,
                    viewDataList[viewDataListIndex].texture.height), Vector2.zero);
            showImg.rectTransform.sizeDelta = Utils.GetAdaptSize(maxSize.x, maxSize.y,
                viewDataList[viewDataListIndex].texture.width, viewDataList[viewDataListIndex].texture.height);
            if (viewDataListIndex == 0)
            {
                excelText.text =
                    WebGLSiteHelper.Instance.GetExcelFromDic(ExcelManager.Instance.siteImageExcelDic,
                        viewDataList[viewDataListIndex].siteImgModel.id);
            }
            else
            {
                excelText.text =
                    WebGLSiteHelper.Instance.GetExcelFromDic(ExcelManager.Instance.viewExcelDic,
                        viewDataList[viewDataListIndex].viewBackVO.id);
            }
        }


        private void ClickCollectBtn(bool isOn)
        {
            // Without a logged-in user, the toggle is forced off without re-triggering this
            // handler, and the login page opens with an empty argument.
            if (GameManager.Instance.cUserBackVO == null)
            {
                collectTog.isOn = false;
                collectTog.SetIsOnWithoutNotify(collectTog.isOn);
                PageManager.Instance.LoadPage(LoginPageAPP.PageName, "",
                    delegate(object obj) { });
                return;
            }

            collectTog.interactable = false;
        }

        private void ClickShareBtn(){}

        public override void Show(object args, Action<object> action)
        {
            if (args == null)
            {
                return;
            }

            // An argument that is not a QJImageModel yields null here.
            qjImg = args as QJImageModel;
            // Bumps the version, so view images still downloading from a previous Show are
            // dropped.
            ClearList();
            ClearClone();
            // The camera state is switched off while the page is open; Hide switches it back.
            GameManager.Instance.SwitchCameraStates(false);
            nameText.text = qjImg.imgName;
            codeText.text = qjImg.code;
            WebGLSiteHelper.Instance.SetText(userInfoText, qjImg.userInfo);
            WebGLSiteHelper.Instance.SetText(qjImageLinkElementText, qjImg.linkElementName);
            gameObject.SetActive(true);
            QJDownloader.LoadRawAsset<Texture2D>(ExhibitionHallConst.RESOURCES_URL + qjImg.imageVo.url,
                (_texture) =>
                {
                    showImg.sprite = Sprite.Create(_texture,
                        new Rect(0, 0, _texture.width, _texture.height), Vector2.zero);
                    showImg.rectTransform.sizeDelta = Utils.GetAdaptSize(maxSize.x, maxSize.y, _texture.width,
                        _texture.height);
                    // The scene image is added before the view-image request starts, so it sits
                    // ahead of the view images from this request.
                    ViewDataApp viewDataApp = new ViewDataApp(_texture, qjImg);
                    viewDataList.Add(viewDataApp);
                    GetViewTexture2D(qjImg);
                    CreateCorrelationElementImg(qjImg);
                    excelText.text =
                        WebGLSiteHelper.Instance.GetExcelFromDic(ExcelManager.Instance.siteImageExcelDic, qjImg.id);
                    CollectElementState();
                });
        }

        public void CollectElementState()
        {
            if (GameManager.Instance.cUserBackVO == null)
            {
                return;
            }
        }

        public override void Hide()
        {
            nameText.text = "";
            codeText.text = "";
            priceText.text = "";
            excelText.text = "";
            userInfoText.text = qjImageLinkElementText.text = "";
            // Counts go back to 0 instead of empty, a value ClickChangeText can parse.
            goodText.text = commentText.text = collectText.text = "0";
            showImg.sprite = null;
            ClearList();
            ClearClone();
            GameManager.Instance.SwitchCameraStates(true);
            PageManager.Instance.UnLoadPage(BottomInfoPageAPP.PageName);
            gameObject.SetActive(false);
        }

        /// <summary>
        /// Requests the view images of a scene image and downloads each one whose sceneImageId
        /// matches the model; each finished texture is appended to viewDataList.
        /// </summary>
        public void GetViewTexture2D(QJImageModel model)
        {
            // Captured before the request, so callbacks arriving after the page was cleared or
            // shown again are ignored.
            int version = viewDataVersion;
            NetApiFactory.GetFactor<ViewImageNetApi>().GetList(model.id, (res) =>
            {
                foreach (var item in res.records)
                {
                    if (item.sceneImageId == model.id)
                    {
                        QJDownloader.LoadRawAsset<Texture2D>(ExhibitionHallConst.RESOURCES_URL + item.url,
                            (_texture) =>
                            {
                                if (version != viewDataVersion) return;
                                ViewDataApp viewDataApp = new ViewDataApp(_texture, item);
                                viewDataList.Add(viewDataApp);
                            });
                    }
                }
            });
        }

        /// <summary>
        /// Creates one pooled item under imgParentTra for each linked element id and fills it when
        /// that element's data returns; a null id list adds nothing.
        /// </summary>
        public void CreateCorrelationElementImg(QJImageModel model)
        {
            if (model.linkElementIdList == null)
            {
                return;
            }

            foreach (var item in model.linkElementIdList)
            {
                ShowElementImgAPPItem linkElement =
                    PoolManager.Instance.LoadItem<ShowElementImgAPPItem>(ShowElementImgAPPItem.Name);
                linkElement.transform.SetParent(imgParentTra);
                linkElement.transform.localScale = Vector3.one;
                // Added before its data arrives, so ClearClone can release it even while the
                // request is pending.
                showImgAPPItemList.Add(linkElement);
                // The element is requested with the current currency's code.
                NetApiFactory.GetFactor<ElementNetApi>().GetItem(item, GameManager.Instance.currency.code,
                    (_elementVo) => { linkElement.Init(_elementVo); });
            }
        }

        public void ClearClone()
        {
            foreach (var item in showImgAPPItemList)
            {
                item.UnLoad();
            }

            showImgAPPItemList.Clear();
        }

        public void ClearList()
        {
            viewDataVersion++;
            viewDataList.Clear();
        }

        /// <summary>
        /// Uses the same swipe handling as the element page. A single touch released more than a
        /// tenth of the screen width from its press steps to the previous image when moved right
        /// and to the next when moved left.
        /// </summary>
        public void Update()
        {
            if (Input.touchCount == 1)
            {
                if (Input.GetMouseButtonDown(0))
                {
                    xStartPos = Input.mousePosition.x;
                }

                if (Input.GetMouseButtonUp(0))
                {
                    xEndPos = Input.mousePosition.x;
                    float xx = xEndPos - xStartPos;
                    if (Mathf.Abs(xx) <= xoffectMin)
                    {
                        return;
                    }

                    if (xx > 0)
                    {
                        ClickLastBtn();
                    }
                    else
                    {
                        ClickNextBtn();
                    }
                }
            }
        }

        /// <summary>
        /// Adjusts a count shown as text by one: b true increments and false decrements. Text
        /// containing k is left as it is; incrementing 999 gives 1k, incrementing 5 gives 6, and
        /// decrementing 0 leaves 0.
        /// </summary>
        public void ClickChangeText(Text text, bool b)
        {
            string textStr = text.text;
            if (textStr.Contains("k"))
            {
                text.text = textStr;
                return;
            }

            int num = Int32.Parse(textStr);
            if (b)
            {
                if (num == 999)
                {
                    text.text = "1k";
                    return;
                }

                num++;
                text.text = num.ToString();
            }
            else
            {
                if (num > 0)
                {
                    num--;
                    text.text = num.ToString();
                }
            }
        }
    }
}
