using UnityEngine;

namespace Library.Com.QJ.Manager.UI.Components {
	/**
	* @desc : 	Base of the trigger components: a trigger that is not interactable ignores the pointer
	*/
	public abstract class AInteractableTriggerComponent : MonoBehaviour {
		[SerializeField] protected bool interactable = true;

		public bool isInteractable => interactable;
	}
}
