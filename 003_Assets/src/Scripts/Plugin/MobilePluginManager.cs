/*
 * Wraps calls into the Android Java plugin and a few Android framework classes. Through it, Unity
 * code shows toasts, opens URLs, apps and activities, installs or removes packages, queries
 * device, storage, Wi-Fi and Bluetooth state, and tunes ExoPlayer instances. Most methods create a
 * plugin class wrapper through GetPlugManager, often fetch the current Unity activity through
 * GetActivity, make one static call by method name, and dispose both wrappers in using blocks. The
 * Java method names and arguments passed to CallStatic are looked up by name and argument types
 * through JNI at run time, so they must match the Java side exactly. Nothing is cached, and every
 * call builds fresh wrappers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using Model;
using Model.Response;
using Network;
using UI.Base;
using UnityEngine;
using Utils;

namespace Plugin
{
    public static class MobilePluginManager
    {
        #region 移动原生插件 (use this)
        private static bool _initFlag = false;
        /// <summary>
        /// toast消息
        /// </summary>
        /// <param name="msg">消息</param>
        public static void ShowToast(String msg)
        {
            // GetActivity hands ownership of the activity wrapper to this using block. The block
            // disposes it together with the plugin class once the call returns.
            using (AndroidJavaObject currentActivity = GetActivity())
            using (AndroidJavaClass pluginManager = GetPlugManager())
            {
                pluginManager.CallStatic("ShowToast", currentActivity, msg);
            }
        }

        /// <summary>
        /// 打开url
        /// </summary>
        public static void OpenUrl(String url)
        {
            using (AndroidJavaObject currentActivity = GetActivity())
            using (AndroidJavaClass pluginManager = GetPlugManager())
            {
                pluginManager.CallStatic("OpenUrl", currentActivity, url);
            }
        }

        /// <summary>
        /// 请求权限
        /// </summary>
        /// <param name="permission"></param>
        public static void RequestPermission(String permission, AndroidJavaRunnable callback)
        {
            using (AndroidJavaObject currentActivity = GetActivity())
            using (AndroidJavaClass pluginManager = GetPlugManager())
            {
                // The Unity delegate is wrapped in an AndroidPluginCallback proxy so Java code can
                // call back into it.
                AndroidPluginCallback mCallback = new AndroidPluginCallback{Runnable = callback};
                pluginManager.CallStatic("requestPermission", currentActivity, permission, mCallback);
            }
            
            // After the plugin request, Unity's own permission API is also asked for fine
            // location, whatever permission was passed in.
            UnityEngine.Android.Permission.RequestUserPermission("android.permission.ACCESS_FINE_LOCATION"); 
        }

        /// <summary>
        /// 安装游戏
        /// </summary>
        public static IEnumerator InstallApk(String path, AppInstalled appInstalled = null)
        {
            // Yielding null first delays the install by one frame when this runs as a Unity
            // coroutine.
            yield return null;
            InstallApkNormal(path);
        }

        public static void InstallApkNormal(String path)
        {
            using (AndroidJavaClass pluginManager = GetPlugManager())
            {
                // The plugin's boolean result is not returned to the caller.
                pluginManager.CallStatic<Boolean>("InstallApk", path);
            }
        }

        /// <summary>
        /// 调用下载服务，设置为静默方式安装
        /// </summary>
        public static IEnumerator SilentInstall(String path, AppInstalled appInstalled = null)
        {
            // Waits one frame and then runs InstallApk, which waits another frame, so the install
            // starts two frames after this coroutine begins.
            yield return null;
            yield return InstallApk(path);
        }

        public static void OpenApp(string packageName)
        {
            using (AndroidJavaObject currentActivity = GetActivity())
            using (AndroidJavaClass pluginManager = GetPlugManager())
            {
                pluginManager.CallStatic("OpenApp", currentActivity, packageName);
            }
        }

        /// <summary>
        /// 使用小平台标准静默卸载游戏
        /// </summary>
        public static void uninstallApp(string packageName)
        {
            using (AndroidJavaObject currentActivity = GetActivity())
            using (AndroidJavaClass pluginManager = GetPlugManager())
            {
                pluginManager.CallStatic("uninstallApp", currentActivity, packageName);
            }
        }

        public static void Open8kPlayer(String url)
        {
            // Shows a fixed toast instead of opening a player.
            UiElementManager.Toast("当前设备不支持该内容");
        }

        /// <summary>
        /// 应用是否安装
        /// </summary>
        /// <param name="packageName"></param>
        /// <param name="version"></param>
        /// <returns></returns>
        public static bool IsAppInstalled(String packageName, String version)
        {
            using (AndroidJavaClass pluginManager = GetPlugManager())
            {
                // Both the package name and the version string are forwarded to the plugin, and
                // the comparison between them happens on the Java side.
                return pluginManager.CallStatic<bool>("isAppInstalled", packageName, version);
            }
        }

        /// 获取应用版本
        public static String GetAppVersion(String packageName)
        {
            using (AndroidJavaClass pluginManager = GetPlugManager())
            {
                // Any exception from the Java call becomes a null return, so callers must check
                // for null.
                try
                {
                    return pluginManager.CallStatic<String>("getAppVersion", packageName);
                }
                catch (Exception e)
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// 获取Activity
        /// </summary>
        /// <returns></returns>
        private static AndroidJavaObject GetActivity()
        {
            // Only the UnityPlayer class wrapper is disposed here. The returned activity wrapper
            // belongs to the caller, and every caller in this class wraps it in using.
            using (AndroidJavaClass ajc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                AndroidJavaObject currentActivity = ajc.GetStatic<AndroidJavaObject>("currentActivity");
                return currentActivity;
            }
        }

        /// <summary>
        /// 获取插件全局定义类
        /// </summary>
        /// <returns></returns>
        public static AndroidJavaClass GetPlugManager()
        {
            // Each call returns a new wrapper that the caller owns, and each caller in this class
            // disposes it with using.
            AndroidJavaClass pluginManager = new AndroidJavaClass("com.selmelin.hy.vr.plugin.PluginManager");
            return pluginManager;
        }

        /// <summary>
        /// 日志
        /// </summary>
        /// <param name="str"></param>
        public static void Log(String str)
        {
            using (AndroidJavaClass IntentClass = new AndroidJavaClass("android.util.Log"))
            {
                // Writes through Android's Log.e at error level with a fixed tag, and the int it
                // returns is ignored.
                IntentClass.CallStatic<int>("e", "unity_log", str);
            }
        }

        /// <summary>
        /// 跳转Android应用
        /// </summary>
        /// <param name="packageName">包名</param>
        /// <param name="activityName">Activity路径</param>
        public static void OpenActivity(string packageName, string activityName)
        {
            using (AndroidJavaClass plugManager = GetPlugManager())
            {
                // This overload carries no extras. The dictionary overload below also passes true
                // and a Bundle.
                plugManager.CallStatic("OpenActivity", packageName, activityName);
            }
        }

        /// <summary>
        /// 修改exoPlayer缓冲区大小
        /// </summary>
        /// <param name="player"></param>
        /// <param name="size"></param>
        public static void SetExoPlayerBuffer(AndroidJavaObject player, int size)
        {
            // ExoPlayerUtils is a separate Java class from the plugin manager, so it is created
            // here directly rather than through GetPlugManager.
            using (AndroidJavaClass plugManager = new AndroidJavaClass("com.selmelin.hy.vr.plugin.ExoPlayerUtils"))
            {
                plugManager.CallStatic("changeBufferSize", player, size);
            }
        }

        /// <summary>
        /// 日志打印exoPlayer缓冲区大小
        /// </summary>
        /// <param name="player"></param>
        public static void LogExoPlayerBuffer(AndroidJavaObject player)
        {
            using (AndroidJavaClass plugManager = new AndroidJavaClass("com.selmelin.hy.vr.plugin.ExoPlayerUtils"))
            {
                plugManager.CallStatic("logExoPlayerBufferSize", player);
            }
        }

        /// <summary>
        /// 同步时钟Error监听设置
        /// </summary>
        /// <param name="player"></param>
        /// <param name="liveFlag">是否直播</param>
        public static void SetExoPlayerLiveError(AndroidJavaObject player, bool liveFlag)
        {
            using (AndroidJavaClass plugManager = new AndroidJavaClass("com.selmelin.hy.vr.plugin.ExoPlayerUtils"))
            {
                plugManager.CallStatic("initLiveErrorListener", player, liveFlag);
            }
        }

        /// <summary>
        /// Returns the plugin's answer directly. GetBluetoothState gives the finer-grained state
        /// codes.
        /// </summary>
        public static bool IsBlueToothEnable()
        {
            using (AndroidJavaClass plugManager = GetPlugManager())
            {
                return plugManager.CallStatic<bool>("isBlueToothEnable");
            }
        }

        /// <summary>
        /// 获取设备连网状态
        /// -1 :没连接
        /// 0 : 已连接
        /// </summary>
        /// <returns></returns>
        public static int GetWifiState()
        {
            // Any form of reachability, carrier data as well as LAN, reports 0. Only
            // NetworkReachability.NotReachable gives -1.
            return Application.internetReachability == NetworkReachability.NotReachable ? -1 : 0;
        }

        /// <summary>
        /// RegisterWifi and UnRegisterWifi forward to the plugin methods of the same name with no
        /// arguments, so any listener state lives on the Java side.
        /// </summary>
        public static void RegisterWifi()
        {
            using (AndroidJavaClass plugManager = GetPlugManager())
            {
                plugManager.CallStatic("registerWifi");
            }
        }

        public static void UnRegisterWifi()
        {
            using (AndroidJavaClass plugManager = GetPlugManager())
            {
                plugManager.CallStatic("unRegisterWifi");
            }
        }

        /// <summary>
        /// 获取设备sn
        /// </summary>
        /// <returns></returns>
        public static String GetDevicesSn()
        {
            using (AndroidJavaClass plugManager = GetPlugManager())
            {
                // After encryption, this serial is the guest_id that OauthDataSource sends for
                // guest logins.
                return plugManager.CallStatic<String>("getDeviceSN");
            }
        }

        /// <summary>
        /// 获取设备名称
        /// </summary>
        /// <returns></returns>
        public static String GetDevicesName()
        {
            // Returns a constant rather than querying the device. OauthDataSource sends it as
            // device_name in each token request except refresh.
            return "Android";
        }

        /// <summary>
        /// 获取应用Version
        /// </summary>
        /// <returns></returns>
        public static String GetAppVersionName()
        {
            using (AndroidJavaClass plugManager = GetPlugManager())
            {
                return plugManager.CallStatic<String>("getAppVersionName");
            }
        }

        /// <summary>
        /// Action Open
        /// </summary>
        /// <param name="action">Intent Action</param>
        public static void OpenAction(String action)
        {
            // IsNewSystemVersion is the constant false, so the plugin's OpenAction is the path
            // taken. StartToAction2 runs only if IsNewSystemVersion returns true.
            if (!IsNewSystemVersion())
            {
                using (AndroidJavaClass plugManager = GetPlugManager())
                {
                    // null is passed here where the overload below passes a Bundle of extras.
                    plugManager.CallStatic("OpenAction", action, null);
                }
            }
            else
            {
                StartToAction2(action);
            }
        }

        private static void StartToAction2(String action)
        {
            // Bypasses the plugin and builds an Android Intent for a fixed action and package. It
            // adds way and args extras, with args holding the requested action in a one-element
            // string array, and starts the intent as a service from the current activity.
            AndroidJavaClass ajc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject currentActivity = ajc.GetStatic<AndroidJavaObject>("currentActivity");
            AndroidJavaObject intent = new AndroidJavaObject("android.content.Intent", "pvr.intent.action.ADAPTER");
            intent.Call<AndroidJavaObject>("setPackage", "com.pvr.adapter");
            intent.Call<AndroidJavaObject>("putExtra", "way", 2);
            intent.Call<AndroidJavaObject>("putExtra", "args", new String[] { action });
            currentActivity.Call<AndroidJavaObject>("startService", intent);
        }

        /// <summary>
        /// Action Open
        /// </summary>
        /// <param name="action">Intent Action</param>
        /// <param name="dictionary">携带参数</param>
        public static void OpenAction(String action, Dictionary<String, String> dictionary)
        {
            using (AndroidJavaClass plugManager = GetPlugManager())
            using (AndroidJavaObject bundle = new AndroidJavaObject("android.os.Bundle"))
            {
                // Each pair becomes a string extra in the Bundle. A null dictionary throws here
                // before the plugin is called.
                foreach (var pair in dictionary)
                {
                    bundle.Call("putString", pair.Key, pair.Value);
                }

                plugManager.CallStatic("OpenAction", action, bundle);
            }
        }

        /// <summary>
        /// 跳转Android应用
        /// </summary>
        /// <param name="packageName">包名</param>
        /// <param name="activityName">Activity路径</param>
        /// <param name="dictionary">携带参数</param>
        public static void OpenActivity(string packageName, string activityName, Dictionary<String, String> dictionary)
        {
            using (AndroidJavaClass plugManager = GetPlugManager())
            using (AndroidJavaObject bundle = new AndroidJavaObject("android.os.Bundle"))
            {
                foreach (var pair in dictionary)
                {
                    bundle.Call("putString", pair.Key, pair.Value);
                }

                // The added true argument makes this a four-argument Java call, which is resolved
                // against a different OpenActivity overload than the two-argument version.
                plugManager.CallStatic("OpenActivity", packageName, activityName, true, bundle);
            }
        }

        /// <summary>
        /// 储存空间：[0]剩余，[1]总计，[2]已使用
        /// </summary>
        public static long[] QueryStorage()
        {
            using (AndroidJavaClass plugManager = GetPlugManager())
            {
                return plugManager.CallStatic<long[]>("queryStorage");
            }
        }

        /// <summary>
        /// 获取应用名称
        /// </summary>
        public static String GetAppName()
        {
            using (AndroidJavaClass plugManager = GetPlugManager())
            {
                return plugManager.CallStatic<String>("getAppName");
            }
        }

        public static String GetAppPackageName(String path)
        {
            using (AndroidJavaClass plugManager = GetPlugManager())
            {
                return plugManager.CallStatic<String>("getAppPackageName", path);
            }
        }

        public static String GetPackageName()
        {
            using (AndroidJavaClass plugManager = GetPlugManager())
            {
                return plugManager.CallStatic<String>("getPackageName");
            }
        }

        /**
 * 获取蓝牙状态
 * 
 * @return 状态码：0:off,1:disabled,2:enabling,3:on,4:disableing,5:无蓝牙
 */
        public static int GetBluetoothState()
        {
            using (AndroidJavaClass plugManager = GetPlugManager())
            {
                return plugManager.CallStatic<int>("getBluetoothState");
            }
        }

        public static void InitControllerService(bool startFlag)
        {
            using (AndroidJavaClass plugManager = GetPlugManager())
            {
                plugManager.CallStatic("initControllerService", startFlag);
            }
        }

        /// <summary>
        /// As with the Wi-Fi pair, Bluetooth registration state is kept by the plugin, not in this
        /// class.
        /// </summary>
        public static void RegisterBluetooth()
        {
            using (AndroidJavaClass plugManager = GetPlugManager())
            {
                plugManager.CallStatic("registerBluetooth");
            }
        }

        public static void UnRegisterBluetooth()
        {
            using (AndroidJavaClass plugManager = GetPlugManager())
            {
                plugManager.CallStatic("unRegisterBluetooth");
            }
        }

        /// <summary>
        /// Calls the plugin's Exit. This is separate from OauthDataSource.Exit, which ends the
        /// server session.
        /// </summary>
        public static void Exit()
        {
            using (AndroidJavaClass plugManager = GetPlugManager())
            {
                plugManager.CallStatic("Exit");
            }
        }

        public static void InitUiManager()
        {
            // Delegates to SsoUtil.Init, which sends the SSO app id and key to the Java SsoUtils
            // class.
            SsoUtil.Init();
        }

        /// <summary>
        /// Returns a fixed false, which makes OpenAction always use the plugin path.
        /// </summary>
        public static bool IsNewSystemVersion() => false;
        
        #endregion
    }
}
