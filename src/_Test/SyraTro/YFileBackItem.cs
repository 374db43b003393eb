/*
 * Shows a YFileBackVO's name on a toggle in a YFileListPage's group and hands the item to that
 * page when switched on. Init must run before the toggle is turned on, since OnSelect uses page.
 */
using UnityEngine;
using UnityEngine.UI;
using FENVALIX.Common;
using FENVALIX.ExhibitionHall;

namespace _Test.SyraTro
{
	public class YFileBackItem : MonoBehaviour
	{
		public static string PrefabName = "Items/YFileBackItem";
		public YFileBackVO yfileBackVO;
		private Toggle toggle;
		private Image img;

		private Text nameText;

		private YFileListPage page;

		private void Awake()
		{
			toggle = GetComponent<Toggle>();
			img	   = GetComponentInChildren<Image>();
			nameText = toggle.GetComponentInChildren<Text>();

			toggle.onValueChanged.AddListener(OnSelect);
		}

		private void OnSelect(bool arg0)
		{
			if (arg0)
			{
				page.OnSelect(this);
			}
		}

		public void Init(YFileBackVO _imgBackVO, YFileListPage _page)
		{
			page       = _page;
			yfileBackVO  = _imgBackVO;
			nameText.text = _imgBackVO.name;
			toggle.group = _page.group;
		}
	}
}
