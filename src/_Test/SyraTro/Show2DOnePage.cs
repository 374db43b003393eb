/*
 * Opens the element sale page for the first trigger of a scene image, then the control page. The
 * element id comes from the trigger's model, or from its typeValue when that id is 0. If the image
 * has no trigger slots, nothing is shown. When the sale page closes, its callback hides this page
 * and unloads the control page.
 */
namespace _Test.SyraTro
{
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.UI;
    using FENVALIX.ExhibitionHall;
    using FENVALIX.Common;

    public class Show2DOnePage : BasePage
    {
        public static string PageName ="Show2DOnePage";
        public override void Show(object args, System.Action<object> action)
        {
            QJImageModel qJImageModel = args as QJImageModel;
            List<TriggerSlotController> triggerSlotControllerList = SlotManager.Instance.GetSlotControllersByParentId<TriggerSlotController>(qJImageModel.id);
            if (triggerSlotControllerList.Count > 0)
            {
                // A non-zero model.elementId is used as is. With 0, typeValue is parsed, so "42"
                // gives 42, and long.Parse throws on text that is not a number.
                long elementId = triggerSlotControllerList[0].model.elementId == 0 ? long.Parse(triggerSlotControllerList[0].GetModel<TriggerModel>().typeValue) : triggerSlotControllerList[0].model.elementId;
                // 获取版式元素背景item图
                NetApiFactory.GetFactor<ElementNetApi>().GetItem(elementId, GameManager.Instance.currency.code, (elementVo) =>
                {
                    ElementSalePageData pageData = new ElementSalePageData(elementVo, triggerSlotControllerList[0]);
                    // OnClose is handed to the sale page as its callback, so closing that page
                    // also closes this one and the control page.
                    PageManager.Instance.LoadPage(ElementSalePage.PageName, pageData, OnClose);
                    PageManager.Instance.LoadPage(SiteImg2DCtrlPage.PageName, qJImageModel, null);
                });
                // The page becomes active right away, before the element request answers.
                gameObject.SetActive(true);
            }
        }

        private void OnClose(object arg)
        {
            Hide();
            PageManager.Instance.UnLoadPage(SiteImg2DCtrlPage.PageName);
        }

        public override void Hide()
        {
            gameObject.SetActive(false);
        }
    }
}
