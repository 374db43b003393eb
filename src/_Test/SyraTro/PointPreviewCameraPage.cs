/*
 * Shows a draggable window backed by a pooled preview camera. Show loads the camera on first use,
 * activates it and the window, places it from a PosRotData and moves the window under the Canvas.
 * Hide deactivates both, and UnLoadData returns the camera to the pool. Pointer down stores the
 * pointer's offset from the window, and drag keeps that offset constant.
 */
using DG.Tweening;
using FENVALIX.ExhibitionHall;
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace _Test.SyraTro
{
    public class PointPreviewCameraPage : BasePage, IDragHandler, IPointerDownHandler
    {
        public static string PageName = "PathPoint/PointPreviewCameraPage";
        /// <summary>
        /// Loaded on the first Show and reused by later shows.
        /// </summary>
        private PointPreviewCamera previewCamera;
        public Button closeBtn;

        private Vector3 posOffset;

        void Start()
        {
            closeBtn.onClick.AddListener(Hide);
        }

        public override void Show(object args, Action<object> action)
        {
            if (previewCamera == null)
            {
                previewCamera = PoolManager.Instance.LoadItem<PointPreviewCamera>(PointPreviewCamera.PrefabName);
            }

            gameObject.SetActive(true);
            previewCamera.gameObject.SetActive(true);

            // args must be a PosRotData; any other value makes data null and the next line throws.
            PosRotData data = args as PosRotData;

            previewCamera.UpdatePosRot(data.position, data.rotation);

            //放到最顶层
            transform.SetParent(GameObject.Find("Canvas").transform);
        }

        public override void Hide()
        {
            gameObject.SetActive(false);

            previewCamera.gameObject.SetActive(false);
        }

        public override void UnLoadData()
        {
            base.UnLoadData();
            //UnLoad 相机 回收
            if (previewCamera == null)
            {
                return;
            }
            PoolManager.Instance.UnLoadItem(previewCamera.gameObject, true);
        }


        public void OnPointerDown(PointerEventData eventData)
        {
            // Example: pointer at (500,300) with the window at (450,280) gives an offset of
            // (50,20).
            posOffset = Input.mousePosition - transform.position;
        }

        public void OnDrag(PointerEventData eventData)
        {
            // Continuing the example: dragging to (600,400) puts the window at (550,380), so it
            // does not jump under the pointer.
            transform.position = Input.mousePosition - posOffset;
        }


        //修改相机的位置和朝向
        public void UpdateCameraPosRot(Vector3 pos, Vector3 rot)
        {
            // These forwarding methods need a prior Show, because previewCamera is null until
            // then.
            previewCamera.UpdatePosRot(pos, rot);
        }

        public void UpdatePosition(Vector3 pos)
        {
            previewCamera.UpdatePosition(pos);
        }

        public void UpdateRotation(Vector3 rot)
        {
            previewCamera.UpdateRotation(rot);
        }

        public class PosRotData
        {
            public Vector3 position;
            public Vector3 rotation;
            public Vector3 imgPosition;

            public PosRotData(Vector3 pos, Vector3 rot, Vector3 imgPos)
            {
                position = pos;
                rotation = rot;
                imgPosition = imgPos;
            }
        }
    }
}
