/*
 * Home-screen button that opens the controller settings action when clicked and shows an enabled
 * or disabled icon. Update polls the SDK each frame and picks the texture from whether a
 * controller is connected. When the SDK reports a controller at Start, a connection listener is
 * added, and it is removed again in OnDestroy.
 */
using Plugin;
using Sdk;
using static Sdk.SdkHolder;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Main.Home.Views
{
    public class ControllerButton : MonoBehaviour
    {
        private const string SettingsHandleAction = "pui.settings.action.CONTROLLER_SETTINGS";
        public Texture disableIcon;
        public Texture enableIcon;

        private bool _controllerEnable;

        private RawImage _image;
        private bool _isHasController;
        /// <summary>
        /// Held in a field so the same delegate instance is passed to both the add and the remove
        /// call.
        /// </summary>
        private ControllerConnectListener _listener;

        private void Awake()
        {
            GetComponent<Button>().onClick.AddListener(GotoControllerSetting);
            _image = transform.Find("RawImage").GetComponent<RawImage>();
            _image.texture = disableIcon;

            _listener = ControllerConnectChanged;
            GetComponent<Button>().onClick.AddListener(() =>
           {
               MobilePluginManager.OpenAction(SettingsHandleAction);
           });

            AudioSourceCommon.AttachPointEnterAudio(transform);;
        }


        void Start()
        {
            if (Sdk.SdkHolder.Sdk.HasController())
            {
                Sdk.SdkHolder.Sdk.AddControllerConnectListener(_listener);
                // Records that the listener was added, so OnDestroy removes it only in that case.
                _isHasController = true;
            }
        }

        private void OnDestroy()
        {
            if (_isHasController)
            {
                Sdk.SdkHolder.Sdk.RmControllerConnectListener(_listener);
                _isHasController = false;
            }
        }

        private void ControllerConnectChanged(bool connect)
        {
            _controllerEnable = connect;
        }


        private void ServiceStartSuccess()
        {
            // Counts as connected if either controller slot, 0 or 1, reports Connected.
            if (SdkHolder.Sdk.GetControllerState(0) == CtrlState.Connected ||
                SdkHolder.Sdk.GetControllerState(1) == CtrlState.Connected)
            {
                _controllerEnable = true;
            }
            else
            {
                _controllerEnable = false;
            }
        }

        private void ControllerStateListener(string data)
        {
            if (SdkHolder.Sdk.GetControllerState(0) == CtrlState.Connected ||
                SdkHolder.Sdk.GetControllerState(1) == CtrlState.Connected)
            {
                _controllerEnable = true;
            }
            else
            {
                _controllerEnable = false;
            }
        }

        private void Update()
        {
            // The texture is assigned on every frame, not only when the connection state changes.
            if (Sdk.SdkHolder.Sdk.IsControllerConnected())
            {
                _image.texture = enableIcon;
            }
            else
            {
                _image.texture = disableIcon;
            }
        }

        private void GotoControllerSetting()
        {
        }
    }
}
