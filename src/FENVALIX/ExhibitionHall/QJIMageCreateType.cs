/*
 * Three creation sources numbered 0 to 2, ByDefault being the zero value.
 */
namespace FENVALIX.ExhibitionHall {
    public enum QJIMageCreateType {
        ByDefault = 0,
        ByMpanel = 1,  //通过mpanel创建
        ByTriggerConnectMoreElement = 2 //通过处理一个热点物组成的触发构件创建
    }
}
