/*
 * Copies image slots, the images on them and the triggers on those images as JSON snapshots, then
 * pastes those snapshots back as new objects under a chosen target. Copy calls walk down the live
 * hierarchy through SlotManager and pass each model to AddItem. AddItem stores the model's type
 * and JSON, then rebuilds the three typed lists from every stored entry. Paste calls read those
 * lists. Slots are created locally with a new id, while images and triggers are first added on the
 * server and only created in the scene inside the request callback, where the next level down is
 * pasted. Copied entries accumulate until ClearData is called.
 */
using System;
using System.Collections.Generic;
using FENVALIX.ExhibitionHall;
using Newtonsoft.Json;

namespace _Test.SyraTro
{
    public class CopyManager
    {
        /// <summary>
        /// The clipboard's single source: each entry keeps the runtime type so its JSON can be read
        /// back into the same model class.
        /// </summary>
        private List<CopyData> copyDatas = new List<CopyData>();

        /// <summary>
        /// Typed views rebuilt from copyDatas by SplitCopyCacheList; they hold deserialized copies,
        /// so later edits to the live models do not appear here.
        /// </summary>
        private List<ImageSlotModel> imgSlotModelList = new List<ImageSlotModel>();

        private List<QJImageModel> qjImgSlotModelList = new List<QJImageModel>();

        private List<TriggerModel> commodityModelList = new List<TriggerModel>();

        /// <summary>
        /// 复制卡槽，连同其上的图片和图片上的触发器
        /// </summary>
        public void CopyImgSlot(ImageSlotModel model)
        {
            AddItem(model);
            // Only images whose parent is this slot are copied, and each one brings its own
            // triggers along through CopyQJImage.
            foreach (QJImageSlotController ctrl in SlotManager.Instance.GetSlotControllersByParentId<QJImageSlotController>(model.id))
            {
                CopyQJImage(ctrl.GetModel<QJImageModel>());
            }
        }

        public void CopyQJImage(QJImageModel model)
        {
            AddItem(model);
            foreach (TriggerSlotController ctrl in SlotManager.Instance.GetSlotControllersByParentId<TriggerSlotController>(model.id))
            {
                CopyCommodity(ctrl.GetModel<TriggerModel>());
            }
        }

        public void CopyCommodity(TriggerModel model)
        {
            AddItem(model);
        }

        /// <summary>
        /// Entries are appended, never replaced, so copying the same model twice stores it twice
        /// and a later paste creates it twice.
        /// </summary>
        public void AddItem(object obj)
        {
            copyDatas.Add(new CopyData { type = obj.GetType(), data = JsonConvert.SerializeObject(obj) });
            // Rebuilding after every add keeps the typed lists in step with copyDatas, at the cost
            // of deserializing every stored entry each time.
            SplitCopyCacheList();
        }

        public void ClearData()
        {
            // Clearing must be followed by the rebuild; without it the typed lists and the
            // Copy...Success checks would still report the old data.
            copyDatas.Clear();
            SplitCopyCacheList();
        }

        public class CopyData
        {
            public Type type;

            public string data;
        }

        /// <summary>
        /// 把复制的卡槽以新id贴到子部件上，其图片和触发器随之贴上
        /// </summary>
        public void PasteImageSlot(SubPartModel selectModel)
        {
            foreach (ImageSlotModel originModel in imgSlotModelList)
            {
                // The JSON round trip gives an independent clone, so changing its id and parent
                // leaves the cached copy usable for further pastes.
                ImageSlotModel model = JsonConvert.DeserializeObject<ImageSlotModel>(JsonConvert.SerializeObject(originModel));
                model.id = ExhibitionHallTool.NewId();
                // 名铭板上的卡槽挂在名铭板下，与添加卡槽时相同
                MPanelView panelView = selectModel.gameObject.GetComponent<MPanelView>();
                // With an MPanelView on the selected object, the slot goes under that panel's
                // controller; otherwise it goes directly under the sub-part. The type is mpanel in
                // the first case, floor when the object's name starts with
                // ExhibitionHallConst.FL_, and wall otherwise.
                model.parentId = panelView == null ? selectModel.id : panelView.controller.id;
                model.parentType = panelView != null ? AttachType.mpanel : selectModel.gameObject.name.StartsWith(ExhibitionHallConst.FL_) ? AttachType.floor : AttachType.wall;
                model.spaceId = selectModel.spaceId;
                SlotManager.Instance.CreateSlotByModel(model);
                // Passes the original slot so that only images copied from that slot follow it to
                // the new one.
                PasteQJImage(originModel, model.id);
            }
        }

        /// <summary>
        /// 把复制的图片贴到目标卡槽
        /// </summary>
        public void PasteQJImage(ImageSlotModel targetImgSlotModel)
        {
            // Every copied image goes to this one target, whatever slot it came from.
            foreach (QJImageModel originModel in qjImgSlotModelList)
            {
                PasteQJImage(originModel, targetImgSlotModel);
            }
        }

        /// <summary>
        /// 图片高出其原卡槽的层数
        /// </summary>
        private int GetOriginLayer(QJImageModel model)
        {
            // The copied slot is looked up first, then the live one. If neither is found, the
            // offset is 0 and the image lands on the target's own layer.
            ASlotModelBase slot = imgSlotModelList.Find(s => s.id == model.parentId) ?? SlotManager.Instance.GetSlotController(model.parentId)?.model;
            // Example: a source slot on layer 3 with an image on layer 5 gives 2.
            return slot == null ? 0 : model.layer - slot.layer;
        }

        public void PasteQJImage(ImageSlotModel originModel, long newImgSlotGuid)
        {
            // The new slot must already be registered in SlotManager, which PasteImageSlot ensures
            // by creating it just before this call.
            ImageSlotModel target = SlotManager.Instance.GetSlotController<ImageSlotController>(newImgSlotGuid).GetModel<ImageSlotModel>();
            foreach (QJImageModel qjImg in GetQJImageList(originModel.id))
            {
                PasteQJImage(qjImg, target);
            }
        }

        /// <summary>
        /// 图片在服务端新增，得到新id后建到目标卡槽下，再贴其触发器
        /// </summary>
        private void PasteQJImage(QJImageModel originModel, ImageSlotModel target)
        {
            QJImageModel model = JsonConvert.DeserializeObject<QJImageModel>(JsonConvert.SerializeObject(originModel));
            // Id and net id are cleared so the server treats the clone as a new image.
            model.id = 0;
            model.ClearNetId();
            model.parentId = target.id;
            model.spaceId = target.spaceId;
            // Keeps the image's height above its slot: a target on layer 10 with an offset of 2
            // puts the image on layer 12.
            model.layer = target.layer + GetOriginLayer(originModel);
            model.sortNum = SlotManager.Instance.GetNewSiteImgSortNum();
            model.grandParentAttachType = target.parentType;
            // The grandparent id is kept only for slots on a panel; for floor and wall slots it is
            // 0.
            model.grandParentId = target.parentType == AttachType.mpanel ? target.parentId : 0;
            NetApiFactory.GetFactor<SiteImgNetApi>().Add(GameManager.Instance.currentExhibitionHall.id, model, (SiteImageBackVO backVo) =>
            {
                // The scene object and the trigger paste wait for the server reply, and model.id
                // is read only after CreateSlotByModel and UpdateData have run.
                SlotManager.Instance.CreateSlotByModel(model);
                SlotManager.Instance.UpdateData(backVo);
                PasteCommodity(originModel, model.id);
            });
        }

        private List<QJImageModel> GetQJImageList(long parentId)
        {
            return qjImgSlotModelList.FindAll(model => model.parentId == parentId);
        }

        /// <summary>
        /// 原图片上的触发器在服务端新增后建到新图片下
        /// </summary>
        public void PasteCommodity(QJImageModel originModel, long parentGuid)
        {
            // New trigger layer is the new image's layer plus the trigger's original height above
            // its image. For example, image 5 and trigger 6, pasted under a new image on layer 12,
            // give 13.
            QJImageModel parent = SlotManager.Instance.GetSlotController(parentGuid).GetModel<QJImageModel>();
            foreach (TriggerModel originTrigger in GetCommodity(originModel.id))
            {
                // Each trigger gets its own clone and its own request, and each callback creates
                // only the clone it captured.
                TriggerModel model = JsonConvert.DeserializeObject<TriggerModel>(JsonConvert.SerializeObject(originTrigger));
                model.parentId = parentGuid;
                model.spaceId = parent.spaceId;
                model.layer = parent.layer + originTrigger.layer - originModel.layer;
                model.sort = SlotManager.Instance.GetNewSortNum<TriggerSlotController>();
                NetApiFactory.GetFactor<TriggerNetApi>().Add(model, (CommodityBackVO backVo) =>
                {
                    SlotManager.Instance.CreateSlotByModel(model);
                    SlotManager.Instance.UpdateData(backVo);
                });
            }
        }

        private List<TriggerModel> GetCommodity(long parentId)
        {
            return commodityModelList.FindAll(model => model.parentId == parentId);
        }

        /// <summary>
        /// 按类型还原复制的数据
        /// </summary>
        private void SplitCopyCacheList()
        {
            imgSlotModelList.Clear();
            qjImgSlotModelList.Clear();
            commodityModelList.Clear();
            foreach (object item in GetItems())
            {
                if (item is ImageSlotModel) imgSlotModelList.Add((ImageSlotModel)item);
                if (item is QJImageModel) qjImgSlotModelList.Add((QJImageModel)item);
                if (item is TriggerModel) commodityModelList.Add((TriggerModel)item);
            }
        }

        /// <summary>
        /// Returns fresh objects on every call, each deserialized with its stored type.
        /// </summary>
        public List<object> GetItems()
        {
            return copyDatas.ConvertAll(item => JsonConvert.DeserializeObject(item.data, item.type));
        }

        /// <summary>
        /// True once anything has been copied; the three checks below each test one model kind.
        /// </summary>
        public bool CopySuccess()
        {
            return copyDatas.Count > 0;
        }

        public bool CopyQJImageModelSuccess()
        {
            return qjImgSlotModelList.Count > 0;
        }

        public bool CopyImageSlotModelSuccess()
        {
            return imgSlotModelList.Count > 0;
        }

        public bool CopyCommodityModelSuccess()
        {
            return commodityModelList.Count > 0;
        }
    }
}
