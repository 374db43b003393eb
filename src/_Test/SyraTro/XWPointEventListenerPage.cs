/*
 * Reacts to pointer and trigger notifications for points handled by SelectPointAbility. Hovering
 * plays the point's audio and shows TopUITipPage, while clicking moves the camera to the point,
 * plays its audio and stops the path. When the camera rig enters or leaves the point's trigger,
 * the tip is shown or closed and the joystick camera state and the point's effect are switched.
 * isStayXwPoint is set by a click or a trigger enter and cleared by a trigger exit; while it is
 * set, a pointer exit leaves the tip and sound alone. Every handler returns early while
 * PathManager reports isPlaying.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using FENVALIX.ExhibitionHall;

namespace _Test.SyraTro
{
    public class XWPointEventListenerPage : BasePage
    {
        public static string PageName = "XWPointEventListenerPage";
        /// <summary>
        /// Static, so the value survives Hide and is shared by every instance of this page.
        /// </summary>
        public static bool isStayXwPoint;

        void Start()
        {
            NotificationCenter.Instance.AddListener(SelectAbility.POINTER_CLICK_EVENT, OnPointerClick);
            NotificationCenter.Instance.AddListener(SelectAbility.POINTER_ENTER_EVENT, OnPointerEnter);
            NotificationCenter.Instance.AddListener(SelectAbility.POINTER_EXIT_EVENT, OnPointerExit);

            NotificationCenter.Instance.AddListener(SelectPointAbility.ON_TRIGGER_ENTER, OnTriggerEnter);
            NotificationCenter.Instance.AddListener(SelectPointAbility.ON_TRIGGER_EXIT, OnTriggerExit);
        }

        public void OnPointerEnter(object obj)
        {
            if (Singleton<PathManager>.Instance.isPlaying)
            {
                return;
            }

            PointerEvent e = obj as PointerEvent;
            if (e.sender is SelectPointAbility)
            {
                XWPointModel model = (e.sender as SelectPointAbility).model as XWPointModel;
                // An audioId of 0 means the point has no clip to play; the tip page opens either
                // way.
                if (model.audioId != 0)
                {
                    MonoSingleton<AudioManager>.Instance.PlaySound(model.audioId);
                }

                PageManager.Instance.LoadPage<TopUITipPage>("TopUITipPage", model);
            }
        }

        public void OnPointerExit(object arg)
        {
            if (Singleton<PathManager>.Instance.isPlaying)
            {
                return;
            }

            PointerEvent e = arg as PointerEvent;
            if (e.sender is SelectPointAbility)
            {
                // Staying at a point keeps its tip and audio after the pointer leaves.
                if (isStayXwPoint)
                {
                    return;
                }

                PageManager.Instance.UnLoadPage("TopUITipPage");
                XWPointModel model = (e.sender as SelectPointAbility).model as XWPointModel;
                // Sound is stopped only for points that have audio, so leaving a silent point does
                // not stop other playing sound.
                if (model.audioId == 0)
                {
                    return;
                }

                MonoSingleton<AudioManager>.Instance.StopSound();
            }
        }

        public void OnPointerClick(object obj)
        {
            if (Singleton<PathManager>.Instance.isPlaying)
            {
                return;
            }

            PointerEvent e = obj as PointerEvent;
            if (e.sender is SelectPointAbility)
            {
                // Clicks are ignored while PathManager.IsForce is set, before any state changes.
                if (Singleton<PathManager>.Instance.IsForce)
                {
                    return;
                }

                isStayXwPoint = true;
                // The camera transform is saved before the move below changes it.
                GameManager.Instance.SaveCameraTransInfo();
                XWPointModel model = (e.sender as SelectPointAbility).model as XWPointModel;
                 // The target position comes from PointManager, using the floor height of the
                 // space at the point's camera position; the rotation is the point's own.
                 GameManager.Instance.ChangeCameraPosRot(
                     Singleton<PointManager>.Instance.GetXWPos(model,
                         SpaceManager.Instance.GetCurSpaceFloorHeight(model.GetCameraPosition()))
                    , model.rotation, false);
                // Any current sound, such as a hover clip, is stopped before the point's clip
                // starts.
                MonoSingleton<AudioManager>.Instance.StopSound();
                if (model.audioId != 0)
                {
                    MonoSingleton<AudioManager>.Instance.PlaySound(model.audioId);
                }
                Singleton<PathManager>.Instance.Stop();
            }
        }

        public void OnTriggerExit(object arg)
        {
            if (Singleton<PathManager>.Instance.isPlaying)
            {
                return;
            }

            SelectPointAbility ability = arg as SelectPointAbility;
            // Trigger notifications pass the ability itself rather than a PointerEvent, and only
            // objects whose name contains "CameraRig" count.
            if (!ability.triggerObj.name.Contains("CameraRig"))
            {
                return;
            }

            isStayXwPoint = false;

            XWPointController xWPoint = (ability.model.controller as XWPointController);
            if (xWPoint != null)
            {
                xWPoint.GetView<XWPointView>().SetEffectActive(true);
            }
            MonoSingleton<AudioManager>.Instance.StopSound();
            PageManager.Instance.UnLoadPage("TopUITipPage");
            // Joystick camera mode is switched back on only when the front view isn't active.
            GameManager.Instance.SwitchJoyCameraState(!GameManager.Instance.isFrontViewActive);
        }

        public void OnTriggerEnter(object arg)
        {
            if (Singleton<PathManager>.Instance.isPlaying)
            {
                return;
            }

            SelectPointAbility ability = arg as SelectPointAbility;
            if (!ability.triggerObj.name.Contains("CameraRig"))
            {
                return;
            }

            isStayXwPoint = true;

            #region 进入角色身体碰撞框

            PageManager.Instance.LoadPage<TopUITipPage>("TopUITipPage", ability.model);
            // Joystick camera mode is switched off and the point's effect hidden while the rig is
            // inside the trigger.
            GameManager.Instance.SwitchJoyCameraState(false);
            XWPointController xWPoint = (ability.model.controller as XWPointController);
            if (xWPoint != null)
            {
                xWPoint.GetView<XWPointView>().SetEffectActive(false);
            }

            #endregion
        }

        public override void Show(object args, Action<object> action)
        {
            gameObject.SetActive(true);
        }

        public override void Hide()
        {
            gameObject.SetActive(false);
        }
    }
}
