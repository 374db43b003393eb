/*
 * Drives the camera-roaming panel. Show points pathModelList at PathManager's model list and
 * rebuilds the pooled RoamingPathItem rows, one per path with status 1, then starts the hall's
 * configured route if one is set. Playback state comes back through NotificationCenter events
 * registered in Awake. Their handlers swap the play/pause and person sprites, toggle the joystick
 * and camera states, and move to a new space at each reached point. The Space key and the
 * play/pause button both go through OnPlay, rows call back into SelectPath when clicked, and the
 * list panel opens from OnMouseEnterRoamingPathArea and closes on this object's pointer exit.
 */
using FENVALIX.ExhibitionHall;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
namespace _Test.SyraTro
{
    public class CameraRoamingUI : MonoBehaviour, IPointerExitHandler
    {
        public Button playOrPauseBtn;
        private Image playOrPauseBtnImg;
        public Image showPersonIma;
        public Sprite roamingStateSp;
        public Sprite stopStateSp;
        public Sprite roamingPersonStateSp;
        public Sprite stopPersonStateSp;
        public Text showCurPathInfo;
        public GameObject roamingPathObj;
        public Transform roammingPathListParent;

        private List<ABasePathModel> pathModelList = new List<ABasePathModel>();

        private List<RoamingPathItem> roamingPathItemList = new List<RoamingPathItem>();

        private void Awake()
        {
            playOrPauseBtn.onClick.AddListener(OnPlay);
            // The sprite swaps in SetPlayStatueBtnSp go to the Image on the button's first child,
            // not to the button's own Image.
            playOrPauseBtnImg = playOrPauseBtn.transform.GetChild(0).GetComponent<Image>();
            roamingPathObj.SetActive(false);
            playOrPauseBtn.gameObject.SetActive(false);
            // Listeners are attached once here, before any path can play, so the first start event
            // already updates the button.
            Register();
        }

        public void Show()
        {
            // After this assignment pathModelList and PathManager.Instance.modelList are the same
            // list object, so the Clear and AddRange calls in InitlizationPath act on that shared
            // list.
            pathModelList = PathManager.Instance.modelList;
            InitlizationPath();
        }

        private void Update()
        {
            // The Space key is ignored until at least one path row exists.
            if (roamingPathItemList.Count==0)
            {
                return;
            }
            if (Input.GetKeyDown(KeyCode.Space))
            {
                OnPlay();
            }
        }

        public void InitlizationPath()
        {
            // Rows from an earlier call go back to the pool first, so calling Show again does not
            // duplicate rows.
            ClearPathItem();
            // With an empty model list, no rows are built and the configured route is not started.
            if (pathModelList.Count <= 0) return;

            // The list is rebuilt in a fixed order of groups: roaming, XW, rotate, then group
            // paths. Each group is sorted by sort in ascending order. OrderBy is stable, so equal
            // sort values keep the order that GetModels returned.
            pathModelList.Clear();
            List<RoamingPathModel> roamList = PathManager.Instance.GetModels<RoamingPathModel>();
            roamList = roamList.OrderBy(path => path.sort).ToList();
            pathModelList.AddRange(roamList);

            List<XWPathModel> xwList = PathManager.Instance.GetModels<XWPathModel>();
            xwList = xwList.OrderBy(path => path.sort).ToList();
            pathModelList.AddRange(xwList);

            List<RotatePathModel> rotateList = PathManager.Instance.GetModels<RotatePathModel>();
            rotateList = rotateList.OrderBy(path => path.sort).ToList();
            pathModelList.AddRange(rotateList);

            List<GroupPathModel> groupList = PathManager.Instance.GetModels<GroupPathModel>();
            groupList = groupList.OrderBy(path => path.sort).ToList();
            pathModelList.AddRange(groupList);

            // i is the position in the combined list, not among shown rows, so skipped paths leave
            // gaps in the numbers. For example, statuses 1, 0, 1 give rows labelled 1 and 3.
            for (int i = 0; i < pathModelList.Count; i++)
            {
                if (pathModelList[i].status == 1)
                {
                    RoamingPathItem item =
                        MonoSingleton<PoolManager>.Instance.LoadItem<RoamingPathItem>(RoamingPathItem.PrefabName);
                    item.transform.SetParent(roammingPathListParent);
                    roamingPathItemList.Add(item);
                    item.Init(pathModelList[i], i);
                }
            }

            // A routeId of 0 skips autoplay; any other value is looked up as a controller id.
            if (GameManager.Instance.currentExhibitionHall.routeId != 0) // 播放初始化时的路线
            {
                ABasePathController controller = PathManager.Instance.GetPathController<ABasePathController>(GameManager.Instance.currentExhibitionHall.routeId);
                PathManager.Instance.Play(controller);
            }
        }

        private void ClearPathItem()
        {
            foreach (RoamingPathItem item in roamingPathItemList)
            {
                item.UnLoad();
            }
            roamingPathItemList.Clear();
        }

        private void OnPlay()
        {
            // Both guards also silence the Space key. Only the Play and Pause states toggle; any
            // other status does nothing.
            if (PathManager.Instance.currentCtrl == null) return;
            if (PathManager.Instance.IsForce) return;

            if (PathManager.Instance.currentCtrl.pathStatus == PathStatus.Play)
            {
                
                DebugHelper.Log("暂停播放");
                PathManager.Instance.Pause();
            }
            else if (PathManager.Instance.currentCtrl.pathStatus == PathStatus.Pause)
            {
                DebugHelper.Log("开始播放");
                PathManager.Instance.UnPause();
            }
        }

        private void Register()
        {
            NotificationCenter.Instance.AddListener(BasePathAnimator.ANIM_ON_START_EVENT, OnAnimStart);
            NotificationCenter.Instance.AddListener(BasePathAnimator.ANIM_ON_PAUSE_EVENT, OnAnimPause);
            NotificationCenter.Instance.AddListener(BasePathAnimator.ANIM_ON_RECHED_POINT_EVENT, OnAnimReached);
            NotificationCenter.Instance.AddListener(BasePathAnimator.ANIM_ON_STOP_EVENT, OnAnimStop);
            NotificationCenter.Instance.AddListener(BasePathAnimator.ANIM_ON_COMPLETE_EVENT, OnAnimComplete);
        }

        private void UnRegister()
        {
            NotificationCenter.Instance.RemoveListener(BasePathAnimator.ANIM_ON_START_EVENT, OnAnimStart);
            NotificationCenter.Instance.RemoveListener(BasePathAnimator.ANIM_ON_PAUSE_EVENT, OnAnimPause);
            NotificationCenter.Instance.RemoveListener(BasePathAnimator.ANIM_ON_RECHED_POINT_EVENT, OnAnimReached);
            NotificationCenter.Instance.RemoveListener(BasePathAnimator.ANIM_ON_STOP_EVENT, OnAnimStop);
            NotificationCenter.Instance.RemoveListener(BasePathAnimator.ANIM_ON_COMPLETE_EVENT, OnAnimComplete);
        }
        private void OnAnimStart(object data)
        {
            Debug.Log("OnAnimStart");
            // Playing state: the button is shown, the roaming sprites are set, and manual camera
            // control is turned off.
            SetPlayStatueBtnSp(true);
        }
        private void OnAnimPause(object data)
        {
            SetPlayStatueBtnSp(false);
        }

        public void OnAnimReached(object data)
        {
            // If data is not a PathAnimatorEvent, reachedData is null and the next line throws.
            var reachedData = data as PathAnimatorEvent;
            Vector3 position = reachedData.controller.model.position;
            // XW points move to their camera position rather than the model position.
            if (reachedData.controller.model is XWPointModel)
            {
                position = (reachedData.controller.model as XWPointModel).GetCameraPosition();
            }
            GameManager.Instance.SwitchSpace(position);
        }

        public void OnAnimStop(object data)
        {
            // A stop resets the UI exactly as a completion does.
            OnAnimComplete(null);
        }

        /// <summary>
        /// Stops audio, shows the stopped sprites, hides the button and clears the info text. The
        /// button comes back only on the next start event.
        /// </summary>
        public void OnAnimComplete(object data)
        {
            MonoSingleton<AudioManager>.Instance.StopSound();
            SetPlayStatueBtnSp(false);
            playOrPauseBtn.gameObject.SetActive(false);
            showCurPathInfo.text = "";
        }

        public void SelectPath(ABasePathModel data)
        {
            // Clicks are refused while IsForce is set; the id overload below has no such check.
            if (PathManager.Instance.IsForce) return;
            SelectPath(data.controller.netId);
        }
        public void SelectPath(long pathNetId)
        {
            ABasePathController controller = PathManager.Instance.GetPathController<ABasePathController>(pathNetId);
            PathManager.Instance.Play(controller);
        }

        /// <summary>
        /// This method only ever shows the button; OnAnimComplete hides it. The joystick and camera
        /// states receive the inverse of isPlay, so manual control is on only while not playing.
        /// </summary>
        public void SetPlayStatueBtnSp(bool isPlay)
        {
            if (isPlay)
            {
                playOrPauseBtn.gameObject.SetActive(isPlay);
                playOrPauseBtnImg.sprite = roamingStateSp;
                showPersonIma.sprite = roamingPersonStateSp;
            }
            else
            {
                playOrPauseBtnImg.sprite = stopStateSp;
                showPersonIma.sprite = stopPersonStateSp;
            }
            GameManager.Instance.SwitchJoyCameraState(!isPlay);
            GameManager.Instance.SwitchCameraStates(!isPlay);
            
        }

        public void OnMouseEnterRoamingPathArea()
        {
            // The panel stays closed when no path models exist.
            if (PathManager.Instance.modelList.Count==0)
            {
                return;
            }
            roamingPathObj.SetActive(true);
            roammingPathListParent.gameObject.SetActive(true);
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            roamingPathObj.SetActive(false);
            // Each row is reset to its normal colors and sprite, so no row stays highlighted when
            // the panel opens again.
            foreach (RoamingPathItem item in roamingPathItemList)
            {
                item.InitLocalColor();
            }
        }
    }
}
