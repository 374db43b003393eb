/*
 * Five element kinds numbered 0 to 4, with None as the zero default.
 */
namespace FENVALIX.ExhibitionHall{
    public enum  BaoElementType{
        None = 0,
        MyElement = 1,
        BoElement = 2,
        PublishElement = 3,
        GuanElement = 4,
    }
}
