/*
 * A play, pause or stop button on a video slot. Init ties it to its VideoSlotView and resets its
 * placement, clicks are not acted on here, and a mouse press only logs the object.
 */
using UnityEngine.EventSystems;
using UnityEngine;

namespace FENVALIX.ExhibitionHall
{
    public class VideoPlayBtn : MonoBehaviour, IPointerClickHandler
    {
        public VideoBtnStatus currentStatus;
        private VideoSlotView parentView;
        public void Init(VideoSlotView parentView)
        {
            this.parentView = parentView;
            transform.rotation = Quaternion.identity;
            // Negating X mirrors the button on every Init call, and local Z 0.001 offsets it
            // slightly from its parent's plane.
            transform.localScale = transform.localScale.SetX(transform.localScale.x * -1);
            transform.localPosition = new Vector3(0, 0, 0.001f);
        }

        public void OnPointerClick(PointerEventData eventData)
        {

        }

        private void OnMouseDown()
        {
            Debug.Log(transform.gameObject);
        }
    }
}
