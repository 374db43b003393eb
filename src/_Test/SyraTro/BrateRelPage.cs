/*
 * A 3D hall page that fills each sorted panel in the current space with an image slot and loads
 * random images into them. Show runs InitList once, which builds one BrateRelItem per usable panel
 * through AddSlot and then calls OnNewImgBtn. OnNewImgBtn requests as many random elements as
 * there are panels and downloads each image into a slot via ReplaceQJImage. A pointer-click
 * notification on a filled slot opens a HUD marker and the front-view page and hides this page's
 * buttons. UnLoadData clears the panels, items and HUD, so the next Show builds everything again.
 */
using System;
using System.Collections.Generic;
using FENVALIX.Common;
using FENVALIX.ExhibitionHall;
using UnityEngine;
using UnityEngine.UI;

namespace _Test.SyraTro
{
    public class BrateRelPage : BasePage
    {
        public static string PageName = "FenleRio/BrateRelPage";
        public Button userInfoBtn;
        public Button addElementBtn;
        public Button gotoZeroPointBtn;
        public Button backBtn;
        public Button newImgBtn;

        /// <summary>
        /// Panels of the current space whose model sort is not zero; a non-empty list tells
        /// InitList the slots already exist.
        /// </summary>
        private List<MPanelSlotController> mPanelList = new List<MPanelSlotController>();
        /// <summary>
        /// One slot item per panel that AddSlot could use, in panel order; OnNewImgBtn matches them
        /// to downloaded records by index.
        /// </summary>
        public List<BrateRelItem> items = new List<BrateRelItem>();

        private UserMenuPage userMenuPage;
        private BaoMyElementHUDItem currentHUDItem;

        void Awake()
        {
            userInfoBtn.onClick.AddListener(OnUserInfoBtn);
            // Adding an element requires a logged-in user; without one a tip page is shown and the
            // photo picker does not open.
            addElementBtn.onClick.AddListener(() =>
            {
                if (GameManager.Instance.cUserBackVO == null)
                {
                    PageManager.Instance.LoadPage(TipPage.PageName, "请先登陆");
                    return;
                }

                PageManager.Instance.LoadPage(PickPhotoPageApp.PageName);
            });
            gotoZeroPointBtn.onClick.AddListener(OnGotoZeroPointBtn);
            backBtn.onClick.AddListener(OnBackBtn);
            newImgBtn.onClick.AddListener(OnNewImgBtn);

            backBtn.gameObject.SetActive(false);
            // Click notifications reach this page even while it is hidden, so OnQJImageClicked
            // checks whether the page is active first.
            NotificationCenter.Instance.AddListener(SelectAbility.POINTER_CLICK_EVENT, OnQJImageClicked);
        }

        public override void Show(object args, Action<object> action)
        {
            gameObject.SetActive(true);
            // Shows the four toolbar buttons again in case a slot click hid them.
            HideTemp(true);
            GameManager.Instance.SwitchJoyCameraState(false);

            InitList();
        }

        /// <summary>
        /// Runs only while mPanelList is empty, so repeated Show calls keep the existing slots.
        /// When no panel qualifies the list stays empty, and the next Show tries again.
        /// </summary>
        private void InitList()
        {
            if (mPanelList.Count != 0)
            {
                return;
            }

            mPanelList = MPanelManager.Instance.GetMPanelControllersInSpace(GameManager.Instance.currentSpaceId)
                .FindAll(mPanel => mPanel.model.sort != 0);
            if (mPanelList.Count == 0)
            {
                Debug.LogError("错误!!!");
                return;
            }

            foreach (var mPanelSlotController in mPanelList)
            {
                // AddSlot skips a panel whose view has no SubPartView or BoxCollider, so items can
                // end up shorter than mPanelList.
                AddSlot(mPanelSlotController.GetView().GetComponent<SubPartView>(), mPanelSlotController.id,
                    mPanelSlotController.model.sort);
            }

            OnNewImgBtn();
        }

        /// <summary>
        /// Does nothing before the first slot click, because currentHUDItem is only set there.
        /// </summary>
        internal void ClearHUD()
        {
            if (currentHUDItem == null)
            {
                return;
            }

            currentHUDItem.Unload();
        }

        /// <summary>
        /// Needs a HUD item from an earlier slot click; before one exists currentHUDItem is null.
        /// </summary>
        public void ChangeHUDPos(ElementHUDData data)
        {
            currentHUDItem.SetHudData(data);
        }

        public override void Hide()
        {
            gameObject.SetActive(false);
        }

        void OnQJImageClicked(object obj)
        {
            if (!gameObject.activeSelf)
            {
                return;
            }

            var e = obj as PointerEvent;
            // Only image slots react here. A slot still holding the empty URL from AddSlot has no
            // image yet and ignores the click.
            if (e.sender is SelectImageAbility)
            {
                SelectImageAbility selectImageAbility = e.sender as SelectImageAbility;
                QJImageModel model = selectImageAbility.model;
                if (string.IsNullOrEmpty(selectImageAbility.model.imageVo.url))
                {
                    return;
                }
                else
                {
                    // While a front view is already active, a click opens no second HUD or page.
                    if (!GameManager.Instance.isFrontViewActive)
                    {
                        currentHUDItem = PoolManager.Instance.LoadItem<BaoMyElementHUDItem>(BaoMyElementHUDItem.PrefabName);
                        ElementHUDData elementHUDData = new ElementHUDData()
                        {
                            iconColor = Color.red,
                            iconSize = 3f,
                            myElementId = model.elementId,
                            viewPosition = e.sender.transform.position
                        };
                        
                        currentHUDItem.Init(this, elementHUDData);
                        // The camera pose is saved before the front-view page loads, so that page
                        // can later return the camera to this view.
                        GameManager.Instance.SaveCameraTransInfo();
                        BrateRelItem brateRelItem = e.sender.transform.GetComponent<BrateRelItem>();
                        PageManager.Instance.LoadPage(BrateRelFrontViewPage.PageName, brateRelItem);
                        HideTemp(false);
                    }
                }
            }
        }

        /// <summary>
        /// Shows or hides the toolbar buttons together; backBtn is left as it is because Awake
        /// already hides it.
        /// </summary>
        private void HideTemp(bool active)
        {
            userInfoBtn.gameObject.SetActive(active);
            addElementBtn.gameObject.SetActive(active);
            gotoZeroPointBtn.gameObject.SetActive(active);
            newImgBtn.gameObject.SetActive(active);
        }

        private void OnBackBtn()
        {
        }

        /// <summary>
        /// Any pending image downloads and network requests are aborted first, so that slow answers
        /// from an earlier round are less likely to overwrite the new images.
        /// </summary>
        private void OnNewImgBtn()
        {
            QJDownloader.Instance.Abort();
            QCNetManager.instance.Abort();
            var elementApi = NetApiFactory.GetFactor<BaoElementNetApi>();
            elementApi.BaoElementGetRandomList(mPanelList.Count, listBackVo =>
            {
                // Only as many slots as both lists allow are filled: with 5 items and 3 records,
                // items 0 to 2 get new images and items 3 and 4 keep what they had.
                int max = Math.Min(items.Count, listBackVo.records.Length);
                for (int i = 0; i < max; i++)
                {
                    ReplaceQJImage(items[i], listBackVo.records[i]);
                }
            });

            // The camera is sent to the zero point straight after the request is sent, without
            // waiting for the images.
            OnGotoZeroPointBtn();
        }

        void ReplaceQJImage(BrateRelItem brateRelItem, BaoElementBackVO element)
        {
            // The download URL joins the resources base, the element's image path and a fixed
            // processing style query.
            QJDownloader.LoadRawAsset<Texture2D>(
                ExhibitionHallConst.RESOURCES_URL + element.imageUrl + "?x-oss-process=style/nocut_compress_30",
                texture =>
                {
                    ImgBackVO imgBackVO = new ImgBackVO()
                    {
                        width = texture.width,
                        height = texture.height,
                        url = element.imageUrl,
                        name = "name",
                        code = "code",
                        isAbslutUrl = true
                    };

                    // Pixel sizes are scaled by 0.001 into world units before being fitted to the
                    // slot, so a 2000 by 1000 image enters the fit as 2 by 1.
                    Vector2 newSize = Utils.GetAdaptSize(brateRelItem.maxSize.x, brateRelItem.maxSize.y,
                        imgBackVO.width * 0.001f, imgBackVO.height * 0.001f);
                    brateRelItem.ReplaceImgBackVO(imgBackVO, element, newSize, texture);
                });
        }

        void AddSlot(SubPartView view, long parentId, int panelSort)
        {
            if (view == null)
            {
                return;
            }

            // Each slot gets a new id, and the panel's id becomes its parent id in the model.
            long id = ExhibitionHallTool.NewId();
            BoxCollider cubeCollider = view.GetComponent<BoxCollider>();
            if (cubeCollider == null)
            {
                return;
            }

            long spaceId = view.model.spaceId;
            if (spaceId == 0)
            {
                Debug.LogError("!!!!!!!!!!!!!!!!!!!!!!");
            }

            // The slot sits 0.001 in front of the panel along z and takes the collider's size, so
            // it covers the panel face.
            Vector3 pos = new Vector3(0, 0, 0.001f);
            Vector3 size = cubeCollider.size;

            // A 100 by 100 placeholder with an empty URL marks the slot as unfilled until
            // ReplaceQJImage supplies a real image.
            ImgBackVO imgBackVO = new ImgBackVO()
            {
                width = 100,
                height = 100,
                name = "name",
                code = "code",
                url = "",
                isAbslutUrl = true
            };

            QJImageModel model = new QJImageModel(id, parentId, spaceId, pos, Quaternion.identity, size, imgBackVO,
                panelSort, QJIMageCreateType.ByDefault);
            BrateRelItem brateRelItem = PoolManager.Instance.LoadItem<BrateRelItem>(BrateRelItem.PrefabName);
            brateRelItem.Init(view.transform, model);
            items.Add(brateRelItem);
        }

        void OnUserInfoBtn()
        {
            //登陆
            if (GameManager.Instance.cUserBackVO == null)
            {
                // After login the callback expects a CUserBackVO and puts the user's avatar on the
                // user button as a sprite covering the whole texture.
                PageManager.Instance.LoadPage(LoginPageAPP.PageName, null, obj =>
                {
                    var cUserBackVo = obj as CUserBackVO;
                    QJDownloader.LoadRawAsset<Texture2D>(ExhibitionHallConst.RESOURCES_URL + cUserBackVo.avatar,
                        texture =>
                        {
                            Image image = userInfoBtn.GetComponent<Image>();
                            image.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height),
                                Vector2.zero);
                        });
                });

                return;
            }


            //如果已经存在 显示 退出
            if (userMenuPage != null)
            {
                if (userMenuPage.gameObject.activeSelf)
                {
                    userMenuPage.Hide();
                }
                else
                {
                    userMenuPage.Show(null, null);
                }

                return;
            }

            userMenuPage = PageManager.Instance.LoadPage<UserMenuPage>(UserMenuPage.PageName);
        }

        void OnGotoZeroPointBtn()
        {
            // Does nothing while the path manager reports IsForce, so a running path keeps control
            // of the camera.
            if (Singleton<PathManager>.Instance.IsForce)
            {
                return;
            }

            var data = Singleton<ExhibitionHallFileManager>.Instance.exhibitionHallData;
            // The zero point is the XW point whose id is stored in the hall data's path settings;
            // the camera rig moves to its camera position and takes its rotation.
            long id = data.pathData.zeroXWPointNetId;
            XWPointModel xwPointModel = Singleton<PointManager>.Instance.GetPointModel<XWPointModel>(id);
            GameManager.Instance.cameraRig.MoveTo(xwPointModel.GetCameraPosition());
            GameManager.Instance.cameraRig.RotateTo(xwPointModel.rotation);

            ExhibitionHallBackVO exhibitionHallData = GameManager.Instance.currentExhibitionHall;
            // Starts the hall's music, repeating only when isAudioRepeat equals 1.
            MonoSingleton<AudioManager>.Instance.PlayMusic(exhibitionHallData.audioId, "user",
                exhibitionHallData.isAudioRepeat == 1, exhibitionHallData.isAudioInterrupt);
        }

        public override void UnLoadData()
        {
            base.UnLoadData();

            ClearHUD();
            // Clearing mPanelList lets the next InitList build the slots again.
            mPanelList.Clear();
            foreach (var brateRelItem in items)
            {
                brateRelItem.UnLoad();
            }

            items.Clear();
        }
    }
}
