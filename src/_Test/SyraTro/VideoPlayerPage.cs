/*
 * Plays a video from a resource path given to Show, prefixed with RESOURCES_URL, inside a
 * RawImage. Once the VideoPlayer reports it is prepared, Update creates a RenderTexture of the
 * video's size, sends the player output to it and fits the image within a 750 by 750 box. The
 * play, pause and stop buttons drive the player directly, and Hide stops it.
 */
using FENVALIX.ExhibitionHall;
using System;
using UnityEngine;
using UnityEngine.Video;
using UnityEngine.UI;

namespace _Test.SyraTro
{
    public class VideoPlayerPage : BasePage
    {
        public static readonly string PageName = "VideoPlayerPage";

        public Button closeBtn;
        public Button playBtn;
        public Button pauseBtn;
        public Button stopBtn;
        public VideoPlayer videoPlayer;
        public RawImage rawImg;
        private float originSize = 750;

        private string videoUrl;
        /// <summary>
        /// False after each Show until the prepared video has been sized, so the texture is built
        /// once per video.
        /// </summary>
        private bool isSetSize;
        private RenderTexture renderTexture;

        private void Awake()
        {
            closeBtn.onClick.AddListener(OnCloseBtn);
            playBtn.onClick.AddListener(OnPlayBtn);
            pauseBtn.onClick.AddListener(OnPauseBtn);
            stopBtn.onClick.AddListener(OnStopBtn);
        }

        private void OnCloseBtn()
        {
            Hide();
        }

        public override void Hide()
        {
            videoPlayer.Stop();
            gameObject.SetActive(false);
        }

        public override void Show(object args, Action<object> action)
        {
            // A null argument, or one whose text is empty, hides the page instead of showing it.
            if (args == null)
            {
                Hide();
                return;
            }
            this.videoUrl = args.ToString();
            if (string.IsNullOrEmpty(videoUrl))
            {
                Hide();
                return;
            }
            Debug.Log(ExhibitionHallConst.RESOURCES_URL + this.videoUrl);
            videoPlayer.url = ExhibitionHallConst.RESOURCES_URL + this.videoUrl;
            gameObject.SetActive(true);
            isSetSize = false;
        }

        public void Update()
        {
            if (!isSetSize)
            {
                if (videoPlayer.isPrepared)
                {
                    isSetSize = true;
                    // Frees the previous video's texture before creating one for the new size.
                    if (renderTexture != null)
                    {
                        renderTexture.Release();
                        Destroy(renderTexture);
                    }
                    var rt = new RenderTexture((int)videoPlayer.width, (int)videoPlayer.height, 0);
                    renderTexture = rt;
                    videoPlayer.targetTexture = rt;
                    rawImg.texture = rt;
                    rawImg.rectTransform.sizeDelta = Utils.GetAdaptSize(originSize, originSize, videoPlayer.width, videoPlayer.height);
                }
            }
        }

        private void OnPlayBtn()
        {
            videoPlayer.Play();
        }

        private void OnPauseBtn()
        {
            videoPlayer.Pause();
        }

        private void OnStopBtn()
        {
            videoPlayer.Stop();
        }
    }
}
