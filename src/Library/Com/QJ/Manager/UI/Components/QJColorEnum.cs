/*
 * Standard color names as 28 implicitly numbered members from CLEAR at 0 to BLUE_2_100 at 27;
 * inserting a member shifts the numeric value of every later one, which would change any value
 * stored as an int.
 */
namespace Library.Com.QJ.Manager.UI.Components
{
    /// <summary>
    /// 标准颜色枚举
    /// </summary>
    public enum QJColorEnum
    {
        CLEAR,
        WHITE_1_100,
        WHITE_1_70,
        WHITE_1_40,
        WHITE_1_10,
        BLACK_1_100,
        BLACK_1_50,
        BLACK_1_24,
        GREY_1_100,
        GREY_2_100,
        GREY_3_100,
        GREY_4_100,
        GREY_5_100,
        GREY_6_100,
        ORANGE_1_100,
        ORANGE_2_100,
        ORANGE_2_75,
        ORANGE_3_100,
        ORANGE_4_100,
        ORANGE_5_100,
        GREENDARK_1_100,
        GREENLIGHT_1_100,
        GREENLIGHT_2_100,
        GREENLIGHT_3_100,
        PURPLE_1_100,
        PURPLE_2_100,
        BLUE_1_100,
        BLUE_2_100,
    }
}
