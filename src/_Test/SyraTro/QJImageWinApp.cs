/*
 * Writes the image model's name into the info label; TopUITipPage activates this panel after
 * calling TipImageInfo.
 */
using FENVALIX.ExhibitionHall;
using UnityEngine;
using UnityEngine.UI;

namespace _Test.SyraTro
{
    public class QJImageWinApp : MonoBehaviour
    {
        public Text infoText;

        public void TipImageInfo(QJImageModel imageModel)
        {
            if (string.IsNullOrEmpty(imageModel.imgName))
            {
                gameObject.SetActive(true);
            }

            infoText.text = imageModel.imgName;
        }
    }
}
