/*
 * Mobile implementation of ISdkInterface that registers itself as SdkHolder.Sdk in Awake, requests
 * 90 fps and sets the network terminal code. Camera queries all return the one assigned camera,
 * and input queries read the left mouse button and the Escape key, gated by
 * CustomInputModule.CameraMoveFlag. Volume, brightness and battery go through Android Java plugin
 * classes. Controller, headset and 6DoF methods return fixed answers or have empty bodies,
 * reporting no controller and no 6DoF.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Sdk;
using Tool;
using UI.Player.New.View;
using Data;
using Plugin;
using static Plugin.MobilePluginManager;

namespace Mobile
{
    public class MobileSdkImp : MonoBehaviour, ISdkInterface
    {

        /// <summary>
        /// Scene objects run Awake before any Start, so other scripts can read SdkHolder.Sdk and
        /// the terminal code from their Start onward.
        /// </summary>
        void Awake()
		{
            Application.targetFrameRate = 90;

			SdkHolder.Sdk = this;

            init();
		}

        public void init(){
            Network.NetworkHelper.terminal_code = "luoyanandroid";
        }

        /// <summary>
        /// These public fields are serialized by Unity and have to be assigned in the scene,
        /// because every camera getter uses camera directly.
        /// </summary>
        public  Transform headsetTransform;
        public  Transform sdkTransform;
        public Camera camera;

        public Ray GetCameraRay()
        {
            // Viewport (0.5, 0.5) is the centre of the view, so the ray goes straight out through
            // the middle of the screen, and this call does not use the z value.
            var ray = camera.ViewportPointToRay(new Vector3(0.5f, 0.5f, 0));
                
            return ray;
        }
        

        public Camera GetMainCamera()
        {
            return camera;
        }

        /// <summary>
        /// Both eye getters return the same camera as GetMainCamera, since there is only one camera
        /// here.
        /// </summary>
        public Camera GetLeftEyeCamera()
        {
            return camera;
        }

        public Camera GetRightEyeCamera()
        {
            return camera;
        }


        public Transform GetSdkTransform()
        {
            return sdkTransform;
        }

        public Transform GetHeadSetTransform()
        {
            return headsetTransform;
        }




        /// <summary>
        /// State is Error and the main controller index is -1, matching HasController and
        /// IsControllerConnected, which both return false.
        /// </summary>
        public CtrlState GetControllerState(int index)
        {
            return CtrlState.Error;
        }

        public int GetMainController()
        {
            return -1;
        }

        public int GetMaxVolumeNumber(){
            // Each call opens the plugin class in a using block, so the Java class reference is
            // disposed right after the static call.
            using (AndroidJavaClass pluginClass = GetPlugManager())
            {
                return pluginClass.CallStatic<int>("getMaxVolumeNumber");
            }
        }

        public int GetCurrentVolumeNumber(){
            using (AndroidJavaClass pluginClass = GetPlugManager())
            {
                return pluginClass.CallStatic<int>("getCurrentVolumeNumber");
            }
        }

        public Boolean HasController()
        {
            return false;
        }

        public Boolean IsControllerConnected()
        {
            return false;
        }


        public Quaternion GetCameraRotation()
        {
            return camera.transform.rotation;
        }

        


        public void SetGameObject(GameObject gameObject)
        {
        }

        public void SetHeadPose(Quaternion orientation)
        {
        }

        public void SetHeadPose(Vector3 position, Quaternion orientation)
        {
        }


        public void SetHeadSetEnable(Boolean enable)
        {
        }
        public void SetRayCasterEnable(Transform transform1, bool enable)
        {
        }
        public void SetVolumeNum(int value)
        {
            using (AndroidJavaClass pluginClass = GetPlugManager())
            {
                pluginClass.CallStatic("setVolumeNum", value);
            }
        }
       

        public void SetLightLevel(int level){
            using (AndroidJavaClass pluginClass = GetPlugManager())
            {
                pluginClass.CallStatic("setScreenBrightnessValue", level);
            }
        }

        public int GetLightLevel(){
            using (AndroidJavaClass pluginClass = GetPlugManager())
            {
                return pluginClass.CallStatic<int>("getLightLevel");
            }
        }

        public void AddUiScript(GameObject gameObject)
        {
    
        }

        public void AddUiScript2(GameObject gameObject)
        {
           
        }

        public Boolean IsEnterClick()
        {
            // True only on the frame the left button is released while the camera is not moving
            // and SystemButtonBackground.FocusFlag is false, so a release at the end of a camera
            // drag returns false.
            return !CustomInputModule.CameraMoveFlag && !UI.Player.New.View.SystemButtonBackground.FocusFlag && Input.GetMouseButtonUp(0);
        }

        public Boolean IsHeaderEnterClick()
        {
            // Same as IsEnterClick but without the FocusFlag check, so it can fire while that flag
            // is set.
            return !CustomInputModule.CameraMoveFlag && Input.GetMouseButtonUp(0);
        }

        public Boolean IsControllerEnterClick()
        {
            return !CustomInputModule.CameraMoveFlag && Input.GetMouseButtonUp(0);
        }

        public Boolean IsCancelClick()
        {
            // GetKeyDown is true only on the frame of the press, and on Android the back button
            // maps to Escape.
            return Input.GetKeyDown(KeyCode.Escape);
        }

        public Boolean IsHeaderCancelClick()
        {
            return Input.GetKeyDown(KeyCode.Escape);
        }

        public Boolean IsControllerCancelClick()
        {
            return false;
                
        }

        public Boolean IsHomeKeyDown()
        {
            return false;
        }

        public Boolean IsHomeKeyUp()
        {
            return false;
        }

        public Boolean HmdOnlyrot()
        {
            return false;
        }


        /// <summary>
        /// Static, so one callback is shared by every instance, and only the name from the first
        /// StartBatteryReceiver call is used.
        /// </summary>
        static BatteryCallBack batteryCallBack;

        public void InitBatteryVolClass(){
            
        }

        public void StartBatteryReceiver(string name){
            // The first call creates the callback and hands it to the Java receiver. Later calls
            // skip that step and ask the receiver to updateState, so a second call with another
            // name only refreshes the state.
            if(batteryCallBack == null){
                batteryCallBack = new BatteryCallBack(name);
                using (AndroidJavaClass PowerConnectionReceiver = new AndroidJavaClass("com.selmelin.hy.vr.plugin.receiver.PowerConnectionReceiver")) {
                    PowerConnectionReceiver.CallStatic("setCallBack", batteryCallBack);
                }
            }else{
                using (AndroidJavaClass PowerConnectionReceiver = new AndroidJavaClass("com.selmelin.hy.vr.plugin.receiver.PowerConnectionReceiver")) {
                    PowerConnectionReceiver.CallStatic("updateState");
                }
            }
        }

        public void StartAudioReceiver(string name){
           
        }

        public void AddControllerConnectListener(ControllerConnectListener listener)
        {
        }

        public void RmControllerConnectListener(ControllerConnectListener listener)
        {
        }

        public Boolean Is6Dof()
        {
            return false;
        }
    }
}
