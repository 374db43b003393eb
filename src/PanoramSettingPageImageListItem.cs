using System;
using FENVALIX.Common;
using FENVALIX.ExhibitionHall;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Making global panorama vertical image style
/// </summary>
public class PanoramSettingPageImageListItem : MonoBehaviour, IPointerClickHandler
{
	/// <summary>
	/// to save prefab name
	/// </summary>
	public static string PrefabName = "Items/PanoramSettingPageImageListItem";
	private RawImage rawImg;
	private PanoramaBackVO backVO;

	/// <summary>
	/// Get panorama item image
	/// </summary>
	public Image selectImg;

	/// <summary>
	/// Trigger when selecting an item
	/// </summary>
	private Action<PanoramSettingPageImageListItem> onSelect;

	/// <summary>
	/// Text of progress
	/// </summary>
	public Text processText;
	private bool canClick = true;

	/// <summary>
	/// Do an initial inspection
	/// </summary>
	private void Awake()
	{
		rawImg = this.transform.Find("RawImage").GetComponent<RawImage>();
	}

	/// <summary>
	/// Get Data Information
	/// </summary>
	public PanoramaBackVO BackVO
	{
		get
		{
			return backVO;
		}
	}

	/// <summary>
	/// Get pictures
	/// </summary>
	public Texture2D GetTexture2d
	{
		// Returns null when the assigned texture is not a Texture2D or nothing has loaded yet.
		get => rawImg.texture as Texture2D;
	}

	/// <summary>
	/// Instantiated panoramic items
	/// </summary>
	/// <param name="backVO">Data Information</param>
	/// <param name="onSelect">Trigger when selecting an item</param>
	public void Init(PanoramaBackVO backVO, Action<PanoramSettingPageImageListItem> onSelect)
	{
		this.backVO = backVO;
		this.onSelect = onSelect;
		string url = ExhibitionHallConst.RESOURCES_URL + this.backVO.url;
		rawImg.color = Color.gray;
		// Clicks are ignored until the texture arrives, so onSelect never hands out an item whose
		// GetTexture2d is still empty.
		canClick = false;

		QJDownloader.LoadRawAsset<Texture2D>(url, (texture) =>
		{
			// A late reply for an earlier Init of this pooled item is dropped.
			if (this.backVO != backVO)
			{
				return;
			}
			canClick = true;
			rawImg.color = Color.white;
			rawImg.texture = texture;
			// Fits the image into a 500 by 280 box using the texture's own width and height.
			rawImg.rectTransform.sizeDelta = Utils.GetAdaptSize(500, 280, texture.width, texture.height);
		}, null, (process) =>
		{
			// Progress is shown with one decimal place, for example 42.5.
			processText.text = process.ToString("f1");
		});
	}

	/// <summary>
	/// When you click on an item, it's triggered.
	/// </summary>
	/// <param name="eventData">Click on the parameters passed in</param>
	public void OnPointerClick(PointerEventData eventData)
	{
		if (canClick == false)
		{
			return;
		}

		onSelect?.Invoke(this);
	}

	/// <summary>
	/// Dispose of items
	/// </summary>
	public void UnLoadItem()
	{
		MonoSingleton<PoolManager>.Instance.UnLoadItem(gameObject, true);
	}

	/// <summary>
	/// 选中
	/// </summary>
	public void Select()
	{
		selectImg.gameObject.SetActive(true);
	}

	/// <summary>
	/// 未选中
	/// </summary>
	public void UnSelect()
	{
		selectImg.gameObject.SetActive(false);
	}
}
