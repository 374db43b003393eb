/*
 * A dropdown option that carries the XW point model it names, so a UI selection can be mapped back
 * to that point.
 */
using UnityEngine;
using UnityEngine.UI;

namespace FENVALIX.ExhibitionHall
{
    /// <summary>
    /// 用户UI选择点下拉菜单的数据
    /// </summary>
    public class PointDropDownData : Dropdown.OptionData
    {
        public XWPointModel xwPointModel;

        public PointDropDownData(string text,XWPointModel point) :base(text)
        {
            xwPointModel = point;
        }
    }
}
