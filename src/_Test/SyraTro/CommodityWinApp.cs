/*
 * Writes one line of trigger text into tipText, the code when elementId is 0 and otherwise the
 * name; the empty Start and Update hooks do nothing.
 */
using FENVALIX.ExhibitionHall;
using UnityEngine;
using UnityEngine.UI;

namespace _Test.SyraTro
{
    public class CommodityWinApp : MonoBehaviour
    {
        public Text tipText;

        private void Start()
        {
        }

        private void Update()
        {
        }

        /// <summary>
        /// The window's visibility is not touched here, so the caller decides whether tipText is
        /// seen.
        /// </summary>
        public void TipTriggerInfo(TriggerModel triggerModel)
        {
            if (triggerModel.elementId == 0)
            {
                tipText.text = triggerModel.code;
            }
            else
            {
                tipText.text = triggerModel.name;
            }
        }

    }
}
