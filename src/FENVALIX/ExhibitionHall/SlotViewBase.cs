/*
 * Common base for slot views: it links a view to its controller and holds the selection ability
 * that a subclass adds in InitAbility, along with the slotView object. Init is an empty hook for
 * subclasses to extend.
 */
using UnityEngine;


namespace FENVALIX.ExhibitionHall
{
    public abstract class SlotViewBase : MonoBehaviour
    {
        /// <summary>
        /// 所属槽位控制器
        /// </summary>
        public ASlotControllerBase controller;

        /// <summary>
        /// 选中能力
        /// </summary>
        public SelectAbility selectAbility;

        /// <summary>
        /// 槽位视图
        /// </summary>
        public GameObject slotView;


        public bool IsSelected
        {
            get
            {
                // Without a select ability the view counts as unselected, and SetSelected does
                // nothing.
                if (selectAbility != null && selectAbility.isSelected)
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// 初始化所有能力
        /// </summary>
        public abstract void InitAbility();

        public virtual void Init() { }

        public abstract void DestroyView();

        public void SetSelected(bool selected)
        {
            if (selectAbility != null)
            {
                selectAbility.Selected(selected);
            }
        }
    }
}
