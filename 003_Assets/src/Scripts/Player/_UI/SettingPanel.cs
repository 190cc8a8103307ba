/*
 * Drives the player's settings panel. Awake finds the child controls by path and wires the
 * camera-position slider, screen-brightness slider, system-brightness slider, pupil-distance
 * buttons and 3D toggle to the camera control, LightControl, SystemControl, Vr3dFlagHolder and the
 * persistence control. Each time the panel is enabled, it reads the 360 and 3D flags from
 * VideoInfo and shows or hides sections to match. It then loads saved values and resizes the panel
 * to fit the rows left visible. SetSystemControl and SetPlayerCameraControl must be called before
 * Awake, because Awake dereferences both controls.
 */
using ExtraFoundation.Components;
using UI.Player.New.Control;
using UI.Player.New.SettingPersistent;
using UI.Share;
using UI.Views;
using UnityEngine;
using UnityEngine.UI;
using Utils;
using Views.Common.VR;

namespace UI.Player.New
{
    /// <summary>
    /// Holds cached control references, plus the mode flags and pupil-distance value that OnEnable
    /// refreshes. The two injected controls arrive through the setters below, not from the
    /// inspector.
    /// </summary>
    public class SettingPanel : MonoBehaviour
    {
        // 设置持久化
        public SettingPersistentControl settingPersistentControl;

        // 位置面板
        private Transform _positionPanel;

        // 亮度面板
        private Transform _lightPanel;

        // 画面比例面板
        private Transform _screenRatio;

        // 瞳距面板
        private Transform _pupilDistancePanel;

        // 位置滑块
        private Slider _positionSlider;

        // 屏幕亮度滑块
        private Slider _screenLightSlider;

        // 系统亮度滑块
        private Slider _systemLightSlider;

        // +按钮
        private Button _pupilDistancePlus;

        // -按钮
        private Button _pupilDistanceMinus;

        // 瞳距文本
        private Text _pupilDistanceText;

        // 瞳距文本背景
        private Button _pupilDistanceTextBg;

        // 3d/2d开关
        private Toggle _3dToggle;

        // 面板对象
        private Transform _panel;

        // 面板背景
        private Image _background;

        // 系统控制
        private SystemControl _systemControl;

        // 视角切换
        private PlayerCameraControl _playerCameraControl;

        // 瞳距的值
        private int _pupilDistanceValue;

        // 是否是360视频
        private bool _mode360Flag;

        // 是否是3d效果
        private bool _mode3dFlag;

        // 设置面板高度
        private float _height;

        private void Awake()
        {
            // Most rows are found by path from this transform, while the pupil-distance controls
            // are found relative to Panel. If a node is renamed, Find returns null and the
            // GetComponent call on it throws.
            _panel = transform.Find("Panel");
            _positionSlider = transform.Find("Panel/Position/Slider").GetComponent<Slider>();
            _screenLightSlider = transform.Find("Panel/ScreenLight/Slider").GetComponent<Slider>();
            _systemLightSlider = transform.Find("Panel/SystemLight/Slider").GetComponent<Slider>();

            _positionPanel = transform.Find("Panel/Position");
            _lightPanel = transform.Find("Panel/ScreenLight");
            _screenRatio = transform.Find("Panel/ScreenRatio");
            _pupilDistancePanel = _panel.Find("PupilDistancePanel");
            _pupilDistancePlus = _panel.Find("PupilDistancePanel/Panel/Right").GetComponent<Button>();
            _pupilDistanceMinus = _panel.Find("PupilDistancePanel/Panel/Left").GetComponent<Button>();
            _pupilDistanceTextBg = _panel.Find("PupilDistancePanel/Panel/TextBg").GetComponent<Button>();
            _pupilDistanceText = _pupilDistanceTextBg.transform.Find("Text").GetComponent<Text>();
            _3dToggle = _panel.Find("PupilDistancePanel/Switch").GetComponent<Toggle>();
            // 填充位置滑块事件
            _positionSlider.onValueChanged.AddListener(progress =>
            {
                // The cast truncates, so a slider value of 2.0 selects camera position 2 and any
                // fraction is dropped.
                int position = (int)progress;
                _playerCameraControl?.SwitchCameraPosition(position);
                settingPersistentControl?.PersistentPosition(position);
            });
            // 填充屏幕亮度条滑块事件
            _screenLightSlider.onValueChanged.AddListener(progress =>
            {
                // The slider value is divided by ten before it reaches LightControl, so 7 becomes
                // 0.7, but the unscaled value is what gets persisted.
                LightControl.OnLightValueChange(progress / ((float)10));
                settingPersistentControl?.PersistentScreenLight(progress);
            });
            // 填充系统亮度滑块事件
            _systemLightSlider.onValueChanged.AddListener(_systemControl.OnLightLevelChange);
            // 根据视角切换控制类设置滑块能够选择的步数
            _positionSlider.maxValue = _playerCameraControl.GetCameraPositionsCount() - 1;
            // 缓存背景的高度
            var rectTransform = transform.GetComponent<RectTransform>();
            
            // This is the height of this object at Awake, before any row is hidden. ResetHeight
            // offsets the inner panel relative to it.
            var rect = rectTransform.rect;
            _height = rect.height;
            // 注册系统亮度回调函数
            _systemControl.UpdateLightProgress = s1 =>
            {
                // Updates pushed from SystemControl are dropped while the slider is not active in
                // the hierarchy.
                if (_systemLightSlider.gameObject.activeInHierarchy)
                {
                    _systemLightSlider.value = s1;
                }
            };
            // 增加瞳距按钮
            _pupilDistancePlus.onClick.AddListener(() =>
            {
                // Each press moves the offset by one and clamps it at 12. The minus handler clamps
                // at -12, which gives 25 possible values.
                _pupilDistanceValue += 1;
                if (_pupilDistanceValue > 12)
                {
                    _pupilDistanceValue = 12;
                }
                UpdatePupilDistance();
            });
            _pupilDistanceMinus.onClick.AddListener(() =>
            {
                _pupilDistanceValue -= 1;
                if (_pupilDistanceValue < -12)
                {
                    _pupilDistanceValue = -12;
                }
                UpdatePupilDistance();
                
            });
            // 3d标志切换
            _3dToggle.onValueChanged.AddListener(flag =>
            {
                // The pupil-distance buttons are usable only while 3D is on, and the new state is
                // passed on to Vr3dFlagHolder.
                _pupilDistancePlus.interactable = flag;
                _pupilDistanceMinus.interactable = flag;
                _pupilDistanceTextBg.interactable = flag;
                Vr3dFlagHolder.On3dFlagValueChange(flag);
            });
        }

        /// <summary>
        /// Maps the offset from -12..12 onto 0..1 for the camera control: -12 gives 0, 0 gives 0.5,
        /// and 6 gives 18/24 = 0.75. With save false, as during loading, the value is applied
        /// without being written back. The 360 flag goes to the persistence control, which matches
        /// SetLoadValue reading separate 360 and flat values.
        /// </summary>
        private void UpdatePupilDistance(bool save = true)
        {
            float value = ((float)_pupilDistanceValue + 12) / 24;
            _playerCameraControl.ChangePupilDistance(value);
            if (save)
            {
                settingPersistentControl?.PersistentPupilDistance(_pupilDistanceValue,_mode360Flag);
            }

            _pupilDistanceText.text = $"{_pupilDistanceValue}";
        }

        // 因为从画中画进入之前的亮度是VR的亮度，但是此时系统的亮度并不是视频最开始时的亮度，所以会显示系统亮度是正确的问题
        private void OnApplicationPause(bool pauseStatus)
        {
            // Only resuming, when pauseStatus is false, re-reads the system brightness.
            if (!pauseStatus)
            {
                _systemControl.UpdateLight();
            }
        }

        /// <summary>
        /// Must run before Awake, which attaches the system-brightness slider listener and the
        /// UpdateLightProgress callback to this instance.
        /// </summary>
        public void SetSystemControl(SystemControl systemControl)
        {
            _systemControl = systemControl;
        }

        /// <summary>
        /// Must run before Awake, which reads the camera position count from this instance to set
        /// the slider's range.
        /// </summary>
        public void SetPlayerCameraControl(PlayerCameraControl playerCameraControl)
        {
            _playerCameraControl = playerCameraControl;
        }

        // 获取当前状态，是否为360或者3d视频播放器
        private void OnEnable()
        {
            // A nonzero vrModel marks a 360 video, and a nonzero videoType marks a 3D video.
            _mode360Flag = VideoInfo.vrModel != 0;
            _mode3dFlag = VideoInfo.videoType != 0;
            // RefreshUi sets visibility before loading values and measuring rows, so the computed
            // height counts only the rows shown in this mode.
            RefreshUi();
            _systemControl.UpdateLight();
            _pupilDistanceText.text = $"{_pupilDistanceValue}";
            // 打开设置菜单时通知控制类停止在3d显示时自动隐藏滑块
            Vr3dFlagHolder.OnMenuStateChange(false);
        }

        private void OnDisable()
        {
            // 离开设置菜单时通知控制类恢复自动隐藏滑块
            Vr3dFlagHolder.OnMenuStateChange(true);
        }

        // 根据播放模式刷新显示的内容
        private void RefreshUi()
        {
            // 360视频时隐藏亮度，屏幕播放模式，画面比例设置
            if (_mode360Flag)
            {
                // In 360 mode, the position, screen light and screen ratio rows are hidden, so
                // they drop out of the height computed in ResetHeight.
                _positionPanel.gameObject.SetActive(false);
                _lightPanel.gameObject.SetActive(false);
                _screenRatio.gameObject.SetActive(false);
            }
            else
            {
                _positionPanel.gameObject.SetActive(true);
                _lightPanel.gameObject.SetActive(true);
                _screenRatio.gameObject.SetActive(true);
            }

            // 3d视频时，禁用3d按钮
            if (_mode3dFlag)
            {
                // If the toggle is on, turning it off raises its onValueChanged. That disables the
                // pupil-distance buttons and reports false to Vr3dFlagHolder. The gradients on
                // both toggle graphics are switched off as well.
                _3dToggle.isOn = false;
                _3dToggle.interactable = false;
                _3dToggle.transform.Find("On").GetComponent<UIGradient>().enabled = false;
                _3dToggle.transform.Find("Off").GetComponent<UIGradient>().enabled = false;
                _pupilDistancePanel.gameObject.SetActive(true);
            }
            else
            {
                // For non-3D videos, the toggle is also locked and the whole pupil-distance row is
                // hidden.
                _3dToggle.interactable = false;
                _pupilDistancePanel.gameObject.SetActive(false);
            }

            SetLoadValue();
            ResetHeight();
        }

        // 读取设置面板的默认值
        private void SetLoadValue()
        {
            // Without saved settings, the controls keep their current values.
            if (settingPersistentControl.settingPersistentInfo == null)
            {
                return;
            }

            // 设置播放模式的值
            if (!_mode360Flag)
            {
                // Assigning slider values raises their onValueChanged listeners. Loading therefore
                // also switches the camera position and light and writes the same values back
                // through the persistence control.
                _positionSlider.value = settingPersistentControl.settingPersistentInfo.SPosition;
                _screenLightSlider.value = settingPersistentControl.settingPersistentInfo.ScreenLight;
                _pupilDistanceValue = settingPersistentControl.settingPersistentInfo.PupilDistance;
                UpdatePupilDistance(false);
            }
            else
            {
                // In 360 mode, only the pupil distance is loaded, from its own 360 field, matching
                // the rows RefreshUi leaves visible.
                _pupilDistanceValue = settingPersistentControl.settingPersistentInfo.PupilDistance360;
                UpdatePupilDistance(false);
            }
        }

        // 重置面板背景的高度
        private void ResetHeight()
        {
            // Rebuilds the height the vertical layout needs: the sum of active child heights, plus
            // top and bottom padding, plus the spacing between rows. For example, three active
            // rows of 100, 80 and 60 with padding 20 and 20 and spacing 10 give 240 + 40 + 2 × 10
            // = 300.
            var children = _panel.childCount;
            float height = 0;
            int count = 0;
            for (int i = 0; i < children; i++)
            {
                // 获取子节点
                var child = _panel.GetChild(i);
                if (!child.gameObject.activeInHierarchy)
                {
                    continue;
                }

                // 当前子节点高度
                float sonHeight = child.GetComponent<RectTransform>().rect.height;
                height += sonHeight;
                count += 1;
            }

            // Spacing falls only between rows, so n visible rows have n - 1 gaps.
            count -= 1;
            // 面板本身高度
            VerticalLayoutGroup verticalLayoutGroup = _panel.GetComponent<VerticalLayoutGroup>();
            var padding = verticalLayoutGroup.padding;
            height += padding.top;
            height += padding.bottom;
            height += count * verticalLayoutGroup.spacing;
            var rectTransform = _panel.GetComponent<RectTransform>();
            // The top offset is the difference from the height cached in Awake. With 300 needed
            // and 400 cached, it is -100, which pulls the top edge down by 100 while offsetMin
            // keeps the bottom fixed.
            rectTransform.offsetMax = new Vector2(0, height - _height);
            rectTransform.offsetMin = new Vector2(0, 0);
        }
    }
}
