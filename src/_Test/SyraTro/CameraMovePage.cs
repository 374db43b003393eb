/*
 * Moves the camera rig to a clicked floor point on a double-click or double-tap. Update ignores
 * input over UI or while a path is playing; on mobile it relies on the touch tapCount, and on
 * desktop it counts clicks that fall within the delay window using time and count. MoveCamera
 * raycasts from the screen point and moves the rig to the hit point only when the hit object's
 * name contains the FL_ marker. Show and Hide are empty, so the page reacts whenever its object is
 * active.
 */
using System;
using FENVALIX.Common;
using FENVALIX.ExhibitionHall;
using UnityEngine;
using UnityEngine.EventSystems;

namespace _Test.SyraTro
{
    public class CameraMovePage : BasePage
    {
        public static string PageName = "CameraMovePage";

        /// <summary>
        /// 记录上次双击时间
        /// </summary>
        private float time;

        /// <summary>
        /// 记录点击次数
        /// </summary>
        private int count;

        /// <summary>
        /// 双击定位位置
        /// </summary>
        private Vector3 targetPos = Vector3.zero;

        //双击间隔时间  两次点击时间差 最大点击间隔秒数
        private readonly float delay = 0.2f;

        public override void Show(object args, Action<object> action)
        {
        }

        public override void Hide()
        {
        }

        private void Update()
        {
            //如果目标是UGUI 那么不响应此功能
            if (ExhibitionHallTool.IsClickUI()) return;

            if (Singleton<PathManager>.Instance.isPlaying)
                return;
            if (ExhibitionHallTool.IsMobilePlat)
            {
                if (Input.touchCount == 1)
                {
                    if (Input.GetTouch(0).phase == TouchPhase.Began)
                    {
                        if (Input.GetTouch(0).tapCount == 2)
                        {
                            MoveCamera(Input.GetTouch(0).position);
                        }
                    }
                }
            }
            else
            {
                if (Input.GetMouseButtonDown(0))
                {
                    // Example: a click at 1.00 s sets count to 1 and time to 1.00; a click at 1.15
                    // s makes count 2 within 0.2 s and moves the camera. A second click at 1.30 s
                    // instead resets count and starts a new pair.
                    if (Time.time - time > delay) count = 0;
                    count++;

                    if (count == 1) time = Time.time;

                    if (2 == count && Time.time - time <= delay) MoveCamera(Input.mousePosition);
                }
            }
        }

        /// <summary>
        /// 点击移动
        /// </summary>
        private void MoveCamera(Vector3 pos)
        {
            // Resetting count makes a third click start a new pair.
            count = 0;
            //鼠标坐标转 射线坐标
            Ray ray = Camera.main.ScreenPointToRay(pos);

            //射线检测
            if (Physics.Raycast(ray, out var hitInfo, 1000))
            {
                targetPos = hitInfo.point;
            }

            // When the ray (up to 1000 units) hits nothing, hitInfo keeps its default with a null
            // collider, so nothing moves.
            if (hitInfo.collider != null && hitInfo.collider.gameObject.name.Contains(ExhibitionHallConst.FL_))
            {
                // The target takes its y from the rig's current position through SetY, so only the
                // horizontal position changes.
                GameManager.Instance.cameraRig.MoveTo(targetPos.SetY(GameManager.Instance.cameraRig.position.y));
            }
        }
    }
}
