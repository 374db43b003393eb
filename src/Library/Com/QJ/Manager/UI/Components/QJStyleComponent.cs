/*
 * ButtonTriggerComponent calls these Paint methods as the pointer state changes. Each one sets the
 * Graphic on this object to QJColorConfig's colour for the chosen QJColorEnum. Selected hover
 * reuses selectedColor and selected pressed reuses pressedColor, so only four colours are
 * configurable.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Library.Com.QJ.Manager.UI.Components {
	/**
	* @desc : 	Paints the Graphic on its object in the colour of each trigger state
	*/
	public class QJStyleComponent : MonoBehaviour {
		[SerializeField] protected QJColorEnum idleColor = QJColorEnum.WHITE_1_100;
		[SerializeField] protected QJColorEnum hoverColor = QJColorEnum.GREY_1_100;
		[SerializeField] protected QJColorEnum pressedColor = QJColorEnum.GREY_2_100;
		[SerializeField] protected QJColorEnum selectedColor = QJColorEnum.ORANGE_2_100;

		public virtual void PaintIdle () {
			Paint (idleColor);
		}

		public virtual void PaintIdleHover () {
			Paint (hoverColor);
		}

		public virtual void PaintIdlePressed () {
			Paint (pressedColor);
		}

		public virtual void PaintSelected () {
			Paint (selectedColor);
		}

		public virtual void PaintSelectedHover () {
			Paint (selectedColor);
		}

		public virtual void PaintSelectedPressed () {
			Paint (pressedColor);
		}

		private void Paint (QJColorEnum color) {
			// Looked up on every paint; without a Graphic nothing changes.
			Graphic graphic = GetComponent<Graphic> ();
			if (graphic != null) {
				graphic.color = QJColorConfig.GetColor (color);
			}
		}
	}
}
