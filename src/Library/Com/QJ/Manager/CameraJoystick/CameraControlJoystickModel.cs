/*
 * Declares an empty model class for the joystick, with no members.
 */
using UnityEngine;

namespace Library.Com.QJ.Manager.CameraJoystick {
	public class CameraControlJoystickModel {
	}
}
