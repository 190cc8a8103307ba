/*
 * Runs the video player scene. Awake finds the menu, the three player rigs (flat theater, 360 and
 * 180) and the media player. Each frame then reads headset input from the SDK to open or close the
 * menu, quit, or reset the camera. Switch turns on one rig for the video's VR model, and the flat
 * model can also switch to a 2D full-screen overlay. Entering the overlay saves the canvas and
 * menu transforms, and leaving it puts them back. Pausing and resuming the app stops or restarts
 * usage timing, saves the playback record, and pauses or resumes playback.
 */
using System.Collections;
using System.Collections.Generic;
using RenderHeads.Media.AVProVideo;
using Mobile;
using Model;
using Network;
using UI.Base;
using UI.Player.Uitls;
using Rect = UnityEngine.Rect;
using UnityEngine;
using UnityEngine.UI;
using Utils;
using Vector3 = UnityEngine.Vector3;
using Vector4 = UnityEngine.Vector4;

namespace UI.Player.New.Control
{
    public class PlayerSceneControl : MonoBehaviour
    {
        /// <summary>
        /// Set in Awake and cleared in OnDestroy; the static SetVideoRatio does nothing while it is
        /// null.
        /// </summary>
        public static PlayerSceneControl currentInstance;

        private MediaPlayer _mediaPlayer;
        private PlayerMenu _menu;
        private GameObject _normal;
        private GameObject _vr360Player;
        private GameObject _vr180Player;
        public DisplayUGUI _2dFullScreenPlayer;
        public Canvas theCanvas;
        [SerializeField] private GameObject theaterScreen;
        [SerializeField] private GameObject vr360Screen;
        [SerializeField] private GameObject vr180Screen;
        [SerializeField] private GameObject vr180Screen2;
        private List<GameObject> _theaterList;
        /// <summary>
        /// True while HandleLock has hidden the theater scenery, so the objects are turned off only
        /// once per lock; ResetCamera clears it.
        /// </summary>
        private bool _theaterHideFlag;
        /// <summary>
        /// Records that the video was playing when the app paused, so resuming restarts only a
        /// video that was playing.
        /// </summary>
        private bool _autoPlayFlag;
        private long _lastExitClickTime;
        /// <summary>
        /// The pending Home-key reset coroutine, kept so that releasing Home can cancel it before
        /// it fires.
        /// </summary>
        private IEnumerator _resetCameraTask;
        
        /// <summary>
        /// When set, the next resume from pause goes to the main scene instead of resuming
        /// playback.
        /// </summary>
        public static bool ExitFlag = false;
        private bool _use2dFullScreenMode = false;
        private Vector3 _originalCanvasPosition;
        private Vector3 _originalCanvasScale;
        private Vector3 _originalMenuScale;
        private Vector3 _originalMenuPosition;
        private Vector2 _originalMenuRect;
        /// <summary>
        /// Static, so a menu scale measured once by CalculateMenuSize is reused by later instances
        /// of the scene; zero means not measured yet.
        /// </summary>
        private static float playerMenuScaleInFullScreen;
        private static float playerMenuYInFullScreen;
        /// <summary>
        /// Set when the custom input module reports a drag and cleared when the mouse button is
        /// released; while set, an enter click does not close the menu.
        /// </summary>
        private bool _dragFlag;

        /// <summary>
        /// The full-screen overlay is touched only in 2D full-screen mode, so showing the screens
        /// outside that mode leaves the overlay hidden.
        /// </summary>
        public void setScreensVisible(bool visible)
        {
            theaterScreen.SetActive(visible);
            vr180Screen.SetActive(visible);
            vr180Screen2.SetActive(visible);
            vr360Screen.SetActive(visible);
            if (_use2dFullScreenMode)
            {
                _2dFullScreenPlayer.gameObject.SetActive(visible);
            }
        }

        private void Awake()
        {
            // Keeps the display on during playback; OnDestroy restores the system setting.
            Screen.sleepTimeout = SleepTimeout.NeverSleep;
            currentInstance = this;
            _menu = transform.Find("Canvas/PlayerMenuPanel").GetComponent<PlayerMenu>();
            _normal = transform.Find("NormalPlayer").gameObject;
            _vr360Player = transform.Find("360Player").gameObject;
            _vr180Player = transform.Find("180Player").gameObject;
            _mediaPlayer = transform.Find("MediaPlayer").GetComponent<MediaPlayer>();
            // The scenery hidden while the camera follows the sensor and shown again by
            // ResetCamera.
            _theaterList = new List<GameObject>
            {
                _normal.transform.Find("TheaterLight").gameObject,
                _normal.transform.Find("Theater/Chair").gameObject,
                _normal.transform.Find("Theater/TheaterRoom").gameObject
            };
            // Android playback requests send the app's User-Agent, written as a one-entry JSON
            // object of HTTP headers.
            _mediaPlayer.PlatformOptionsAndroid.httpHeaderJson = "{\"User-Agent\":\"" + NetworkHelper.UserAgent + "\"}";
            // After a one-second delay, disables the headset unless the menu is showing by then.
            StartCoroutine(HideController());

            Vr3dFlagHolder.On3dFlagValueChange(true);
            // The menu's quit action goes through the same path as the cancel key.
            _menu.OnQuitClick = OnQuitClick;
        }

        public void ResetVideoInfo()
        {
            // Picks the rig again from the model stored in VideoInfo.
            Switch(VideoInfo.vrModel);
        }

        private IEnumerator HideController()
        {
            yield return new WaitForSeconds(1);
            if (!_menu.gameObject.activeInHierarchy)
            {
                Sdk.SdkHolder.Sdk.SetHeadSetEnable(false);
            }
        }

        private void Update()
        {
            // Lock handling runs before input handling each frame. If IsEnterClick still reports a
            // click that HandleLock used to release the lock, HandleEvent then opens the hidden
            // menu in the same frame.
            HandleLock();
            HandleEvent();
            
            var transform1 = theCanvas.transform;
        }

        private void SetCameraWithSensor()
        {
            // Copies the headset rotation to the whole rig, so the scene turns with the head
            // instead of staying fixed.
            transform.rotation = Sdk.SdkHolder.Sdk.GetCameraRotation();
        }

        private void HandleLock()
        {
            // Applies only while the menu is hidden and the menu's camera-lock option is on.
            if (!_menu.gameObject.activeInHierarchy &&
                _menu.CameraLockFlag)
            {
                if (!_theaterHideFlag)
                {
                    _theaterHideFlag = true;
                    foreach (var value in _theaterList)
                    {
                        value.SetActive(false);
                    }
                }

                SetCameraWithSensor();
                _menu.ResetCanvas();
                // An enter click releases the lock and shows a three-second toast. The scenery
                // stays hidden and the rig keeps its last rotation until ResetCamera runs.
                if (Sdk.SdkHolder.Sdk.IsEnterClick())
                {
                    _menu.CameraLockFlag = false;
                    UiElementManager.Toast("长按Home键返回初始状态", 3);
                }
            }
        }

        public void HandleEvent()
        {
            // With the menu hidden, enter opens the menu and cancel leaves the player.
            if (!_menu.gameObject.activeInHierarchy)
            {
                if (Sdk.SdkHolder.Sdk.IsEnterClick())
                {
                    _menu.gameObject.SetActive(true);
                }
                else if (Sdk.SdkHolder.Sdk.IsCancelClick())
                {
                    OnQuitClick();
                }
            }
            else if (Sdk.SdkHolder.Sdk.IsCancelClick())
            {
                // Cancel first goes to the menu's own back handling; the menu closes only when
                // OnBackClick returns false.
                if (!_menu.OnBackClick())
                {
                    _menu.gameObject.SetActive(false);
                }
            }
            else if (Sdk.SdkHolder.Sdk.IsEnterClick() &&
                     _menu.gameObject.activeInHierarchy &&
                     !_dragFlag &&
                     !_menu.FocusFlag)
            {
                // Reached when enter is clicked with the menu open, no drag pending and no focused
                // element in the menu.
                _menu.gameObject.SetActive(false);
            }

            // Home down starts the 0.5 s reset and Home up stops it, so the camera resets only
            // when Home is held at least that long.
            if (Sdk.SdkHolder.Sdk.IsHomeKeyDown())
            {
                _resetCameraTask = ResetCamera();
                StartCoroutine(_resetCameraTask);
            }
            else if (Sdk.SdkHolder.Sdk.IsHomeKeyUp())
            {
                if (_resetCameraTask != null)
                {
                    StopCoroutine(_resetCameraTask);
                }

                _resetCameraTask = null;
            }

            if (CustomInputModule.GetDragState())
            {
                _dragFlag = true;
            }

            // The flag is cleared after the enter check above, so the click that ends a drag still
            // counts as a drag and leaves the menu open.
            if (Input.GetMouseButtonUp(0))
            {
                _dragFlag = false;
            }
        }

        private void OnQuitClick()
        {
            // A failure while reporting timing or saving the record is logged and does not stop
            // the move to the main scene.
            try
            {
                ResourceUsageUtils.StopTimingAndReport();
                PlayerControl.UpdateRecord(_mediaPlayer);
            }
            catch (System.Exception e)
            {
                Debug.Log(e);
            }

            ScenesHelper.GotoMainScene();
        }

        /// <summary>
        /// After 0.5 s, returns the rig to zero rotation and shows the theater scenery again.
        /// </summary>
        private IEnumerator ResetCamera()
        {
            yield return new WaitForSeconds(0.5f);
            transform.rotation = Quaternion.Euler(0, 0, 0);
            _theaterHideFlag = false;
            foreach (var value in _theaterList)
            {
                value.SetActive(true);
            }
        }

        private void OnApplicationPause(bool pauseStatus)
        {
            if (pauseStatus)
            {
                // Pausing cancels any pending reset, so a Home hold cut short by a pause never
                // resets the camera.
                if (_resetCameraTask != null)
                {
                    StopCoroutine(_resetCameraTask);
                }

                if (_mediaPlayer.Control.IsPlaying())
                {
                    _autoPlayFlag = true;
                    _mediaPlayer.Control.Pause();
                }

                _resetCameraTask = null;
                ResourceUsageUtils.StopTimingAndReport();
                PlayerControl.UpdateRecord(_mediaPlayer);
            }
            else
            {
                // This early return skips the restart of playback and timing and the resume call
                // to SystemControl.
                if (ExitFlag)
                {
                    ExitFlag = false;
                    ScenesHelper.GotoMainScene();
                    return;
                }

                if (_autoPlayFlag)
                {
                    _autoPlayFlag = false;
                    _mediaPlayer.Control.Play();
                }
                ResourceUsageUtils.StartTimingAndReport();
            }
            // The menu's system control, when present, gets every pause and resume so it can
            // switch the screen brightness.
            _menu.SystemControl?.OnApplicationPause(pauseStatus);
        }

        private void OnDestroy()
        {
            Screen.sleepTimeout = SleepTimeout.SystemSetting;
            currentInstance = null;
            // Passing true works like a pause, so the brightness saved when SystemControl was
            // built is set again when the scene ends.
            _menu.SystemControl?.OnApplicationPause(true);
            FloatingToolbar.SetVisible(true);
        }

        public void Switch(ModelSwitchData.VrModelEnum model)
        {
            // All three rigs are turned off first, so one is active afterwards; an unknown model
            // falls back to the flat rig.
            _normal.SetActive(false);
            _vr360Player.SetActive(false);
            _vr180Player.SetActive(false);
            switch (model)
            {
                case ModelSwitchData.VrModelEnum.Normal:
                    _normal.SetActive(true);
                    // In 2D full-screen mode, this turns the flat rig off again and shows the
                    // overlay instead.
                    Update2dFullScreenMode();
                    break;
                case ModelSwitchData.VrModelEnum.Vr360:
                    _vr360Player.SetActive(true);
                    break;
                case ModelSwitchData.VrModelEnum.Vr180:
                    _vr180Player.SetActive(true);
                    break;
                default:
                    _normal.SetActive(true);
                    Update2dFullScreenMode();
                    break;
            }
        }

        public bool IsUsing2dFullScreenMode()
        {
            return _use2dFullScreenMode;
        }

        public void SetUse2dFullScreenMode(bool use2dFullScreen)
        {
            _use2dFullScreenMode = use2dFullScreen;
            Update2dFullScreenMode();
            // Unlike Switch2dFullScreenMode, this also resets the camera through RotateCamera.
            RotateCamera.ResetCamera();
        }

        public void Switch2dFullScreenMode()
        {
            _use2dFullScreenMode = !_use2dFullScreenMode;
            Update2dFullScreenMode();
        }

        public static void SetVideoRatio(float videoRatio)
        {
            if (!currentInstance)
            {
                return;
            }
            currentInstance.ChangeSize(videoRatio);
        }
        
        /// <summary>
        /// Sizes the overlay to the video. For a canvas of 1920×1080 (ratio 1.78) and a 4:3 video
        /// (1.333), the canvas is wider, so x = −(1920 − 1080 × 1.333) = −480 and y = 0. That is
        /// the width the video lacks, passed on to SetViewWh.
        /// </summary>
        private void ChangeSize(float videoRatio)
        {
            var size = ViewUtils.GetViewSize(theCanvas.transform);
            if (videoRatio > 0)
            {
                _2dFullScreenPlayer._scaleMode = ScaleMode.StretchToFill;
                if (size.x / size.y > videoRatio)
                {
                    size.x = -(size.x - size.y * videoRatio);
                    size.y = 0;
                }
                else
                {
                    size.y = -(size.y - size.x / videoRatio);
                    size.x = 0;
                }
            }
            else
            {
                // A ratio of zero or less uses scale-to-fit with zero size values.
                _2dFullScreenPlayer._scaleMode = ScaleMode.ScaleToFit;
                size = Vector2.zero;
            }
            ViewUtils.SetViewWh(_2dFullScreenPlayer.gameObject.transform, size.x, size.y);
        }

        private void Update2dFullScreenMode()
        {
            // The overlay, the floating toolbar and the flat rig are always set opposite to each
            // other here.
            _2dFullScreenPlayer.gameObject.SetActive(_use2dFullScreenMode);
            FloatingToolbar.SetVisible(!_use2dFullScreenMode);
            _normal.SetActive(!_use2dFullScreenMode);
            // Entering saves the canvas and menu transforms, then makes the canvas a screen-space
            // overlay. The canvas gets sorting order −1 and is scaled against a 1920×1080
            // reference, and the menu is then sized.
            if (_use2dFullScreenMode)
            {
                var canvasTransform = theCanvas.transform;
                _originalCanvasPosition = canvasTransform.localPosition;
                _originalCanvasScale = canvasTransform.localScale;
                var menuTransform = _menu.transform;
                _originalMenuScale = menuTransform.localScale;
                _originalMenuPosition = menuTransform.localPosition;

                _menu.makeIsFlat(_use2dFullScreenMode);
                theCanvas.renderMode = RenderMode.ScreenSpaceOverlay;
                theCanvas.sortingOrder = -1;
                var cs = canvasTransform.GetComponent<CanvasScaler>();
                cs.uiScaleMode = CanvasScaler.ScaleMode.ScaleWithScreenSize;
                cs.referenceResolution = new Vector2(1920, 1080);
                StartCoroutine(CalculateMenuSize());
            }
            else
            {
                theCanvas.renderMode = RenderMode.WorldSpace;
                _menu.makeIsFlat(false);
                // The saved scale is a zero vector until a transform has been stored, so restoring
                // is skipped if full-screen mode was never entered; a zero scale would collapse
                // the canvas.
                if (_originalCanvasScale.x != 0)
                {
                    var transform = theCanvas.transform;
                    transform.localScale = _originalCanvasScale;
                    transform.localPosition = _originalCanvasPosition;
                    _menu.transform.localPosition = _originalMenuPosition;
                    _menu.transform.localScale = _originalMenuScale;
                    RotateCamera.ResetCamera();
                }
            }
        }

        private IEnumerator CalculateMenuSize()
        {
            // A stored scale skips measuring. The stored offset is unscaled, so it is multiplied
            // by the scale here.
            if (playerMenuScaleInFullScreen != 0)
            {
                var transform = _menu.transform;
                transform.localScale = new Vector3(playerMenuScaleInFullScreen, playerMenuScaleInFullScreen, 1);
                transform.localPosition = new Vector3(0, playerMenuYInFullScreen * playerMenuScaleInFullScreen, 0);
                yield break;
            }

            // The menu is hidden and one frame passes before measuring; it is shown again at the
            // end.
            _menu.gameObject.SetActive(false);
            yield return null;
            var height = ViewUtils.GetViewHeight(theCanvas.transform);
            var recommend = _menu.transform.Find("Recommend").transform;
            var viewMax = recommend.localPosition.y + ViewUtils.GetViewHeight(recommend) / 2;

            var backPanelTransform = _menu.transform.Find("BackPanel").transform;
            var backTransform = _menu.transform.Find("BackPanel/Back").transform;
            var hintTransform = _menu.transform.Find("BackPanel/Back/Hint").transform;

            // The bottom edge is the Hint's lower edge, found by adding the local offsets of
            // BackPanel, Back and Hint.
            var viewMin = backPanelTransform.localPosition.y + backTransform.localPosition.y
                                                             + hintTransform.localPosition.y
                                                             - ViewUtils.GetViewHeight(hintTransform) / 2;


            // Centres the span from the Recommend top to the Hint bottom and scales it to fill
            // 1/1.1 of the canvas height. For height 1080, top 500 and bottom −300: bias −100,
            // span 800, scale ≈ 1.227, and menu y ≈ −122.7.
            var yBias = -(viewMax + viewMin) / 2;
            viewMax -= viewMin;
            var scale = height / viewMax / 1.1f;
            var menuTransform = _menu.transform;
            menuTransform.localScale = new Vector3(scale, scale, 1);
            menuTransform.localPosition = new Vector3(0, yBias * scale, 0);
            playerMenuScaleInFullScreen = scale;
            playerMenuYInFullScreen = yBias;
            _menu.gameObject.SetActive(true);
        }
    }
}
