/*
 * Minimap overlay. Show toggles visibility, and on becoming visible Initliaztion finds the room
 * and creates a top-down camera once. It then places and sizes that camera over the room and
 * initialises the MiniMapReader. The reader turns clicks into room coordinates for Move, which
 * drives the camera rig. UnLoadData drops the cached room so it is looked up again.
 */
using FENVALIX.ExhibitionHall;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace _Test.SyraTro
{
    public class MiniMapPage : BasePage
    {
        public static string PageName = nameof(MiniMapPage);
        public Button closeBtn;
        [HideInInspector]
        public MiniMapReader reader = null;
        [HideInInspector]
        public GameObject roomObject = null;
        private Camera miniMapCamera;
        private GameObject obj;

        private void Start()
        {
            closeBtn.onClick.AddListener(OnCloseBtnClicked);
        }

        private void Initliaztion()
        {
            // The cached room is used if set. If it is still null afterwards, the page hides and a
            // popup is shown instead.
            if (roomObject == null)
            {
                roomObject = GetRoomObject();
            }
            if (roomObject == null)
            {
                Hide();
                PageManager.Instance.LoadPage(PopWinPage.PageName, "请先加载场景");
                return;
            }

            // The camera is instantiated only once and reused; obj keeps its GameObject for
            // positioning.
            if (miniMapCamera == null)
            {
               obj =  UnityEngine.Object.Instantiate(UnityEngine.Resources.Load<GameObject>("Items/MiniMapCamera"));
                miniMapCamera = obj.GetComponent<Camera>();
            }

            // An X rotation of 90 points the camera straight down; it sits 2 units below the
            // room's pivot.
            obj.transform.eulerAngles = new Vector3(90, 0, 0);
            obj.transform.position = new Vector3(roomObject.transform.position.x, roomObject.transform.position.y - 2, roomObject.transform.position.z);

            // orthographicSize is half the view height. Example: a room 20 wide gives 10, a view
            // 20 units tall.
            miniMapCamera.orthographicSize = roomObject.GetComponent<MeshRenderer>().bounds.size.x / 2;

            reader.Init(this);
        }

        private void OnCloseBtnClicked()
        {
            Hide();
        }

        /// <summary>
        /// pos carries x and z in the room parent's local space. The rig's current y is kept but
        /// goes through TransformPoint together with them.
        /// </summary>
        public void Move(Vector2 pos)
        {
            Vector3 v3 = GameManager.Instance.cameraRig.position;
            v3 = v3.SetX(pos.x);
            v3 = v3.SetZ(pos.y);

            v3 = roomObject.transform.parent.transform.TransformPoint(v3);

            GameManager.Instance.cameraRig.MoveTo(v3, true);
           
        }
        
        /// <summary>
        /// Calling Show while visible hides the page without initialising.
        /// </summary>
        public override void Show(object args, Action<object> action)
        {
            gameObject.SetActive(!gameObject.activeSelf);
            if  (gameObject.activeSelf)
            {
                Initliaztion();
            }
        }

        public override void Hide()
        {
            gameObject.SetActive(false);
        }

        private GameObject GetRoomObject()
        {
            return null;
        }

        public override void UnLoadData()
        {
            base.UnLoadData();
            roomObject = null;
        }
    }
}
