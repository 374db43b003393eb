/*
 * Shows one element's sale details and an image carousel, with collect, like, comment and share
 * actions. `Show` takes the element id, fetches the element and fills the texts. It then downloads
 * the cover, which becomes carousel entry 0, and only after that starts the detail-image and
 * linked-element requests. Every download callback compares `elementVo` with the element it was
 * started for, so results arriving after `Hide` or after a switch to another element are dropped.
 * One-finger swipes in `Update` move `saleDataAppIndex`, and `UpdateImageExcel` draws the image
 * and chooses the caption table. `Hide` resets all texts to defaults, empties both lists and
 * removes the comment-update listener added in `Show`.
 */
using System.Collections.Generic;
using cn.sharesdk.unity3d;
using FENVALIX.Common;
using FENVALIX.ExhibitionHall;
using UnityEngine;
using UnityEngine.UI;

namespace _Test.SyraTro
{
    /// <summary>
    /// One carousel entry: a downloaded image plus the element record whose id selects its caption
    /// text.
    /// </summary>
    public class SaleDataApp
    {
        public Texture2D texture;
        public ElementBackVO backVO;

        public SaleDataApp(Texture2D _texture2D, ElementBackVO _backVO)
        {
            texture = _texture2D;
            backVO = _backVO;
        }
    }

    public class ElementSalePageAPP : BasePage
    {
        public static string PageName = "ElementSalePageAPP";

        public ElementBackVO elementVo;

        private const int ELEMENT_TYPE = 2; // 元素ID
        private const int COLLECT_EPORT_STATE = 1; // 1 为收藏
        private const int SHARE_TYPE_ELEMENT = 1; // 元素分享

        public Image showImg;
        private Vector2 maxSize;

        public Button shareBtn;
        public Button closeBtn;
        public Toggle collectTog;
        public Button commentBtn;
        public Button goodBtn;
        public Text collectText;
        public Text commentText;
        public Text goodText;

        public Text codeText;
        public Text priceText;
        public Text nameText;
        public Text excelText;
        public Text descritionText;

        public Text userInfoText;
        public Text elementLinkElementText;

        public Button outLineBtn;
        public Button voiceBtn;
        public Button pdfBtn;
        public Button videoBtn;
        public Button modelBtn;
        public Button fullViewBtn;
        public Button vfileBtn;
        public Button bfileBtn;

        public GameObject bottomBtnParentObj;

        // 轮播图
        public Transform imgParentTra;
        [HideInInspector] public List<SaleDataApp> saleDataAppList = new List<SaleDataApp>();

        /// <summary>
        /// Clamped into `0..Count-1` in `UpdateImageExcel`; 0 is always the cover image because it
        /// is added before any detail download starts.
        /// </summary>
        private int saleDataAppIndex = 0; // 当前轮播图的下标

        [HideInInspector] public List<ShowElementImgAPPItem> showImgAPPItemList = new List<ShowElementImgAPPItem>();

        /// <summary>
        /// Minimum horizontal swipe distance in pixels, set to a tenth of screen width; e.g. 1080
        /// wide gives 108.
        /// </summary>
        private float xoffectMin;

        private float xStartPos;
        private float xEndPos;

        public void Awake()
        {
            xoffectMin = Screen.width / 10f;
            // Layout size of the main image, kept as the bounding box for every image fitted into
            // it.
            maxSize = maxSize = showImg.rectTransform.sizeDelta;
            shareBtn.onClick.AddListener(ClickShareBtn);
            closeBtn.onClick.AddListener(Hide);
            collectTog.onValueChanged.AddListener(ClickCollectBtn);
            commentBtn.onClick.AddListener(CommentBtnClick);
            goodBtn.onClick.AddListener(GoodToggleChange);
        }

        private void GoodToggleChange(bool isOn)
        {
            NetApiFactory.GetFactor<BaoElementNetApi>().AddElementLikeData(
                ElementType.Element, elementVo.id, () =>
                {
                    PageManager.Instance.LoadPage(TipPage.PageName, "已点赞");
                });
        }

        /// <summary>
        /// 点赞按钮的回调
        /// </summary>
        private void GoodToggleChange()
        {
            // Bumps the shown like count by one only after the server call succeeds.
            NetApiFactory.GetFactor<BaoElementNetApi>().AddElementLikeData(
                ElementType.Element, elementVo.id, () =>
                {
                    PageManager.Instance.LoadPage(TipPage.PageName, "已点赞");
                    ClickChangeText(goodText, true);
                });
        }

        /// <summary>
        /// 评论界面打开
        /// </summary>
        private void CommentBtnClick()
        {
            var args = new CommentPageAPP.CommentPageArgs();
            args.elementId = elementVo.id;
            // Comments on this page always target the platform element type.
            args.typeId = CommentPageAPP.ElementType.ELEMENT;
            PageManager.Instance.LoadPage(CommentPageAPP.PageName, args);
        }

        /// <summary>
        /// 轮播图 往后
        /// </summary>
        private void ClickNextBtn()
        {
            saleDataAppIndex++;
            UpdateImageExcel();
        }

        /// <summary>
        /// 轮播图 往前
        /// </summary>
        private void ClickLastBtn()
        {
            saleDataAppIndex--;
            UpdateImageExcel();
        }

        /// <summary>
        /// Example: with 3 entries, a swipe that takes the index to 3 is clamped to 2, and one that
        /// takes it to -1 is clamped to 0, so swiping past either end redraws the edge image.
        /// </summary>
        private void UpdateImageExcel()
        {
            // 没有轮播图
            if (saleDataAppList.Count == 0)
            {
                return;
            }

            // 限制轮播图数量
            saleDataAppIndex = Mathf.Clamp(saleDataAppIndex, 0, saleDataAppList.Count - 1);

            showImg.sprite = Sprite.Create(saleDataAppList[saleDataAppIndex].texture,
                new Rect(0, 0, saleDataAppList[saleDataAppIndex].texture.width,
                    saleDataAppList[saleDataAppIndex].texture.height),
                Vector2.zero);
            showImg.rectTransform.sizeDelta = Utils.GetAdaptSize(maxSize.x, maxSize.y,
                saleDataAppList[saleDataAppIndex].texture.width,
                saleDataAppList[saleDataAppIndex].texture.height);

            // The cover's caption comes from the sale table and every detail image's caption from
            // the info table, both looked up by the entry's element id.
            if (saleDataAppIndex == 0)
            {
                excelText.text =
                    Singleton<WebGLSiteHelper>.Instance.GetExcelFromDic(ExcelManager.Instance.elementSaleExcelDic,
                        saleDataAppList[saleDataAppIndex].backVO.id);
            }
            else
            {
                excelText.text =
                    Singleton<WebGLSiteHelper>.Instance.GetExcelFromDic(ExcelManager.Instance.elementInfoExcelDic,
                        saleDataAppList[saleDataAppIndex].backVO.id);
            }
        }

        /// <summary>
        /// 点击收藏按钮的回调
        /// </summary>
        private void ClickCollectBtn(bool isOn)
        {
            // 判断是否登入，没有登入弹出登入
            if (GameManager.Instance.cUserBackVO == null)
            {
                // Turns the toggle back off and then repeats the state without firing
                // `onValueChanged`, so the handler is not re-entered; after login, the page is
                // reloaded for the same element id.
                collectTog.isOn = false;
                collectTog.SetIsOnWithoutNotify(collectTog.isOn);

                PageManager.Instance.LoadPage(LoginPageAPP.PageName, " ", (obj) =>
                {
                    PageManager.Instance.LoadPage(PageName, elementVo.id);
                });
            }
            else
            {
                // Re-enabled in the callbacks; if add returns another status the toggle is also
                // turned off again.
                collectTog.interactable = false; // 防止多次点击
                if (isOn)
                {
                    NetApiFactory.GetFactor<CollectSiteElementNetApi>()
                        .AddCollect(elementVo.id, ELEMENT_TYPE, elementVo.imageUrl, "", (CollectBackVO res) =>
                        {
                            // Any status other than 1 flips the toggle back off silently and
                            // leaves the count unchanged.
                            if (res.status == 1) // 操作成功
                            {
                                collectTog.interactable = true;
                                PageManager.Instance.LoadPage(TipPage.PageName, "收藏成功");
                                ClickChangeText(collectText, isOn);
                            }
                            else
                            {
                                collectTog.interactable = true;
                                collectTog.SetIsOnWithoutNotify(false);
                            }
                        });
                }
                else
                {
                    NetApiFactory.GetFactor<CollectSiteElementNetApi>()
                        .RemoveCollect(elementVo.id, ELEMENT_TYPE, () =>
                        {
                            collectTog.interactable = true;
                            PageManager.Instance.LoadPage(TipPage.PageName, "取消收藏成功");
                            // The count is decremented only after the removal succeeds;
                            // `ClickChangeText` never lets it go below 0.
                            ClickChangeText(collectText, isOn);
                        });
                }
            }
        }

        private void ClickShareBtn()
        {
            // 生成分享链接
            var targetUrl = ExhibitionHallTool.CreateShareH5Url(elementVo.id, SHARE_TYPE_ELEMENT);
            // Off mobile the link opens directly and the method returns before any tip or share
            // page.
            if (!ExhibitionHallTool.IsMobilePlat) //PC平台直接打开，不分享也不弹窗
            {
                GameManager.Instance.OpenPageUrl(targetUrl);
                return;
            }

            PageManager.Instance.LoadPage(TipPage.PageName, "分享链接成功");

            var ps = new ShareContent();
            ps.SetTitle(elementVo.name);
            ps.SetText(elementVo.description);
            ps.SetImageUrl(ExhibitionHallConst.RESOURCES_URL + elementVo.imageUrl);
            ps.SetUrl(targetUrl);
            ps.SetShareType(4); // 网页类型

            PageManager.Instance.LoadPage(ShareSDKPage.PageName, ps);
        }

        public override void Show(object args, System.Action<object> action)
        {
            if (args == null) return;
            // Args are unboxed as `long`; a boxed value of any other type throws
            // `InvalidCastException`.
            var elementId = (long) args;
            NetApiFactory.GetFactor<ElementNetApi>().GetItem(elementId, (ElementBackVO res) =>
            {
                // Both lists are emptied before the new element is filled in, so entries from a
                // previous element do not carry over.
                ClearList();
                ClearClone();
                // Added on every successful load and removed in `Hide`, so the comment count text
                // refreshes while the page is open.
                NotificationCenter.Instance.AddListener(CommentPageAPP.UPDATE_COMMENT_EVENT, OnCommentEdited);
                GameManager.Instance.SwitchCameraStates(false);
                elementVo = res;
                nameText.text = elementVo.name;
                codeText.text = elementVo.code;
                // A missing or empty price, or exactly "0.0", shows a blank; otherwise the unit
                // symbol and price are shown, e.g. "¥ 12.5".
                priceText.text = (string.IsNullOrEmpty(elementVo.salePrice) || elementVo.salePrice == "0.0")
                    ? " "
                    : elementVo.priceUnitSymbol + " " + elementVo.salePrice;
                Singleton<WebGLSiteHelper>.Instance.SetText(descritionText, elementVo.description);
                Singleton<WebGLSiteHelper>.Instance.SetText(userInfoText, elementVo.userInfo);
                Singleton<WebGLSiteHelper>.Instance.SetText(elementLinkElementText, elementVo.linkElementName);
                goodText.text = elementVo.praiseNum;
                commentText.text = elementVo.commentNum;
                collectText.text = elementVo.collectNum;
                // 封面
                string url = elementVo.saleImageUrl;
                // The sale image is preferred as the cover, and the element's main image is used
                // when it is empty.
                if (string.IsNullOrEmpty(url))
                {
                    url = elementVo.imageUrl;
                }

                gameObject.SetActive(true);

                var bottomInfo = new BottomInfoDateAPP(elementVo.outsideSkipLink, elementVo.appAudioText,
                    elementVo.uploadDocumentUrl, elementVo.uploadVideoUrl, elementVo.uploadRotatedImage);

                PageManager.Instance.LoadPage(BottomInfoPageAPP.PageName, bottomInfo, (obj) =>
                {
                    // Once the bottom info page has loaded, `CorrelatePage` opens the main page
                    // and loads this page again for the same element id.
                    CorrelatePage(elementVo);
                });

                // 下载图片
                QJDownloader.LoadRawAsset<Texture2D>(ExhibitionHallConst.RESOURCES_URL + url, (_texture) =>
                {
                    // After `Hide`, `elementVo` is null, and after a switch it is another record,
                    // so either way this reply is ignored.
                    if (elementVo != res) return; // 页面已关闭或已切换
                    showImg.sprite = Sprite.Create(_texture,
                        new Rect(0, 0, _texture.width, _texture.height), Vector2.zero);
                    showImg.rectTransform.sizeDelta = Utils.GetAdaptSize(maxSize.x, maxSize.y, _texture.width,
                        _texture.height);

                    // 加载轮播图1 封面图
                    var saledataApp = new SaleDataApp(_texture, elementVo);
                    saleDataAppList.Add(saledataApp);
                    // Detail and linked-element requests start only after the cover is stored,
                    // which keeps the cover at carousel index 0.
                    GetElementDetailTexture2D(elementVo);
                    CreateCorrelationElementImg(elementVo);
                    excelText.text =
                        Singleton<WebGLSiteHelper>.Instance.GetExcelFromDic(ExcelManager.Instance.elementSaleExcelDic,
                            elementVo.id);
                });

                // Runs as soon as the element is set, without waiting for the cover download.
                CollectElementState();
            });
        }

        private void OnCommentEdited(object obj)
        {
            // Only the comment count is refreshed from the refetched record; the other texts are
            // left as they are.
            NetApiFactory.GetFactor<ElementNetApi>().GetItem(elementVo.id, (ElementBackVO res) =>
            {
                commentText.text = res.commentNum;
            });
        }

        public void CorrelatePage(ElementBackVO element)
        {
            PageManager.Instance.LoadPage(MainPage.PageName);
            PageManager.Instance.LoadPage(PageName, element.id);
        }

        /// <summary>
        /// 判断该元素是否被收藏过
        /// </summary>
        public void CollectElementState()
        {
            if (GameManager.Instance.cUserBackVO == null) return;

            NetApiFactory.GetFactor<CollectSiteElementNetApi>().GetCollectItem(elementVo.id, ELEMENT_TYPE,
                (CollectBackVO res) =>
                {
                    // Status 1 means collected; setting without notify keeps `ClickCollectBtn`
                    // from sending a request for this sync.
                    collectTog.SetIsOnWithoutNotify(res.status == COLLECT_EPORT_STATE ? true : false);
                });
        }

        public override void Hide()
        {
            nameText.text = "";
            codeText.text = "";
            priceText.text = "";
            excelText.text = "";
            userInfoText.text = elementLinkElementText.text = descritionText.text = "";
            // Counts are reset to "0", so `ClickChangeText` can parse them if they are bumped
            // before the next load.
            goodText.text = commentText.text = collectText.text = "0";
            showImg.sprite = null;
            ClearList();
            ClearClone();
            GameManager.Instance.SwitchCameraStates(true);
            // Clearing the element makes any pending download callback fail its `elementVo` check.
            elementVo = null;

            PageManager.Instance.UnLoadPage(BottomInfoPageAPP.PageName);
            NotificationCenter.Instance.RemoveListener(CommentPageAPP.UPDATE_COMMENT_EVENT, OnCommentEdited);

            gameObject.SetActive(false);
        }

        /// <summary>
        /// 获取元素详情对象
        /// </summary>
        public void GetElementDetailTexture2D(ElementBackVO _elementVo)
        {
            // Detail images are appended in the order their downloads finish, not in the order of
            // `res.records`.
            NetApiFactory.GetFactor<ElementNetApi>().GetElementImgList(_elementVo.id,
                (ElementListBackVO res) =>
                {
                    // 加载轮播图2 单独下载 详情图片
                    foreach (var vo in res.records)
                    {
                        // 获取详细
                        QJDownloader.LoadRawAsset<Texture2D>(ExhibitionHallConst.RESOURCES_URL + vo.imageUrl,
                            (_texture) =>
                            {
                                if (elementVo != _elementVo) return; // 页面已关闭或已切换
                                var saledataApp = new SaleDataApp(_texture, vo);
                                saleDataAppList.Add(saledataApp);
                            });
                    }
                }, 99, 1); // 99是一个大数表示全部查询,1表示查询类型是销售图
        }

        /// <summary>
        /// 关联图元素
        /// </summary>
        /// <param name="elementVo"></param>
        public void CreateCorrelationElementImg(ElementBackVO elementVo)
        {
            if (elementVo.linkElementIds == null)
            {
                return;
            }

            foreach (var id in elementVo.linkElementIds) // 循环所有
            {
                // Each pooled item is tracked at once, so `ClearClone` can unload it even if its
                // `GetItem` reply has not arrived yet; `Init` runs when the reply comes.
                var linkElement =
                    MonoSingleton<PoolManager>.Instance.LoadItem<ShowElementImgAPPItem>(ShowElementImgAPPItem.Name);
                linkElement.transform.SetParent(imgParentTra);
                linkElement.transform.localScale = Vector3.one;
                showImgAPPItemList.Add(linkElement);
                NetApiFactory.GetFactor<ElementNetApi>().GetItem(id, GameManager.Instance.currency.code,
                    (ElementBackVO _elementVo) => { linkElement.Init(_elementVo); });
            }
        }

        public void ClearClone()
        {
            // Returns every linked-element item to the pool; the lookup callbacks still hold their
            // item after this.
            foreach (var item in showImgAPPItemList)
            {
                item.UnLoad();
            }

            showImgAPPItemList.Clear();
        }

        // 清空对象集合
        public void ClearList()
        {
            // Only drops the carousel entries; `saleDataAppIndex` is not reset here and is clamped
            // on the next redraw.
            saleDataAppList.Clear();
        }

        //每帧更新
        public void Update()
        {
            // 2.触摸进行手指控制
            if (Input.touchCount == 1) // 一个手指触碰屏幕
            {
                // 3.开始触摸
                if (Input.GetMouseButtonDown(0))
                {
                    xStartPos = Input.mousePosition.x; // 记录开始触摸的 x 轴坐标
                }

                // 4.离开屏幕
                if (Input.GetMouseButtonUp(0))
                {
                    // 5.记录离开屏幕的 x 坐标
                    xEndPos = Input.mousePosition.x;

                    // 6.记录触摸后移动的距离
                    float pos = xEndPos - xStartPos;

                    // 如果离开的距离小于十分之一屏幕，就直接返回
                    if (Mathf.Abs(pos) <= xoffectMin)
                    {
                        return;
                    }

                    // 向右滑动  上一张图片
                    if (pos > 0)
                    {
                        ClickLastBtn();
                    }
                    // 向左滑  下一张图片
                    else if (pos < 0)
                    {
                        ClickNextBtn();
                    }
                }
            }
        }

        /// <summary>
        /// Adjusts a count label by one, up when `b` is true and down otherwise. Text containing
        /// "k" is left as it is. Otherwise the text must parse as an int, or `int.Parse` throws.
        /// Examples: 999 up shows "1k", 5 down shows "4", and 0 down stays "0".
        /// </summary>
        public void ClickChangeText(Text text, bool b)
        {
            var str = text.text;
            if (str.Contains("k"))
            {
                text.text = str;
                return;
            }

            var textInt = int.Parse(str);
            if (b)
            {
                if (textInt == 999)
                {
                    text.text = "1k";
                    return;
                }
                else
                {
                    textInt++;
                    text.text = textInt.ToString();
                }
            }
            else
            {
                if (textInt > 0)
                {
                    textInt--;
                    text.text = textInt.ToString();
                }
            }
        }
    }
}
