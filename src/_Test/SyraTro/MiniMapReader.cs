/*
 * Maps between the minimap UI rect and the room's floor. MiniMapPage calls Init first, which
 * stores the rect size, the room's x/z bounds and their ratios. Clicks become room-local points
 * passed to MiniMapPage.Move. FixedUpdate reads the room on every step to place and rotate fpArrow
 * from the camera rig, so it depends on Init having set miniMapPage.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace _Test.SyraTro
{
    public class MiniMapReader : MonoBehaviour, IPointerDownHandler

    {
        private MiniMapPage miniMapPage;
        private float mapWidth;
        private float mapHeight;
        private float planeWidth;
        private float planeHeight;
        private Vector3 rotation = Vector3.zero;
        private Vector3 cameraLocalPos = Vector3.zero;
        private Vector3 arrowPos = Vector3.zero;
        private Vector2 tempVector;
        private float pubRatioX;
        private float pubRatioY;
        public Image fpArrow;

        public void Init(MiniMapPage page)
        {
            miniMapPage = page;
            mapWidth = GetComponent<RectTransform>().rect.width;
            mapHeight = GetComponent<RectTransform>().rect.height;
            planeWidth = miniMapPage.roomObject.GetComponent<MeshRenderer>().bounds.size.x;
            planeHeight = miniMapPage.roomObject.GetComponent<MeshRenderer>().bounds.size.z;

            // UI units per world unit; a 400-wide map over a 20-wide room gives 20.
            pubRatioX = mapWidth / planeWidth;
            pubRatioY = mapHeight / planeHeight;
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            var mouse = transform.InverseTransformPoint(eventData.position);

            // Adds half the rect size, so a click at the rect's local origin becomes (w/2, h/2).
            mouse = mouse.SetX(mouse.x + mapWidth / 2);
            mouse = mouse.SetY(mouse.y + mapHeight / 2);

            tempVector = mouse;

            // Example: map 400x400, room 20x20, click at local (100,-50) becomes (300,150), then
            // (300/400*20-10, 150/400*20-10) = (5,-2.5).
            tempVector = new Vector2(tempVector.x / mapWidth * planeWidth - planeWidth / 2, tempVector.y / mapHeight * planeHeight - planeHeight / 2); // 转成为小地图对应的坐标值

            miniMapPage.Move(tempVector);
        }

        private void FixedUpdate()
        {
            // The rig's yaw is negated on Z so that turning right turns the arrow clockwise on the
            // map.
            rotation.Set(0f, 0f, -GameManager.Instance.cameraRig.rotation.eulerAngles.y);
            fpArrow.transform.eulerAngles = rotation;

            cameraLocalPos = miniMapPage.roomObject.transform.parent.InverseTransformPoint(GameManager.Instance.cameraRig.position);
            // Uses the same scale factors as the click path in reverse: room-local x,z times the
            // ratios gives the arrow's local x,y.
            arrowPos.Set(cameraLocalPos.x * pubRatioX, cameraLocalPos.z * pubRatioY, 0);
            fpArrow.transform.localPosition = arrowPos;
        }
    }

}
