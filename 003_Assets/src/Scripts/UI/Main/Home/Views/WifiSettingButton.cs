/*
 * Shows a Wi-Fi strength icon on a button and opens the Android Wi-Fi settings screen when the
 * button is clicked. While enabled, it keeps the plugin's Wi-Fi listener registered and reads the
 * state about every two seconds. It maps that state to one of four textures and notifies static
 * subscribers when connectivity appears or disappears. The last state is static, so all instances
 * share it, and only the first instance to see a change raises the event.
 */
using Plugin;
using UI.Base;
using UI.Main.Home.MainDownload;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Main.Home.Views
{
    public class WifiSettingButton : MonoBehaviour
    {
        public delegate void WifiAction(int state);

        /// <summary>
        /// Static, so handlers added through AddWifiStateAction stay attached across instances and
        /// receive the new state value.
        /// </summary>
        private static event WifiAction _WifiActions;

        private const string SettingsWifiAction = "android.settings.WIFI_SETTINGS";
        public Texture wifiIconDisable;
        public Texture wifiIconLevel1;
        public Texture wifiIconLevel2;
        public Texture wifiIconLevel3;
        private RawImage _image;

        private int _wifiLevel = -1;

        /// <summary>
        /// Negative values mean no connection; starting at -1 makes a first non-negative reading
        /// count as a change.
        /// </summary>
        private static int _wifiState = -1;

        private float intervalTime = 0;

        public static void AddWifiStateAction(WifiAction action)
        {
            _WifiActions += action;
        }

        public static int GetWifiState()
        {
            return MobilePluginManager.GetWifiState();
        }

        private void Awake()
        {
            GetComponent<Button>().onClick.AddListener(GotoWifiSetting);
            _image = transform.Find("RawImage").GetComponent<RawImage>();
            _image.texture = wifiIconDisable;
        }

        private void OnEnable()
        {
            MobilePluginManager.RegisterWifi();
        }

        private void OnDisable()
        {
            MobilePluginManager.UnRegisterWifi();
        }

        private void Update()
        {
            // Polls once intervalTime exceeds two seconds, so the first refresh comes only after
            // that and the icon stays disabled until then.
            if (intervalTime > 2)
            {
                RefreshWifi();
                intervalTime = 0;
            }

            intervalTime += Time.deltaTime;
        }

        private void RefreshWifi()
        {
            var nowWifi = MobilePluginManager.GetWifiState();
            if (nowWifi == _wifiState)
            {
                RefreshWifiButton();
                return;
            }

            // True only when the sign flips, e.g. -1 to 40 or 40 to -1; a change from 40 to 60
            // just updates the icon.
            var trigger = nowWifi < 0 && _wifiState >= 0 || _wifiState < 0 && !(nowWifi < 0);
            _wifiState = nowWifi;
            RefreshWifiButton();
            if (trigger)
            {
                _WifiActions?.Invoke(_wifiState);
            }
        }

        private void RefreshWifiButton()
        {
            var icon = 0;
            // Buckets: 0–30 gives one bar, 31–50 two, above 50 three, and negative is disabled;
            // the texture is reassigned only when the bucket changes.
            if (_wifiState >= 0 && _wifiState <= 30)
            {
                icon = 1;
            }
            else if (_wifiState > 30 && _wifiState <= 50)
            {
                icon = 2;
            }
            else if (_wifiState > 50)
            {
                icon = 3;
            }
            else
            {
                icon = 0;
            }

            if (icon != _wifiLevel)
            {
                _wifiLevel = icon;
                Texture texture = null;
                switch (_wifiLevel)
                {
                    case 1:
                        texture = wifiIconLevel1;
                        break;
                    case 2:
                        texture = wifiIconLevel2;
                        break;
                    case 3:
                        texture = wifiIconLevel3;
                        break;
                    default:
                        texture = wifiIconDisable;
                        break;
                }

                _image.texture = texture;
            }
        }

        public static void GotoWifiSetting()
        {
            Debug.Log("GotoWifiSetting");
            MobilePluginManager.OpenAction(SettingsWifiAction);
        }

        public static void ShowNetworkAlert()
        {
            UiElementManager.ShowDialog("设备未连接网络，请检查网络设置", "确定");
        }
    }
}
