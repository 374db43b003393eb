/*
 * isNeedUpload is excluded from JSON by JsonIgnore, and SetNeedUpLoad latches it: once true,
 * calling SetNeedUpLoad(false) leaves it true, and only the property setter can clear it.
 */
using Newtonsoft.Json;
using UnityEngine;


namespace FENVALIX.ExhibitionHall
{
    public class QCModelBase
    {
        [JsonIgnore]
        public bool isNeedUpload { get; set; }

        public void SetNeedUpLoad(bool value)
        {
            if (!isNeedUpload)
            {
                isNeedUpload = value;
            }
        }
    }
}
