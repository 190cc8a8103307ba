/*
 * Hosts the settings screen: a column of tab buttons on the left, each of which records its index
 * in the page state, updates which tab is disabled, and switches to a child page under this page's
 * path. One tab is kept non-interactable to mark the current one. OnPageStart sets that tab, and
 * SetBtnState and OnPageChange move it, each resolving the button from SelectedPageIndex through
 * GetSelectedTabByIndex. Two more buttons open outside screens through the plugin manager. Three
 * rows are hidden once their buttons are wired.
 */
using Plugin;
using UI.Base;
using UI.Main.Views;
using UnityEngine;
using UnityEngine.UI;
using Utils;

#region

using System.Collections;

#endregion

namespace UI.Main.Home.Setting
{
    public class SettingPage : BasePage<SettingPageState>
    {
        /// <summary>
        /// Root route; every tab's child page path below begins with this prefix.
        /// </summary>
        public static readonly string Path = "/SettingPage";
        /// <summary>
        /// Tab indices stored in SettingPageState.SelectedPageIndex; GetSelectedTabByIndex and
        /// OnPageChange map them back to buttons and paths, so all three places must agree.
        /// </summary>
        private const int AboutTabIndex = 0;
        private const int ThemeSettingTabIndex = 1;
        private const int CacheClearTabIndex = 2;
        private const int DownloadManagingTabIndex = 3;
        private const int PrivacyTabIndex = 4;
        private Button _aboutTab;
        private Button _themeSettingTab;
        private Button _cacheClearTab;
        private Button _downloadManagingTab;
        /// <summary>
        /// Tab currently shown as selected by being disabled; assigned in OnPageStart and moved by
        /// SetBtnState.
        /// </summary>
        private Button _selectedTab;
        private Button _privacyTab;
        protected override SettingPageState GetPageState() => new SettingPageState();

        private void Awake()
        {
            base.Awake();
            _aboutTab = transform.Find("Left/AboutTab/Button").GetComponent<Button>();
            _themeSettingTab = transform.Find("Left/ThemeSettingTab/Button").GetComponent<Button>();
            _cacheClearTab = transform.Find("Left/CacheClearTab/Button").GetComponent<Button>();
            _downloadManagingTab = transform.Find("Left/DownloadManagingTab/Button").GetComponent<Button>();
            _privacyTab = transform.Find("Left/PrivacySettings/Button").GetComponent<Button>();
            var bluetooth = transform.Find("Left/MoreSettings/Button").GetComponent<Button>();
            var safeArea = transform.Find("Left/SafeAreaSetting/Button").GetComponent<Button>();
            // Each tab handler writes the index before calling SetBtnState, because SetBtnState
            // reads the index to pick the button to disable.
            _aboutTab.onClick.AddListener(() =>
            {
                PageState.SelectedPageIndex = AboutTabIndex;
                SetBtnState();
                SwitchPage("/SettingPage/AboutPage");
            });
            _themeSettingTab.onClick.AddListener(() =>
            {
                PageState.SelectedPageIndex = ThemeSettingTabIndex;
                SetBtnState();
                SwitchPage("/SettingPage/ThemePage");
            });
            _cacheClearTab.onClick.AddListener(() =>
            {
                PageState.SelectedPageIndex = CacheClearTabIndex;
                SetBtnState();
                SwitchPage("/SettingPage/CachePage");
            });
            _downloadManagingTab.onClick.AddListener(() =>
            {
                PageState.SelectedPageIndex = DownloadManagingTabIndex;
                SetBtnState();
                SwitchPage("/SettingPage/DownloadManager");
            });
            _privacyTab.onClick.AddListener(() =>
            {
                PageState.SelectedPageIndex = PrivacyTabIndex;
                SetBtnState();
                SwitchPage("/SettingPage/PrivacyPage");
            });
            // These two buttons leave this page's own children, passing an action name or a
            // package and activity name to the plugin manager instead of calling SwitchPage.
            bluetooth.onClick.AddListener(() =>
            {
                MobilePluginManager.OpenAction("pui.settings.action.SETTINGS");
            });
            safeArea.onClick.AddListener(() =>
            {
                MobilePluginManager.OpenActivity("com.pvr.seethrough.setting", "com.pvr.seethrough.setting.MainActivity");
            });
            var backBtn = transform.Find("Back").GetComponent<Button>();
            backBtn.onClick.AddListener(BaseScene.BackEvent);
            
            // Hover audio is attached from a coroutine, so that work runs on a later frame rather
            // than inside Awake.
            StartCoroutine(SetButtonAudio());
            // The download-manager, more-settings and safe-area rows are hidden by deactivating
            // each button's parent; their listeners stay attached and the download-manager index
            // and path mapping remain in place.
            var downloadManage = _downloadManagingTab.gameObject.transform.parent.gameObject;
            downloadManage.SetActive(false);
            var bluetoothParent = bluetooth.gameObject.transform.parent.gameObject;
            bluetoothParent.SetActive(false);
            var safeAreaParent = safeArea.gameObject.transform.parent.gameObject;
            safeAreaParent.SetActive(false);
            
        }

        /// <summary>
        /// Waits one frame, then attaches pointer-enter audio to the tabs, the back button and
        /// controls inside child pages; Transform.Find also searches inactive children, so the rows
        /// hidden in Awake are still found.
        /// </summary>
        private IEnumerator SetButtonAudio()
        {
            yield return null;
            AudioSourceCommon.AttachPointEnterAudio(_aboutTab.transform);
            AudioSourceCommon.AttachPointEnterAudio(_themeSettingTab.transform);
            AudioSourceCommon.AttachPointEnterAudio(_cacheClearTab.transform);
            AudioSourceCommon.AttachPointEnterAudio(_downloadManagingTab.transform);
            AudioSourceCommon.AttachPointEnterAudio(_privacyTab.transform);
            AudioSourceCommon.AttachPointEnterAudio(transform.Find("Left/MoreSettings/Button"));
            AudioSourceCommon.AttachPointEnterAudio(transform.Find("Left/SafeAreaSetting/Button"));
            AudioSourceCommon.AttachPointEnterAudio(transform.Find("AboutPage/BtnCheckUpdate"));
            AudioSourceCommon.AttachPointEnterAudio(transform.Find("CachePage/BtnClearCache"));
            AudioSourceCommon.AttachPointEnterAudio(transform.Find("DownloadManager/PagePanel/LeftBtn"));
            AudioSourceCommon.AttachPointEnterAudio(transform.Find("DownloadManager/PagePanel/RightBtn"));
            AudioSourceCommon.AttachPointEnterAudio(transform.Find("Back"));
        }

        /// <summary>
        /// Moves the disabled marker to the tab for the current index. Example: About selected and
        /// index set to 1 makes Theme non-interactable, About interactable again, and stores Theme
        /// in _selectedTab. Returns early when the tab is unchanged, so repeated calls for one
        /// index do nothing. Expects OnPageStart to have set _selectedTab.
        /// </summary>
        private void SetBtnState()
        {
            var currentSelectedTab = GetSelectedTabByIndex();
            if (_selectedTab == currentSelectedTab) return;
            currentSelectedTab.interactable = false;
            _selectedTab.interactable = true;
            _selectedTab = currentSelectedTab;
        }

        /// <summary>
        /// Same action as the back button, for callers outside this class.
        /// </summary>
        public void Back()
        {
            BaseScene.BackEvent();
        }

        /// <summary>
        /// Re-enables every tab, then disables one: About when there is no saved state, otherwise
        /// the tab for the saved index, after adopting the saved state as PageState.
        /// </summary>
        public override void OnPageStart(SettingPageState savedState)
        {
            base.OnPageStart(savedState);
            _aboutTab.interactable = true;
            _themeSettingTab.interactable = true;
            _cacheClearTab.interactable = true;
            _downloadManagingTab.interactable = true;
            _privacyTab.interactable = true;
            if (savedState == null)
            {
                _selectedTab = _aboutTab;
                _selectedTab.interactable = false;
            }
            else
            {
                PageState = savedState;
                _selectedTab = GetSelectedTabByIndex();
                _selectedTab.interactable = false;
            }
        }

        public override void OnPageStop()
        {
        }

        /// <summary>
        /// Any index outside 0 to 4 falls back to the About tab.
        /// </summary>
        private Button GetSelectedTabByIndex() =>
            PageState.SelectedPageIndex switch
            {
                AboutTabIndex => _aboutTab,
                ThemeSettingTabIndex => _themeSettingTab,
                CacheClearTabIndex => _cacheClearTab,
                DownloadManagingTabIndex => _downloadManagingTab,
                PrivacyTabIndex => _privacyTab,
                _ => _aboutTab
            };

        /// <summary>
        /// Keeps the tab marker in step when a child page is reached by path rather than by a tab
        /// click; paths not listed leave the index and marker unchanged.
        /// </summary>
        public override void OnPageChange(string path, PageBundle bundle)
        {
            base.OnPageChange(path, bundle);
            if (path == "/SettingPage/AboutPage")
            {
                PageState.SelectedPageIndex = AboutTabIndex;
                SetBtnState();
            }
            else if (path == "/SettingPage/ThemePage")
            {
                PageState.SelectedPageIndex = ThemeSettingTabIndex;
                SetBtnState();
            }
            else if (path == "/SettingPage/CachePage")
            {
                PageState.SelectedPageIndex = CacheClearTabIndex;
                SetBtnState();
            }
            else if (path == "/SettingPage/DownloadManager")
            {
                PageState.SelectedPageIndex = DownloadManagingTabIndex;
                SetBtnState();
            }
            else if (path == "/SettingPage/PrivacyPage")
            {
                PageState.SelectedPageIndex = PrivacyTabIndex;
                SetBtnState();
            }
        }
    }
}
