using UnityEngine;
using UnityEngine.UI;
namespace Library.Com.QJ.Manager.UI.Components {
	/**
	 * @desc : 	Trigger element with an Tooltip UI
	 */
	public class TooltipTriggerComponent :ButtonTriggerComponent {
	}
}
