// Stand-in for FlexFramework.Excel's WorkBook/Table/Row/Cell: reads real .xlsx/.xls bytes through ExcelDataReader.
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using ExcelDataReader;

namespace FlexFramework.Excel
{
    public class WorkBook
    {
        readonly List<Table> sheets = new List<Table>();

        static WorkBook()
        {
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
        }

        public WorkBook(byte[] bytes)
        {
            using (var reader = ExcelReaderFactory.CreateReader(new MemoryStream(bytes)))
            {
                do
                {
                    var table = new Table();
                    while (reader.Read())
                    {
                        var row = new Row();
                        for (int i = 0; i < reader.FieldCount; i++)
                        {
                            row.cells.Add(new Cell(reader.GetValue(i)));
                        }
                        table.rows.Add(row);
                    }
                    sheets.Add(table);
                } while (reader.NextResult());
            }
        }

        public int Count => sheets.Count;
        public Table this[int index] => sheets[index];
    }

    public class Table : IEnumerable<Row>
    {
        internal readonly List<Row> rows = new List<Row>();
        public IEnumerator<Row> GetEnumerator() => rows.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class Row
    {
        internal readonly List<Cell> cells = new List<Cell>();
        public int Count => cells.Count;
        public Cell this[int index] => cells[index];
    }

    public class Cell
    {
        readonly object value;
        public Cell(object value) { this.value = value; }
        public override string ToString() => value == null ? "" : System.Convert.ToString(value, CultureInfo.InvariantCulture);
    }
}
