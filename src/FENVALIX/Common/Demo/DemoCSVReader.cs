/*
 * Reads an inspector-assigned text asset as CSV once at start and logs its headers, rows, columns
 * and typed cell values to the console. Each row and column is fetched both by index and by header
 * name, and every GetValue call passes a fallback of the requested type.
 */
using UnityEngine;

namespace FENVALIX.Common.Demo
{
    public class DemoCSVReader : MonoBehaviour
    {
        [SerializeField]
        private TextAsset csvFile;

        private void Start()
        {
            // csvFile has to be assigned in the inspector, or csvFile.text throws before any
            // parsing happens.
            CSVReader reader = new CSVReader(csvFile.text);

            // Get data from CSV
            Debug.Log("Get Row Headers: \n" + Combine(reader.GetRowHeaders()));
            Debug.Log("Get Row by int: \n" + Combine(reader.GetRow(0)));
            Debug.Log("Get Row by string: \n" + Combine(reader.GetRow("Row3")));

            Debug.Log("Get Column Headers: \n" + Combine(reader.GetColumnHeaders()));
            Debug.Log("Get Column by int: \n" + Combine(reader.GetColumn(0)));
            Debug.Log("Get Column by string: \n" + Combine(reader.GetColumn("Header3")));

            // Get Value with casting and default value
            Debug.Log(string.Format("Get value at row 2, column 3: \n {0} [type: {1}]", 
                reader.GetValue<string>(2, 3, "error"), reader.GetValue<string>(2, 3, "error").GetType()));

            Debug.Log(string.Format("Get value at row 2, column 7: \n {0} [type: {1}]",
                reader.GetValue<float>(2, 7, 0.0f), reader.GetValue<float>(2, 7, 0.0f).GetType()));

            Debug.Log(string.Format("Get value at \"Row6\", column \"Special\": \n {0} [type: {1}]",
                reader.GetValue<bool>("Row6", "Special", false), reader.GetValue<bool>("Row6", "Special", false).GetType()));

            // The same cell is requested as bool above and as float here, each with its own
            // fallback. Each log line calls GetValue twice: once for the value and once for
            // GetType.
            Debug.Log(string.Format("Get value at \"Row6\", column \"Special\": \n {0} [type: {1}]",
                reader.GetValue<float>("Row6", "Special", 1.5f), reader.GetValue<float>("Row6", "Special", 1.5f).GetType()));
        }

        // Just for demo
        public string Combine(string[] strings)
        {
            // Every element is followed by a comma and a space, the last one included, so
            // {"a","b"} gives "a, b, ". An empty array returns this initial value unchanged.
            string combine = "";
            for (int i = 0; i < strings.Length; i++)
            {
                combine += strings[i] + ", ";
            }
            return combine;
        }
    }
}
