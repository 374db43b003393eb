/*
 * Wraps this component's Transform behind a narrow API. Reading or writing transform or gameObject
 * directly throws, so callers can only use local position, local rotation, SetParent and a
 * config's anchor position.
 */
using UnityEngine;

public class CameraAnchor : MonoBehaviour
{
	public GameObject debugCube;

	/// <summary>
	/// Hides the inherited property so that any get or set throws, while the members below still
	/// reach the real Transform through base.transform.
	/// </summary>
	public new Transform transform
	{
		get { throw new System.AccessViolationException("not suppose to access transform directly!"); }
		set { throw new System.AccessViolationException("not suppose to access transform directly!"); }
	}

	public new GameObject gameObject
	{
		get { throw new System.AccessViolationException("not suppose to access gameObject's transform directly!"); }
		set { throw new System.AccessViolationException("not suppose to access gameObject's transform directly!"); }
	}

	public Vector3 position
	{
		get
		{
			return base.transform.localPosition;
		}
		set
		{
			base.transform.localPosition = value;
		}
	}

	public Quaternion rotation
	{
		get
		{
			return base.transform.localRotation;
		}
	}

	public void ApplyConfig(CameraConfig cameraConfig)
	{
		position = cameraConfig.anchorPosition;
	}

	public void SetParent(Transform parent, bool worldPositionStays)
	{
		base.transform.SetParent(parent, worldPositionStays);
	}

	public void Dispose()
	{
	}
}
