/*
 * Switches a cardboard camera rig between a stereo VR mode and a single-view cinema mode, and can
 * steer the single-view camera from the gyroscope. SetMode resets the player rotation, raises
 * ChangeModeEvent with "start", then starts two coroutines side by side. SetDevices loads the XR
 * device, while Chenge swaps the child rig prefab, rewires the subtitle text, saves the mode and
 * raises "end". Awake builds the first rig from Global.GVR_IsVRMode. An optional Java UI-layer
 * object provides a button callback that is re-registered on focus and after entering VR.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.XR;
using TMPro;

public class GVRModeController : MonoBehaviour
{
    /// <summary>
    /// Called with "start" before a switch and "end" after it. "end" comes a frame after Chenge
    /// starts, which can be before SetDevices has finished loading the device.
    /// </summary>
    public Action<string, bool> ChangeModeEvent;

    public Action PlayerSceneSwitchVR;

    public GameObject singleObjPrefab;
    public GameObject doudleObjPrefab;

    /// <summary>
    /// Gates gyroscope steering in Update; written only at the end of Chenge.
    /// </summary>
    private bool isVRMode = true;

    [HideInInspector] public bool isOpenGyroscope = false;

    private EGyroInputType gyroInputType;

    /// <summary>
    /// 陀螺仪偏移量
    /// </summary>
    private Vector3 gyroInput = Vector3.zero;

    /// <summary>
    /// 陀螺仪欧拉角
    /// </summary>
    [HideInInspector]
    public Vector3 curEuler = Vector3.zero;

    /// <summary>
    /// Stays null when the Java class cannot be created; each use is wrapped in try, so the
    /// controller still works without it.
    /// </summary>
    AndroidJavaObject iwatchUiLayer;
    private void Awake()
    {
        try
        {
            iwatchUiLayer = new AndroidJavaObject("com.google.vr.cardboard.IWatchUiLayer");
        }
        catch (System.Exception)
        {

        }
        RegisterAndroid();
        // Builds the rig for the saved mode without loading an XR device, because SetDevices only
        // runs through SetMode.
        StartCoroutine(Chenge(Global.GVR_IsVRMode));
    }

    /// <summary>
    /// Ignores its argument and always switches to the single-view mode.
    /// </summary>
    public void OnNakedEyeCallBack(string c)
    {
        Debug.Log("    安卓回调");
        SetMode(false);
    }

    private void RegisterAndroid()
    {
        try
        {
            iwatchUiLayer.Call("initButtonCallback");
        }
        catch (System.Exception)
        {
            
        }
    }

    /// <summary>
    /// 设置模式
    /// </summary>
    /// <param name="enabled">true=VR，false=影院，切换时状态取反</param>
    public void SetMode(bool enabled)
    {
        if (MonoSingleton<SDKGlobalManager>.Instance.player != null)
        {
            MonoSingleton<SDKGlobalManager>.Instance.player.transform.rotation = Quaternion.Euler(Vector3.zero);
        }
        if (ChangeModeEvent != null)
        {
            ChangeModeEvent("start", enabled);
        }
        // The two coroutines are independent, and neither waits for the other.
        StartCoroutine(SetDevices(enabled));
        StartCoroutine(Chenge(enabled));
        
    }

    private IEnumerator SetDevices(bool enabled)
    {
        if (enabled)
        {
            // Assumes the XR settings list the cardboard device at index 1 and None at index 0; a
            // shorter list throws IndexOutOfRangeException. If the loaded name never matches, the
            // wait never ends and the steps after it never run.
            XRSettings.LoadDeviceByName(XRSettings.supportedDevices[1].ToString());
            yield return new WaitUntil(() => { return XRSettings.loadedDeviceName == "cardboard"; });
        }
        else
        {
            XRSettings.LoadDeviceByName(XRSettings.supportedDevices[0].ToString());
            yield return new WaitUntil(() => { return XRSettings.loadedDeviceName == "None"; });
        }
        yield return null;
        // Set to true in both modes, one frame after the device name matches.
        XRSettings.enabled = true;
        if (enabled)
        {
            RegisterAndroid();
        }
    }

    /// <summary>
    /// 切换前后景VR原生平台GameObject开关 & 切换Player内VR/影院场景 & 抛出切换前后场景事件
    /// </summary>
    /// <param name="enabled">切换前：前景GVR开启，后景OFF，enabled = true。
    /// 切换后：前景GVR关闭，后景TEX开启，enabled = false</param>
    /// <returns></returns>
    private IEnumerator Chenge(bool enabled)
    {
        // Destroy takes effect at the end of the frame, so the old rig still exists while the new
        // one is instantiated; the names given below are how the next call finds them.
        if (this.transform.Find("GVRDouble") != null)
        {
            Destroy(this.transform.Find("GVRDouble").gameObject);
        }
        if (this.transform.Find("GVRSingle") != null)
        {
            Destroy(this.transform.Find("GVRSingle").gameObject);
        }

        GameObject gameobj;
        //如果enabled == true 表示切换成VR，显示双眼
        if (enabled)
        {
            gameobj = Instantiate(doudleObjPrefab, this.transform);
            gameobj.name = "GVRDouble";
            GvrCardboardHelpers.Recenter();
        }
        else
        {
            gameobj = Instantiate(singleObjPrefab, this.transform);
            gameobj.name = "GVRSingle";
            if (SceneManager.GetActiveScene().name.Contains("IMAX"))
            {
                gameobj.transform.localRotation = Quaternion.identity;
            }

        }
        yield return null;
        // Main Camera/Subtitle must exist in both prefabs, and the player must be non-null here,
        // which SetMode checks but this line does not. Otherwise a NullReferenceException ends the
        // coroutine before the mode is saved and "end" is raised.
        MonoSingleton<SDKGlobalManager>.Instance.player.GetComponent<SubtitleManager>().subtitleText = gameobj.transform.Find("Main Camera/Subtitle").GetComponent<TextMeshProUGUI>();
        isVRMode = enabled;
        Global.GVR_IsVRMode = enabled;
        if (ChangeModeEvent != null)
        {
            ChangeModeEvent("end", enabled);
        }
    }

    /// <summary>
    /// 陀螺仪控制
    /// </summary>
    /// <param name="isGyroscope">是否开启陀螺仪</param>
    public void GyroscopeController(bool isGyroscope)
    {
        Debug.Log("陀螺仪--" + isGyroscope);

        if (isGyroscope)
        {
            Debug.Log("陀螺仪更新频率:" + Input.gyro.updateInterval);
            // The camera's current angles seed curEuler, which UpdateCamera then accumulates into;
            // an interval of 0.03 s asks for about 33 gyro updates per second.
            curEuler = MonoSingleton<SDKGlobalManager>.Instance.mainCamera.transform.rotation.eulerAngles;
            Input.gyro.updateInterval = 0.03f;
        }

        Input.gyro.enabled = isGyroscope;
        isOpenGyroscope = isGyroscope;
        // Player and camera rotations are cleared both when the gyro is enabled and when it is
        // disabled.
        if (MonoSingleton<SDKGlobalManager>.Instance.player != null)
        {
            MonoSingleton<SDKGlobalManager>.Instance.player.transform.rotation = Quaternion.Euler(Vector3.zero);
            MonoSingleton<SDKGlobalManager>.Instance.mainCamera.transform.rotation = Quaternion.identity;
        }
    }

    private void Update()
    {
        if (MonoSingleton<SDKGlobalManager>.Instance.sdkDefaultModel.ToString().Contains("GVR"))
        {
            if (Input.GetKeyDown(KeyCode.Mouse1))
            {
                SetMode(false);
            }
        }

        if (isOpenGyroscope && !isVRMode)
        {
            gyroInput = SetGyrScopeType(EGyroInputType.RotateRate);
            gyroInput = gyroInput * 1.0f;
            UpdateCamera();
        }

        // Screen orientation follows whichever landscape side the device reports; portrait, flat
        // or unknown readings leave it unchanged.
        if (Input.deviceOrientation == DeviceOrientation.LandscapeLeft)
        {
            if (Screen.orientation != ScreenOrientation.LandscapeLeft)
            {
                Screen.orientation = ScreenOrientation.LandscapeLeft;
            }
        }
        else if (Input.deviceOrientation == DeviceOrientation.LandscapeRight)
        {
            if (Screen.orientation != ScreenOrientation.LandscapeRight)
            {
                Screen.orientation = ScreenOrientation.LandscapeRight;
            }
        }
    }

    protected Vector3 SetGyrScopeType(EGyroInputType eGyroInputType)
    {
        // Any enum value not listed below returns Vector3.zero.
        Vector3 accelation = Vector3.zero;
        switch (eGyroInputType)
        {
            case EGyroInputType.RotateRate:
                accelation = Input.gyro.rotationRate;
                break;
            case EGyroInputType.RotateRateUniased:
                accelation = Input.gyro.rotationRateUnbiased;
                break;
            case EGyroInputType.UserAcceleration:
                accelation = Input.gyro.userAcceleration;
                break;
        }
        return accelation;
    }

    protected void UpdateCamera()
    {
        // Each frame adds the negated x and y rates as-is and drops z. For example, a rotationRate
        // of (0.5, -0.2, 0.1) moves curEuler by (-0.5, 0.2, 0) degrees that frame.
        var temp = new Vector3(-gyroInput.x, -gyroInput.y, 0f);

        curEuler += temp;

        MonoSingleton<SDKGlobalManager>.Instance.mainCamera.transform.rotation = Quaternion.Euler(curEuler);

    }

    private void OnApplicationPause(bool pause)
    {
        
    }

    private void OnApplicationFocus(bool focus)
    {
        // Re-registers the Java button callback each time the application regains focus.
        if (focus)
        {
            RegisterAndroid();
            Debug.Log("重新注册了");
        }
    }
}
