/*
 * Parses delimited text into a grid and answers lookups by index or by header text. The first row
 * is the header row, and the first cell of each row is that row's key. The constructor does all
 * splitting up front and checks that every row has the header's column count. Header lookups go
 * through two dictionaries that map a name to an index. Every typed accessor ends in the
 * index-based GetValue, which bounds-checks and converts the cell with Convert.ChangeType.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

namespace FENVALIX.Common
{
    public class CSVReader
    {
        public int RowCount { get; private set; }
        public int ColumnCount { get; private set; }

        /// <summary>
        /// Jagged array holding every row, the header row included at index 0, each with exactly
        /// ColumnCount cells.
        /// </summary>
        private string[][] data;
        /// <summary>
        /// Maps the first cell of each row to its index, so the header row's first cell maps to 0;
        /// on a repeated key the later row wins.
        /// </summary>
        private Dictionary<string, int> rowHeaders;
        private Dictionary<string, int> columnHeaders;

        private static readonly string[] defaultSeparaters = new string[] { "," };
        private static readonly string[] rowSeparaters = new string[] { "\r\n", "\r", "\n" };


        public CSVReader(string text, string[] separators = null)
        {
            if (string.IsNullOrEmpty(text))
            {
                throw new NullReferenceException("Unable to construct CSVReader as text is null or empty.");
            }

            // RemoveEmptyEntries drops blank lines, so "a,b\n\nc,d" yields two rows; with "\r\n"
            // listed first, a Windows line break counts as one separator.
            string[] rows = text.Split(rowSeparaters, StringSplitOptions.RemoveEmptyEntries);
            // Text made only of line breaks, such as "\n\n", leaves no rows and ends here.
            if (rows.Length == 0 || rows[0].Length == 0)
            {
                throw new NullReferenceException("Unable to construct CSVReader as csv is empty.");
            }

            if (separators == null || separators.Length == 0)
            {
                separators = defaultSeparaters; // fallback to default separator
            }

            RowCount = rows.Length;
            // StringSplitOptions.None keeps empty cells, so "a,,b" counts as three columns; cells
            // are split purely on the separator strings, and quote characters stay in the cell
            // text.
            ColumnCount = rows[0].Split(separators, StringSplitOptions.None).Length;
            data = new string[RowCount][];
            rowHeaders = new Dictionary<string, int>();

            for (int i = 0; i < RowCount; i++)
            {
                string[] cols = rows[i].Split(separators, StringSplitOptions.None);
                // Every row, the header included, must match the header's cell count; a row "x,y"
                // under a three-column header throws DataMisalignedException.
                if (cols.Length != ColumnCount)
                {
                    throw new DataMisalignedException("Row and Header has different array size - " + rows[i]);
                }

                if (i == 0)
                {
                    columnHeaders = new Dictionary<string, int>();
                    for (int j = 0; j < ColumnCount; j++)
                    {
                        // A repeated header name keeps the index of its last occurrence.
                        columnHeaders[cols[j]] = j;
                    }
                }
                rowHeaders[cols[0]] = i;
                data[i] = cols;
            }
        }

        public void Log()
        {
            foreach (string[] row in data)
            {
                string rowStr = "";
                foreach (string col in row)
                {
                    // Each cell is followed by ", ", so each logged row also ends with one.
                    rowStr += col + ", ";
                }
                Debug.Log(rowStr);
            }
        }

        public string[] GetRowHeaders()
        {
            // Keys are distinct, so this can hold fewer entries than RowCount when first cells
            // repeat.
            return rowHeaders.Keys.ToArray();
        }

        public string[] GetColumnHeaders()
        {
            return columnHeaders.Keys.ToArray();
        }

        public int GetRowIndex(string rowHeader)
        {
            if (!rowHeaders.TryGetValue(rowHeader, out int index))
            {
                return -1;
            }
            return index;
        }

        public int GetColumnIndex(string columnHeader)
        {
            if (!columnHeaders.TryGetValue(columnHeader, out int index))
            {
                return -1;
            }
            return index;
        }

        public string[] GetRow(string rowHeader)
        {
            int rowIndex = GetRowIndex(rowHeader);
            if (rowIndex == -1)
            {
                return null;
            }
            return GetRow(rowIndex);
        }

        public string[] GetRow(int rowIndex)
        {
            if (rowIndex < 0 || rowIndex >= RowCount)
            {
                return null;
            }
            // Returns the stored array itself, so writes to it change what later lookups see.
            return data[rowIndex];
        }

        public string[] GetColumn(string columnHeader)
        {
            int columnIndex = GetColumnIndex(columnHeader);
            if (columnIndex == -1)
            {
                return null;
            }
            return GetColumn(columnIndex);
        }

        public string[] GetColumn(int columnIndex)
        {
            if (columnIndex < 0 || columnIndex >= ColumnCount)
            {
                return null;
            }

            string[] res = new string[RowCount];
            for (int i = 0; i < RowCount; i++)
            {
                // Index 0 is the header row, so the result starts with the column's header text.
                res[i] = data[i][columnIndex];
            }
            return res;
        }

        public T GetValue<T>(string rowHeader, string columnHeader, T defaultValue = default(T))
        {
            return GetValue(GetRowIndex(rowHeader), GetColumnIndex(columnHeader), defaultValue);
        }

        public T GetValue<T>(int rowIndex, string columnHeader, T defaultValue = default(T))
        {
            return GetValue(rowIndex, GetColumnIndex(columnHeader), defaultValue);
        }

        public T GetValue<T>(string rowHeader, int columnIndex, T defaultValue = default(T))
        {
            return GetValue(GetRowIndex(rowHeader), columnIndex, defaultValue);
        }

        /// <summary>
        /// All GetValue overloads end here; a header that is not found has become -1 and so falls
        /// into the default-value branch.
        /// </summary>
        public T GetValue<T>(int rowIndex, int columnIndex, T defaultValue = default(T))
        {
            if (rowIndex < 0 || rowIndex >= RowCount || columnIndex < 0 || columnIndex >= ColumnCount)
            {
                return defaultValue;
            }

            try
            {
                // A cell "12" read as int yields 12, while "abc" throws FormatException and
                // returns defaultValue; other exceptions from ChangeType, such as
                // OverflowException for "99999999999" as int, are not caught and propagate.
                return (T)Convert.ChangeType(data[rowIndex][columnIndex], typeof(T));
            }
            catch (FormatException e)
            {
                Debug.LogErrorFormat("CSVReader: Unable to retrieve the given type [{0}], with error \"{1}\"", typeof(T), e.Message);
                return defaultValue;
            }
        }
    }
}
