/*
 * Shows the app name and version on the about screen and lets the user start an update check.
 * Awake caches the version text, the name text and the check button, and wires the button to
 * CheckUpdate. OnPageStart fills the version from the saved state. The button only calls
 * AppUpdatePage.CheckUpdate when WifiSettingButton.GetWifiState returns zero or more; otherwise it
 * shows the network alert.
 */
using Plugin;
using UI.Base;
using UI.Main.Home.MainDownload;
using UI.Main.Home.Update;
using UI.Main.Home.Views;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Main.Home.Setting
{
    /// <summary>
    /// 关于页面
    /// </summary>
    public class AboutPage : BasePage<AboutPageState>
    {
        public const string Path = "/SettingPage/AboutPage";
        /// <summary>
        /// 自定义弹出框
        /// </summary>
        public GameObject customDialog;

        private Text _textVersion; // 版本文本

        private Button _buttonCheckUpdate; // 检测升级按钮

        /// <summary>
        /// Put before the version name in OnPageStart, so the label reads as this prefix followed
        /// by the plugin's version name.
        /// </summary>
        private string _versionPrefix = "版本号:"; // 前缀
        
        private Text _appName; // 应用名称

        // Use this for initialization
        private void Awake()
        {
            base.Awake();
            _textVersion = transform.Find("TextVersion").GetComponent<Text>();
            _appName     = transform.Find("AppNameText").GetComponent<Text>();
            _buttonCheckUpdate = transform.Find("BtnCheckUpdate").GetComponent<Button>();
            _buttonCheckUpdate.onClick.AddListener(CheckUpdate);
        }

        public override void OnPageStart(AboutPageState savedState)
        {
            // With no saved state, the version comes straight from the plugin through
            // GetPageState. The app name below is read live from the plugin either way.
            if (savedState == null)
            {
                savedState = GetPageState();
            }

            _textVersion.text = _versionPrefix + savedState.vrVersion;
            _appName.text     = MobilePluginManager.GetAppName();
        }

        protected override AboutPageState GetPageState()
        {
            return new AboutPageState()
            {
                vrVersion = GetVrVersion(),
            };
        }

        protected string GetVrVersion()
        {
            return MobilePluginManager.GetAppVersionName();
        }
        
        public void CheckUpdate()
        {
            if (WifiSettingButton.GetWifiState() >= 0)
            {
                AppUpdatePage.CheckUpdate(this,true);
                return;
            }

            WifiSettingButton.ShowNetworkAlert();
        }
    }
}
