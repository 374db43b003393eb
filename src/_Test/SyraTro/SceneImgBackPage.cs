/*
 * Lets the user pick one QJImage slot from every slot in the scene, fourteen per page. Show
 * collects and sorts the slots by id, counts the pages and displays page 0. Pooled items are
 * placed under imgRootObj. Each item calls OnImageItemSelect to record its id, and Confirm passes
 * that id to the callback given to Show. Hide returns the items to the pool and drops the list and
 * callback.
 */
using System;
using System.Collections.Generic;
using FENVALIX.ExhibitionHall;
using UnityEngine;
using UnityEngine.UI;

namespace _Test.SyraTro
{
    public class SceneImgBackPage : BasePage
    {
        public static string PageName = "SceneImgBackPage";

        public ToggleGroup toggleGroup;
        public Button refreshBtn;
        public Button closeBtn;
        public Button prevPageBtn;
        public Button nextPageBtn;
        public Button confirmBtn;
        public Text pageInfoText;

        public Transform imgRootObj;

        /// <summary>
        /// Page size. For example, 30 images give 3 pages, and the last page shows 2.
        /// </summary>
        const int IMAGE_NUMBER_PER_PAGE = 14;
        const string IMAGE_ITEM_PREFAB_NAME = "Items/SceneImgBackItem";

        int curPage;
        int pageCount;
        /// <summary>
        /// Not reset by Show or Hide, so confirming without picking returns the id from an earlier
        /// choice, or 0.
        /// </summary>
        long curSelectImgId;

        Action<object> comfirmAction;
        
        List<QJImageSlotController> imageList;

        void Start()
        {
            refreshBtn.onClick.AddListener(OnRefreshBtnClick);
            closeBtn.onClick.AddListener(OnClose);
            prevPageBtn.onClick.AddListener(OnPrevBtnClick);
            nextPageBtn.onClick.AddListener(OnNextBtnClick);
            confirmBtn.onClick.AddListener(OnConfirmBtnClick);
            curPage = 0;
        }

        private void OnRefreshBtnClick()
        {
            
        }
        private void OnClose()
        {
            Hide();
        }

        /// <summary>
        /// Prev and Next clamp the page index, then always refresh the buttons and items, even when
        /// the page did not change.
        /// </summary>
        private void OnPrevBtnClick()
        {
            if (curPage > 0)
            {
                curPage--;
            }
            UpdatePageBtnState();
            DisplayCurPageImages(curPage);
        }

        private void OnNextBtnClick()
        {
            if (curPage < pageCount - 1)
            {
                curPage++;
            }
            UpdatePageBtnState();
            DisplayCurPageImages(curPage);
        }

        private void OnConfirmBtnClick()
        {
            comfirmAction(curSelectImgId);
            Hide();
        }

        /// <summary>
        /// With no images, pageCount is 0, both buttons are disabled and the text reads "1/0".
        /// </summary>
        void UpdatePageBtnState()
        {
            prevPageBtn.interactable = (curPage > 0);
            nextPageBtn.interactable = (curPage < pageCount - 1);
            pageInfoText.text = (curPage + 1) + "/" + pageCount;
        }

        /// <summary>
        /// Takes an item from the pool, parents it under imgRootObj and gives it this page so it
        /// can report selection.
        /// </summary>
        void AddImageItem(long imageId, string imgName, string imgUrl)
        {
            var obj = PoolManager.Instance.LoadItem<SceneImgBackItem>(IMAGE_ITEM_PREFAB_NAME);
            obj.transform.parent = imgRootObj;
            obj.Init(imageId, imgName, imgUrl, this);
        }

        /// <summary>
        /// The visible range comes from curPage. For example, with 30 images on page 2, itemCnt =
        /// min(30-28, 14) = 2, so indices 28 and 29 are shown.
        /// </summary>
        void DisplayCurPageImages(int pageIdx)
        {
            UnloadImages();

            var itemCnt = Math.Min(imageList.Count - curPage * IMAGE_NUMBER_PER_PAGE, IMAGE_NUMBER_PER_PAGE);
            var startImgIdx = curPage * IMAGE_NUMBER_PER_PAGE;
            for (int i = startImgIdx; i < startImgIdx + itemCnt; i++)
            {
                var qjImgModel = imageList[i].GetModel<QJImageModel>();
                AddImageItem(qjImgModel.id, qjImgModel.imgName, qjImgModel.imageVo.url);
            }
        }

        /// <summary>
        /// Clears and returns to the pool every item currently under imgRootObj.
        /// </summary>
        void UnloadImages()
        {
            var sceneImageItems = imgRootObj.GetComponentsInChildren<SceneImgBackItem>();
            foreach (var item in sceneImageItems)
            {
                item.Clear();
                PoolManager.Instance.UnLoadItem(item.gameObject);
            }
        }

        public override void Show(object args, Action<object> action)
        {
            curPage = 0;
            this.gameObject.SetActive(true);
            comfirmAction = action;
            imageList = SlotManager.Instance.GetSlotControllers<QJImageSlotController>();
            // Sorts ascending by id, so a given set of images always pages in the same order.
            imageList.Sort((c1, c2) =>
            {
                return (int) c1.id - (int) c2.id;
            });
            // Rounds up so a partial last page counts. For example, 15 images give 2 pages.
            pageCount = Mathf.CeilToInt(imageList.Count/(float) IMAGE_NUMBER_PER_PAGE);
            UpdatePageBtnState();
            DisplayCurPageImages(curPage);
        }

        public override void Hide()
        {
            this.gameObject.SetActive(false);
            comfirmAction = null;
            // Items are returned to the pool before the list is emptied.
            UnloadImages();
            imageList.Clear();
        }

        /// <summary>
        /// Records the chosen image id. Confirm later passes it to the callback.
        /// </summary>
        public void OnImageItemSelect(long imageId)
        {
            curSelectImgId = imageId;
        }
    }
}
