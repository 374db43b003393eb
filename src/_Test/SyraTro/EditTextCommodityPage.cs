/*
 * Shows the text of a text slot, passed to Show as its controller, inside a display area. The text
 * is scaled to fit the area while keeping the slot's proportions. Other argument types leave the
 * page as it is.
 */
using System;
using System.Collections.Generic;
using FENVALIX.ExhibitionHall;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace _Test.SyraTro
{
    public class EditTextCommodityPage : BasePage
    {
        public static string PageName = "EditTextCommodityPage";

        public GameObject displayTextArea;
        public TMPro.TMP_Text displayText;
        public CommodityMap commodityPrefab;
        private TextSlotController curEditTextController;
        private readonly Dictionary<System.Guid, CommodityMap> commodityMapDic = new Dictionary<System.Guid, CommodityMap>();
        private Vector2 displayPanelSize;

        public override void Show(object args, Action<object> action)
        {
            curEditTextController = args as TextSlotController;
            // If args are not a TextSlotController, the method returns before the page is
            // activated.
            if (curEditTextController == null) return;

            var model = curEditTextController.GetModel<TextSlotModel>();
            var backVo = model.GetTextSlotSize();
            var displayPanel = displayTextArea.GetComponent<Image>();
            var clipRect = displayPanel.rectTransform.rect;
            // The smaller ratio fits both sides inside the clip area. Example: a 800x400 area and
            // a 400x400 slot give min(2, 1) = 1, so the text is 400x400.
            var ratio = Mathf.Min(clipRect.width / backVo.x, clipRect.height / backVo.y);
            displayText.rectTransform.sizeDelta = new Vector2(backVo.x * ratio, backVo.y * ratio);
            displayText.text = model.GetContent();
            gameObject.SetActive(true);
        }

        public override void Hide()
        {
            gameObject.SetActive(false);
        }
        
        private void GenerateExistCommodities(TextSlotModel model, float ratio)
        {
        }
    }
}
