/*
 * Slider that springs back to zero whenever the pointer is released.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class AutoResetSlider : Slider
{
	public override void OnPointerUp(PointerEventData eventData)
	{
		Set(0,false);//重置进度条,false为退出滑块时不触发OnValuechange方法
		base.OnPointerUp(eventData);
	}
}
