/*
 * Controls an image placed inside an image slot. The view is instantiated from a prefab under the
 * imageOptions transform of the parent ImageSlotController, found by model.parentId. Setters write
 * into the QJImageModel, and the placement and sort setters also push the result to the
 * QJImageView. SetData copies a full server record into the model, including fields inside
 * imageVo, so imageVo must be non-null before it runs. Dispose broadcasts DESTROY_IMAGE_EVENT with
 * the image id before tearing down.
 */
using System.Collections.Generic;
using UnityEngine;

namespace FENVALIX.ExhibitionHall
{
    public class QJImageSlotController : ASlotControllerBase
    {
        /// <summary>
        /// Sent from Dispose with the image id as payload.
        /// </summary>
        public static string DESTROY_IMAGE_EVENT = "destroy_image_event";

        private QJImageModel imgModel
        {
            get
            {
                return GetModel<QJImageModel>();
            }
        }
        private QJImageView imgView
        {
            get
            {
                return GetView<QJImageView>();
            }
        }
        public QJImageSlotController(ASlotModelBase _model, Transform _parent, object args) : base(_model, _parent, args)
        {
        }
        /// <summary>
        /// Swaps the image content: the ids and text come from the element, the size is stored as
        /// given, and the new texture goes only to the view.
        /// </summary>
        public void ReplaceImgBackVO(ImgBackVO imgBackVO,BaoElementBackVO element,Vector2 size, Texture2D tex)
        {
            // Replaces the model's image record; later SetData calls write into this object.
            imgModel.imageVo = imgBackVO;
            imgModel.elementId = element.unitId;
            imgModel.note = element.description;
            imgModel.size = size;
            imgModel.imgName = element.title;
            imgView.UpdateTexture(tex);
        }
        public override void InitModel(ASlotModelBase model)
        {
            model.controller = this;
            this.model = model;
            model.Init();
        }

        public override void InitView()
        {
            GameObject selfPrefab = Resources.Load<GameObject>("FENVALIX/ExhibitionHall/Prefabs/QJImage");
            view = GameObject.Instantiate(selfPrefab).AddComponent<QJImageView>();
            // Unlike ImageSlotController, the prefab is loaded on every call. The parent must be a
            // registered ImageSlotController, and its view's imageOptions becomes SlotParent.
            var imgSlotController = SlotManager.Instance.GetSlotController<ImageSlotController>(model.parentId);
            SlotParent = imgSlotController.GetView<ImageSlotView>().imageOptions;
            view.transform.SetParent(SlotParent);
            view.controller = this;
            view.Init();
        }
        public void UpdatePosition(Vector3 position)
        {
            this.GetModel<QJImageModel>().SetPosition(position);
            this.GetView<QJImageView>().SetPosition(model.position);
        }
        public void UpdateRotation(Quaternion rotation)
        {
            this.GetModel<QJImageModel>().SetRotation(rotation);
            this.GetView<QJImageView>().SetRotation(rotation);
        }

        /// <summary>
        /// The view is rescaled from model.localScale after the model takes the new size.
        /// </summary>
        public void UpdateSize(Vector3 size)
        {
            this.GetModel<QJImageModel>().SetSize(size);
            this.GetView<QJImageView>().SetScale(model.localScale);
        }

        public void UpdateName(SiteImageBackVO img)
        {
            imgModel.imgName = img.name;
            imgModel.sortNum = img.sort;
            imgModel.note = img.note;
            imgModel.code = img.code;
            imgModel.audioId = img.audioId;
            // The audio type is fixed to "user" whatever the record holds, while SetData takes it
            // from the record.
            imgModel.audioType = "user";
        }
        public override void SetLayer(int value)
        {
            this.GetModel<QJImageModel>().layer = value;
            this.GetView<QJImageView>().SetLayer(value);
        }
        public void SetNote(string value)
        {
            this.GetModel<QJImageModel>().SetNote(value);
        }
        public void SetName(string value)
        {
            this.GetModel<QJImageModel>().SetName(value);
        }
        /// <summary>
        /// Goes through the model's SetSortNum, while SetSortId assigns sortNum directly; both then
        /// refresh the view.
        /// </summary>
        public void UpdateSort(int sortNum)
        {
            this.GetModel<QJImageModel>().SetSortNum(sortNum);
            this.GetView<QJImageView>().UpdateSortNum();
        }
        public void DisplaySortNum(bool isDisplay)
        {
            this.GetView<QJImageView>().DisplaySortNum(isDisplay);
        }
        /// <summary>
        /// Toggles the whole view object, unlike EnabelRender and SetColliderActive, which go
        /// through the view's own methods.
        /// </summary>
        public void SetActive(bool active)
        {
            view.gameObject.SetActive(active);
        }

        public override void Dispose()
        {
            // Sent before base.Dispose because id reads model.id, which Dispose sets to null.
            NotificationCenter.Instance.SendNotification(DESTROY_IMAGE_EVENT, id);
            base.Dispose();
        }

        /// <summary>
        /// The parameter id hides the inherited id property inside this method.
        /// </summary>
        public void SetAudio(long id, string audioType)
        {
            GetModel<QJImageModel>().SetAudio(id, audioType);
        }

        public void SetCreateType(QJIMageCreateType createType)
        {
            GetModel<QJImageModel>().SetCreateType(createType);
        }

        public void SetData(SiteImageBackVO backVo)
        {
            // Only SetSortId touches the view here, refreshing its sort number; every other step
            // only writes the model.
            SetNetId(backVo.id);
            SetCode(backVo.code);
            SetName(backVo.name);
            // SetUrl, SetWidth and SetHeight write into imageVo and throw if it is null.
            SetUrl(backVo.url);
            SetWidth(backVo.width);
            SetHeight(backVo.height);
            SetIsChainImage(backVo.isChainImage);//图片链功能;
            SetShareViewImageId(backVo.shareViewImageId);
            SetAudio(backVo.audioId, backVo.audioType);
            SetNote(backVo.note);
            SetSortId(backVo.sort);
            SetLinkElementIdList(backVo.linkElementIdList);
            SetViewNum(backVo.viewNum);
            SetAttachId(backVo.attachId);
            SetAttachType(backVo.attachType);
        }

        private void SetViewNum(int value)
        {
            this.GetModel<QJImageModel>().viewNum = value;
        }
        public void SetTexture(Texture2D texture)
        {
            this.GetModel<QJImageModel>().texture = texture;
        }
        private void SetLinkElementIdList(List<long> ids)
        {
            this.GetModel<QJImageModel>().linkElementIdList = ids;
        }

        private void SetAttachType(int attachType)
        {
            // The server's integer maps directly onto AttachType values by number.
            this.GetModel<QJImageModel>().grandParentAttachType = (AttachType)attachType;
        }

        private void SetAttachId(long attachId)
        {
            // Stored as grandParentId, separate from the parentId that InitView uses to find the
            // slot.
            this.GetModel<QJImageModel>().grandParentId = attachId;
        }

        private void SetNetId(long id)
        {
            this.GetModel<QJImageModel>().id = id;
        }
        private void SetIsChainImage(int value)
        {
            this.GetModel<QJImageModel>().isChainImage = value;
        }
        private void SetShareViewImageId(long value)
        {
            this.GetModel<QJImageModel>().shareViewImageId = value;
        }
        private void SetUrl(string value)
        {
            this.GetModel<QJImageModel>().imageVo.url = value;
        }
        private void SetCurrentWidth(int value)
        {
            // Writes the model size, unlike SetWidth and SetHeight, which write into imageVo.
            this.GetModel<QJImageModel>().size.x = value;
        }
        private void SetCurrentHeight(int value)
        {
            this.GetModel<QJImageModel>().size.y = value;
        }
        private void SetHeight(int value)
        {
            this.GetModel<QJImageModel>().imageVo.height = value;
        }
        private void SetWidth(int value)
        {
            this.GetModel<QJImageModel>().imageVo.width = value;
        }
        public void SetSortId(int sortId)
        {
            this.GetModel<QJImageModel>().sortNum = sortId;
            this.GetView<QJImageView>().UpdateSortNum();
        }
        public void SetCode(string value)
        {
            this.GetModel<QJImageModel>().code = value;
        }

        public override void SetColliderActive(bool value)
        {
            this.GetView<QJImageView>().SetBoxColliderActive(value);
        }

        public override void EnabelRender(bool active)
        {
            this.GetView<QJImageView>().EnabelRender(active);
        }
    }
}
