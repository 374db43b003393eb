/*
 * Three component states from -1 to 1; since default(ComponentStatus) is 0, an unset value means
 * NotUse, not Ban.
 */
namespace FENVALIX.ExhibitionHall {
    public enum ComponentStatus {
        Ban = -1,     //关闭,看不到也点击不了,不会影响实际的业务逻辑,构件在这个状态下,也接收鼠标移入移出事件
        NotUse = 0,   //不能使用，感知不到触发器，不会影响实际的业务逻辑，构件在这个状态下,不接收鼠标移入移出事件
        CanUse = 1    //正常使用，构件在这个状态下,接收鼠标移入移出事件
    }
}
