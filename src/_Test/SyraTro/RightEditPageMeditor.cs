/*
 * Decides, from an object's name alone, which right-click edit options apply to it and which
 * surface type it is attached to. Each check tests whether the name contains one or more
 * ExhibitionHallConst markers. Only CanAddWallBoard requires the marker at the start of the name.
 * All members are static and hold no state, so they can be called in any order. A null name throws
 * NullReferenceException in every method, because each one first calls an instance method on it.
 */
namespace _Test.SyraTro
{
    using System;
    using FENVALIX.ExhibitionHall;

    /// <summary>
    /// 展厅右键编辑页面的中介者
    /// </summary>
    public static class RightEditPageMeditor
    {
        #region 触发器

        /// <summary>
        /// True when the name contains any of FL_, W_, M_ or CE_. string.Contains(string) matches
        /// ordinally and is case-sensitive, so a marker in a different case does not count.
        /// </summary>
        public static bool CanAddTrigger(string name)
        {
            if (name.Contains(ExhibitionHallConst.FL_) || name.Contains(ExhibitionHallConst.W_) ||
                             name.Contains(ExhibitionHallConst.M_)|| name.Contains(ExhibitionHallConst.CE_))
            {
                return true;
            }
            return false;
        }

        #endregion 触发器

        #region 沙盒区

        /// <summary>
        /// Among the sandbox checks, this one, CanConnectElementOption and CanMPanelOption accept
        /// only names containing M_. CanTextSlotOption and CanVideoOption also accept W_.
        /// </summary>
        public static bool CanSlotOption(string name)
        {
            if (name.Contains(ExhibitionHallConst.M_))
            {
                return true;
            }
            return false;
        }

        public static bool CanTextSlotOption(string name)
        {
            if (name.Contains(ExhibitionHallConst.M_) || name.Contains(ExhibitionHallConst.W_))
            {
                return true;
            }
            return false;
        }

        public static bool CanConnectElementOption(string name)
        {
            if (name.Contains(ExhibitionHallConst.M_))
            {
                return true;
            }
            return false;
        }

        public static bool CanVideoOption(string name)
        {
            if (name.Contains(ExhibitionHallConst.M_) || name.Contains(ExhibitionHallConst.W_))
            {
                return true;
            }
            return false;
        }

        public static bool CanMPanelOption(string name)
        {
            if (name.Contains(ExhibitionHallConst.M_))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Accepts M_, FL_ or W_ anywhere in the name, so it passes more names than CanSlotOption,
        /// which accepts only M_.
        /// </summary>
        public static bool CanAddImgSlot(string name)
        {
            if (name.Contains(ExhibitionHallConst.M_) || name.Contains(ExhibitionHallConst.FL_)  ||
                name.Contains(ExhibitionHallConst.W_))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Unlike the other checks, this uses StartsWith, so containing a marker is not enough. A
        /// name with W_ only after other characters returns false here, while CanAddTrigger returns
        /// true for it.
        /// </summary>
        public static bool CanAddWallBoard(string name)
        {
            if (name.StartsWith(ExhibitionHallConst.W_) || name.StartsWith(ExhibitionHallConst.FL_) ||
                name.StartsWith(ExhibitionHallConst.CE_))
            {
                return true;
            }
            return false;
        }
        #endregion 沙盒区

        /// <summary>
        /// 根据物体名称获取物体类型
        /// </summary>
        public static AttachType GetSelectAttachType(string name)
        {
            // The first matching marker wins, so the order of the checks decides mixed names. A
            // name containing both W_ and M_ yields wall. One containing G_ and M_ yields none,
            // because G_ is tested before M_.
            if (name.Contains(ExhibitionHallConst.W_))
            {
                return FENVALIX.ExhibitionHall.AttachType.wall;
            }
            if (name.Contains(ExhibitionHallConst.CE_))
            {
                return FENVALIX.ExhibitionHall.AttachType.ceiling;
            }

            if (name.Contains(ExhibitionHallConst.FL_))
            {
                return FENVALIX.ExhibitionHall.AttachType.floor;
            }

            if (name.Contains(ExhibitionHallConst.G_))
            {
                return FENVALIX.ExhibitionHall.AttachType.none;
            }
            if (name.Contains(ExhibitionHallConst.M_))
            {
                return FENVALIX.ExhibitionHall.AttachType.mpanel;
            }
            if (name.Contains(ExhibitionHallConst.O_))
            {
                return FENVALIX.ExhibitionHall.AttachType.none;
            }
            if (name.Contains(ExhibitionHallConst.P_))
            {
                return FENVALIX.ExhibitionHall.AttachType.none;
            }
            if (name.Contains(ExhibitionHallConst.RF_))
            {
                return FENVALIX.ExhibitionHall.AttachType.none;
            }
            if (name.Contains(ExhibitionHallConst.SB_))
            {
                return FENVALIX.ExhibitionHall.AttachType.none;
            }

            if (name.Contains(ExhibitionHallConst.S_))
            {
                return FENVALIX.ExhibitionHall.AttachType.none;
            }

            // A name with none of the markers falls through to none. That is the same result as
            // the G_, O_, P_, RF_, SB_ and S_ branches, whose only effect is to stop the later
            // checks from running.
            return FENVALIX.ExhibitionHall.AttachType.none;
        }
    }
}
