/*
 * Serializable snapshot of camera settings. The capturing constructor copies the rig's position
 * and rotation, the anchor's local position, and the camera's projection, zoom and culling mask,
 * and takes height from the controller position's y.
 */
using System;
using UnityEngine;
using FENVALIX.CameraController;

[Serializable]
public class CameraConfig
{
	public Vector3 controllerPosition;
	public Vector3 position;
	public Quaternion rotation;
	public Vector3 anchorPosition;
	public float height;
	public int cullingMask;

	public bool isOrthographic;
	public CameraStates.State camState;

	/// <summary>
	/// Both limits default to -1, and the snapshot constructor leaves them at -1.
	/// </summary>
	public float maxHeight = -1;
	public float minHeight = -1;

	public float zoom = 70.0f; // FOV or orthographicSize depending on if isOrthographic is true

	public CameraConfig()
	{

	}

	public CameraConfig(Vector3 controllerPos, Camera camera, CameraRig rig, CameraAnchor anchor, CameraStates.State state)
	{
		controllerPosition = controllerPos;
		position = rig.position;
		rotation = rig.rotation;
		anchorPosition = anchor.position;
		isOrthographic = camera.orthographic;
		zoom = isOrthographic ? camera.orthographicSize : camera.fieldOfView;
		height = controllerPos.y;
		cullingMask = camera.cullingMask;

		camState = state;
	}
}
