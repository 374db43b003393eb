/*
 * Builds a sequence of objects from a whole Table, typed as T or as object, unlike the Row-based
 * IGenerator.
 */
using System.Collections.Generic;

namespace FlexFramework.Excel {
    public interface ITableGenerator<T> {
        IEnumerable<T> Instantiate(Table table);
    }

    public interface ITableGenerator {
        IEnumerable<object> Instantiate(Table table);
    }
}
