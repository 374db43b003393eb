/*
 * Lists the user's comments as pooled items under itemParentTra, with a toggle that switches
 * between site items and element items. Show fetches the comment list of the element type and
 * builds element items from it. Switching the toggle unloads the other kind of items but keeps
 * their list entries, so their comment records can be read back and the items rebuilt when the
 * toggle returns. RemoveItem drops a comment's item from whichever list holds it, and Hide returns
 * all items to the pool.
 */
using System;
using System.Collections.Generic;
using FENVALIX.ExhibitionHall;
using UnityEngine;
using UnityEngine.UI;

namespace _Test.SyraTro
{
    public class MyCommentPageAPP : BasePage
    {
        public const string PageName = "MyCommentPageAPP";
        public Toggle siteTog;
        public Button returnBtn;
        public Color blackColor;
        public Text siteText;
        public Text elementText;
        /// <summary>
        /// Site and element items each keep their comment record, which the toggle reads to rebuild
        /// them after they were unloaded.
        /// </summary>
        private List<MyCommentSiteAPPItem> myCommentSiteAPPItemList = new List<MyCommentSiteAPPItem>();
        private List<MyBaoElementAPPItem> myCommentBaoElementAPPItemList = new List<MyBaoElementAPPItem>();
        public Transform itemParentTra;

        /// <summary>
        /// Type codes passed to CreateSiteItem, UnloadItem and the comment list request.
        /// </summary>
        private const int SITE_TYPE = 1;
        private const int ELEMENT_TYPE = 2;
        private const int BAOELEMENT_TYPE = 3;
        private const int FAILURE_TYPE = 0;
        private const int NORMAL_TYPE = 1;

        public void Start()
        {
            this.siteTog.onValueChanged.AddListener(ChooseSiteOrElement);
            this.returnBtn.onClick.AddListener(Hide);
        }

        public void RemoveItem(CommentAPPBackVO commentVO)
        {
            // Matches by dataId in the site list first and searches the element list only when no
            // site item matches; Remove with no match leaves the list unchanged.
            var item = myCommentSiteAPPItemList.Find(item => item.commentVo.dataId == commentVO.dataId);
            if (item == null)
            {
                var baoItem =
                    myCommentBaoElementAPPItemList.Find(item => item.commentVO.dataId == commentVO.dataId);
                myCommentBaoElementAPPItemList.Remove(baoItem);
                return;
            }
            this.myCommentSiteAPPItemList.Remove(item);
        }
        private void ChooseSiteOrElement(bool ison)
        {
            ChangeTextColor(ison);
            if (ison)
            {
                // Toggle on shows sites, so the exhibit items are unloaded first.
                UnloadItem(ELEMENT_TYPE);
                // Records are copied out before Clear so the rebuilt items get the same comments;
                // if the site list was empty, no site items appear.
                var siteVos = this.myCommentSiteAPPItemList.ConvertAll(item => item.commentVo).ToArray();
                this.myCommentSiteAPPItemList.Clear();
                CreateSiteItem(siteVos, SITE_TYPE);
            }
            else
            {
                // Site items are unloaded but left in the list, so their records stay available
                // for the switch back.
                UnloadItem(SITE_TYPE);
                var baoVos = this.myCommentBaoElementAPPItemList.ConvertAll(item => item.commentVO).ToArray();
                // The items Show built are still shown; they go back to the pool before the list
                // is built again.
                this.myCommentBaoElementAPPItemList.FindAll(item => item.gameObject.activeSelf).ForEach(item => item.UnLoad());
                this.myCommentBaoElementAPPItemList.Clear();
                CreateSiteItem(baoVos, BAOELEMENT_TYPE);
            }
        }

        private void ChangeTextColor(bool ison)
        {
            if (ison)
            {
                this.siteText.color = Color.white;
                this.elementText.color = blackColor;
            }
            else
            {
                this.siteText.color = blackColor;
                this.elementText.color = Color.white;
            }
        }

        public override void Show(object args, Action<object> action)
        {
            this.gameObject.SetActive(true);
            // Setting isOn to true fires ChooseSiteOrElement only if the toggle was off.
            this.siteTog.isOn = true;
            // The mask page covers the UI until the comment list arrives and is removed in the
            // callback.
            PageManager.Instance.LoadPage(UIMaskPage.PageName, null);
            NetApiFactory.GetFactor<MyCommentNetApi>().GetMyCommentList(BAOELEMENT_TYPE, (res =>
            {
                PageManager.Instance.UnLoadPage(UIMaskPage.PageName);
                CreateSiteItem(res.records, BAOELEMENT_TYPE);
            }));


        }

        /// <summary>
        /// Builds one pooled item per record for SITE_TYPE or BAOELEMENT_TYPE, resets its scale and
        /// local position under itemParentTra, and passes the page and record to Init. An empty
        /// array adds nothing, and any other type code creates nothing.
        /// </summary>
        private void CreateSiteItem(CommentAPPBackVO[] commentVo, int type)
        {
            if (commentVo.Length == 0) return;

            foreach (var vo in commentVo)
            {
                if(type==SITE_TYPE)
                {
                    var elementItem = MonoSingleton<PoolManager>.Instance.LoadItem<MyCommentSiteAPPItem>(MyCommentSiteAPPItem.Name);
                    this.myCommentSiteAPPItemList.Add(elementItem);
                    elementItem.transform.SetParent(this.itemParentTra);
                    elementItem.transform.localScale = Vector3.one;
                    elementItem.transform.localPosition = Vector3.zero;

                    elementItem.Init(this, vo);
                }
               if(type==BAOELEMENT_TYPE)
                {
                    var elementItem = MonoSingleton<PoolManager>.Instance.LoadItem<MyBaoElementAPPItem>(MyBaoElementAPPItem.Name);
                    this.myCommentBaoElementAPPItemList.Add(elementItem);
                    elementItem.transform.SetParent(this.itemParentTra);
                    elementItem.transform.localScale = Vector3.one;
                    elementItem.transform.localPosition = Vector3.zero;

                    elementItem.Init(this, vo);
                }
              
            }
        }

        /// <summary>
        /// SITE_TYPE unloads site items and any other code unloads element items; neither list is
        /// cleared here.
        /// </summary>
        private void UnloadItem(int type)
        {
            if (type == SITE_TYPE)
                foreach (var item in this.myCommentSiteAPPItemList)
                {
                    item.UnLoad();
                }
            else
                foreach (var item in this.myCommentBaoElementAPPItemList)
                {
                    item.UnLoad();
                }
        }

        /// <summary>
        /// Unloads and clears both lists, so reopening starts with no stored records.
        /// </summary>
        public override void Hide()
        {
            foreach (var item in this.myCommentSiteAPPItemList)
            {
                item.UnLoad();
            }
            this.myCommentSiteAPPItemList.Clear();
            foreach (var item in this.myCommentBaoElementAPPItemList)
            {
                item.UnLoad();
            }
            this.myCommentBaoElementAPPItemList.Clear();
            this.gameObject.SetActive(false);
        }
    }
}
