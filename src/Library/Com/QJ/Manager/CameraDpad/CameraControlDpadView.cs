/*
 * Polls four serialized press buttons every frame and forwards at most one press per frame to a
 * controller through private events. Before InjectController subscribes those events, presses
 * invoke nothing. Update checks forward, backward, left and right in that order, so a held forward
 * button masks any other press.
 */
using UnityEngine;
using UnityEngine.Events;
using Library.Com.QJ.Manager.UI.Components;

namespace Library.Com.QJ.Manager.CameraDpad {
	public class CameraControlDpadView : MonoBehaviour {
		/// <summary>
		/// The d-pad controller loads its prefab by a literal name, not by this constant.
		/// </summary>
		public const string NAME = "MobileCameraControlView";

		//==== MonoBehaviour ==========//
		[Header ("Buttons")]
		[SerializeField] private ButtonTriggerComponent btnMoveForward;
		[SerializeField] private ButtonTriggerComponent btnMoveBackward;
		[SerializeField] private ButtonTriggerComponent btnMoveLeft;
		[SerializeField] private ButtonTriggerComponent btnMoveRight;
		private bool m_isControllerInjected;

		private event UnityAction m_onBtnMoveForwardClicked;
		private event UnityAction m_onBtnMoveBackwardClicked;
		private event UnityAction m_onBtnMoveLeftClicked;
		private event UnityAction m_onBtnMoveRightClicked;

		private void Start () {

		}

		/// <summary>
		/// Fires every frame a button stays pressed, so a held button repeats its move each frame.
		/// </summary>
		private void Update () {
			if (btnMoveForward.isPressed) {
				m_onBtnMoveForwardClicked?.Invoke ();
			} else if (btnMoveBackward.isPressed) {
				m_onBtnMoveBackwardClicked?.Invoke ();
			} else if (btnMoveLeft.isPressed) {
				m_onBtnMoveLeftClicked?.Invoke ();
			} else if (btnMoveRight.isPressed) {
				m_onBtnMoveRightClicked?.Invoke ();
			}
		}

		public void InjectController (CameraControlDpadController controller) {
			// Guards against a second injection, which would add each handler again and double
			// every move.
			if (m_isControllerInjected) {
				return;
			}
			m_isControllerInjected = true;
			m_onBtnMoveForwardClicked += () => controller.MoveForward (true);
			// The false argument selects the opposite direction in the same controller method.
			m_onBtnMoveBackwardClicked += () => controller.MoveForward (false);
			m_onBtnMoveLeftClicked += () => controller.MoveLeft (true);
			m_onBtnMoveRightClicked += () => controller.MoveLeft (false);
		}
	}
}
