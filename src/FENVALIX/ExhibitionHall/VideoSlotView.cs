/*
 * Builds and controls a video slot: a resizable plane with a background sprite, a VideoPlayer
 * whose picture is drawn on a separate sprite, and three control buttons that start hidden. Init
 * wires the plane's events to the VideoSlotController, applies layer, rotation, position, scale
 * and URL, and attaches move and select abilities. Setting a URL starts playback plus a coroutine
 * that, once the clip is prepared, fits the picture to the video's size and pauses. The picture
 * sprite is scaled with a negated X throughout.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Video;
namespace FENVALIX.ExhibitionHall
{
    public class VideoSlotView : SlotViewBase
    {
        private FlexiblePlane plane;
        private MoveAbility moveAblity;

        // 播放背景色空物体，内置平面插件，决定了播放器大小
        private SpriteRenderer spriteRenderer;
        private BoxCollider boxCollider;
        // 播放器
        private VideoPlayer videoPlayer;
        /// <summary>
        /// 显示视频的平面
        /// </summary>
        private SpriteRenderer videoPlayerSpriteRenderer;
        // 播放按钮
        private VideoPlayBtn playBtn;
        // 暂停按钮
        private VideoPlayBtn pauseBtn;
        // 停止按钮
        private VideoPlayBtn stopBtn;

        // 当前状态
        private VideoBtnStatus currentStatus;

        /// <summary>
        /// 是否正在播放
        /// </summary>
        /// <returns></returns>
        public bool IsPlay()
        {
            return currentStatus == VideoBtnStatus.Play;
        }

        public override void Init()
        {
            base.Init();
            CreateSlotView();
        }

        private void CreateSlotView()
        {
            var model = controller.GetModel<VideoSlotModel>();
            plane = transform.GetComponent<FlexiblePlane>();
            plane.Init();
            //设置背景图
            spriteRenderer = plane.triggerCollider.GetComponent<SpriteRenderer>();
            boxCollider = plane.triggerCollider.GetComponent<BoxCollider>();
            videoPlayer = GetComponentInChildren<VideoPlayer>();
            videoPlayerSpriteRenderer = transform.Find("videoPlayerSpriteRenderer").GetComponent<SpriteRenderer>();

            playBtn = transform.Find("playBtn").GetComponent<VideoPlayBtn>();
            pauseBtn = transform.Find("pauseBtn").GetComponent<VideoPlayBtn>();
            stopBtn = transform.Find("stopBtn").GetComponent<VideoPlayBtn>();
            playBtn.Init(this);
            pauseBtn.Init(this);
            stopBtn.Init(this);

            playBtn.gameObject.SetActive(false);
            pauseBtn.gameObject.SetActive(false);
            stopBtn.gameObject.SetActive(false);


            videoPlayerSpriteRenderer.transform.SetAsLastSibling();

            plane.OnPositionChange += (controller as VideoSlotController).SetPosition;
            plane.OnScaleChange += (controller as VideoSlotController).SetSize;
            plane.OnRotationChange += (controller as VideoSlotController).SetRotate;

            // OnScaleChange has two listeners: the controller's SetSize and UpdateRendererSize,
            // which refits the picture.
            plane.OnScaleChange += UpdateRendererSize; ;
            slotView = plane.triggerCollider.gameObject;

            SetLayer(model.layer);
            SetRotation(model.rotation);
            SetPosition(model.position);
            SetScale(model.localScale);
            SetVideoUrl(model.videoUrl);
            InitAbility();
        }

        /// <summary>
        /// 双向刷新大小
        /// </summary>
        /// <param name="size"></param>
        private void UpdateRendererSize(Vector3 size)
        {
            // width stays 0 until the player has prepared the clip. Before that, the raw size is
            // scaled by 0.001, so (1600, 900, 1000) gives (1.6, 0.9, 1). After that, the collider
            // scale and the video's pixel size go through Utils.GetAdaptSize, and X is negated.
            if (videoPlayer.width != 0)
            {
                var adaptSize = Utils.GetAdaptSize(plane.triggerCollider.localScale.x, plane.triggerCollider.localScale.y, videoPlayer.width, videoPlayer.height);
                videoPlayerSpriteRenderer.transform.localScale = new Vector3(adaptSize.x * -1, adaptSize.y, 1);
            }
            else
            {
                videoPlayerSpriteRenderer.transform.localScale = size * 0.001f;
            }
        }

        /// <summary>
        /// Example with layer 10: the mask spans 7 to 10, the background sorts at 7, the video at 8
        /// and the three buttons at 9, and the collider's center Z is 7 × LAYER_OFFSET.
        /// </summary>
        public void SetLayer(int layer)
        {
            SpriteMask sm = plane.triggerCollider.GetComponent<SpriteMask>();
            sm.frontSortingOrder = layer; ;
            sm.backSortingOrder = sm.frontSortingOrder - 3;
            sm.GetComponent<SpriteRenderer>().sortingOrder = layer - 3;
            sm.GetComponent<BoxCollider>().center = new Vector3(0, 0, (layer - 3) * ExhibitionHallConst.LAYER_OFFSET);

            videoPlayerSpriteRenderer.sortingOrder = layer - 2;
            playBtn.GetComponent<SpriteRenderer>().sortingOrder = layer - 1;
            pauseBtn.GetComponent<SpriteRenderer>().sortingOrder = layer - 1;
            stopBtn.GetComponent<SpriteRenderer>().sortingOrder = layer - 1;
            plane.SetPointLayer(layer);
        }

        public void SetDisplayBg(bool isDisplay)
        {
            if (isDisplay)
            {
                spriteRenderer.color = new Color(spriteRenderer.color.r, spriteRenderer.color.g, spriteRenderer.color.b, 1);
            }
            else
            {
                spriteRenderer.color = new Color(spriteRenderer.color.r, spriteRenderer.color.g, spriteRenderer.color.b, 0);
            }
        }

        public void SetScale(Vector3 scale)
        {
            slotView.transform.localScale = scale;
            plane.SetEdgePointPosition(scale.x, scale.y);
            // The picture copies the collider's scale with X negated, so (2, 1, 1) becomes (-2, 1,
            // 1).
            videoPlayerSpriteRenderer.transform.localScale = plane.triggerCollider.localScale.SetX(plane.triggerCollider.localScale.x * -1);
        }

        public void SetPosition(Vector3 position)
        {
            transform.localPosition = position;
        }

        public void SetRotation(Quaternion rotation)
        {
            transform.localRotation = rotation;
        }

        public override void InitAbility()
        {
            moveAblity = slotView.AddComponent<MoveAbility>();
            moveAblity.OnMoveAction += (controller as VideoSlotController).SetPosition;
            moveAblity.moveTarget = transform;
            moveAblity.parent = transform.parent;

            selectAbility = plane.triggerCollider.gameObject.AddComponent<SelectVideoSlotAbility>();
            selectAbility.OnSelectAction += OnSelect;
            (selectAbility as SelectVideoSlotAbility).model = controller.GetModel<VideoSlotModel>();
        }

        public void OnSelect(bool selected)
        {
            if (selected)
            {
                plane.Selected();
            }
            else
            {
                plane.Deselected();
            }
        }

        public override void DestroyView()
        {
            Destroy(gameObject);
        }

        public void SetBoxColliderActive(bool value)
        {
            boxCollider.enabled = value;
        }

        public bool GetBoxColliderActive()
        {
            return boxCollider.enabled;
        }

        public void SetVideoUrl(string url)
        {
            // playOnAwake is cleared even when no URL is given.
            videoPlayer.playOnAwake = false;
            if (string.IsNullOrEmpty(url))
            {
                return;
            }
            videoPlayer.url = ExhibitionHallConst.RESOURCES_URL + url;
            // Nothing is playing yet, so Play starts the clip here, and WaitVideoPrepared later
            // pauses it.
            Play();
            // The coroutine is started by name, so renaming WaitVideoPrepared breaks this call
            // without a compile error.
            StartCoroutine("WaitVideoPrepared");
        }

        /// <summary>
        /// Waits until width and height are known, sizes the picture the same way
        /// UpdateRendererSize does, and then pauses the player 0.2 seconds later.
        /// </summary>
        IEnumerator WaitVideoPrepared()
        {
            yield return new WaitUntil(() => { return videoPlayer.isPrepared; });
            var adaptSize = Utils.GetAdaptSize(plane.triggerCollider.localScale.x, plane.triggerCollider.localScale.y, videoPlayer.width, videoPlayer.height);

            videoPlayerSpriteRenderer.transform.localScale = new Vector3(adaptSize.x * -1, adaptSize.y, 1);
            yield return new WaitForSeconds(0.2f);
            videoPlayer.Pause();
        }

        /// <summary>
        /// Play toggles: while the player is playing, it pauses instead. Play, Pause and Stop all
        /// return early when no URL is set, and otherwise record the state that IsPlay reads.
        /// </summary>
        public void Play()
        {
            if (string.IsNullOrEmpty(videoPlayer.url))
            {
                return;
            }
            if (videoPlayer.isPlaying)
            {
                videoPlayer.Pause();
                currentStatus = VideoBtnStatus.Pause;
            }
            else
            {
                videoPlayer.Play();
                currentStatus = VideoBtnStatus.Play;
            }

        }

        public void Pause()
        {
            if (string.IsNullOrEmpty(videoPlayer.url))
            {
                return;
            }
            videoPlayer.Pause();
            currentStatus = VideoBtnStatus.Pause;
        }

        public void Stop()
        {
            if (string.IsNullOrEmpty(videoPlayer.url))
            {
                return;
            }
            videoPlayer.Stop();
            currentStatus = VideoBtnStatus.Stop;

        }
    }
}
