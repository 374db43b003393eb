/*
 * Two element kinds valued 1 and 2; the zero default names no member.
 */
namespace FENVALIX.ExhibitionHall {
    public enum ElementType {
        Element = 1, //展示物
        BaoElement = 2 //热点物，等于展示物构成的一个触发构件
    }
}
