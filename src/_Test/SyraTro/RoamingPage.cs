/*
 * Runs the path playback page: it fills a dropdown with every path model, and picking one checks
 * that the path can be played, disables or enables the buttons, and starts playback through
 * PathManager. Playback progress comes back as NotificationCenter events from BasePathAnimator.
 * Those events update the play button label, hand camera and joystick control to the animator and
 * back, and end a video recording started from the record toggle. Show registers those event
 * listeners and Hide removes them, so the two calls must stay paired. The selected controller is
 * kept in selectedPathCtrl and shared by the play, replay and completion handlers.
 */
namespace _Test.SyraTro
{
    using System.Collections.Generic;
    using ICSharpCode.SharpZipLib.Zip;
    using UnityEngine;
    using UnityEngine.UI;
    using System;
    using FENVALIX.ExhibitionHall;
    using Newtonsoft.Json;

    /// <summary>
    /// 路径体验页面
    /// </summary>
    public class RoamingPage : BasePage
    {
        /// <summary>
        ///  页面存储点名
        /// </summary>
        public static string PageName = "PathPoint/RoamingPage";

        public Button backPreviewPageBtn;

        public Button playOrPauseBtn;
        public Button replayBtn;

        public Toggle recordToggle;

        public Dropdown selectPathDropDown;

        /// <summary>
        /// Path kind of the current selection, set by CheckPathType and read by the switch in
        /// OnPathSelected; starts as Roaming.
        /// </summary>
        private PathType curPathType = PathType.Roaming;


        /// <summary>
        /// 控制参考物体
        /// </summary>
        private Transform rotateTarget;

        /// <summary>
        /// 控制参考物体是否正在播放运行
        /// </summary>
        private bool rotateTargetPlaying;

        /// <summary>
        /// Model of the selected path; OnPathSelected checks its point list or rotate start point
        /// before play is allowed.
        /// </summary>
        private ABasePathModel selectedPathModel;

        /// <summary>
        /// Controller of the dropdown selection; null until a real path is chosen, and cleared when
        /// leaving the page.
        /// </summary>
        private ABasePathController selectedPathCtrl;

        /// <summary>
        /// Set only when the play button starts a recording; the stop and complete handlers check
        /// it to end that recording once and then clear it.
        /// </summary>
        private RecordVideoPage recordVideoPage;

        private RotatePathModel rotatePathModel;

        private float timerAngle;

        private void Start()
        {
            backPreviewPageBtn.onClick.AddListener(OnBackPreviewPageBtnClicked);
            playOrPauseBtn.onClick.AddListener(OnPlayOrPauseBtnClicked);
            replayBtn.onClick.AddListener(OnReplayBtnClicked);
            selectPathDropDown.onValueChanged.AddListener(OnPathSelected);
            // Loads the popup page and at once unloads it again, before any handler here opens it.
            PageManager.Instance.LoadPage(PopWinPage.PageName);
            PageManager.Instance.UnLoadPage(PopWinPage.PageName);

            recordToggle.isOn = false;
        }


        public override void Hide()
        {
            // Clears the rotate reference and removes the animator listeners added by Show's
            // Register.
            rotateTarget = null;
            gameObject.SetActive(false);
            UnRegister();
        }

        /// <summary>
        /// 注册漫游路径事件
        /// </summary>
        private void Register()
        {
            NotificationCenter.Instance.AddListener(BasePathAnimator.ANIM_ON_START_EVENT, OnAnimStart);
            NotificationCenter.Instance.AddListener(BasePathAnimator.ANIM_ON_PAUSE_EVENT, OnAnimPause);
            NotificationCenter.Instance.AddListener(BasePathAnimator.ANIM_ON_RECHED_POINT_EVENT, OnAnimReached);
            NotificationCenter.Instance.AddListener(BasePathAnimator.ANIM_ON_STOP_EVENT, OnAnimStop);
            NotificationCenter.Instance.AddListener(BasePathAnimator.ANIM_ON_COMPLETE_EVENT, OnAnimComplete);
            NotificationCenter.Instance.AddListener(BasePathAnimator.ANIM_ON_GROUP_COMPLETE_EVENT, OnGroupPathComplete);
        }


        /// <summary>
        /// 注销漫游路径事件
        /// </summary>
        private void UnRegister()
        {
            NotificationCenter.Instance.RemoveListener(BasePathAnimator.ANIM_ON_START_EVENT, OnAnimStart);
            NotificationCenter.Instance.RemoveListener(BasePathAnimator.ANIM_ON_PAUSE_EVENT, OnAnimPause);
            NotificationCenter.Instance.RemoveListener(BasePathAnimator.ANIM_ON_RECHED_POINT_EVENT, OnAnimReached);
            NotificationCenter.Instance.RemoveListener(BasePathAnimator.ANIM_ON_STOP_EVENT, OnAnimStop);
            NotificationCenter.Instance.RemoveListener(BasePathAnimator.ANIM_ON_COMPLETE_EVENT, OnAnimComplete);
            NotificationCenter.Instance.RemoveListener(BasePathAnimator.ANIM_ON_GROUP_COMPLETE_EVENT, OnGroupPathComplete);
        }



        /// <summary>
        /// 初始化页面数据
        /// </summary>
        public override void Show(object args, Action<object> action)
        {
            gameObject.SetActive(true);
            // Loads the camera transform with a null argument before the path list is rebuilt.
            GameManager.Instance.LoadCameraTransInfo(null);
            InitRoamingPath();

            rotateTargetPlaying = false;

            // Both buttons stay disabled until OnPathSelected accepts a path, which also keeps the
            // Space shortcut in Update off.
            playOrPauseBtn.interactable = false;
            replayBtn.interactable = false;
            playOrPauseBtn.transform.GetChild(0).GetComponent<Text>().text = "开始体验";
            Register();
        }

        /// <summary>
        /// 初始化路径数据
        /// </summary>
        private void InitRoamingPath()
        {
            List<Dropdown.OptionData> rList = new List<Dropdown.OptionData>();
            // Index 0 is a placeholder with no model, so OnPathSelected ignores index 0 and every
            // real path sits at index 1 or higher.
            rList.Add(new PathDropDownData("请选择路径", null));
            foreach (ABasePathModel item in PathManager.Instance.GetModels<ABasePathModel>())
            {
                rList.Add(new PathDropDownData(item.name, item));
            }
            selectPathDropDown.ClearOptions();
            selectPathDropDown.AddOptions(rList);
            selectPathDropDown.interactable = true;
        }

        /// <summary>
        /// 返回上一个编辑页面
        /// </summary>
        private void OnBackPreviewPageBtnClicked()
        {
            // Stop runs first so the stop event still reaches this page, ending any recording and
            // restoring camera control; Hide then removes the animator listeners.
            PathManager.Instance.Stop();
            Hide();
            // Cleared after Hide, so a later Show starts with no previous controller for
            // OnPathSelected to stop and unload.
            selectedPathCtrl = null;
            AudioManager.Instance.StopSound();
            AudioManager.Instance.StopMusic();
            PageManager.Instance.LoadPage(RoamingEditPage.PageName);
        }

        /// <summary>
        /// 体验开始和暂停功能
        /// </summary>
        private void OnPlayOrPauseBtnClicked()
        {
            // Branches on PathManager's current controller rather than selectedPathCtrl: Play
            // pauses, Pause resumes, and any other status starts the selected path from the
            // beginning.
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
            else
            {
                PathManager.Instance.Play(selectedPathCtrl);
            }

            // Recording starts only when the toggle is on. The toggle is switched off first, so
            // later presses only pause or resume and do not start a second recording.
            if (recordToggle.isOn)
            {
                recordToggle.isOn = false;
                recordVideoPage = PageManager.Instance.LoadPage<RecordVideoPage>("RecordVideoPage");
                recordVideoPage.OnClickStartRecord();
            }
        }

        private void OnReplayBtnClicked()
        {
            AudioManager.Instance.StopSound();
            // Points the manager back at the selected controller before RePlay, so the popup's
            // confirm callbacks replay this page's path.
            PathManager.Instance.currentCtrl = selectedPathCtrl;
            PathManager.Instance.RePlay();
        }

        /// <summary>
        /// 选择体验路径变化事件
        /// </summary>
        private void OnPathSelected(int index)
        {
            // Index 0 is the placeholder entry; negative values are rejected too.
            if (index <= 0) return;

            Debug.Log(string.Format("OnPathSelected:{0}", index));

            if (selectPathDropDown.options.Count <= 0) return;

            // Stops the previous path and unloads its view before the new selection replaces it;
            // both calls are skipped on the first selection, when the field is null.
            selectedPathCtrl?.Stop();
            selectedPathCtrl?.UnLoadView();

            // Reads the entry through the dropdown's value, which equals the index passed to this
            // handler when it fires on a change.
            PathDropDownData option = selectPathDropDown.options[selectPathDropDown.value] as PathDropDownData;
            if (option.pathModel == null) return;
            selectedPathCtrl = PathManager.Instance.GetPathController<ABasePathController>(option.pathModel.netId);
            selectedPathModel = selectedPathCtrl.model;
            // Sets curPathType from the controller's runtime type; an unmatched type only logs an
            // error and leaves the previous kind in place.
            CheckPathType();
            switch (curPathType)
            {
                case PathType.Roaming:
                case PathType.XW:
                    // Roaming and XW paths need at least two points; for example, a path with one
                    // point leaves both buttons disabled, shows the tip and never plays.
                    if (selectedPathModel.pointList.Count < 2)
                    {
                        playOrPauseBtn.interactable = false;
                        replayBtn.interactable = false;
                        PageManager.Instance.LoadPage(TipPage.PageName, "路径点不足2个，无法体验");
                        return;
                    }
                    break;
                case PathType.Rotate:
                    // A rotate path is playable only when its start point id resolves to a
                    // RotateStartPointModel. Group paths match no case and go straight to playback
                    // without a check.
                    RotateStartPointModel rotateStartPoint = PointManager.Instance.GetPointModel<RotateStartPointModel>((selectedPathModel as RotatePathModel).startPointNetId);
                    playOrPauseBtn.interactable = rotateStartPoint != null;
                    replayBtn.interactable = rotateStartPoint != null;
                    if (rotateStartPoint == null)
                    {
                        playOrPauseBtn.interactable = false;
                        replayBtn.interactable = false;
                        PageManager.Instance.LoadPage(TipPage.PageName, "路径点不足2个，无法体验");
                        return;
                    }
                    break;
            }

            playOrPauseBtn.interactable = true;
            replayBtn.interactable = true;
            // Playback starts as soon as a valid path is picked, and the record toggle is reset so
            // it only applies to a later press of the play button.
            PathManager.Instance.Play(selectedPathCtrl);
            recordToggle.isOn = false;
        }

        private void OnRotateStart()
        {
            PageManager.Instance.LoadPage(TipPage.PageName, "开始漫游");
        }

        private void OnRotatePause()
        {
            playOrPauseBtn.transform.GetChild(0).GetComponent<Text>().text = "暂停漫游";

        }

        private void OnRotateUnPause()
        {
            playOrPauseBtn.transform.GetChild(0).GetComponent<Text>().text = "开始漫游";
        }

        private void OnRotateStop()
        {
            PageManager.Instance.LoadPage(PopWinPage.PageName, "漫游结束");
            AudioManager.Instance.StopMusic();
        }

        private void OnAnimStart(object data)
        {
            playOrPauseBtn.transform.GetChild(0).GetComponent<Text>().text = "暂停体验";
            // While the animator drives the camera, free camera and joystick control are switched
            // off; pause, stop and completion switch them back on.
            GameManager.Instance.SwitchCameraStates(false);
            GameManager.Instance.SwitchJoyCameraState(false);
        }

        private void OnAnimPause(object data)
        {
            playOrPauseBtn.transform.GetChild(0).GetComponent<Text>().text = "开始体验";
            GameManager.Instance.SwitchCameraStates(true);
            GameManager.Instance.SwitchJoyCameraState(true);
        }

        public void OnAnimReached(object data)
        {
        }

        public void OnAnimStop(object data)
        {
            playOrPauseBtn.transform.GetChild(0).GetComponent<Text>().text = "开始体验";
            // Only a recording started by the play button is stopped here, followed by a done tip;
            // the field is cleared so the complete handler does not stop it again.
            if (recordVideoPage != null)
            {
                recordVideoPage?.OnClickStopRecord();
                recordVideoPage = null;
                PageManager.Instance.LoadPage(TipPage.PageName, "录制完成");
            }
            GameManager.Instance.SwitchCameraStates(true);
            GameManager.Instance.SwitchJoyCameraState(true);
        }

        public void OnAnimComplete(object data)
        {
            // Group controllers return here because their completion is handled by
            // OnGroupPathComplete, which fires on a separate event.
            if (selectedPathCtrl is GroupPathController) return;

            PageManager.Instance.LoadPage(PopWinPage.PageName, "体验已结束，是否重新开始体验？", (confirm) =>
            {
                // The popup passes its result as an object that is cast to bool; true replays the
                // selected path through OnReplayBtnClicked.
                if ((bool)confirm)
                {
                    OnReplayBtnClicked();
                }
            });

            playOrPauseBtn.transform.GetChild(0).GetComponent<Text>().text = "开始体验";
            AudioManager.Instance.StopMusic();
            if (recordVideoPage != null)
            {
                recordVideoPage?.OnClickStopRecord();
                recordVideoPage = null;
                PageManager.Instance.LoadPage(TipPage.PageName, "录制完成");
            }
            GameManager.Instance.SwitchCameraStates(true);
            GameManager.Instance.SwitchJoyCameraState(true);
        }

        /// <summary>
        /// 多级漫游播放完成回调
        /// </summary>
        public void OnGroupPathComplete(object data)
        {
            // Offers the same replay prompt as OnAnimComplete, for the group case that handler
            // skips.
            PageManager.Instance.LoadPage(PopWinPage.PageName, "体验已结束，是否重新开始体验？", (object confirm) =>
            {
                if ((bool)confirm)
                {
                    OnReplayBtnClicked();
                }
            });

            playOrPauseBtn.transform.GetChild(0).GetComponent<Text>().text = "开始体验";
            AudioManager.Instance.StopMusic();
            // Ends a recording and gives camera control back, as the stop event does.
            OnAnimStop(data);
        }

        private void Update()
        {
            // Space acts like the play button only when that button is enabled, which means a
            // valid path has been accepted.
            if (Input.GetKeyDown(KeyCode.Space) && playOrPauseBtn.interactable)
            {
                OnPlayOrPauseBtnClicked();
            }

            // Escape leaves the page in the same way as the back button, including stopping
            // playback.
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                OnBackPreviewPageBtnClicked();
            }
        }

        /// <summary>
        /// Maps the controller's runtime type to a PathType by testing the four controller classes
        /// in a fixed order; the first match wins.
        /// </summary>
        private void CheckPathType()
        {
            if (selectedPathCtrl is RoamingPathController)
            {
                curPathType = PathType.Roaming;
            }
            else if (selectedPathCtrl is XWPathController)
            {
                curPathType = PathType.XW;
            }
            else if (selectedPathCtrl is RotatePathController)
            {
                curPathType = PathType.Rotate;
            }
            else if (selectedPathCtrl is GroupPathController)
            {
                curPathType = PathType.Group;
            }
            else
            {
                Debug.LogError($"未知的路径类型:{selectedPathCtrl}");
            }
        }
    }
}
