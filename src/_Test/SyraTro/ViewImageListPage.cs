/*
 * Lists the view images of an image slot passed to Show as a QJImageSlotController. Show fetches
 * the records for the slot model's id, replaces the model's viewImgList with them, and builds one
 * pooled ViewImageItem per entry; items call LoadImgList again after they change the list. Adding
 * picks an image through ImgBackPage, builds a new ViewImageModel tied to the slot's siteImgId,
 * appends it locally and rebuilds the list.
 */
using System.Collections.Generic;
using FENVALIX.ExhibitionHall;
using UnityEngine;
using UnityEngine.UI;

namespace _Test.SyraTro
{
    public class ViewImageListPage : BasePage
    {
        public static string PageName = "ViewImageListPage";
        private List<ViewImageItem> itemList = new List<ViewImageItem>();

        [HideInInspector]
        public QJImageSlotController curqjImgSlotCtrl;
        [HideInInspector]
        public QJImageModel curqjImgModel;

        public Button closeBtn;
        public Button addViewImgBtn;
        public RectTransform contentRoot;
        public RectTransform nullText;

        private void Start()
        {
            closeBtn.onClick.AddListener(OnCloseBtnClicked);
            addViewImgBtn.onClick.AddListener(OnAddViewImgBtnClicked);
        }

        public override void Show(object args, System.Action<object> action)
        {
            gameObject.SetActive(true);
            curqjImgSlotCtrl = (QJImageSlotController)args;

            // The list is created if missing, so the Clear and AddViewImage calls in the reply
            // have a list to work on.
            curqjImgModel = curqjImgSlotCtrl.GetModel<QJImageModel>();
            if (curqjImgModel.viewImgList == null)
            {
                curqjImgModel.viewImgList = new List<ViewImageModel>();
            }
            // The empty-state text stays hidden until a reply with zero records arrives.
            nullText.gameObject.SetActive(false);
            NetApiFactory.GetFactor<ViewImageNetApi>().GetList(curqjImgSlotCtrl.model.id, (viewImgListBackVo) =>
            {
                curqjImgModel.viewImgList.Clear();
                nullText.gameObject.SetActive(viewImgListBackVo.records.Length == 0);
                foreach (var viewImgBackVo in viewImgListBackVo.records)
                {
                    ViewImageModel vm = new ViewImageModel(viewImgBackVo);
                    curqjImgModel.AddViewImage(vm);
                }
                LoadImgList();
            });
        }

        /// <summary>
        /// Returns every old row to the pool, then builds one row per model in list order.
        /// </summary>
        public void LoadImgList()
        {
            foreach (var item in itemList)
            {
                item.UnLoad();
            }
            itemList.Clear();

            // sortId follows i; each item displays it plus one.
            var sortId = 0;
            for (int i = 0; i < curqjImgModel.viewImgList.Count; i++)
            {
                var slot = MonoSingleton<PoolManager>.Instance.LoadItem<ViewImageItem>(ViewImageItem.PrefabName);
                itemList.Add(slot);
                slot.gameObject.transform.SetParent(contentRoot);
                slot.Init(sortId, curqjImgModel.viewImgList[i], this);
                sortId++;
            }

            // Content height is 300 per image plus 20, so 3 images give 920; the width is fixed at
            // 600.
            contentRoot.sizeDelta = new Vector2(600, 300 * curqjImgModel.ViewImgCount + 20);
        }

        public override void Hide()
        {
            gameObject.SetActive(false);
        }

        private void OnCloseBtnClicked()
        {
            // Close only deactivates the page, the same as Hide.
            gameObject.SetActive(false);
        }

        private void OnAddViewImgBtnClicked()
        {
            PageManager.Instance.LoadPage(ImgBackPage.PageName, ImgBackPage.ShowType.ShowUser, (result) =>
            {
                ImgBackVO vo = result as ImgBackVO;
                var model = curqjImgSlotCtrl.GetModel<QJImageModel>();
                if (model.viewImgList == null)
                {
                    model.viewImgList = new List<ViewImageModel>();
                }

                ViewImageModel m = new ViewImageModel();
                m.priveniaImgId = vo.id;
                m.imgType = vo.imgType;
                m.sceneImgId = curqjImgSlotCtrl.GetModel<QJImageModel>().siteImgId;
                m.url = vo.url;
                m.name = ExhibitionHallConst.USER_DEFAULT_DATA.viewImageName;
                model.AddViewImage(m);

                LoadImgList();
                // The tip reports the count after the new image has been added.
                PageManager.Instance.LoadPage(TipPage.PageName, string.Format("添加成功，当前有[{0}]个观图", model.viewImgList.Count));
            });
        }
    }
}
