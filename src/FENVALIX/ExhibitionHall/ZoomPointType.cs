/*
 * Two point kinds: CornerPoint is 0, Midpoint implicitly 1.
 */
namespace FENVALIX.ExhibitionHall {
    public enum ZoomPointType {
        CornerPoint=0,//角点
        Midpoint//中点
    }
}
