/*
 * Handles pointer click, enter and exit events that selectable objects post through
 * NotificationCenter, acting only when the sender is a SelectCommodityAbility. The listeners are
 * registered in Start. Enter shows the hover HUD and tip page, plus the commodity page when the
 * trigger names an element. Exit clears these. A click first switches to the front view of the
 * trigger's parent image, and shows its 2D page once the front view is active. All three handlers
 * do nothing while PathManager is playing.
 */
using FENVALIX.ExhibitionHall;
using UnityEngine;

namespace _Test.SyraTro
{
    public class TriggerEventListenerPage : BasePage
    {
        CommodityBtnShowPage hudPage;
        /// <summary>
        /// The HUD page is looked up on first use and cached; the lookup repeats for as long as it
        /// is still null.
        /// </summary>
        CommodityBtnShowPage HudPage{
            get {
                if(hudPage == null)
                {
                    hudPage = PageManager.Instance.GetPage<CommodityBtnShowPage>(CommodityBtnShowPage.PageName);
                }
                return hudPage;
            }
        }

        public const string PageName = "TriggerEventListenerPage";
        void Start()
        {
            NotificationCenter.Instance.AddListener(SelectAbility.POINTER_CLICK_EVENT, OnPointerClick);
            NotificationCenter.Instance.AddListener(SelectAbility.POINTER_ENTER_EVENT, OnPointerEnter);
            NotificationCenter.Instance.AddListener(SelectAbility.POINTER_EXIT_EVENT, OnPointerExit);
        }

        private void OnPointerExit(object obj)
        {
            if (Singleton<PathManager>.Instance.isPlaying)
            {
                return;
            }
            // Exit is ignored while IsClickSprite reports true, which keeps the HUD and pages
            // open.
            if (Singleton<WebGLSiteHelper>.Instance.IsClickSprite())
            {
                return;
            }
            PointerEvent pointer = obj as PointerEvent;
            if (pointer.sender is SelectCommodityAbility ability)
            {
                TriggerModel triggerModel = ability.model;
                if(triggerModel == null)
                {
                    return;
                }
                // Passing null clears the HUD.
                if(HudPage != null) HudPage.ShowCurrentHud(null);
                PageManager.Instance.UnLoadPage(TopUITipPage.PageName);
                // Sound is stopped only for triggers that carry audio.
                if (triggerModel.audioId != 0)
                {
                    MonoSingleton<AudioManager>.Instance.StopSound();
                }
                // The commodity page stays open when the pointer has moved onto UI, so it can
                // still be used.
                if (!ExhibitionHallTool.IsClickUI())
                {
                    PageManager.Instance.UnLoadPage(CommodityUnitPage.PageName);
                }
            }
        }

        private void OnPointerEnter(object obj)
        {
            if (Singleton<PathManager>.Instance.isPlaying)
            {
                return;
            }
            PointerEvent pointer = obj as PointerEvent;
            if (pointer.sender is SelectCommodityAbility ability)
            {
                TriggerModel triggerModel = ability.model;
                if(HudPage) HudPage.ShowCurrentHud(triggerModel);
                // Triggers with elementId 0 get only the HUD and the tip page.
                if (triggerModel.elementId != 0)
                {
                    PageManager.Instance.LoadPage<CommodityUnitPage>(CommodityUnitPage.PageName, triggerModel);
                }
                PageManager.Instance.LoadPage<TopUITipPage>(TopUITipPage.PageName, triggerModel);
            }
        }

        private void OnPointerClick(object arg)
        {
            if (Singleton<PathManager>.Instance.isPlaying)
            {
                return;
            }
            SelectCommodityAbility ability = (arg as PointerEvent).sender as SelectCommodityAbility;
            if (ability == null) return;
            TriggerModel triggerModel = ability.model;
            // The parent image controller is found through the trigger's parentId; without one,
            // the click does nothing.
            QJImageSlotController qjImageController = SlotManager.Instance.GetSlotController<QJImageSlotController>(triggerModel.parentId);
            if (qjImageController == null) return;
            QJImageModel qjImageModel = qjImageController.GetModel<QJImageModel>();
            // While the front view is off, the click only switches to it, playing the image's
            // audio on mobile. A click made while the front view is on opens the 2D page that
            // matches the image's createType.
            if (!GameManager.Instance.isFrontViewActive)
            {
                Singleton<WebGLSiteHelper>.Instance.SwitchFrontView(qjImageModel);
                if (ExhibitionHallTool.IsMobilePlat)
                {
                    MonoSingleton<AudioManager>.Instance.PlaySound(qjImageModel.audioId, "user");
                }
                return;
            }
            Singleton<WebGLSiteHelper>.Instance.Show2DPageByImageCreateType(qjImageModel);
        }

        /// <summary>
        /// Show only activates the page; the listeners were already added in Start.
        /// </summary>
        public override void Show(object args, System.Action<object> action)
        {
            gameObject.SetActive(true);
        }

        public override void Hide()
        {
            gameObject.SetActive(false);
        }
    }
}
