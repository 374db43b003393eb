/*
 * Shows a PDF from the server: Show treats args as a path relative to
 * ExhibitionHallConst.RESOURCES_URL and points the PDFViewer at the joined web address.
 */
using Paroxe.PdfRenderer;
using FENVALIX.ExhibitionHall;
using UnityEngine;
using UnityEngine.UI;

namespace _Test.SyraTro
{
    public class PreviewPDFPage : BasePage
    {
        public static readonly string PageName = "PreviewPDFPage";

        public Button closeBtn;
        public PDFViewer viewer;
        private PDFBackVO pdfBackVo;

        private void Awake()
        {
            closeBtn.onClick.AddListener(OnCloseBtn);
        }

        private void OnCloseBtn()
        {
            Hide();
        }

        public override void Hide()
        {
            gameObject.SetActive(false);
        }

        public override void Show(object args, System.Action<object> action)
        {
            gameObject.SetActive(true);
            // Args must not be null, since calling ToString on null throws.
            var urlStr = args.ToString();
            Debug.Log(urlStr);
            // The source type is set to Web before the URL is given.
            viewer.FileSource = PDFViewer.FileSourceType.Web;
            viewer.FileURL    = ExhibitionHallConst.RESOURCES_URL + urlStr;
        }
    }
}
