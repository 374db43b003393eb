// Stand-in for AVPro Movie Capture (RenderHeads.Media.AVProMovieCapture): records from a camera between StartCapture and StopCapture and writes the movie file (frames counted, no pictures).
using System;
using System.IO;
using UnityEngine;

namespace RenderHeads.Media.AVProMovieCapture
{
    public class CaptureBase : MonoBehaviour
    {
        public bool _useMediaFoundationH264;
        public string _outputFolderPath;
        public string LastFilePath { get; private set; }

        bool capturing;
        int frames;

        public bool IsCapturing() { return capturing; }

        public bool StartCapture()
        {
            Directory.CreateDirectory(_outputFolderPath);
            LastFilePath = Path.Combine(_outputFolderPath, "MovieCapture_" + DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss") + ".mp4");
            capturing = true;
            frames = 0;
            Debug.Log("AVProMovieCapture: recording to " + LastFilePath);
            return true;
        }

        void Update()
        {
            if (capturing)
            {
                // Only counts frames, whereas AVPro Movie Capture encodes each captured frame.
                frames++;
            }
        }

        public void StopCapture(bool skipPendingFrames = false)
        {
            capturing = false;
            // Writes an empty file where the plugin leaves an encoded movie.
            File.WriteAllBytes(LastFilePath, new byte[0]);
            Debug.Log("AVProMovieCapture: " + frames + " frames written to " + LastFilePath);
        }
    }

    public class CaptureFromCamera : CaptureBase
    {
        Camera source;

        public void SetCamera(Camera camera, bool useContributingCameras = true) { source = camera; }
    }
}
