// Stand-in for Paroxe PDF Renderer's PDFViewer: setting FileURL (FileSource Web) downloads the PDF through the network setting and reports the page count read from it.
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.Networking;

namespace Paroxe.PdfRenderer
{
    public class PDFViewer : MonoBehaviour
    {
        public enum FileSourceType
        {
            Web
        }

        public FileSourceType FileSource;
        string fileURL;

        public string FileURL
        {
            get { return fileURL; }
            set
            {
                fileURL = value;
                if (FileSource == FileSourceType.Web)
                {
                    LoadFromWeb(value);
                }
            }
        }

        void LoadFromWeb(string url)
        {
            var request = UnityWebRequest.Get(url);
            request.SendWebRequest().completed += op =>
            {
                int pages = request.error == null ? CountPages(request.downloadHandler.data) : 0;
                if (pages == 0)
                {
                    Debug.LogError("PDFViewer: " + url + " could not be opened " + request.error);
                    return;
                }
                Debug.Log("PDFViewer: " + url + " opened, " + pages + " pages");
            };
        }

        /// <summary>Page objects (/Type /Page); where they sit in compressed streams, the page tree's /Count.</summary>
        static int CountPages(byte[] bytes)
        {
            if (bytes == null || bytes.Length < 5 || Encoding.ASCII.GetString(bytes, 0, 5) != "%PDF-")
            {
                return 0;
            }
            string text = Encoding.Latin1.GetString(bytes);
            int pages = Regex.Matches(text, @"/Type\s*/Page(?![a-zA-Z])").Count;
            return pages > 0 ? pages : Regex.Matches(text, @"/Count\s+(\d+)").Select(m => int.Parse(m.Groups[1].Value)).DefaultIfEmpty(0).Max();
        }
    }
}
