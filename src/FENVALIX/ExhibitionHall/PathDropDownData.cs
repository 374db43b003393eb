/*
 * A dropdown option that carries the path model it names, so a UI selection can be mapped back to
 * that path.
 */
using UnityEngine;
using UnityEngine.UI;

namespace FENVALIX.ExhibitionHall
{
    /// <summary>
    /// 用户UI选择路径下拉菜单的数据
    /// </summary>
    public class PathDropDownData : Dropdown.OptionData
    {
        public ABasePathModel pathModel;
        public PathDropDownData(string text,ABasePathModel path) :base(text)
        {
            pathModel = path;
        }
    }
}
