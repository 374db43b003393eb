/*
 * Holds file details parsed directly from a JSON string; size is kept as text here, while
 * UploadBackVO reads it as an int.
 */
using Newtonsoft.Json;

namespace FENVALIX.ExhibitionHall
{
    public class FileBackVO
    {
        public string moduleName;
        public string size;
        public int type;
        public string fileName;
        public string url;
        public static FileBackVO Deserialize(string json)
        {
            return JsonConvert.DeserializeObject<FileBackVO>(json);
        }
    }
}
