/*
 * One pooled row of the PDF list. Init binds a record and its owning PDFListPage and clears the
 * selection marker, a click selects it through the page, and the preview button opens
 * PreviewPDFPage with the record's url. UnLoad clears the row and returns its object to
 * PoolManager.
 */
using FENVALIX.ExhibitionHall;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace _Test.SyraTro
{
    public class PDFListPageItem : MonoBehaviour, IPointerClickHandler, IPoolItem
    {
        public static readonly string itemName = "Items/PDFListPageItem";
        public Button previewBtn;
        public Text nameText;
        public Image icon;
        public Image select;

        [HideInInspector]
        public PDFBackVO backVo;

        private PDFListPage parentPage;

        private void Awake()
        {
            previewBtn.onClick.AddListener(OnPreviewBtn);
        }

        public void Init(PDFListPage parentPage, PDFBackVO backVo)
        {
            this.backVo = backVo;
            this.parentPage = parentPage;
            nameText.text = backVo.name;
            // Pooled rows are reused, so the marker is switched off on every Init rather than
            // relying on the state the object was left in.
            select.gameObject.SetActive(false);
        }

        private void OnPreviewBtn()
        {
            PageManager.Instance.LoadPage(PreviewPDFPage.PageName, backVo.url);
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            parentPage.OnItemSelected(this);
            select.gameObject.SetActive(true);
        }

        public void UnSelect()
        {
            select.gameObject.SetActive(false);
        }

        public void UnLoad()
        {
            backVo = null;
            select.gameObject.SetActive(false);
            MonoSingleton<PoolManager>.Instance.UnLoadItem(gameObject, true);
        }
    }
}
