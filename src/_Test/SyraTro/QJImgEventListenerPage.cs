/*
 * Reacts to pointer events from select abilities, but only when the sender is a SelectImageAbility
 * and no path is playing. Enter loads the tip page with the image's model. Exit unloads it unless
 * the front view is active. Click opens the front view, or the 2D page for the image when the
 * front view is already active, and plays the image's audio on mobile. Listeners are added in
 * Start, and Hide only deactivates the object without removing them.
 */
using FENVALIX.ExhibitionHall;
using UnityEngine;
namespace _Test.SyraTro
{
    public class QJImgEventListenerPage: BasePage
    {
        public const string PageName = "QJImgEventListenerPage";

        private void Start()
        {
            NotificationCenter.Instance
                .AddListener(SelectAbility.POINTER_CLICK_EVENT, OnPointerClick);
            NotificationCenter.Instance
                .AddListener(SelectAbility.POINTER_ENTER_EVENT, OnPointerEnter);
            NotificationCenter.Instance
                .AddListener(SelectAbility.POINTER_EXIT_EVENT, OnPointerExit);
        }

        public override void Hide()
        {
            gameObject.SetActive(false);
        }

        public override void Show(object args, System.Action<object> action)
        {
            gameObject.SetActive(true);
        }

        private void OnPointerEnter(object obj)
        {
            if (Singleton<PathManager>.Instance.isPlaying)
                return;

            // obj must be a PointerEvent, or the next line throws on null.
            PointerEvent pointerEvent = obj as PointerEvent;
            if (pointerEvent.sender is SelectImageAbility)
            {
                QJImageModel model = (pointerEvent.sender as SelectImageAbility).model;
                PageManager.Instance.LoadPage<TopUITipPage>(TopUITipPage.PageName, model);
            }
        }

        private void OnPointerExit(object obj)
        {
            if (Singleton<PathManager>.Instance.isPlaying)
                return;

            PointerEvent pointerEvent = obj as PointerEvent;
            // While the front view is active the tip page stays when the pointer leaves;
            // FrontViewPage unloads it on Hide.
            if ((pointerEvent.sender is SelectImageAbility) && !GameManager.Instance.isFrontViewActive)
                PageManager.Instance.UnLoadPage(TopUITipPage.PageName);
        }

        private void OnPointerClick(object obj)
        {
            if (Singleton<PathManager>.Instance.isPlaying)
                return;
            PointerEvent pointerEvent = obj as PointerEvent;
            if (pointerEvent.sender is SelectImageAbility)
            {
                QJImageModel model = (pointerEvent.sender as SelectImageAbility).model;
                // The first click opens the front view, and a click while it is active opens the
                // 2D page; after either branch mobile platforms play the model's audio.
                if (!GameManager.Instance.isFrontViewActive)
                {
                    Singleton<WebGLSiteHelper>.Instance.SwitchFrontView(model);
                }
                else
                    Singleton<WebGLSiteHelper>.Instance.Show2DPageByImageCreateType(model);
                // 播放图片音频
                if (ExhibitionHallTool.IsMobilePlat)
                    MonoSingleton<AudioManager>.Instance.PlaySound(model.audioId, "user");
            }
        }
    }
}
