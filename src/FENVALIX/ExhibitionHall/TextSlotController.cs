/*
 * Drives a text label that sits on another slot. InitView loads a prefab and finds the parent slot
 * through SlotManager by parentId. It then places the view under that slot's view, with the scale
 * and plane size depending on the parent type. Each setter first writes the value into the
 * TextSlotModel and then mirrors it into the TextSlotView, which keeps the two matched.
 * TextEditPageArg carries the settings of a text edit page: whether the slot is new, what it
 * attaches to, its colours and its pose.
 */
using UnityEngine;
using TMPro;

namespace FENVALIX.ExhibitionHall
{
    public class TextEditPageArg
    {
        public bool isCreateNew;
        public AttachType parentType;
        public object operateTarget;
        public long parentNetId;
        public long spaceId;
        public Color textColor;
        public Color bgColor;
        public Vector3 pos;
        public Quaternion rot;
        public Vector3 size;
    }
    public class TextSlotController : ASlotControllerBase
    {
        public TextSlotController()
        {
        }

        public TextSlotController(ASlotModelBase _model, Transform _parent, object args) : base(_model, _parent, args)
        {
        }

        /// <summary>
        /// model.Init runs only after the model and controller have been linked both ways.
        /// </summary>
        public override void InitModel(ASlotModelBase _model)
        {
            _model.controller = this;
            model = _model;
            model.Init();
        }

        public override void InitView()
        {
            GameObject viewPrefab = Resources.Load<GameObject>("FENVALIX/ExhibitionHall/Prefabs/TextSlotFlexible");
            GameObject viewObj = GameObject.Instantiate(viewPrefab);
            view = viewObj.AddComponent<TextSlotView>();
            // _parentScale sizes the FlexiblePlane and localScale sets the transform. Both start
            // at one and change only for some parent types.
            Vector3 _parentScale = Vector3.one;
            Vector3 localScale = Vector3.one;

            AttachType curParentType = (model as TextSlotModel).parentType;

            // For an image parent, the text covers the image's sprite. A sprite scale of (2, 1.5,
            // 1) gives an imageSize of (2, 1.5).
            if (curParentType == AttachType.qjImg)
            {
                QJImageView quImageView = SlotManager.Instance.GetSlotController((model as TextSlotModel).parentId).GetView<QJImageView>();
                SlotParent = quImageView.transform;
                _parentScale = quImageView.GetSpriteScale();
            }
            else if(curParentType == AttachType.mpanel)
            {
                var mpanel = SlotManager.Instance.GetSlotController((model as TextSlotModel).parentId).view;
                SlotParent = mpanel.transform;
                // An X scale of -1 mirrors the text horizontally inside the panel.
                localScale = localScale.SetX(-1);
            }
            else if (curParentType == AttachType.wall)
            {
                var wall = SlotManager.Instance.GetSlotController((model as TextSlotModel).parentId).view;
                SlotParent = wall.transform;
            }

            // localScale is set after parenting, so the value chosen above is exact and does not
            // depend on the parent's scale.
            view.transform.SetParent(SlotParent);
            view.transform.localScale = localScale;
            // The prefab must already carry a FlexiblePlane; otherwise GetComponent returns null
            // and this line throws.
            view.GetComponent<FlexiblePlane>().imageSize = new Vector2(_parentScale.x, _parentScale.y);
            view.controller = this;
            view.Init();
        }

        public void UpdatePosition(Vector3 position)
        {
            this.GetModel<TextSlotModel>().SetPosition(position);
            // The view receives the position as the model stored it, not the raw argument.
            this.GetView<TextSlotView>().SetPosition(model.position);
        }

        public void UpdateRotation(Quaternion rotation)
        {
            this.GetModel<TextSlotModel>().SetRotation(rotation);
            this.GetView<TextSlotView>().SetRotation(rotation);
        }
        public void UpdateSize(Vector3 size)
        {
            this.GetModel<TextSlotModel>().SetTextSlotSize(size);
            // The raw size goes to the text, while SetSize below sends the model's localScale
            // after storing the size.
            this.GetView<TextSlotView>().UpdateTextSize(size);
        }
        public void SetSize(Vector3 size)
        {
            this.GetModel<TextSlotModel>().SetTextSlotSize(size);
            this.GetView<TextSlotView>().SetScale(model.localScale);
        }
        public Vector3 GetTextSlotSize()
        {
            return this.GetModel<TextSlotModel>().GetTextSlotSize();
        }
        public void SetData(TextSlotAddBackVO backVo)
        {

        }

        override public void SetLayer(int value)
        {
            this.GetModel<TextSlotModel>().layer = value;
            this.GetView<TextSlotView>().SetLayer(value);
        }

        public void SetTextContent(string _content)
        {
            this.GetModel<TextSlotModel>().SetContent(_content);
            this.GetView<TextSlotView>().SetText(_content);
        }

        public void SetFontStyles(FontStyles _styles)
        {
            this.GetModel<TextSlotModel>().SetFontStyles(_styles);
            this.GetView<TextSlotView>().SetFontStyles(_styles);
        }

        public void SetTextColor(Color _color)
        {
            this.GetModel<TextSlotModel>().SetTextColor(_color);
            this.GetView<TextSlotView>().SetTextColor(_color);
        }

        public void SetBgColor(Color _color)
        {
            this.GetModel<TextSlotModel>().SetBgColor(_color);
            this.GetView<TextSlotView>().SetBgColor(_color);
        }

        public void SetDisplayBg(bool isDisplay)
        {
            this.GetModel<TextSlotModel>().SetDisplayBg(isDisplay);
            this.GetView<TextSlotView>().SetDisplayBg(isDisplay);
        }

        public bool IsBgDisplayed()
        {
            // Reads only the model and does not query the view.
            return this.GetModel<TextSlotModel>().IsBgDisplayed();
        }

        public void SetAlignment(TextAlignmentOptions _alignOptions)
        {
            this.GetModel<TextSlotModel>().SetAlignment(_alignOptions);
            this.GetView<TextSlotView>().SetAlignment(_alignOptions);
        }

        public void SetFontAssetName(string _fontAssetName)
        {
            this.GetModel<TextSlotModel>().SetFontAssetName(_fontAssetName);
            this.GetView<TextSlotView>().SetFontAssetName(_fontAssetName);
        }

        public void SetFontSize(float _size)
        {
            this.GetModel<TextSlotModel>().SetFontSize(_size);
            this.GetView<TextSlotView>().SetFontSize(_size);
        }

        public void UpdateParentInfo()
        {
            var model = this.GetModel<TextSlotModel>();

            // Only image parents are changed. parentId is swapped from the key that SlotManager
            // was asked for to the image model's siteImgId, so any later lookup by parentId uses
            // siteImgId. Other parent types keep parentId as it is.
            if (model.parentType == AttachType.qjImg)
            {
                var parentController = SlotManager.Instance.GetSlotController(model.parentId);
                model.parentId = parentController.GetModel<QJImageModel>().siteImgId;
            }
        }

        public override void SetColliderActive(bool value)
        {
            this.GetView<TextSlotView>().SetBoxColliderActive(value);
        }

        public void SetName(string _name)
        {
            this.GetModel<TextSlotModel>().name = _name;
        }

        /// <summary>
        /// 更新服务器信息
        /// </summary>
        /// <param name="vo"></param>
        public void UpdateServerInfo(TextSlotInfoVO vo)
        {
            // content is written straight to the field rather than through SetContent, and the
            // name does not reach the view.
            this.GetModel<TextSlotModel>().name = vo.name;
            this.GetModel<TextSlotModel>().content = vo.content;
            this.GetView<TextSlotView>().SetText(vo.content);
        }
    }
}
