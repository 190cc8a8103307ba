using UnityEngine;

namespace Sdk
{
    // The device SDK the program runs on: the phone's Mobile.MobileSdkImp, made on first use and kept across scenes.
    public static class SdkHolder
    {
        private static ISdkInterface _sdk;

        public static ISdkInterface Sdk
        {
            get
            {
                if (_sdk == null)
                {
                    var go = new GameObject("MobileSdk");
                    Object.DontDestroyOnLoad(go);
                    go.AddComponent<Mobile.MobileSdkImp>().camera.gameObject.AddComponent<Mobile.RotateCamera>(); // the phone's look-around
                }
                return _sdk;
            }
            set => _sdk = value;
        }
    }

    public interface ISdkInterface
    {
        bool IsEnterClick();
        bool IsCancelClick();
        bool IsHomeKeyDown();
        bool IsHomeKeyUp();
        bool HasController();
        bool IsControllerConnected();
        CtrlState GetControllerState(int index);
        void AddControllerConnectListener(ControllerConnectListener listener);
        void RmControllerConnectListener(ControllerConnectListener listener);
        bool Is6Dof();
        Camera GetMainCamera();
        Camera GetLeftEyeCamera();
        Camera GetRightEyeCamera();
        Ray GetCameraRay();
        Quaternion GetCameraRotation();
        void SetHeadPose(Quaternion orientation);
        void SetHeadSetEnable(bool enable);
        int GetLightLevel();
        void SetLightLevel(int level);
        int GetMaxVolumeNumber();
        int GetCurrentVolumeNumber();
        void SetVolumeNum(int value);
        void InitBatteryVolClass();
        void StartBatteryReceiver(string gameObjectName);
    }

    public enum CtrlState
    {
        Connected,
        Error
    }

    public delegate void ControllerConnectListener(bool connected);

    // The phone's battery receiver reports "level,charging" here; it goes to the battery icon on the named object.
    public class BatteryCallBack : AndroidJavaProxy
    {
        private readonly string _gameObjectName;

        public BatteryCallBack(string gameObjectName) : base("com.selmelin.hy.vr.plugin.receiver.PowerConnectionReceiver$CallBack")
        {
            _gameObjectName = gameObjectName;
        }

        public void onBatteryChanged(string state) =>
            GameObject.Find(_gameObjectName)?.GetComponent<UI.Main.Home.Views.BatteryIcon>()?.setBattery(state);
    }

    public static class SSoConstants
    {
        // The China Mobile one-key login app id and key are issued to the publisher; none is in the repository.
        public const string SSoAppId = "";
        public const string SSoAppKey = "";
    }
}
