namespace Library.Com.QJ.Manager.UI.Components {
	/**
	* @desc : 	A toggle that each click switches on or off
	*/
	public class SwitchTriggerComponent : ToggleTriggerComponent {
		protected override void Awake () {
			base.Awake ();
			SetCanDeselect (true);
		}
	}
}
