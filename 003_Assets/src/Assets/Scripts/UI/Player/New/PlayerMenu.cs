/*
 * Builds and drives a video player menu. Awake looks up every child panel, button and label by
 * hierarchy path, creates the PlayerControl, PlayerCameraControl, VideoDataControl and
 * SystemControl helpers, and wires button clicks and player callbacks between them. Video changes
 * arrive through the VideoDataControl callback, which hides the sub-panels, switches between live
 * and on-demand controls, refreshes the detail and recommend panels and reloads persisted
 * settings. Every button that opens a sub-panel hides the others first. The menu deactivates
 * itself after a few idle seconds through a restartable coroutine, and FocusFlag reports whether
 * any active menu background has focus.
 */
using System.Collections;
using System.Collections.Generic;
using Model;
using Network;
using RenderHeads.Media.AVProVideo;
using Sdk;
using UI.Base;
using UI.Main.Home;
using UI.Main.Utils;
using UI.Player.New.Control;
using UI.Player.New.SettingPersistent;
using UI.Player.New.View;
using Utils.Image;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Utils;
using Constants = UI.Main.Home.Constants;
using Slider = UnityEngine.UI.Slider;

namespace UI.Player.New
{
    public class PlayerMenu : MonoBehaviour
    {
        /// <summary>
        /// Inspector references: canvas, normalPlayer and playerSceneControl are handed to
        /// PlayerCameraControl in Awake, and mediaPlayer is shared by PlayerControl and
        /// VideoDataControl.
        /// </summary>
        [SerializeField] private Transform canvas;
        [SerializeField] private Transform normalPlayer;
        [SerializeField] private PlayerSceneControl playerSceneControl;
        [SerializeField] private MediaPlayer mediaPlayer;
        private SoundPanel _soundPanel;
        private LightPanel _lightPanel;
        private SettingPanel _settingPanel;
        private ResolutionPanel _resolutionPanel;
        private DetailPanel _detailPanel;
        private RecommendPanel _recommendPanel;

        private Button _soundButton;
        private Button _resolutionButton;
        private Text _resolutionText;
        private PlayButton _playButton;
        private FullScreenButton _lockButton;
        private Button _settingButton;
        private Button _lightButton;

        private Text _currentText;
        private Text _totalText;

        private Slider _progressBar;
        private PlayProgressBarHandle _progressBarHandle;
        private Transform _progressPanel;
        private Transform _livePanel;

        /// <summary>
        /// Invoked by the back button; it can only be assigned through the setter, and while unset
        /// the click does nothing because of the null-conditional invoke.
        /// </summary>
        private CallBack _onQuitClick;

        public CallBack OnQuitClick
        {
            set { _onQuitClick = value; }
        }

        public SystemControl SystemControl { get; private set; }

        private PlayerControl _playerControl;
        private PlayerCameraControl _playerCameraControl;
        private VideoDataControl _videoDataControl;
        private List<Transform> _panelList;
        private List<MenuBackground> _menuBackgroundsList;

        public bool CameraLockFlag { get; set; }
        /// <summary>
        /// Recomputed by OnFocusChange whenever a registered MenuBackground reports a change; true
        /// while at least one active background has focus.
        /// </summary>
        public bool FocusFlag { get; private set; }
        /// <summary>
        /// The flat layout turns the detail and recommend panels back to zero rotation; otherwise
        /// they are turned about Y in opposite directions, recommend by -30 degrees and detail by
        /// +30. It depends on the panels that Awake looks up, so it must not be called before
        /// Awake.
        /// </summary>
        public void makeIsFlat(bool isFlat) {
            if (isFlat) {
                _recommendPanel.gameObject.transform.localEulerAngles = Vector3.zero;
                _detailPanel.gameObject.transform.localEulerAngles = Vector3.zero;
            } else {
                _recommendPanel.gameObject.transform.localEulerAngles = new Vector3(0f,-30f,0);
                _detailPanel.gameObject.transform.localEulerAngles = new Vector3(0f,30f,0);
            }
        }
        /// <summary>
        /// Every path passed to transform.Find must match the prefab hierarchy: Find returns null
        /// for a missing child, and the GetComponent call on it then throws. Panels, buttons and
        /// helpers must all exist before InitMenuBackground, ResetVideoData and InitVideoData run
        /// near the end.
        /// </summary>
        private void Awake() {
            _soundPanel = transform.Find("SoundPanel").GetComponent<SoundPanel>();
            _lightPanel = transform.Find("LightPanel").GetComponent<LightPanel>();
            _settingPanel = transform.Find("SettingsPanel").GetComponent<SettingPanel>();
            // The list component sits on ResolutionPanel/Menu, but its parent is the object that
            // gets shown and hidden. That is why the parent goes into _panelList and is toggled by
            // the resolution button.
            _resolutionPanel = transform.Find("ResolutionPanel/Menu").GetComponent<ResolutionPanel>();

            _soundButton = transform.Find("Panel/MenuButtonGroup/Sound").GetComponent<Button>();
            _resolutionButton = transform.Find("Panel/MenuButtonGroup/Resolution").GetComponent<Button>();
            _lightButton = transform.Find("Panel/MenuButtonGroup/Light").GetComponent<Button>();
            _resolutionText = _resolutionButton.transform.Find("Text").GetComponent<Text>();

            _playButton = transform.Find("Panel/MenuButtonGroup/Play").GetComponent<PlayButton>();
            _lockButton = transform.Find("Panel/MenuButtonGroup/Lock").GetComponent<FullScreenButton>();
            _settingButton = transform.Find("Panel/MenuButtonGroup/Settings").GetComponent<Button>();

            _progressPanel = transform.Find("Panel/ProgressPanel");
            _livePanel = transform.Find("Panel/LivePanel");
            _detailPanel = transform.Find("VideoDetail").GetComponent<DetailPanel>();
            _recommendPanel = transform.Find("Recommend").GetComponent<RecommendPanel>();

            _currentText = _progressPanel.Find("CurrentText").GetComponent<Text>();
            _totalText = _progressPanel.Find("TotalText").GetComponent<Text>();

            _progressBar = _progressPanel.Find("Slider").GetComponent<Slider>();
            // Must be on the same GameObject; OnVideoDataChange uses it to load saved camera and
            // system settings.
            _settingPersistentControl = GetComponent<SettingPersistentControl>();
            var back = transform.Find("BackPanel/Back").GetComponent<Button>();
            back.onClick.AddListener(() => { _onQuitClick?.Invoke(); });
            AudioSourceCommon.AttachPointEnterAudio(back.transform);

            _progressBarHandle = _progressBar.transform.Find("Handle Slide Area/Handle")
                .GetComponent<PlayProgressBarHandle>();

            // The toggleable sub-panels. HideAllPanel, OnEnable and OnBackClick iterate this list,
            // so a new sub-panel has to be added here to close with the others and respond to
            // back.
            _panelList = new List<Transform> {
                _soundPanel.transform,
                _resolutionPanel.transform.parent,
                _settingPanel.transform,
                _lightPanel.transform,
            };

            _playerControl = new PlayerControl(mediaPlayer);
            // Besides updating both time labels, each text update passes the current total time to
            // the progress handle.
            _playerControl.SetUpdatePlayerText((text, totalText) =>
            {
                _currentText.text = text;
                _totalText.text = totalText;
                _progressBarHandle.SetTotalTime(_playerControl.GetTotalTime());
            });
            _playerControl.SetUpdateProgressCallBack(progress =>
            {
                _progressBar.value = progress;
            });


            // Keeps the screen from sleeping while the play state is true and restores the system
            // sleep timeout otherwise, then mirrors the state on the play button.
            _playerControl.SetUpdatePlayBtnCallBack(s1 =>
            {
                if (s1) {
                    Screen.sleepTimeout = SleepTimeout.NeverSleep;
                }else {
                    Screen.sleepTimeout = SleepTimeout.SystemSetting;
                }
                _playButton.SetPlayStatus(s1);
            });

            // At the end of playback the detail panel tries to move to the next item; when
            // SwitchNext returns false, playback is stopped instead.
            _playerControl.PlayFinish = () =>
            {
                if (!_detailPanel.SwitchNext())
                {
                    _playerControl.OnStopClick();
                }
            };

            _playerCameraControl = new PlayerCameraControl(canvas, normalPlayer, this.transform, playerSceneControl);
            _videoDataControl = new VideoDataControl(mediaPlayer, _playerControl);
            SystemControl = new SystemControl();

            // Chooses pause or play from the button's own state, so that state depends on the
            // play-button callback above keeping it in sync with the player.
            _playButton.onClick.AddListener(() =>
            {
                HideAllPanel();
                if (_playButton.IsPlaying())
                {
                    _playerControl.OnPauseClick();
                }
                else
                {
                    _playerControl.OnPlayClick();
                }
            });

            // Each toggle reads the panel's active state before HideAllPanel runs, so clicking an
            // open panel's button closes it and clicking another button switches panels. Only the
            // sound panel is moved to line up with its button.
            _soundButton.onClick.AddListener(() =>
            {
                var state = !_soundPanel.gameObject.activeInHierarchy;
                HideAllPanel();
                _soundPanel.gameObject.SetActive(state);
                if (state)
                {
                    ResetPanelX(_soundPanel.transform,_soundButton.transform);
                }
            });
            _lightButton.onClick.AddListener(() =>
            {
                var state = !_lightPanel.gameObject.activeInHierarchy;
                HideAllPanel();
                _lightPanel.gameObject.SetActive(state);
            });
            _settingButton.onClick.AddListener(() =>
            {
                var state = !_settingPanel.gameObject.activeInHierarchy;
                HideAllPanel();
                _settingPanel.gameObject.SetActive(state);
            });

            _resolutionButton.onClick.AddListener(() =>
            {
                var go = _resolutionPanel.transform.parent;
                var state = !go.gameObject.activeInHierarchy;
                HideAllPanel();
                go.gameObject.SetActive(state);
            });

            // Slider value changes, including those made by the progress callback setting
            // _progressBar.value, are forwarded to OnProgressChange.
            _progressBar.onValueChanged.AddListener(_playerControl.OnProgressChange);

             
            //菜单背景，用于判断焦点
            _menuBackgroundsList = new List<MenuBackground>();
            // Each registered transform needs a child named BackGround with a MenuBackground
            // component. Both RecommendH and RecommendV are registered so that either recommend
            // layout can report focus.
            InitMenuBackground(transform.Find("Panel"));
            InitMenuBackground(transform.Find("BackPanel"));
            foreach (var panel in _panelList) {
                InitMenuBackground(panel);
            }

            InitMenuBackground(_detailPanel.transform);
            InitMenuBackground(_recommendPanel.transform.Find("RecommendH"));
            InitMenuBackground(_recommendPanel.transform.Find("RecommendV"));
             
            // For live streams the controls are laid out here already, ahead of InitVideoData at
            // the end of Awake.
            if (VideoInfo.liveFlag)
            {
                ResetVideoData();
            }

            _soundPanel.SetSystemControl(SystemControl);
            _lightPanel.SetSystemControl(SystemControl);
            // Choosing a resolution switches the player's source and shows that entry's title on
            // the resolution button.
            _resolutionPanel.SetItemClickCallBack((s1) =>
            {
                _playerControl.SwitchVideoSource(s1);
                _resolutionText.text = s1.Title;
            });
            _settingPanel.SetSystemControl(SystemControl);
            _settingPanel.SetPlayerCameraControl(_playerCameraControl);

            _detailPanel.VideoDataControl = _videoDataControl;
            _detailPanel.OnEpisodeChange = OnEpisodeChange;

            // Items that fail the AuthUtils VIP permission check open a dialog instead of
            // switching the video.
            _recommendPanel.OnItemClickCallBack = topicItem =>
            {
                if (AuthUtils.CheckNoVipPermission(topicItem.packages))
                {
                    UiElementManager.ShowDialog(AuthUtils.getNoVipInfo(topicItem.name, topicItem.packages, false), "知道了", null);
                }
                else
                {
                    _videoDataControl.SwitchVideo(topicItem.content_id,VrResourcesUtils.GetCategoryType(topicItem, ""));
                }
            };
            // Fullscreen applies only in 2D mode, and the click is ignored in other modes. The new
            // state goes to the button, the scene control and the camera control together so all
            // three agree.
            _lockButton.onClick.AddListener(() =>
            {
                if (VideoInfo.vrModel != Constants.VrMode.Type2D)
                {
                    return;
                }
                HideAllPanel();
                var state = !_lockButton.IsFullScreen();
                _lockButton.SetFullScreen(state);
                playerSceneControl.SetUse2dFullScreenMode(state);
                _playerCameraControl.SwitchFullScreen(state);
            });

            // Registered before InitVideoData so that a change raised during initialisation
            // reaches OnVideoDataChange; OnDestroy removes it again.
            _videoDataControl.AddVideoInfoCallBack(OnVideoDataChange);
            _videoDataControl.InitVideoData();
        }


        private void OnDestroy()
        {
            _videoDataControl.RemoveVideoInfoCallBack(OnVideoDataChange);
        }

        /// <summary>
        /// Runs on each video data change. It hides the panels, lays out the controls for the new
        /// VideoInfo, resets the scene's video info, starts play-time timing, and finally loads the
        /// persisted camera and system settings.
        /// </summary>
        private void OnVideoDataChange(bool flag)
        {
            HideAllPanel();
            ResetVideoData();
            playerSceneControl.ResetVideoInfo();

            // 这里开始计时播放时长
            ResourceUsageUtils.StartTimingAndReport();
            
            _settingPersistentControl.Load(_playerCameraControl,SystemControl);
        }

        /// <summary>
        /// Derives the menu layout from the static VideoInfo. Any 2D fullscreen is left first. Live
        /// video hides the lock, resolution and settings buttons and the progress panel and shows
        /// the light button and live panel; on-demand video does the reverse.
        /// </summary>
        private void ResetVideoData()
        {
            if (_lockButton.IsFullScreen())
            {
                _lockButton.SetFullScreen(false);
                playerSceneControl.SetUse2dFullScreenMode(false);
            }

            _lockButton.gameObject.SetActive(!VideoInfo.liveFlag);
            _resolutionButton.gameObject.SetActive(!VideoInfo.liveFlag);
            _settingButton.gameObject.SetActive(!VideoInfo.liveFlag);

            _progressPanel.gameObject.SetActive(!VideoInfo.liveFlag);
            _lightButton.gameObject.SetActive(VideoInfo.liveFlag);
            _livePanel.gameObject.SetActive(VideoInfo.liveFlag);
            // Live and recorded videos hide the detail and recommend panels, and recorded ones
            // still refresh the detail data. Otherwise both panels are shown and recommendations
            // are loaded for the current detail id.
            if (VideoInfo.liveFlag || VideoInfo.RecordFlag)
            {
                if (VideoInfo.RecordFlag) {
                    _detailPanel.UpdateDetail();
                }
                _detailPanel.gameObject.SetActive(false);
                _recommendPanel.gameObject.SetActive(false);
            }
            else
            {
                _detailPanel.gameObject.SetActive(true);
                _recommendPanel.gameObject.SetActive(true);
                _detailPanel.UpdateDetail();
                var videoDetailBean = _videoDataControl.VideoDetailBean;
                // The vertical layout is used only when there is no mobile cover but there is a
                // vertical cover: an empty mobile_cover_id with a set vertical_cover_id gives
                // true, and a null bean gives false.
                var detailVertical = string.IsNullOrEmpty(videoDetailBean?.mobile_cover_id) &&
                                     !string.IsNullOrEmpty(videoDetailBean?.vertical_cover_id);
                var coroutine = _recommendPanel.RefreshData(videoDetailBean?.id,detailVertical);
                // The refresh coroutine runs on the ImageRecycler instance, so it belongs to that
                // object and not to this menu, which deactivates itself on auto-hide.
                ImageRecycler.GetInstance().StartCoroutine(coroutine);
            }

            // The camera mode is switched first. In 2D mode the lock button then mirrors the
            // scene's fullscreen state and stays enabled; in other modes it is cleared and
            // disabled.
            _playerCameraControl.SwitchMode(VideoInfo.vrModel, true, true);
            if (VideoInfo.vrModel == Constants.VrMode.Type2D)
            {
                _lockButton.SetFullScreen(playerSceneControl.IsUsing2dFullScreenMode());
                _lockButton.setEnabled(true);
            }
            else
            {
                _lockButton.SetFullScreen(false);
                _lockButton.setEnabled(false);
            }
        }

        /// <summary>
        /// Set as the detail panel's episode-change callback. It resets the resolution title and
        /// list from VideoInfo.defaultData and shows a dialog when the new video is not 2D.
        /// </summary>
        private void OnEpisodeChange()
        {
            _resolutionText.text = VideoInfo.defaultData.Title;
            _resolutionPanel.ResetListData();
            if (VideoInfo.videoType != Constants.VideoType.Mode2D)
            {
                UiElementManager.ShowDialog("本片为3D视频，裸眼VR模式仅支持2D效果", "确定", null);
            }
        }

        /// <summary>
        /// Sets only the panel's world x to the button's, keeping its y and z.
        /// </summary>
        private void ResetPanelX(Transform panel, Transform button)
        {
            var x = button.position.x;
            var pos = panel.position;
            pos = new Vector3(x, pos.y, pos.z);
            panel.position = pos;
        }

        private IEnumerator LockCamera()
        {
            yield return null;
            gameObject.SetActive(false);
        }

        public void ResetCanvas()
        {
            _playerCameraControl.ResetVrCanvasPosition(false);
        }

        private void HideAllPanel()
        {
            foreach (var item in _panelList)
            {
                item.gameObject.SetActive(false); 
            }
        }

        /// <summary>
        /// Each time the menu appears, it enables the headset, reports the menu state, repositions
        /// the canvas, rechecks the play status and restarts the idle countdown. The sub-panels
        /// always start closed.
        /// </summary>
        private void OnEnable()
        {
            SdkHolder.Sdk.SetHeadSetEnable(true);
            Vr3dFlagHolder.OnMenuStateChange(true);
            _playerCameraControl.ResetVrCanvasPosition(false);
            _playerControl.CheckPlayingStatus();
            StartAutoHide();
            foreach (var item in _panelList)
            {
                item.gameObject.SetActive(false);
            }
        }

        private void OnDisable()
        {
            SdkHolder.Sdk.SetHeadSetEnable(false);
            Vr3dFlagHolder.OnMenuStateChange(false);
            CancelAutoHide();
        }

        /// <summary>
        /// Pressing the pointer suspends auto-hide and releasing it restarts the full countdown, so
        /// the menu stays up during a press or drag.
        /// </summary>
        private void Update()
        {
            _playerControl.UpdateTime();
            if (Input.GetMouseButtonDown(0))
            {
                CancelAutoHide();
            }
            if (Input.GetMouseButtonUp(0))
            {
                StartAutoHide();
            }
        }

        /**
         * 初始化菜单背景，点击、滑动、点击前滑动等事件会触发菜单背景
         */
        private void InitMenuBackground(Transform transform1)
        {
            var backGround = transform1.Find("BackGround").GetComponent<MenuBackground>();
            backGround.OnFocusChange = OnFocusChange;
            _menuBackgroundsList.Add(backGround);
        }

        /// <summary>
        /// Stops at the first background that is both active in the hierarchy and focused;
        /// backgrounds under inactive panels never count.
        /// </summary>
        private void OnFocusChange()
        {
            bool hasFocus = false;
            foreach (var background in _menuBackgroundsList)
            {
                if (background.gameObject.activeInHierarchy && background.FocusFlag)
                {
                    hasFocus = true;
                    break;
                }
            }

            FocusFlag = hasFocus;
        }

        /// <summary>
        /// Any running countdown is replaced, so the menu hides hideTime seconds (4 by default)
        /// after the most recent call.
        /// </summary>
        private void StartAutoHide(float hideTime = 4f)
        {
            if (_autoHideTask != null)
            {
                CancelAutoHide();
            }

            LogUtils.ALog("StartAutoHide");

            _autoHideTask = AutoHide(hideTime);
            StartCoroutine(_autoHideTask);
        }

        /// <summary>
        /// Does nothing when no countdown is pending.
        /// </summary>
        private void CancelAutoHide()
        {
            if (_autoHideTask != null)
            {
                LogUtils.ALog("CancelAutoHide");

                StopCoroutine(_autoHideTask);
                _autoHideTask = null;
            }
        }

        private IEnumerator _autoHideTask;

        /// <summary>
        /// Deactivating the GameObject triggers OnDisable, which disables the headset, reports the
        /// menu as closed and clears the task.
        /// </summary>
        private IEnumerator AutoHide(float hideTime)
        {
            yield return new WaitForSeconds(hideTime);
            gameObject.SetActive(false);
        }

        /// <summary>
        /// Closes only the first open sub-panel it finds and returns true; it returns false when
        /// none was open.
        /// </summary>
        public bool OnBackClick()
        {
            var hasSubPanel = false;
            foreach (var item in _panelList)
            {
                if (item.gameObject.activeInHierarchy)
                {
                    item.gameObject.SetActive(false);
                    hasSubPanel = true;
                    break;
                }
            }

            if (hasSubPanel) {
                return true;
            }

            return false;
        }

        private SettingPersistentControl _settingPersistentControl;
    }
}
