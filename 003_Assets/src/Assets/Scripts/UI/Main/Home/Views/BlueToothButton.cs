/*
 * Home-screen button that opens the system Bluetooth settings action when clicked and shows a
 * disabled, enabled or connected icon. Registration with the plugin's Bluetooth receiver follows
 * enable, disable and application pause. Update polls the plugin state each frame and swaps the
 * texture only when the value changes.
 */
using Plugin;
using static Sdk.SdkHolder;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Main.Home.Views
{
    public class BlueToothButton : MonoBehaviour
    {
        private const string SettingsBlueToothAction = "pui.settings.action.BLUETOOTH_SETTINGS"; 
        public Texture disableIcon;
        public Texture enableIcon;
        public Texture connectionIcon;
        /// <summary>
        /// Starts at 0, which maps to the disabled icon set in Awake, so a first poll returning 0
        /// changes nothing.
        /// </summary>
        private int _blueToothState;
        private RawImage _image;

        private bool _registerFlag;

        private void Awake()
        {
            GetComponent<Button>().onClick.AddListener(GotoSettingBlueTooth);
            _image = transform.Find("RawImage").GetComponent<RawImage>();
            _image.texture = disableIcon;
            
            GetComponent<Button>().onClick.AddListener(() =>
            {
                MobilePluginManager.OpenAction(SettingsBlueToothAction);
            });
            AudioSourceCommon.AttachPointEnterAudio(transform);
        }

        private void OnEnable()
        {
            UpdateReceiverState(true);
        }

        private void OnDisable()
        {
            UpdateReceiverState(false);
        }

        void OnApplicationPause(bool pauseStatus)
        {
            // Pausing unregisters and resuming registers again, through the same guard.
            UpdateReceiverState(!pauseStatus);
        }

        /// <summary>
        /// Keeps RegisterBluetooth and UnRegisterBluetooth calls paired: a second register, or an
        /// unregister with nothing registered, returns early via _registerFlag.
        /// </summary>
        private void UpdateReceiverState(bool register)
        {
            if (register)
            {
                if (_registerFlag)
                {
                    return;
                }

                _registerFlag = true;
                MobilePluginManager.RegisterBluetooth();
            }
            else
            {
                if (!_registerFlag)
                {
                    return;
                }

                _registerFlag = false;
                MobilePluginManager.UnRegisterBluetooth();
            }
        }

        private void Update()
        {
            int blueTooth = MobilePluginManager.GetBluetoothState();
            if (blueTooth == _blueToothState) return;
            _blueToothState = blueTooth;
            // 1 shows the enabled icon, 2 the connected icon, and any other value the disabled
            // icon.
            if (_blueToothState == 1)
            {
                _image.texture = enableIcon;
            }
            else if (_blueToothState == 2)
            {
                _image.texture = connectionIcon;
            }
            else
            {
                _image.texture = disableIcon;
            }
        }

        private void GotoSettingBlueTooth()
        {
        }
    }
}
