/*
 * Pops up the name and description of a TriggerModel passed as args, plays its audio if no sound
 * is already playing, and fills the link text unless the link type's name is "未选择".
 */
using UnityEngine;
using UnityEngine.UI;
using FENVALIX.ExhibitionHall;

namespace _Test.SyraTro
{
    public class PopCommodityPage : BasePage
    {
        public static string PageName = "PopCommodityPage";

        //UI
        public Text nameText;
        public Text desText;
        public Text LinkText;
        public Button audioBtn;

        TriggerModel commodityModel;
        RectTransform vecRectTra;

        public override void Hide()
        {
            gameObject.SetActive(false);
        }

        public override void Show(object args, System.Action<object> action)
        {
            gameObject.SetActive(true);
            // Args that are not a TriggerModel leave the page shown with whatever text it had
            // before.
            commodityModel = args as TriggerModel;
            if (commodityModel == null)
            {
                return;
            }

            // An audioId of 0 means no audio; a playing sound is never interrupted.
            if (commodityModel.audioId != 0 && !MonoSingleton<AudioManager>.Instance.SoundIsPlaying())
                MonoSingleton<AudioManager>.Instance.PlaySound(commodityModel.audioId, "user");

            // With both name and info empty there is nothing to show, so the popup closes; any
            // audio started above keeps playing.
            if (string.IsNullOrEmpty(commodityModel.name) && string.IsNullOrEmpty(commodityModel.info))
            {
                Hide();
                return;
            }
            nameText.text = commodityModel.name;
            desText.text = commodityModel.info;

            if (ExhibitionHallTool.GetTriggerTypeNameById(commodityModel.linkType) == "未选择")
            {
                LinkText.text = "";
            }
            else
            {
                // Shows the numeric link type, not its name.
                LinkText.text = commodityModel.linkType.ToString();
            }
        }
    }
}
