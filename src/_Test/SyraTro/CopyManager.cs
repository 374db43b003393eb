using System;
using System.Collections.Generic;
using FENVALIX.ExhibitionHall;

namespace _Test.SyraTro
{
    /// <summary>
    /// Holds copy buffers for image slots, QJ images and commodity triggers, and pastes them under
    /// a new parent.
    /// </summary>
    public class CopyManager
    {
        private List<CopyData> copyDatas = new List<CopyData>();

        private List<ImageSlotModel> imgSlotModelList = new List<ImageSlotModel>();

        private List<QJImageModel> qjImgSlotModelList = new List<QJImageModel>();

        private List<TriggerModel> commodityModelList = new List<TriggerModel>();

        public void CopyImgSlot(ImageSlotModel model)
        {
        }

        public void CopyQJImage(QJImageModel model)
        {
        }

        public void CopyCommodity(TriggerModel model)
        {
        }

        public void AddItem(object obj)
        {
        }

        public void ClearData()
        {
        }

        /// <summary>
        /// One copied entry, holding its type and its data as a string.
        /// </summary>
        public class CopyData
        {
            public Type type;

            public string data;
        }

        public void PasteImageSlot(SubPartModel selectModel)
        {
        }

        public void PasteQJImage(ImageSlotModel targetImgSlotModel)
        {
        }

        private int GetOriginLayer(QJImageModel model)
        {
            return 1;
        }

        public void PasteQJImage(ImageSlotModel originModel, long newImgSlotGuid)
        {
        }

        private List<QJImageModel> GetQJImageList(long parentId)
        {
            return null;
        }

        public void PasteCommodity(QJImageModel originModel, long parentGuid)
        {
        }

        private List<TriggerModel> GetCommodity(long parentId)
        {
            return null;
        }

        private void SplitCopyCacheList()
        {
        }

        public List<object> GetItems()
        {
            return null;
        }

        /// <summary>
        /// Each of these success checks returns a fixed result regardless of what has been copied.
        /// </summary>
        public bool CopySuccess()
        {
            return false;
        }

        public bool CopyQJImageModelSuccess()
        {
            return true;
        }

        public bool CopyImageSlotModelSuccess()
        {
            return true;
        }

        public bool CopyCommodityModelSuccess()
        {
            return false;
        }
    }
}
