/*
 * Model for an image placed inside an image slot. It holds the image record, sort number, trigger,
 * audio and link data, plus a list of view images kept only in memory. Its scale comes from the
 * image's pixel size. When it is created under an image slot that sits on an MPanel, the MPanel id
 * is recorded as the grandparent. SlotManager.OnSaveAs calls ClearNetId on each instance.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

namespace FENVALIX.ExhibitionHall
{
    public class QJImageModel : ASlotModelBase
    {
        public override string SlotType { get { return "QJImage"; } }

        public ImgBackVO imageVo;
        public Texture2D texture;
        public long siteImgId;
        public string authorizedCode;
        public long shareViewImageId;//如果自身是分享内的图片显示，则关联这个展示图

        public int triggerNum;//触发数量
        public int isChainImage;//是否是分享图片
        public int elementNum;//元素数量
        public List<long> linkElementIdList;

        [JsonIgnore]
        public List<ViewImageModel> viewImgList;
        public long audioId;
        public string audioType;

        public int sortNum;//写入图片排序号
        public string imgName;
        public string note;
        public string code;
        public int viewNum;
        public int isTriggerShow;
        public QJIMageCreateType createType;
        public string linkUrl;
        public long grandParentId;//有关联关系时的祖上父级元素id
        public AttachType grandParentAttachType;
        //关联元素名称
        public string linkElementName;
        public string userInfo;//图片设置的用户信息
        public string saleUserInfo;
        public string detailUserInfo;

        [JsonIgnore]
        public override Vector3 localScale
        {
            get
            {
                // Divides by 1000 instead when the image has no width or height, which avoids
                // dividing by zero.
                if (imageVo.width == 0 || imageVo.height == 0)
                {
                    return new Vector3(size.x / 1000f, size.y / 1000f, 1) * 0.1f;
                }
                // Size is divided by the image's pixel size and then scaled by 0.1: size (500,
                // 250) on a 1000x500 image gives (0.05, 0.05, 0.1).
                return new Vector3(size.x / imageVo.width, size.y / imageVo.height, 1) * 0.1f;
            }
        }

        public QJImageModel()
        {

        }

        public QJImageModel(long _selfId, long _parentId,long _spaceId, Vector3 _position,
            Quaternion _rotation, Vector3 _size, ImgBackVO _img, int _layer,int _sortNum,QJIMageCreateType _createType)
            : base(_selfId, _parentId,_position, _size, _rotation, _spaceId)
        {
            // The given layer replaces the one the base constructor derived from the current
            // highest layer.
            layer = _layer;
            imageVo = _img;
            sortNum = _sortNum;
            createType = _createType;
            imgName = _img.name;
            // The parent id must name an ImageSlotController already registered in SlotManager,
            // because its model's parentType and parentId are read directly.
            ImageSlotController ctrl = SlotManager.Instance.GetSlotController<ImageSlotController>(_parentId);
            grandParentAttachType = ctrl.GetModel<ImageSlotModel>().parentType;
            // Only an MPanel parent is kept as the grandparent; walls and floors give 0.
            if (grandParentAttachType == AttachType.mpanel)
            {
                grandParentId = ctrl.GetModel<ImageSlotModel>().parentId;
            }
            else
            {
                grandParentId = 0;
            }
        }

        /// <summary>
        /// Keeps the layer the base constructor derived and leaves grandParentId and
        /// grandParentAttachType at their defaults.
        /// </summary>
        public QJImageModel(long _selfId, long _parentId, long _spaceId, Vector3 _position,
            Quaternion _rotation, Vector3 _size, ImgBackVO _img, int _sortNum, QJIMageCreateType _createType)
            : base(_selfId, _parentId, _position, _size, _rotation, _spaceId)
        {
            imageVo = _img;
            sortNum = _sortNum;
            createType = _createType;
            imgName = _img.name;
        }

        public void AddViewImage(ViewImageModel model)
        {
            if (viewImgList == null)
            {
                viewImgList = new List<ViewImageModel>();
            }
            viewImgList.Add(model);
        }

        public void RemoveViewImage(ViewImageModel model)
        {
            viewImgList.Remove(model);
        }

        public void RemoveViewImage(string viewImgUrl)
        {
            // Removes only the first view image with a matching url. The break is needed because
            // changing the list invalidates the foreach enumerator.
            foreach (ViewImageModel viewImgModel in viewImgList)
            {
                if(viewImgModel.url == viewImgUrl)
                {
                    viewImgList.Remove(viewImgModel);
                    break;
                }
            }
        }

        public void UpdateViewImage(int index,ViewImageModel model)
        {
            // Replaces the entry at index only when index is within 0..Count-1; any other index
            // changes nothing.
            for (int i = 0; i < viewImgList.Count; i++)
            {
                if(index == i)
                {
                    viewImgList[i]= model;
                }
            }
        }

        internal void SetNote(string value)
        {
            note = value;
        }

        public int ViewImgCount
        {
            get {
                // Returns 0 while the list has never been created.
                if(viewImgList == null)
                {
                    return 0;
                }
                else
                {
                    return viewImgList.Count;
                }
            }
        }

        internal void SetName(string value)
        {
            imgName = value;
        }

        public void SetRotation(Quaternion rot)
        {
            rotation = rot;
        }

        public void SetPosition(Vector3 pos)
        {
            position = pos;
        }

        public void SetSize(Vector3 _size)
        {
            size = _size;
        }

        public void SetImage(ImgBackVO _image)
        {
            imageVo = _image;
        }

        public void SetSortNum(int _sortNum)
        {
            sortNum = _sortNum;
        }

        public void SetAudio(long id, string _audioType)
        {
            audioId = id;
            audioType = _audioType;
        }

        public void SetAuthorizedCode(string value)
        {
            authorizedCode = value;
        }

        public void ChangeTriggerNum(int count)
        {
            // Adds count, so a negative value lowers the trigger number.
            triggerNum += count;
        }

        public override void Init()
        {

        }

        public void SetCreateType(QJIMageCreateType createType)
        {
            this.createType = createType;
        }

        public void ClearNetId()
        {
            // Only server ids are reset. Every other field, including elementId, keeps its value.
            this.siteImgId = 0;
            if (viewImgList != null)
            {
                foreach (ViewImageModel item in viewImgList)
                {
                    item.netId = 0;
                }
            }
        }
    } 
}
