// Stand-in for VR Panorama's VRCapture (360 capture on the camera): DoCapture writes a resolution x resolutionH image (blank pixels) and raises the project's finish event.
using System;
using System.IO;
using UnityEngine;

namespace VRPanorama
{
    public class VRCapture : MonoBehaviour
    {
        public const string VR_CAPTURE_FINISH_EVENT = "VR_CAPTURE_FINISH_EVENT";

        public int resolution = 2048;
        public int resolutionH = 2048;
        public int Mp4Bitrate;
        public bool DoCapture;

        void Update()
        {
            if (!DoCapture)
            {
                return;
            }
            DoCapture = false;
            string folder = Path.Combine(Application.persistentDataPath, "VRPanorama");
            Directory.CreateDirectory(folder);
            string path = Path.Combine(folder, "Panorama_" + DateTime.Now.ToString("yyyyMMdd_HHmmss") + ".jpg");
            File.WriteAllBytes(path, new Texture2D(resolution, resolutionH).EncodeToJPG());
            Debug.Log("VRCapture: " + resolution + "x" + resolutionH + " panorama written to " + path);
            // The plugin, as the project built it, posts the finish event to the project's NotificationCenter.
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                var center = assembly.GetType("FENVALIX.ExhibitionHall.NotificationCenter");
                if (center != null)
                {
                    center.GetMethod("SendNotification").Invoke(center.GetProperty("Instance").GetValue(null), new object[] { VR_CAPTURE_FINISH_EVENT, path });
                }
            }
        }
    }
}
