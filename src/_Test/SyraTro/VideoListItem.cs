/*
 * One pooled row of VideoListPage. Init binds a VideoBackVO and shows its name, and the preview
 * button opens the video player page with the record's url. A pointer click tells the parent page
 * to record this row and deselect the others, then shows this row's highlight. UnLoad clears the
 * record and the highlight and returns the object to the pool.
 */
using FENVALIX.ExhibitionHall;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace _Test.SyraTro
{
    public class VideoListItem : MonoBehaviour, IPoolItem, IPointerClickHandler
    {
        public static readonly string itemName = "Items/VideoListItem";
        public Button previewBtn;
        public Text nameText;
        public Image icon;
        public Image select;
        [HideInInspector]
        public VideoBackVO backVo;

        private VideoListPage parentPage;

        private void Awake()
        {
            previewBtn.onClick.AddListener(OnPreviewBtn);
        }

        //初始化
        public void Init(VideoListPage parentPage, VideoBackVO backVo)
        {
            this.backVo = backVo;
            this.parentPage = parentPage;
            nameText.text = backVo.name;
            select.gameObject.SetActive(false);
        }

        //预览
        private void OnPreviewBtn()
        {
            PageManager.Instance.LoadPage(VideoPlayerPage.PageName, backVo.url);
        }

        //选择
        public void OnPointerClick(PointerEventData eventData)
        {
            parentPage.OnItemSelected(this);
            // The highlight is turned on after the parent deselects the other rows, so this row
            // stays highlighted.
            select.gameObject.SetActive(true);
        }


        //取消选择
        public void UnSelect()
        {
            select.gameObject.SetActive(false);
        }



        //回收
        public void UnLoad()
        {
            backVo = null;
            select.gameObject.SetActive(false);
            MonoSingleton<PoolManager>.Instance.UnLoadItem(gameObject);
        }
    }
}
