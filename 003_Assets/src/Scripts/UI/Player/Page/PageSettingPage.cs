/*
 * Settings page of the player. It caches its child panels once, then on each start rebuilds its
 * two flags from the current VideoInfo and shows or hides panels to match. Any non-Normal viewing
 * mode, 180 as well as 360, counts as panoramic: it hides the position, light and screen-ratio
 * panels and swaps the backgrounds. Any non-Normal video type enables the pupil-distance panel and
 * its slider gradient. The Back button routes to the scene's back event.
 */
using ExtraFoundation.Components;
using static Model.ModelSwitchData;
using UI.Base;
using UI.Player.Page.Views;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Player.Page
{
    /// <summary>
    /// 【播放界面的设置页面】
    /// </summary>
    public class PageSettingPage : BasePage<PageSettingState>
    {
        public const string Path = "/PlayerSettingPage";

        private Transform _positionPanel;
        private Transform _lightPanel;
        private Transform _screenRatio;

        private PupilDistancePanel _pupilDistancePanel;

        private Image _background;
        private Image _normalBackGround;

        private UIGradient _pupilDistanceUiGradient;
        void Awake()
        {
            base.Awake();
            _positionPanel = transform.Find("SettingPanel/Position");
            _lightPanel = transform.Find("SettingPanel/Light");
            _screenRatio = transform.Find("SettingPanel/ScreenRatio");
            _pupilDistancePanel = transform.Find("SettingPanel/PupilDistancePanel").GetComponent<PupilDistancePanel>();
            _pupilDistanceUiGradient = _pupilDistancePanel.transform.Find("Slider/Fill Area/Fill")
                .GetComponent<UIGradient>();
            _normalBackGround = transform.Find("SettingPanel").GetComponent<Image>();
            _background = transform.Find("SettingPanel/Image").GetComponent<Image>();

            transform.Find("Back").GetComponent<Button>().onClick.AddListener(BaseScene.BackEvent);
        }

        public override void OnPageStart(PageSettingState savedState)
        {
            base.OnPageStart(savedState);

            // A saved state only replaces the object; both flags are recomputed below from
            // VideoInfo either way, so saved flag values never survive.
            if (savedState != null)
            {
                PageState = savedState;
            }

            // Example: a video initialised with type 1 is Normal/Normal, so both flags are false;
            // the flat background and all three side panels show, and pupil distance is disabled.
            PageState.Mode360Flag = VideoInfo.vrModel != VrModelEnum.Normal;
            PageState.Mode3dFlag = VideoInfo.videoType != VideoTypeEnum.Normal;

            RefreshUi();
        }

        private void RefreshUi()
        {
            if (PageState.Mode360Flag)
            {
                _normalBackGround.enabled = false;

                _background.gameObject.SetActive(true);

                _positionPanel.gameObject.SetActive(false);
                _lightPanel.gameObject.SetActive(false);
                _screenRatio.gameObject.SetActive(false);
            }
            else
            {
                _normalBackGround.enabled = true;

                _background.gameObject.SetActive(false);

                _positionPanel.gameObject.SetActive(true);
                _lightPanel.gameObject.SetActive(true);
                _screenRatio.gameObject.SetActive(true);
            }

            _pupilDistancePanel.SetEnable(PageState.Mode3dFlag);
            _pupilDistanceUiGradient.enabled = PageState.Mode3dFlag;
        }

        /// <summary>
        /// Supplies a fresh state with both flags false.
        /// </summary>
        protected override PageSettingState GetPageState()
        {
            return new PageSettingState();
        }
    }

    public class PageSettingState
    {
        public bool Mode3dFlag;
        public bool Mode360Flag;
    }
}
