/*
 * Panel for taking a VR panorama capture from the main camera. Show finds and enables the camera's
 * VRCapture component, hides panel sort ids and image and trigger slot renderers, and clears the
 * selection. The dropdown sets the output size and bitrate, and the capture button starts a
 * capture. When the capture-finish notification arrives, the output path is shown in a tip and
 * Hide disables capture and restores what Show hid.
 */
using System;
using FENVALIX;
using FENVALIX.Common;
using FENVALIX.ExhibitionHall;
using UnityEngine;
using UnityEngine.UI;
using VRPanorama;

namespace _Test.SyraTro
{
    public class VRCapturePage : BasePage
    {
        public static string PageName = "VRCapturePage";

        public Button captureBtn;

        public Button closeBtn;

        public Dropdown resolutionDropdown;

        /// <summary>
        /// Set by Show and cleared by Hide, so it is non-null only while the page is open.
        /// </summary>
        private VRCapture capture;

        private void Start()
        {
            
            closeBtn.onClick.AddListener(Hide);
            captureBtn.onClick.AddListener(OnCaptureBtnClick);
            resolutionDropdown.onValueChanged.AddListener(OnResolultionDropdownValueChange);
            NotificationCenter.Instance.AddListener(VRCapture.VR_CAPTURE_FINISH_EVENT, OnCaptureFinish);
        }

        private void Update()
        {

        }


        /// <summary>
        /// Looks the component up on the camera of the game manager's camera rig.
        /// </summary>
        private void RetrieveVRCapture()
        {
            capture = GameManager.Instance.cameraRig.camera.GetComponent<VRCapture>();
        }

        private void OnSetPathBtnClick()
        {
        }


        /// <summary>
        /// Ignored while capture is null, that is, before Show or after Hide.
        /// </summary>
        private void OnResolultionDropdownValueChange(int val)
        {
            if (capture == null)
            {
                return;
            }
            switch (val)
            {
                // Entries 0 to 4 are 16:9 sizes from 1280x720 up to 7680x4320, entry 5 is
                // 6000x3000, and entries 6 to 8 are square at 2048, 4096 and 8192; each also sets
                // its own bitrate.
                case 0://720P
                    capture.resolution = 1280;
                    capture.resolutionH = 720;
                    capture.Mp4Bitrate = 5000;
                    break;
                case 1:
                    capture.resolution = 1920;
                    capture.resolutionH = 1080;
                    capture.Mp4Bitrate = 8000;
                    break;
                case 2:
                    capture.resolution = 2560;
                    capture.resolutionH = 1440;
                    capture.Mp4Bitrate = 16000;
                    break;
                case 3:
                    capture.resolution = 3840;
                    capture.resolutionH = 2160;
                    capture.Mp4Bitrate = 35000;
                    break;
                case 4:
                    capture.resolution = 7680;
                    capture.resolutionH = 4320;
                    capture.Mp4Bitrate = 60000;
                    break;
                case 5://6k
                    capture.resolution = 6000;
                    capture.resolutionH = 3000;
                    capture.Mp4Bitrate = 55000;
                    break;
                case 6:
                    capture.resolution = 2048;
                    capture.resolutionH = 2048;
                    capture.Mp4Bitrate = 30000;
                    break;

                case 7:
                    capture.resolution = 4096;
                    capture.resolutionH = 4096;
                    capture.Mp4Bitrate = 40000;
                    break;
                case 8:
                    capture.resolution = 8192;
                    capture.resolutionH = 8192;
                    capture.Mp4Bitrate = 50000;
                    break;
                // Any other index falls back to the 3840x2160 settings of entry 3.
                default:
                    capture.resolution = 3840;
                    capture.resolutionH = 2160;
                    capture.Mp4Bitrate = 35000;
                    break;
            }
        }

        /// <summary>
        /// Only raises the flag; the finished capture is reported later through the finish
        /// notification.
        /// </summary>
        private void OnCaptureBtnClick()
        {
            capture.DoCapture = true;
        }


        /// <summary>
        /// The notification argument is taken as the output path; a tip is shown only when it is a
        /// string, but the page is hidden either way.
        /// </summary>
        private void OnCaptureFinish(object arg)
        {
            string outputPath = arg as string;
            if (outputPath != null)
            {
                PageManager.Instance.LoadPage(TipPage.PageName, outputPath, null);
            }
            Hide();
        }

        /// <summary>
        /// Undoes Show: capture is disabled and released, and panel sort ids and image and trigger
        /// renderers are shown again.
        /// </summary>
        public override void Hide()
        {
            capture.enabled = false;
            capture = null;
            this.gameObject.SetActive(false);
            MPanelManager.Instance.DisplayPanelSortId(true);
            MPanelManager.Instance.DisplayPanelSortId(true);
            SlotManager.Instance.DisplayRenender<ImageSlotController>(true);
            SlotManager.Instance.DisplayRenender<TriggerSlotController>(true);
        }

        /// <summary>
        /// The page is activated first and the capture component fetched only if not already held.
        /// </summary>
        public override void Show(object args, Action<object> action)
        {
            this.gameObject.SetActive(true);

            if (capture == null)
            {
                RetrieveVRCapture();
            }

            // Hiding these keeps panel ids and slot renderers out of the captured panorama.
            capture.enabled = true;
            //隐藏生成的 mpanel 的 sortId
            MPanelManager.Instance.DisplayPanelSortId(false);
            //展览图隐藏
            SlotManager.Instance.DisplayRenender<ImageSlotController>(false);
            SlotManager.Instance.DisplayRenender<TriggerSlotController>(false);
            SelectObjectManager.Instance.DeselectAll();
        }
    }
}
