/*
 * Singleton that owns the current ExhibitionHallData. Serialize fills that data from the caller's
 * live scene state and returns JSON. Deserialize replaces the data wholesale and then hands it to
 * a callback. SaveToLocal writes JSON through FileUtility, either as plain bytes or compressed
 * with ".compressed" appended to the path.
 */
using System;
using System.Collections.Generic;
using FENVALIX.Common;
using UnityEngine;

namespace FENVALIX.ExhibitionHall
{
    public class ExhibitionHallFileManager : Singleton<ExhibitionHallFileManager>
    {
        public ExhibitionHallData exhibitionHallData;


        /// <summary>
        /// Requires exhibitionHallData and its meta to exist, as after NewData or a load whose JSON
        /// contained meta.
        /// </summary>
        public long Id
        {
            get => exhibitionHallData.meta.id;
            set => exhibitionHallData.meta.id = value;
        }


        /// <summary>
        /// 新建工程
        /// </summary>
        public void NewData()
        {
            exhibitionHallData = new ExhibitionHallData();
            exhibitionHallData.meta = new ExhibitionHallMeta();
            exhibitionHallData.slotData = new SlotData();
            exhibitionHallData.pathData = new PathData();
            exhibitionHallData.settingData = new SettingData();
        }

        public string Serialize(List<ASlotModelBase> slotList,
            float _lightIntensity,
            List<ABasePathModel> paths,
            List<ABasePointModel> points,
            long zeroXWPointId,
            SettingData settingData
        )
        {
            if (exhibitionHallData == null)
            {
                // Goes through the shared Instance; the meta and its id survive when data already
                // exists, since only the other four members are overwritten.
                Instance.NewData();
            }

            exhibitionHallData.StoreSlots(slotList);
            exhibitionHallData.StoreLightIntensity(_lightIntensity);
            exhibitionHallData.StorePointAndPathData(paths, points, zeroXWPointId);
            exhibitionHallData.StoreSettingData(settingData);
            return exhibitionHallData.Serialize();
        }


        public void Deserialize(string json, Action<ExhibitionHallData> action)
        {
            exhibitionHallData = ExhibitionHallData.Deserialize(json);
            // Runs synchronously, right after the field is replaced, so the callback and later
            // readers see the same object.
            action?.Invoke(exhibitionHallData);
        }

        public void SaveToLocal(string path, string json, bool shouldCompress = false)
        {
            if (shouldCompress)
            {
                // Compression and saving are callback-driven; the log line runs only once the disk
                // write reports completion.
                FileUtility.Compress(json, compressedData =>
                {
                    FileUtility.SaveToDisk(path + ".compressed", compressedData, () =>
                    {
                        Debug.Log("Saved to " + path + ".compressed");
                    });
                });
            }
            else
            {
                var bytes = FileUtility.StringToBytes(json);
                FileUtility.SaveToDisk(path, bytes, () => { Debug.Log("Saved to " + path); });
            }
        }
    }
}
