/*
 * Builds a dictionary from localization key to LocalizationVO out of CSV text. The obsolete
 * constructor loads a Resources text asset synchronously and reads five columns by position.
 * AddTermsAsync instead finds columns by header name and pauses briefly every 100 rows. Repeated
 * AddTermsAsync calls merge into the same public map that LocalizationReader reads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using UnityEngine;

namespace FENVALIX.Common.Localization
{
    public class LocalizationCSVReader
    {
        CSVReader reader;

        public Dictionary<string,LocalizationVO> maps = new Dictionary<string,LocalizationVO>();

        [Obsolete("use regular constructor, and call AddTermsAsync")]
        public LocalizationCSVReader(string csvPath) 
        {
            TextAsset csv = (TextAsset)Resources.Load(csvPath, typeof(TextAsset));
            reader = new CSVReader(csv.text, new[] { "," });
            // The length of the first column serves as the row count, and the loop starts at 1 to
            // skip the header row.
            int columnCount = reader.GetColumn(0).Length;
            for (int i = 1; i < columnCount; i++)
            {
                var row = reader.GetRow(i);
                // Add throws on a duplicate key, and each row needs at least five cells.
                maps.Add(row[0], new LocalizationVO(row[0], row[1], row[2], row[3], row[4]));
            }
        }

        public LocalizationCSVReader() {}

        public async Task AddTermsAsync(string csvContent)
        {
            CSVReader _reader = new CSVReader(csvContent, new[] { "," });
            //Compare header columns for application internal keys
            List<string> headerColumns = _reader.GetRow(0).ToList();
            // Headers are matched case-insensitively against fixed aliases, such as "ID" or "Key".
            // FindIndex gives -1 when nothing matches, and that field is then left unset on every
            // entry.
            int _keyIndex = headerColumns.FindIndex(x => x.ToLower() == "key" || x.ToLower() == "id");
            int _descriptionIndex = headerColumns.FindIndex(x => x.ToLower() == "description" || x.ToLower() == "desc");
            int _enIndex = headerColumns.FindIndex(x => x.ToLower() == "english" || x.ToLower() == "en" || x.ToLower() == "en-gb");
            int _chIndex = headerColumns.FindIndex(x => x.ToLower() == "chinese" || x.ToLower() == "cn" || x.ToLower() == "zh-cn");
            int _debugIndex = headerColumns.FindIndex(x => x.ToLower() == "debugkey");

            int columnCount = _reader.GetColumn(0).Length;
            // The first await hands control back to the caller before any row is added.
            await Task.Delay(20);
            for (int i = 1; i < columnCount; i++)
            {
                var row = _reader.GetRow(i);
                var vo = new LocalizationVO();
                if(_keyIndex > -1) 
                {
                    vo.key = row[_keyIndex];
                }
                if(_descriptionIndex > -1) 
                {
                    vo.description = row[_descriptionIndex];
                }
                if(_enIndex > -1) 
                {
                    vo.en = row[_enIndex];
                }
                if(_chIndex > -1)
                {
                    vo.ch = row[_chIndex];
                }
                if(_debugIndex > -1)
                {
                    vo.debugKey = row[_debugIndex];
                }
                // The indexer overwrites an existing entry, so later rows or later CSVs replace
                // terms that have the same key.
                maps[row[_keyIndex]] = vo;
                // For example, 250 rows pause after rows 100 and 200, for 20 ms each.
                if (i % 100 == 0)
                {
                    await Task.Delay(20);
                }
            }
        }
    }
}
