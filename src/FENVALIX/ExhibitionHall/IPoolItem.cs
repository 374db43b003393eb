/*
 * Pooled items implement only UnLoad, called to release them.
 */
namespace FENVALIX.ExhibitionHall {
    public interface IPoolItem {  
        void  UnLoad();
    }
}
