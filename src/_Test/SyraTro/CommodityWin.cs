/*
 * Shows a popup with a trigger's title and description. TipTriggerInfo picks which two model
 * fields to show by elementId, and InitInfo fills the texts, shows the audio button only when the
 * model has an audio id, and hides the whole window when both strings are empty.
 */
using FENVALIX.ExhibitionHall;
using UnityEngine;
using UnityEngine.UI;

namespace _Test.SyraTro
{
    public class CommodityWin : MonoBehaviour
    {
        public Text nameText;
        public Text desText;
        public Button audioBtn;

        /// <summary>
        /// A null model leaves the window as it was. elementId 0 shows name over info and plays the
        /// trigger's sound; any other value shows code over name and plays nothing.
        /// </summary>
        internal void TipTriggerInfo(TriggerModel commodityModel)
        {
            if (commodityModel == null)
            {
                return;
            }
            if (commodityModel.elementId == 0)
            {
                NormalLoadCommodity(commodityModel);
            }
            else
            {
                ElementLoadCommodity(commodityModel);
            }
        }

        private void NormalLoadCommodity(TriggerModel commodityModel)
        {
            // While any sound is playing the call is dropped: no new sound starts and the texts
            // are not updated.
            if (!MonoSingleton<AudioManager>.Instance.SoundIsPlaying())
            {
                MonoSingleton<AudioManager>.Instance.PlaySound(commodityModel.audioId, "user");
                InitInfo(commodityModel, commodityModel.name, commodityModel.info);
            }
        }

        private void ElementLoadCommodity(TriggerModel commodityModel)
        {
            InitInfo(commodityModel, commodityModel.code, commodityModel.name);
        }

        private void InitInfo(TriggerModel commodityModel, string name, string note)
        {
            if (string.IsNullOrEmpty(name) && string.IsNullOrEmpty(note))
            {
                gameObject.SetActive(false);
                return;
            }
            audioBtn.gameObject.SetActive(commodityModel.audioId != 0);
            nameText.text = name;
            desText.text = note;
            gameObject.SetActive(true);
        }
    }
}
