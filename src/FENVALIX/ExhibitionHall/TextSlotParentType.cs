/*
 * Four parent kinds numbered 0 to 3, NO_VALUE being the zero default.
 */
namespace FENVALIX.ExhibitionHall {
    //文字插槽父构造体类型
    public enum TextSlotParentType {
        NO_VALUE = 0,
        MPANEL = 1,
        QJIMAGE = 2,
        WALL = 3
    }
}
