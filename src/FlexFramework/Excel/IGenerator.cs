/*
 * Builds one object from a Row, either typed as T or as object.
 */
namespace FlexFramework.Excel {
    public interface IGenerator<T> {
        T Instantiate(Row row);
    }

    public interface IGenerator {
        object Instantiate(Row row);
    }
}
