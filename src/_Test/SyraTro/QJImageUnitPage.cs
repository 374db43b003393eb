/*
 * Popup showing a sale element tied to a panoramic image. Show fetches the element in the current
 * currency. It then takes a pooled QJImageUnitItem, places it under oneItemParent, sets it up with
 * this page and the response, and turns the page on. Both close buttons call Hide, which sends
 * every item made so far back to the pool.
 */
using System.Collections.Generic;
using FENVALIX.ExhibitionHall;
using UnityEngine;
using UnityEngine.UI;

namespace _Test.SyraTro
{
    public class QJImageUnitPage : BasePage
    {
        public new const string PageName = "QJImageUnitPage";
        /// <summary>
        /// Tracks items so ClearCloneItem can unload them; items added by several Shows before a
        /// Hide all stay until then.
        /// </summary>
        List<QJImageUnitItem> qJImageUnitItemList = new List<QJImageUnitItem>();
        public Button closeBtnM;
        public Button closeBtnO;
        Transform itemParent;
        public Transform oneItemParent;
        public Transform moreItemParent;

        public GameObject oneItemParentObj;
        public GameObject moreItemParentObj;

        public RectTransform itemBgParent;

        /// <summary>
        /// Hidden in the inspector and not assigned anywhere in this class.
        /// </summary>
        [HideInInspector]
        public float contentWidth;
        private void Start()
        {
            closeBtnM.onClick.AddListener(OnClickCloseBtn);
            closeBtnO.onClick.AddListener(OnClickCloseBtn);
        }

        private void OnClickCloseBtn()
        {
            Hide();
        }

        public override void Show(object args, System.Action<object> action)
        {
            QJImageModel qjImageModel = args as QJImageModel;

            CreateCurrentQJImgUnits(qjImageModel);
        }

        private void CreateCurrentQJImgUnits(QJImageModel qJImageModel)
        {
            // Needs GameManager.Instance.currency to be set, since its code is read here.
            NetApiFactory.GetFactor<ElementNetApi>().GetItem(qJImageModel.elementId, GameManager.Instance.currency.code, (ElementBackVO res) =>
            {
                QJImageUnitItem qJImageUnitItem = MonoSingleton<PoolManager>.Instance.LoadItem<QJImageUnitItem>(QJImageUnitItem.PrefabName);
                qJImageUnitItem.transform.SetParent(oneItemParent);
                qJImageUnitItemList.Add(qJImageUnitItem);
                qJImageUnitItem.Init(this, res);
                // The page only becomes visible after the response arrives.
                gameObject.SetActive(true);
            });
        }

        private void ClearCloneItem()
        {
            foreach (QJImageUnitItem bottomUnitItem in qJImageUnitItemList)
            {
                bottomUnitItem.Unload();
            }
            qJImageUnitItemList.Clear();
        }

        public override void Hide()
        {
            ClearCloneItem();
            gameObject.SetActive(false);
        }
    }
}
