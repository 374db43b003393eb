using System;

namespace FlexFramework.Excel {
    /// <summary>
    /// A converter that can be used in a Slot
    /// </summary>
    public interface IConverter {
        /// <summary>
        /// Turns a cell's text into a value whose runtime type is given by Type.
        /// </summary>
        object Convert(string input);
        Type Type { get; }
    }
}
