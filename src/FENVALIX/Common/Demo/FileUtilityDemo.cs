/*
 * Writes a text asset's bytes and a JPG encoding of a texture to disk through FileUtility as soon
 * as the object starts. Once the texture write reports completion, it reads the same file back.
 * The save and the load both drive the same scrollbar and label from their progress callbacks.
 * Quitting the application asks QJThreadHelper to cancel the background workers it still tracks.
 */
using UnityEngine;
using UnityEngine.UI;

namespace FENVALIX.Common.Demo
{
    public class FileUtilityDemo : MonoBehaviour
    {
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
            SaveTextFileToDisk();
            SaveTextureToDisk();
        }

        private void SaveTextFileToDisk()
        {
            FileUtility.SaveToDisk("/FileUtilityDemo/text.txt", textFile.bytes, () => 
            {
                Debug.Log("Text done!");
            });
        }

        private void SaveTextureToDisk()
        {
            // Taken before the pixel copy and the JPG encoding, so the logged duration covers
            // those steps as well as the disk write.
            float startTime = Time.realtimeSinceStartup;
            // Pixels are copied into a fresh uncompressed RGBA32 texture without mipmaps so that
            // EncodeToJPG gets a format it can encode. GetPixels32 needs the source texture to be
            // readable.
            Texture2D texture = new Texture2D(textureFile.width, textureFile.height, TextureFormat.RGBA32, false);
            texture.SetPixels32(textureFile.GetPixels32());
            FileUtility.SaveToDisk("/FileUtilityDemo/Texture.jpg",
                texture.EncodeToJPG(), 
                () => 
                {
                    progressText.text = "Save Done!";
                    Debug.Log("Save texture done! " + (Time.realtimeSinceStartup - startTime));
                    // Chaining the load inside the save callback means the file has been written
                    // before it is read.
                    LoadTextureFromDisk();
                }, 
                (ex) => 
                {
                    Debug.LogError("Texture Error: " + ex.Message);
                }, 
                (progress) => 
                {
                    // Progress is treated as a percentage and scaled to the scrollbar's 0–1 range,
                    // so 50 becomes 0.5.
                    progressBar.size = (float)(progress * 0.01f);
                    progressText.text = "Saving texture: " + progress.ToString("F2");
                }
                );
        }

        private void LoadTextureFromDisk()
        {
            float startTime = Time.realtimeSinceStartup;
            FileUtility.LoadFromDisk("/FileUtilityDemo/Texture.jpg", (data) => 
            {
                if (data == null)
                {
                    Debug.Log("Unable to load data!");
                }
                else
                {
                    progressText.text = string.Format("Load Done with {0}bytes", data.Length);
                }
                Debug.Log("Load texture done! " + (Time.realtimeSinceStartup - startTime));
            }, 
            (ex) => 
            {
                Debug.LogError("Texture Error: " + ex.Message);
            }, 
            (progress) => 
            {
                progressBar.size = (float)(progress * 0.01f);
                progressText.text = "Loading texture: " + progress.ToString("F2");
            });
        }

        private void OnApplicationQuit()
        {
            // CancelAsync only raises each worker's cancellation flag, and the work itself has to
            // check that flag to stop.
            QJThreadHelper.CancelAllWorkerTasks();
        }
    }
}
