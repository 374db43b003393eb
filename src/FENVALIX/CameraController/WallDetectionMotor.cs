/*
 * Declares a camera motor that adds no fields or methods beyond its base.
 */
using UnityEngine;

namespace FENVALIX.CameraController
{
	public class WallDetectionMotor : ACameraMotor
	{
	}
}
