/*
 * Two modes, Editor as zero default and Preview as one.
 */
namespace FENVALIX.ExhibitionHall {
    public enum ExhibitionMode {
        Editor = 0,     //编辑模式
        Preview = 1     //预览模式
    }
}
