/*
 * Shows one image inside an image slot as a SpriteRenderer. CreateSlotView places it from its
 * QJImageModel, sizes a BoxCollider from the image's pixel size, starts loading the picture and,
 * on Windows, adds a sequence-number label. The picture arrives asynchronously from QJDownloader,
 * and SetTexture copies it into a new texture and sprite. When a parent slot exists, the sprites
 * draw only inside that parent's sprite mask. Selection tints the sprite in editor mode, and
 * UpdateTexture keeps the collider and scale in step with the model.
 */
using UnityEngine;
using System.IO;
using System;
using FENVALIX.Common;
using TMPro;

namespace FENVALIX.ExhibitionHall
{
    public class QJImageView : SlotViewBase
    {
        /// <summary>
        /// 图片
        /// </summary>
        public SpriteRenderer sprite;

        /// <summary>
        /// 用以检测影像是否点击到
        /// </summary>
        private BoxCollider boxCollider;

        /// <summary>
        /// 影像图片模型
        /// </summary>
        private QJImageModel qjImgModel { get { return controller.GetModel<QJImageModel>(); } }

        private TextMeshPro textMesh;

        /// <summary>
        /// Holds the most recent copied texture behind the sprite; it is replaced on each
        /// SetTexture.
        /// </summary>
        private Texture2D newTex;

        public BoxCollider GetBoxCollider
        {
            get { return boxCollider; }
        }

        public override void Init()
        {
            base.Init();
            CreateSlotView();
        }

        /// <summary>
        /// 创建槽位外观
        /// </summary>
        private void CreateSlotView()
        {
            QJImageModel model = controller.GetModel<QJImageModel>();
            sprite = transform.GetComponent<SpriteRenderer>();
            sprite.sortingOrder = model.layer;
            gameObject.name = "QJImage_" + model.id;
            SetRotation(model.rotation);
            SetPosition(model.position);
            boxCollider = gameObject.AddComponent<BoxCollider>();
            // Pixel size times 0.01 gives the collider size in local units, so an 800×600 image
            // gives 8×6 with zero depth. The collider is created before SetSortIdObj because that
            // method reads its size.
            boxCollider.size = new Vector3(model.imageVo.width, model.imageVo.height, 0) * 0.01f;
            boxCollider.center = new Vector3(0, 0, model.layer * ExhibitionHallConst.LAYER_OFFSET);
            SetScale(model.localScale);
            // Loading is asynchronous, so the sprite stays empty until the download callback runs
            // SetTexture.
            SetImage(model.imageVo);
            SetMask();
            SetSortIdObj();
            InitAbility();
        }

        private void SetMask()
        {
            // Clipping applies only when SlotManager finds a parent controller. The loop includes
            // inactive children, but it runs before SetSortIdObj adds the number label.
            var parentController = SlotManager.Instance.GetSlotController(controller.model.parentId);
            if (parentController != null)
            {
                foreach (var box in transform.GetComponentsInChildren<SpriteRenderer>(true))
                {
                    box.maskInteraction = SpriteMaskInteraction.VisibleInsideMask;
                }
            }
        }

        /// <summary>
        /// 设置图层
        /// </summary>
        public void SetLayer(int layer)
        {
            // The Z offset is layer × LAYER_OFFSET × 10, so layer 5 gives 50 offsets. It is
            // applied to both the collider centre and the object's own local Z, while sortingOrder
            // takes the raw layer.
            float dis = layer * ExhibitionHallConst.LAYER_OFFSET * 10;
            boxCollider.center = new Vector3(0, 0, dis);
            transform.localPosition = transform.localPosition.SetZ(dis);
            sprite.sortingOrder = layer;
        }
        /// <summary>
        /// 设置图片
        /// </summary>
        public void SetImage(ImgBackVO image)
        {
            // A null image leaves the current sprite unchanged.
            if (image == null) return;
            QJDownloader.LoadRawAsset<Texture2D>(ExhibitionHallConst.RESOURCES_URL + image.url,
                (texture) =>
                {
                    SetTexture(texture);
                }
                );
        }

        public void UpdateTexture(Texture2D texture)
        {
            // Size, layer and scale are read from the model, so the model's imageVo must already
            // describe the new picture before this is called.
            boxCollider.size = new Vector3(qjImgModel.imageVo.width, qjImgModel.imageVo.height, 0) * 0.01f;
            boxCollider.center = new Vector3(0, 0, qjImgModel.layer * ExhibitionHallConst.LAYER_OFFSET);
            SetScale(qjImgModel.localScale);
            SetTexture(texture);
        }

        /// <summary>
        /// 设置缩放
        /// </summary>
        public void SetScale(Vector3 scale)
        {
            // X is mirrored and Z is fixed at 1, so scale (2, 3, 5) becomes (-2, 3, 1).
            // GetSpriteScale undoes the mirror and returns (2, 3, 1).
            sprite.transform.localScale = scale.SetX(-scale.x).SetZ(1);
        }
        /// <summary>
        /// 设置位置
        /// </summary>
        public void SetPosition(Vector3 postion)
        {
            transform.localPosition = postion;
        }
        /// <summary>
        /// 设置朝向
        /// </summary>
        public void SetRotation(Quaternion rotation)
        {
            transform.localRotation = rotation;
        }

        /// <summary>
        /// 加载贴图
        /// </summary>
        public void SetTexture(Texture texture)
        {
            if (sprite != null)
            {
                // The old sprite is destroyed before the new one replaces it. The incoming texture
                // must be a Texture2D with readable pixels, because its GetPixels result is copied
                // into newTex. The new sprite's pivot is its centre.
                Destroy(sprite.sprite);
                newTex = new Texture2D(texture.width, texture.height);
                //在能获取像素的texture上获取，设置到输入的newTex上
                newTex.SetPixels((texture as Texture2D).GetPixels());
                newTex.Apply(true);
                sprite.sprite = Sprite.Create(newTex, new Rect(0, 0, newTex.width, newTex.height), Vector2.one * 0.5f);
                // The source texture is destroyed once it has been copied, so callers must not
                // reuse it. UnloadUnusedAssets runs even when sprite is null.
                Destroy(texture);
                GC.Collect();
            }
            Resources.UnloadUnusedAssets();
        }

        public Vector3 GetSpriteScale()
        {
            return new Vector3(-sprite.transform.localScale.x, sprite.transform.localScale.y, sprite.transform.localScale.z);
        }

        /// <summary>
        /// 设置序号面板
        /// </summary>
        private void SetSortIdObj()
        {
            // The label is created only on Windows; elsewhere textMesh stays null, and
            // UpdateSortNum and DisplaySortNum do nothing. The label is scaled by the smaller
            // collider side (8×6 gives 6) and placed slightly forward in local Z.
            if (ExhibitionHallTool.IsWindowsPlatform)
            {
                GameObject sortId = Instantiate(Resources.Load<GameObject>("items/sequenceId"), gameObject.transform);
                Vector3 scale = gameObject.GetComponent<BoxCollider>().size;
                float arg = Mathf.Min(scale.x, scale.y);
                sortId.transform.localPosition = new Vector3(0, 0, 0.0004f);
                sortId.transform.localScale = new Vector3(1, 1, 1) * arg;
                sortId.transform.localRotation = Quaternion.identity;
                textMesh = sortId.GetComponent<TextMeshPro>();
                textMesh.alignment = TextAlignmentOptions.Center;
                textMesh.color = new Color32(255, 66, 66, 255);
                QJImageModel model = controller.GetModel<QJImageModel>();
                textMesh.text = model.sortNum.ToString();
            }
        }

        public void UpdateSortNum()
        {
            if (textMesh != null)
            {
                textMesh.text = controller.GetModel<QJImageModel>().sortNum.ToString();
            }
        }

        public void DisplaySortNum(bool isDisplay)
        {
            if (textMesh != null)
            {
                textMesh.gameObject.SetActive(isDisplay);
            }
        }

        /// <summary>
        /// 初始化一些能力
        /// </summary>
        public override void InitAbility()
        {
            selectAbility = gameObject.AddComponent<SelectImageAbility>();
            selectAbility.OnSelectAction += OnSelect;
            (selectAbility as SelectImageAbility).model = controller.GetModel<QJImageModel>();
        }

        private void OnSelect(bool select)
        {
            if (select)
            {
                // Selection shows a pink tint only in editor mode. Any other mode, and
                // deselection, restore white.
                if (SlotManager.Mode == ExhibitionMode.Editor)
                {
                    sprite.color = new Color(1, 0.5f, 0.5f);
                }
                else
                {
                    sprite.color = Color.white;
                }
            }
            else
            {
                sprite.color = Color.white;
            }
               
        }

        public override void DestroyView()
        {
            Destroy(gameObject);
        }

        public void SetBoxColliderActive(bool value)
        {
            boxCollider.enabled = value;
        }

        public bool GetBoxColliderActive()
        {
            return boxCollider.enabled;
        }

        public void EnabelRender(bool active)
        {
            // Only false has an effect: it runs the deselect path, which resets the sprite to
            // white.
            if (!active)
                OnSelect(active);
        }
    }
}
