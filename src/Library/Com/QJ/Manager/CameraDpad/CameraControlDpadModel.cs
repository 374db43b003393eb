/*
 * Declares an empty model class for the d-pad, with no members.
 */
namespace Library.Com.QJ.Manager.CameraDpad {
	public class CameraControlDpadModel {
	}
}
