/*
 * Records the main camera to a video file through an AVPro Movie Capture component. Awake binds
 * the capture to Camera.main, selects Media Foundation H.264 and writes output to the streaming
 * assets folder, then wires the record, stop and close buttons. Hide also stops a running capture,
 * so closing the page ends any recording.
 */
using System;
using System.IO;
using RenderHeads.Media.AVProMovieCapture;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

namespace _Test.SyraTro
{
    public class RecordVideoPage : BasePage
    {
        public const string PageName = "RecordVideoPage";
        public Button recordBtn;
        public Button stopBtn;
        public Button closeBtn;

        private CaptureFromCamera captureCamera;

        /// <summary>
        /// Must be assigned and carry a CaptureFromCamera on the same GameObject, because Awake
        /// reads it before anything else.
        /// </summary>
        [SerializeField] private CaptureBase capture;

        private void Awake()
        {
            captureCamera = capture.GetComponent<CaptureFromCamera>();
            captureCamera.SetCamera(Camera.main, true);
            capture._useMediaFoundationH264 = true;
            capture._outputFolderPath = Application.streamingAssetsPath;
            recordBtn.onClick.AddListener(OnClickStartRecord);
            stopBtn.onClick.AddListener(OnClickStopRecord);
            closeBtn.onClick.AddListener(Hide);
        }

        /// <summary>
        /// Stops only while a capture is running, so pressing stop when idle does nothing.
        /// </summary>
        public void OnClickStopRecord()
        {
            Debug.Log("结束录制");
            if (capture != null)
            {
                if (capture.IsCapturing())
                {
                    capture.StopCapture(false);
                }
            }
        }

        public void OnClickStartRecord()
        {
            if (capture != null)
            {
                Debug.Log("开始录制");
                capture.StartCapture();
            }
        }

        private void OnChangeVideoName(string arg0)
        {
            Directory.Move(capture._outputFolderPath + "/" + Path.GetFileName(capture.LastFilePath),
                capture._outputFolderPath + "/" + arg0 + ".mp4");
        }

        /// <summary>
        /// The arguments and callback are ignored; the page is simply shown.
        /// </summary>
        public override void Show(object args, Action<object> action)
        {
            gameObject.SetActive(true);
        }

        public override void Hide()
        {
            gameObject.SetActive(false);
            if (capture != null)
            {
                if (capture.IsCapturing())
                {
                    capture.StopCapture(false);
                }
            }
        }
    }
}
