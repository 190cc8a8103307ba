/*
 * Resets view state on each enable: in GVR mode outside VR it zeroes touch input and restores
 * player and camera rotations, then keeps the screen awake, restores all UI, clears the current
 * video detail and hides loading.
 */
using UnityEngine;

public class RecoveryUI : MonoBehaviour
{
    void OnEnable()
    {
        if (MonoSingleton<SDKGlobalManager>.Instance.sdkDefaultModel.ToString().Contains("GVR") 
            && !Global.GVR_IsVRMode)
        {
            Global.SingleModeTouchX = 0.0f;
            Global.SingleModeTouchY = 0.0f;
            MonoSingleton<SDKGlobalManager>.Instance.player.transform.rotation = Quaternion.Euler(Vector3.zero);
            if (MonoSingleton<SDKGlobalManager>.Instance.mainCamera.transform.parent.localRotation.x != 7)
            {
                // Parent gets a 7-degree rotation about X, with no yaw or roll.
                MonoSingleton<SDKGlobalManager>.Instance.mainCamera.transform.parent.localRotation = Quaternion.Euler(new Vector3(7f, 0, 0));
            }
            MonoSingleton<SDKGlobalManager>.Instance.mainCamera.transform.localRotation = Quaternion.identity;
        }


        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        MonoSingleton<UIMainCenter>.Instance.RecoveryAllUI();
        Global.playSceneCurrentVedioDetail = null;
        LoadingManager.Instance.LoadingSetActiv(false);
    }

    void OnDisable()
    {
        // Forces a garbage collection on each disable.
        System.GC.Collect();
    }
}
