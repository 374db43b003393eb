/*
 * One pooled row in ViewImageListPage for a ViewImageModel. It shows a 1-based order number,
 * downloads the image from RESOURCES_URL plus the model's url, and fits it inside the background
 * size captured at Awake. Delete removes the model by url from the slot's QJImageModel and asks
 * the page to rebuild the list. Update lets the user pick an image, writes its url and id back
 * into the same model, and reloads the image.
 */
using FENVALIX.Common;
using FENVALIX.ExhibitionHall;
using UnityEngine;
using UnityEngine.UI;

namespace _Test.SyraTro
{
    public class ViewImageItem : MonoBehaviour
    {
        public static string PrefabName = "Items/ViewImageItem";
        public Image bgImg;
        public Image viewImage;
        public Button deleteBtn;
        public Button updateBtn;
        public Text sortIdText;
        public Text processText;

        private ViewImageListPage parentPage;

        private ViewImageModel viewImgModel;

        private Vector2 originSize;

        private void Awake()
        {
            deleteBtn.onClick.AddListener(OnDeleteBtnClicked);
            updateBtn.onClick.AddListener(OnUpdateBtnClicked);

            originSize = bgImg.rectTransform.sizeDelta;
        }

        public void Init(int sortId, ViewImageModel viewImgModel, ViewImageListPage parentPage)
        {
            this.viewImgModel = viewImgModel;
            this.parentPage = parentPage;
            sortIdText.text = "序号:" + (sortId + 1);

            LoadNetImg();
        }

        public void LoadNetImg()
        {
            // Keeps the url this request was made for. If the model's url changes before the
            // download finishes, for example after an update, the late texture is dropped.
            string url = viewImgModel.url;
            QJDownloader.LoadRawAsset<Texture2D>(ExhibitionHallConst.RESOURCES_URL + viewImgModel.url, (texture) =>
            {
                if (viewImgModel.url != url) return;
                var size = Utils.GetAdaptSize(originSize.x, originSize.y, texture.width, texture.height);
                viewImage.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), Vector2.zero);
                viewImage.rectTransform.sizeDelta = size;
            }, null, (value) =>
            {
                // The progress callback writes the raw value as text.
                processText.text = value.ToString();
            });
        }

        private void OnDeleteBtnClicked()
        {
            parentPage.curqjImgSlotCtrl.GetModel<QJImageModel>().RemoveViewImage(viewImgModel.url);
            parentPage.LoadImgList();
        }

        private void OnUpdateBtnClicked()
        {
            PageManager.Instance.LoadPage(ImgBackPage.PageName, ImgBackPage.ShowType.ShowUser, (result) =>
            {
                ImgBackVO vo = result as ImgBackVO;
                viewImgModel.url = vo.url;
                viewImgModel.priveniaImgId = vo.id;
                LoadNetImg();
                PageManager.Instance.LoadPage(TipPage.PageName, "更新成功");
            });
        }

        public void UnLoad()
        {
            MonoSingleton<PoolManager>.Instance.UnLoadItem(gameObject);
        }
    }
}
