/*
 * The hover area for the path list. Entering opens the list through the parent CameraRoamingUI and
 * darkens childImage to 80% of its starting RGB; exiting restores the color. Closing the list is
 * handled by CameraRoamingUI's own pointer exit.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
namespace _Test.SyraTro
{
    public class RoamingPathShow : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
    {
        private CameraRoamingUI cameraRoamingUI;
        public Image childImage;

        private Color normalCol;

        // Start is called before the first frame update
        void Start()
        {
            cameraRoamingUI= GetComponentInParent<CameraRoamingUI>();
            normalCol = childImage.color;
        }


        public void OnPointerEnter(PointerEventData eventData)
        {
            cameraRoamingUI.OnMouseEnterRoamingPathArea();
            // The three-argument Color constructor sets alpha to 1. For example, (1, 0.5, 0.5)
            // becomes (0.8, 0.4, 0.4).
            childImage.color = new Color(normalCol.r*0.8f, normalCol.g * 0.8f, normalCol.b * 0.8f);
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            childImage.color = normalCol;
        }
    }
}
