/*
 * Cloning contract for reference types, offering deep and shallow copies of T.
 */
namespace FlexFramework.Excel {
    public interface ICloneable<T> where T : class {
        T DeepClone();
        T ShallowClone();
    }
}
