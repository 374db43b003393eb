/*
 * A panel the user can drag around the screen, which hides itself when its close button is
 * clicked. Each drag adds the pointer delta to a running position, and the helper turns that
 * position into the one actually applied, using the screen size captured in Start.
 */
namespace _Test.SyraTro
{
    using FENVALIX.ExhibitionHall;

    using UnityEngine;
    using UnityEngine.EventSystems;
    using UnityEngine.UI;

    public class RoamingPreviewWin : MonoBehaviour, IDragHandler
    {
        public Button closeBtn;
        private Vector2 limitRect;
        private Vector3 dragPos;
        private Vector3 curPos;
        private RectTransform childRect;

        void Start()
        {
            childRect = GetComponent<RectTransform>();
            limitRect = new Vector2(Screen.width, Screen.height);
            curPos = transform.localPosition;
            closeBtn.onClick.AddListener(OnCloseBtnClicked);
        }

        private void OnCloseBtnClicked()
        {
            gameObject.SetActive(false);
        }

       
        public void OnDrag(PointerEventData eventData)
        {
            dragPos.Set(eventData.delta.x, eventData.delta.y, 0);
            // curPos keeps the unclamped sum, so only the value returned by the helper reaches the
            // transform.
            curPos += dragPos;
            transform.localPosition = Singleton<ExhibitionHallHelper>.Instance.ClampPosInParentRect(limitRect, childRect, curPos);
        }
    }
}
