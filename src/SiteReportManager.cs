using UnityEngine;

/// <summary>
/// Site Inspection Reporting Management
/// </summary>
public class SiteReportManager : MonoBehaviour
{
	/// <summary>
	/// Single Case
	/// </summary>
	private static SiteReportManager instance;

	/// <summary>
	/// 单例
	/// </summary>
	public static SiteReportManager Instance
	{
		get
		{
			return instance;
		}
	}
	/// <summary>
	/// The most recently awakened instance takes the static slot.
	/// </summary>
	private void Awake()
	{
		instance = this;
	}

	private void Update()
	{

	}
}
