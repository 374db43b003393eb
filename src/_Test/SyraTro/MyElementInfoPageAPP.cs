/*
 * Displays one of the user's own elements. Show takes a boxed long id, fetches the record, fills
 * the count and description texts, downloads the main image and, for a logged-in user, asks for
 * the collect status. Buttons wired in Awake send like and collect requests and update the shown
 * counts from their callbacks, open the comment and share pages, or hide the page. Hide undoes
 * what Show set up: it clears the texts, destroys the displayed texture, removes the
 * comment-update listener and un-pauses the front view page. A separate list of detail images,
 * filled by GetElementDetailTexture2D, is browsed with horizontal swipes handled in Update.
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
    public class MyElementInfoPageAPP : BasePage
    {
        public static string PageName = "MyElementInfoPageAPP";
        private BaoMyElementBackVO myElement;
        private long myElementId;
        /// <summary>
        /// Status value that marks the element as collected by the current user; collect responses
        /// are compared against it.
        /// </summary>
        private const int COLLECT_EPORT_STATE = 1;
        /// <summary>
        /// Last known collect status. Show resets it to 0 and only server callbacks update it, so
        /// it, not the toggle value, decides whether a tap adds or removes.
        /// </summary>
        private int currentCollectState;
        public RawImage showImg;
        /// <summary>
        /// Bounding box for the shown image, taken once in Awake from the image's initial size;
        /// every loaded texture is fitted inside it.
        /// </summary>
        private Vector2 maxSize;
        public Button shareBtn;
        public Button closeBtn;
        public Toggle collectToggle;
        public Button commentBtn;
        public Button goodTog;

        public Text collectText, commentText, goodtetText, codeText, priceText, nameText, excelText,
            userInfoText, elementLinkElementText;
        public GameObject bottomBtnParentObj;
        /// <summary>
        /// Detail images kept in record order. Index 0 is looked up in the sale text table and
        /// later indices in the info table.
        /// </summary>
        public List<SaleDataApp> saleDataAppList = new List<SaleDataApp>();
        /// <summary>
        /// Current position in the detail list. Swipes move it, and it is clamped to the list
        /// bounds before use.
        /// </summary>
        private int saleDataAppIndex;
        /// <summary>
        /// Minimum horizontal swipe length in pixels: one tenth of the screen width, e.g. 108 on a
        /// 1080-pixel-wide screen.
        /// </summary>
        private float xoffectMin;
        private float xStartPos;
        private float xEndPos;

        public void Awake()
        {
            xoffectMin = Screen.width / 10f;
            // Must be read before any texture resizes the image, since every later size is derived
            // from it.
            maxSize =showImg.rectTransform.sizeDelta;

            shareBtn.onClick.AddListener(ClickShareBtn);
            closeBtn.onClick.AddListener(Hide);
            collectToggle.onValueChanged.AddListener(ClickCollectBtn);
            commentBtn.onClick.AddListener(CommentBtnClick);
            goodTog.onClick.AddListener(GoodToggleChange);
        }

        /// <summary>
        /// Sends a like for the loaded element. Once the request succeeds, it shows the displayed
        /// count plus one without refetching it.
        /// </summary>
        private void GoodToggleChange()
        {
            // Likes tapped before Show's fetch completes are ignored.
            if (myElement == null) return;
            NetApiFactory.GetFactor<BaoElementNetApi>().AddElementLikeData(ElementType.BaoElement, myElement.id,
                () => { FormatNumText(goodtetText, Int32.Parse(goodtetText.text) + 1); });
        }

        /// <summary>
        /// Opens the comment page for this element. Comment changes come back through the update
        /// event that Show subscribes OnCommentEdited to.
        /// </summary>
        private void CommentBtnClick()
        {
            CommentPageAPP.CommentPageArgs args = new CommentPageAPP.CommentPageArgs();
            args.elementId = myElement.id;
            args.typeId = CommentPageAPP.ElementType.SELF_ELEMENT;
            PageManager.Instance.LoadPage(CommentPageAPP.PageName, args);
        }


        private void ClickNextBtn()
        {
            saleDataAppIndex++;
            UpdateImageExcel();
        }

        private void ClickLastBtn()
        {
            saleDataAppIndex--;
            UpdateImageExcel();
        }

        /// <summary>
        /// Shows the entry at the clamped index with its description text. With three entries, a
        /// swipe past the end moves the index to 3, which is clamped back to 2, so the last image
        /// stays.
        /// </summary>
        private void UpdateImageExcel()
        {
            if (saleDataAppList.Count == 0) return;
            saleDataAppIndex = Mathf.Clamp(saleDataAppIndex, 0, saleDataAppList.Count - 1);
            showImg.texture = saleDataAppList[saleDataAppIndex].texture;
           showImg.rectTransform.sizeDelta = Utils.GetAdaptSize(maxSize.x, maxSize.y,
                saleDataAppList[saleDataAppIndex].texture.width, saleDataAppList[saleDataAppIndex].texture.height);
            // The first entry reads its text from the sale table and the rest from the info table,
            // both keyed by the record id.
            if (saleDataAppIndex == 0)
            {
                excelText.text =
                    WebGLSiteHelper.Instance.GetExcelFromDic(ExcelManager.Instance.elementSaleExcelDic,
                        saleDataAppList[saleDataAppIndex].backVO.id);
            }
            else
            {
                excelText.text =
                    WebGLSiteHelper.Instance.GetExcelFromDic(ExcelManager.Instance.elementInfoExcelDic,
                        saleDataAppList[saleDataAppIndex].backVO.id);
            }
        }

        /// <summary>
        /// Handles the collect toggle. The bool argument is not read; currentCollectState chooses
        /// between adding and removing.
        /// </summary>
        private void ClickCollectBtn(bool bl)
        {
            // Without a logged-in user, the toggle is switched back off without firing this
            // handler again, and the login page opens.
            if (GameManager.Instance.cUserBackVO == null)
            {
                collectToggle.SetIsOnWithoutNotify(false);
                PageManager.Instance.LoadPage(LoginPageAPP.PageName,null);
                return;
            }

            if (myElement == null) return;
            // Stays disabled until the request callback re-enables it, so repeated taps cannot
            // send overlapping add or remove requests.
            collectToggle.interactable = false;
            if (currentCollectState == COLLECT_EPORT_STATE) //////当前是已经收藏，可以取消收藏
            {
                Debug.Log("取消收藏");
                NetApiFactory.GetFactor<CollectSiteElementNetApi>().RemoveCollect(myElement.id,
                    (int) CollectType.Element,
                    () =>
                    {
                        currentCollectState = 0;
                        collectToggle.SetIsOnWithoutNotify(currentCollectState == COLLECT_EPORT_STATE);
                        PageManager.Instance.LoadPage(TipPage.PageName, "取消收藏成功");
                        // Decrements the shown count, and the check below keeps it from going
                        // negative: a shown 0 becomes -1 and is then reset to 0.
                        FormatNumText(collectText, Int32.Parse(collectText.text) + -1);
                        if (Int32.Parse(collectText.text) <= 0)
                        {
                            FormatNumText(collectText, 0);
                        }
                        collectToggle.interactable = true;
                    });
            }
            else ////没有收藏，可以收藏
            {
                Debug.Log("收藏");
                NetApiFactory.GetFactor<CollectSiteElementNetApi>().AddCollect(myElement.id, (int) CollectType.Element,
                    "", "",
                    (res) =>
                    {
                        // When the status is anything other than 1, the toggle is reset to the
                        // current state and the count stays the same.
                        if (res.status == COLLECT_EPORT_STATE)
                        {
                            PageManager.Instance.LoadPage(TipPage.PageName, "收藏成功");
                            currentCollectState = COLLECT_EPORT_STATE;
                            FormatNumText(collectText, Int32.Parse(collectText.text) + 1);
                        }
                        else
                        {
                            collectToggle.SetIsOnWithoutNotify(currentCollectState == COLLECT_EPORT_STATE);
                        }
                        collectToggle.interactable = true;
                    });
            }
        }

        /// <summary>
        /// Builds a shareable web link for this element and hands a webpage share (title,
        /// description, full image URL, link) to the share page.
        /// </summary>
        private void ClickShareBtn()
        {
            string urlh5 = ExhibitionHallTool.CreateShareH5Url(myElementId, 2);
            PageManager.Instance.LoadPage(TipPage.PageName, "分享链接成功");
            ShareContent content = new ShareContent();
            content.SetTitle(myElement.title);
            content.SetText(myElement.description);
            content.SetImageUrl(ExhibitionHallConst.RESOURCES_URL + myElement.imageUrl);
            content.SetUrl(urlh5);
            content.SetShareType(ContentType.Webpage);
            PageManager.Instance.LoadPage(ShareSDKPage.PageName, content);
        }

        /// <summary>
        /// Runs on the comment update event. It refetches the element and shows its three counts as
        /// the server's strings, without the abbreviation of FormatNumText.
        /// </summary>
        private void OnCommentEdited(object data)
        {
            NetApiFactory.GetFactor<BaoElementNetApi>().BaoMyElementGet(myElement.id,
                (BaoMyElementBackVO backVo) =>
                {
                    myElement = backVo;
                    collectText.text = myElement.collectNum;
                    commentText.text = myElement.commentNum;
                    goodtetText.text = myElement.praiseNum;
                });
        }

        /// <summary>
        /// Needs a boxed long element id. A null argument leaves the page as it was, and any other
        /// boxed type makes the cast throw.
        /// </summary>
        public override void Show(object args, Action<object> action)
        {
            if (args == null)
            {
                return;
            }

            ClearList();
            gameObject.SetActive(true);
            myElementId = (long) args;
            // An id of 0 hides the page again and shows a tip instead of fetching.
            if (myElementId == 0)
            {
                gameObject.SetActive(false);
                PageManager.Instance.LoadPage(TipPage.PageName, "己元ID为空");
                return;
            }

            currentCollectState = 0;
            collectToggle.SetIsOnWithoutNotify(false);
            collectToggle.interactable = true;
            // Paired with the RemoveListener in Hide, so comment updates refresh the counts only
            // while the page is shown.
            NotificationCenter.Instance.AddListener(CommentPageAPP.UPDATE_COMMENT_EVENT, OnCommentEdited);
            // A mask page covers the UI until the fetch callback unloads it.
            PageManager.Instance.LoadPage(UIMaskPage.PageName);
            NetApiFactory.GetFactor<BaoElementNetApi>().BaoMyElementGet(myElementId,
                (BaoMyElementBackVO myElementData) =>
                {
                    PageManager.Instance.UnLoadPage(UIMaskPage.PageName);
                    myElement = myElementData;
                    // Opens the bottom info page with the element's audio text; Hide unloads it.
                    BottomInfoDateAPP bottomInfoDateAPP = new BottomInfoDateAPP(null, myElement.audioText);
                    PageManager.Instance.LoadPage(BottomInfoPageAPP.PageName, bottomInfoDateAPP);
                    collectText.text = myElement.collectNum;
                    commentText.text = myElement.commentNum;
                    goodtetText.text = myElement.praiseNum;
                    WebGLSiteHelper.Instance.SetText(userInfoText, myElement.userInfo);
                    WebGLSiteHelper.Instance.SetText(elementLinkElementText, myElement.linkElementName);
                    codeText.text = myElement.title;
                    nameText.text = myElement.description;
                    QJDownloader.LoadRawAsset<Texture2D>(ExhibitionHallConst.RESOURCES_URL + myElement.imageUrl,
                        (_texture) =>
                        {
                            showImg.texture = _texture;
                            showImg.rectTransform.sizeDelta = Utils.GetAdaptSize(maxSize.x, maxSize.y, _texture.width,
                                _texture.height);
                        });

                    // Collect status is requested only for a logged-in user. Otherwise the toggle
                    // stays off from the reset above.
                    if (GameManager.Instance.cUserBackVO != null)
                    {
                        NetApiFactory.GetFactor<CollectSiteElementNetApi>().GetCollectItem(myElement.id,
                            (int) CollectType.Element, (res) =>
                            {
                                currentCollectState = res.status;
                                collectToggle.SetIsOnWithoutNotify(res.status == COLLECT_EPORT_STATE);
                            });
                    }
                });
            // Pauses the front view while this page is open; Hide sets it back.
            FrontViewPageAPP frontViewPageAPP = PageManager.Instance.GetPage<FrontViewPageAPP>(FrontViewPageAPP.PageName);
            if (frontViewPageAPP != null)
            {
                frontViewPageAPP.isPause = true;
            }
        }

        /// <summary>
        /// Shows a count, abbreviated to one decimal with a w suffix when large. The check uses
        /// integer division, so it switches only from 20000: 25000 gives 2, shown as 2.5w, while
        /// 15000 gives 1, which is not above 1, so it shows as 15000.
        /// </summary>
        private void FormatNumText(Text text, int num)
        {
            if ((num / 10000) > 1)
            {
                text.text = (num / 10000f).ToString("f1") + "w";
            }
            else
            {
                text.text = num.ToString();
            }
        }

        public override void Hide()
        {
            nameText.text = "";
            codeText.text = "";
            priceText.text = "";
            excelText.text = "";
            userInfoText.text = elementLinkElementText.text = "";
            if (showImg.texture != null)
            {
                // The downloaded texture is destroyed at once rather than left to the unused-asset
                // unload below.
                DestroyImmediate(showImg.texture);
            }

            ClearList();
            gameObject.SetActive(false);
            NotificationCenter.Instance.RemoveListener(CommentPageAPP.UPDATE_COMMENT_EVENT, OnCommentEdited);
            FrontViewPageAPP frontViewPageAPP = PageManager.Instance.GetPage<FrontViewPageAPP>(FrontViewPageAPP.PageName);
            if (frontViewPageAPP != null)
            {
                frontViewPageAPP.isPause = false;
            }

            Resources.UnloadUnusedAssets();
            PageManager.Instance.UnLoadPage(BottomInfoPageAPP.PageName);
        }


        /// <summary>
        /// Downloads arrive in completion order, but each image is inserted at the position of its
        /// record. Fetches page 1 with a page size of 99.
        /// </summary>
        public void GetElementDetailTexture2D(ElementBackVO _elementVo)
        {
            NetApiFactory.GetFactor<ElementNetApi>().GetElementImgList(_elementVo.id, (res) =>
                {
                    // Record indices of the images loaded so far, kept sorted. An index's position
                    // here is also its image's position in saleDataAppList.
                    List<int> loadedOrder = new List<int>();
                    int recordIndex = 0;
                    foreach (var vo in res.records)
                    {
                        // Each download callback captures its own record index.
                        int order = recordIndex++;
                        QJDownloader.LoadRawAsset<Texture2D>(ExhibitionHallConst.RESOURCES_URL + vo.imageUrl,
                            (_texture) =>
                            {
                                SaleDataApp saleDataApp = new SaleDataApp(_texture, vo);
                                // Finds where this record index belongs among those already
                                // loaded. If records 0, 1 and 2 finish as 2, 0, 1, the order list
                                // goes [2], then [0,2], then [0,1,2], and the images follow the
                                // same positions.
                                int pos = loadedOrder.FindIndex(o => o > order);
                                if (pos < 0) pos = loadedOrder.Count;
                                loadedOrder.Insert(pos, order);
                                saleDataAppList.Insert(Mathf.Min(pos, saleDataAppList.Count), saleDataApp);
                            });
                    }
                },
                99, 1);
        }

        public void ClearList()
        {
            saleDataAppList.Clear();
        }
        /// <summary>
        /// Turns a single-touch horizontal swipe into paging. Release minus press position within
        /// xoffectMin is ignored; a swipe to the right goes to the previous image and one to the
        /// left goes to the next.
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
    }
}
