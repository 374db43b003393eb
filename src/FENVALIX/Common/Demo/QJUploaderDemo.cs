/*
 * Sends three sample uploads to the address in url when the component starts. The first is a plain
 * form with one field, the second a multipart form with a text section and a text asset's bytes,
 * and the third a multipart form carrying a texture encoded as PNG. Each goes through
 * QJUploader.Upload with a success callback and an error callback. The texture upload also passes
 * a progress callback that drives the scrollbar and label. All three append "api/values" to url,
 * so url needs its trailing slash.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
namespace FENVALIX.Common.Demo
{
    public class QJUploaderDemo : MonoBehaviour
    {
        [SerializeField]
        private string url = "http://localhost:53923/";
        [SerializeField]
        private TextAsset textFile;
        [SerializeField]
        private Texture2D textureFile;
        [SerializeField]
        private Scrollbar progressBar;
        [SerializeField]
        private Text progressText;
        private void Start()
        {
            UploadByForm();
            UploadByMultipartForm();
            UploadTexture();
        }
        private void UploadByForm()
        {
            var wwwForm = new WWWForm();
            wwwForm.AddField("value", "hello form");

            QJUploader.Upload(url + "api/values", wwwForm, () =>
            {
                Debug.Log("UploadByForm: Done!");
            }, (error) =>
            {
                Debug.Log("UploadByForm: Error: " + error);
            });
        }
        private void UploadByMultipartForm()
        {
            var forms = new List<IMultipartFormSection>();
            forms.Add(new MultipartFormDataSection("field1=foo&field2=bar"));
            // textFile must be assigned in the inspector, or reading bytes throws before any
            // upload starts.
            forms.Add(new MultipartFormFileSection("myfile.txt", textFile.bytes));

            QJUploader.Upload(url + "api/values", forms, () =>
            {
                Debug.Log("UploadByMultipartForm: Done!");
            }, (error) =>
            {
                Debug.Log("UploadByMultipartForm: Error: " + error);
            });
        }
        private void UploadTexture()
        {
            var forms = new List<IMultipartFormSection>();
            forms.Add(new MultipartFormDataSection("field1=foo&field2=bar"));
            // EncodeToPNG only works on a texture whose import settings allow CPU reads.
            forms.Add(new MultipartFormFileSection("myTexture.png", textureFile.EncodeToPNG()));

            QJUploader.Upload(url + "api/values", forms, () =>
            {

                progressText.text = "Done!";
                Debug.Log("UploadTexture: Done!");
            }, (error) =>
            {

                Debug.Log("UploadTexture: Error: " + error);
            }, (progress) =>
            {

                progressBar.size = progress;

                // progress is shown as a fraction with two decimals, so halfway shows "0.50", not
                // a percentage.
                progressText.text = progress.ToString("F2");
            });
        }
    }

}
