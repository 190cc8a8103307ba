/*
 * Wraps a set of Java helper classes and the current Unity Android activity behind static C#
 * methods for network state, volume, brightness, date, hashing, key-value storage, device info,
 * HTTP, AES and app download and install calls. Init runs as an IModule hook and has to come
 * first, because the wrappers dereference the static fields it fills and many pass the activity as
 * their first Java argument. Update polls GetNetworkState every frame through CheckNetwork.
 * CheckNetwork runs a small state machine over s_isConnecting and s_isReconnecting: it shows a
 * retry box when the network is lost, and fires ReconnectNetworkDlgt once the HTTP and VSP
 * interfaces both report Waiting. The battery level arrives later through ElectricityCallback and
 * is stored in a static field.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using PriteTo.StanderMobile.Interface;
using PriteTo.StanderMobile.Data;

namespace PriteTo.StanderMobile.AndroidInterface
{
    public class AndroidInterface : IModule
    {
        /// <summary>
        /// Current activity taken from UnityPlayer; passed to the Java helpers as their Android
        /// Context and used by SetScreenBrightnessAdjust to reach the window.
        /// </summary>
        private static AndroidJavaObject mContext;                              // Unity启动对象
        private static AndroidJavaObject networkUtil;                           // 网络工具对象
        private static AndroidJavaObject beightn;                               // 亮度获取工具
        private static AndroidJavaObject volume;                                // 音量工具
        private static AndroidJavaObject dateUtil;                              // 日期工具
        /// <summary>
        /// Created once in Init and handed to the battery broadcast subscription; keeping it in a
        /// static field keeps a C# reference to the proxy that Java calls back into.
        /// </summary>
        private static ElectricityCallback mCallback;                           // 电量回调
        private static AndroidJavaObject pluginClass;                           // 电量订阅工具
        private static AndroidJavaObject md5class;                              // md5加密工具
        private static AndroidJavaObject connectUtil;                           // 网速监听类
        private static AndroidJavaObject macUtils;                              // mac获取工具类
        private static AndroidJavaObject spUtils;                               // 安卓本地缓存数据工具类
        private static AndroidJavaObject deviceInformation;                     // 设备信息读取工具类
        private static AndroidJavaObject intentUtil;                            // 安卓意图工具类
        /// <summary>
        /// Stays null until the first battery callback after GetElectricQuantity, then holds only
        /// the text before the first '*' of that callback.
        /// </summary>
        private static string mElectricQuantity = null;                         // 当前电量
        /// <summary>
        /// True while CheckNetwork is watching for a loss; false from the moment the no-network box
        /// is shown until recovery finishes or TryAgain sets it back.
        /// </summary>
        public static bool s_isConnecting = true;                               // 判断是否在检测网络
        private static AndroidJavaObject restHttpclient;                        // JavaRest请求工具类
        private static AndroidJavaObject httpUtils;                             // 安卓Http请求工具类
        private static AndroidJavaObject aes;                                   // 安卓端的AES加解密工具类
        private static AndroidJavaObject gvrupdata;                             // 安卓端下载更新工具类GVR
        private static AndroidJavaObject picoupdata;                            // 安卓端下载更新工具类Pico

        // 记录重连次数
        public static int s_reconnectionTimes = 0;
        // 处于断网恢复标记
        public static bool s_isReconnecting = false;
        public delegate void ReconnectNetworkDelegate();
        /// <summary>
        /// Invoked once per completed recovery in CheckNetwork, after the box is cleared and
        /// s_reconnectionTimes is increased; when null the call is skipped.
        /// </summary>
        public static ReconnectNetworkDelegate ReconnectNetworkDlgt;

        public AndroidInterface()
        {
        }

        /// <summary>
        /// 初始化
        /// </summary>
        public override void Init()
        {
            // The activity has to be fetched before the helpers below are used, since most of them
            // take it as a Context argument.
            mContext = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity");
            connectUtil = new AndroidJavaObject("com.priteto.utils.net.NetWorkConnectedUtil");
            networkUtil = new AndroidJavaObject("com.priteto.utils.net.NetworkUtil");
            beightn = new AndroidJavaObject("com.priteto.utils.BrightnessUtlis");
            volume = new AndroidJavaObject("com.priteto.utils.SystemVolume");
            dateUtil = new AndroidJavaObject("com.priteto.utils.DateUtil");
            md5class = new AndroidJavaObject("com.priteto.utils.MD5");
            pluginClass = new AndroidJavaObject("com.priteto.utils.BroadcastUtlis");
            macUtils = new AndroidJavaObject("com.priteto.utils.MacUtils");
            spUtils = new AndroidJavaObject("com.priteto.utils.SPUtils");
            intentUtil = new AndroidJavaObject("com.priteto.utils.IntentUtlis");
            deviceInformation = new AndroidJavaObject("com.priteto.utils.DeviceInformation");
            mCallback = new ElectricityCallback();
            restHttpclient = new AndroidJavaObject("com.priteto.utils.RestHttpclient");
            httpUtils = new AndroidJavaObject("com.priteto.utils.HttpUtlis");
            aes = new AndroidJavaObject("com.priteto.utils.AES");
            // Both download-update objects are created whatever the SDK model is; the update
            // methods further down choose one of them at call time.
            gvrupdata = new AndroidJavaObject("com.belnelor.vrsdk.GVRActivity");
            picoupdata = new AndroidJavaObject("com.belnelor.pico.PVRActivity");
        }

        /// <summary>
        /// 心跳逻辑
        /// </summary>
        public override void Update()
        {
            // 备用检查网络方案
            CheckNetwork();
        }

        /// <summary>
        /// 获取网络状态
        /// </summary>
        public static NetworkState GetNetworkState()
        {
            try
            {
                // Both Java queries run before the switch, so checkWifiState is called even when
                // the connection type is mobile or none.
                int connectionType = networkUtil.CallStatic<int>("getNetworkConnectionType", mContext);
                int wifiState = networkUtil.CallStatic<int>("checkWifiState", mContext);
                // Connection type 0 maps to NoNetwork, 1 to a Wi-Fi state and 2 to MobileNetwork;
                // within type 1, -101 maps to NoWifiSignal, and 2, 1, -1, -2 map to
                // WifiSigalState4 down to WifiSigalState1.
                switch (connectionType)
                {
                    case 0:
                        Debug.Log(NetworkState.NoNetwork);
                        return NetworkState.NoNetwork;
                    case 1:
                        if (wifiState == -101)
                        {
                            return NetworkState.NoWifiSignal;
                        }
                        if (wifiState == 2)
                        {
                            return NetworkState.WifiSigalState4;
                        }
                        if (wifiState == 1)
                        {
                            return NetworkState.WifiSigalState3;
                        }
                        if (wifiState == -1)
                        {
                            return NetworkState.WifiSigalState2;
                        }
                        if (wifiState == -2)
                        {
                            return NetworkState.WifiSigalState1;
                        }
                        // A Wi-Fi value outside those five leaves the switch and falls through to
                        // the default below; for example, type 1 with wifiState 0 returns
                        // WifiSigalState4.
                        break;
                    case 2:
                        return NetworkState.MobileNetwork;
                }
            }
            catch (Exception)
            {
            }
            // Reached for an unlisted connection type, an unmatched Wi-Fi value or any exception
            // from the Java calls, including fields Init has not set yet. CheckNetwork treats all
            // of these as connected, because it reacts only to NoNetwork.
            return NetworkState.WifiSigalState4;
        }

        /// <summary>
        /// 获取当前音量
        /// </summary>
        public static int GetVolume()
        {
            return volume.CallStatic<int>("GetCurrentVolume", mContext);
        }

        /// <summary>
        /// 设置音量
        /// </summary>
        public static void SetVolume(int vol)
        {
            // No range check here; vol goes to the Java side as given.
            volume.CallStatic<int>("SetTheVolume", mContext, vol);
        }

        /// <summary>
        /// 获取当前日期时间
        /// </summary>
        public static string GetDate()
        {
            // The Java side formats the date with this pattern, giving a four-digit year, month
            // and day, then a 24-hour time with seconds.
            return dateUtil.CallStatic<string>("getCurrentDateString", "yyyy-MM-dd HH:mm:ss");
        }

        /// <summary>
        /// 获取屏幕亮度
        /// </summary>
        public static int GetScreenBrightness()
        {
            return beightn.CallStatic<int>("getScreenBrightness", mContext);
        }

        /// <summary>
        /// 开启或关闭自动亮度调节
        /// </summary>
        public static void ShutOrStartUpScreenBrightnessAdjust(bool flg)
        {
            beightn.CallStatic<bool>("autoBrightness", mContext, flg);
        }

        /// <summary>
        /// 设置当前窗口亮度
        /// </summary>
        public static void SetScreenBrightnessAdjust(float brightness)
        {
            // The window attributes are read, changed and written back inside runOnUiThread
            // because Android lets only the activity's UI thread modify its window. The change may
            // be applied after this method has returned.
            mContext.Call("runOnUiThread", new AndroidJavaRunnable(() =>
            {
                AndroidJavaObject window = mContext.Call<AndroidJavaObject>("getWindow");
                AndroidJavaObject attributes = window.Call<AndroidJavaObject>("getAttributes");
                // Under Android's WindowManager.LayoutParams rules, 0 to 1 sets this window's
                // brightness and a negative value defers to the system setting; the setAttributes
                // call below is what applies it.
                attributes.Set<float>("screenBrightness", brightness);
                window.Call("setAttributes", attributes);
            }));
        }

        /// <summary>
        /// 获取摘要
        /// </summary>
        public static string GetDigest(string str)
        {
            return md5class.CallStatic<string>("getDigest", str);
        }

        /// <summary>
        /// 打开应用
        /// </summary>
        public static void OpenApp(string packagename, string activity, string msgkey = null, string msg = null)
        {
            intentUtil.Call("startAPK", mContext, packagename, activity, string.Empty, string.Empty);
        }

        /// <summary>
        /// 根据包名打开应用
        /// </summary>
        public static void OpenApp(string pkgName)
        {
            intentUtil.Call<bool>("openAPK", pkgName);
        }

        /// <summary>
        /// 打开应用商城
        /// </summary>
        public static void OpenAPPMarket()
        {
            Debug.Log("打开pico 应用商城");
            intentUtil.Call("startAPPMarket", mContext);
        }

        /// <summary>
        /// 订阅电量广播
        /// </summary>
        public static void GetElectricQuantity()
        {
            // Registers mCallback with the Java battery broadcast helper; each broadcast then
            // calls ElectricityCallback.electricity, which updates mElectricQuantity, so
            // ElectricQuantity reads null before the first one.
            pluginClass.CallStatic("initBatInfoBroadcast", mContext, mCallback);
        }

        /// <summary>
        /// 当前电量
        /// </summary>
        public static string ElectricQuantity
        {
            get
            {
                return mElectricQuantity;
            }
        }

        /// <summary>
        /// 获取网速
        /// </summary>
        public static string GetNetworkSpeed()
        {
            return connectUtil.CallStatic<string>("getNetSpeed");
        }

        /// <summary>
        /// 获取Mac地址
        /// </summary>
        public static string GetMac()
        {
            string mac = macUtils.CallStatic<string>("getMac", mContext);
            Debug.Log("Android Mac : " + mac);
            return mac;
        }

        public static void SaveInt(string key, int data)
        {
            Debug.Log("SaveInt:" + key + "," + data);
            // SaveInt and SaveString call the same Java method name; Unity builds the JNI
            // signature from the C# argument type, so an int argument selects the int put and
            // SaveString's argument selects the String put.
            spUtils.CallStatic("put", mContext, key, data);
        }

        public static void SaveString(string key, string data)
        {
            Debug.Log("SaveString:" + key + "," + data);
            spUtils.CallStatic("put", mContext, key, data);
        }

        public static int ReadInt(string key)
        {
            Debug.Log("ReadInt:" + key);
            // A missing key returns the default 0, so a stored 0 and an absent key look the same
            // through this method.
            return spUtils.CallStatic<int>("get", mContext, key, 0);
        }

        public static string ReadString(string key)
        {
            Debug.Log("ReadString:" + key);
            // An empty string is passed as the default, so a missing key is reported as empty
            // rather than null.
            return spUtils.CallStatic<string>("get", mContext, key, string.Empty);
        }

        public static void DelectData(string key)
        {
            Debug.Log("DelectData:" + key);
            spUtils.CallStatic("remove", mContext, key);
        }

        public static void DelectAllData()
        {
            Debug.Log("DelectAllData");
            spUtils.CallStatic("clear", mContext);
        }

        public static void HasData(string key)
        {
            Debug.Log("HasData:" + key);
            spUtils.CallStatic("contains", mContext, key);
        }

        /// <summary>
        /// 监测网络
        /// </summary>
        private void CheckNetwork()
        {
            // Called every frame from Update, so the recovery steps below advance one step per
            // frame at most.
            NetworkState state = GetNetworkState();
            if (state == NetworkState.NoNetwork)
            {
                // Only the first NoNetwork frame while watching shows the box; later NoNetwork
                // frames find s_isConnecting false and do nothing, so boxes are not stacked.
                if (s_isConnecting == true)
                {
                    // 无网络连接时，点击屏幕进行重试
                    MessageBox.Instance.ShowOneBtnBox("网络开小差了...", Color.white, TryAgain, "重试");
                    // 进行标记，等待网络恢复
                    s_isConnecting = false;
                    // 重置断网恢复标记
                    s_isReconnecting = false;
                }
            }
            else
            {
                // Recovery spans at least two frames with a connection. The first sets
                // CurrentEPGStatus to GetCMSConfig and marks s_isReconnecting. Later frames wait
                // until both the EPG and VSP status read Waiting before finishing. TryAgain
                // setting s_isConnecting back to true puts the check back into watching, so the
                // box reappears on the next frame if there is still no network.
                if (s_isConnecting == false)
                {
                    // 检测到网络恢复连通后
                    if (s_isReconnecting == false)
                    {
                        // 标记正在恢复连接
                        s_isReconnecting = true;
                        // 重置网络连接量，重新获取CMSConfig
                        HttpInterface.Instance.CurrentEPGStatus = EPGStatus.GetCMSConfig;
                    }
                    else if (HttpInterface.Instance.CurrentEPGStatus == EPGStatus.Waiting
                        && VSPInterface.Instance.vspStatus == VSPStatus.Waiting)
                    {
                        // 重置标记
                        s_isConnecting = true;
                        // 重试次数加1
                        s_reconnectionTimes++;
                        // 清除可能存在的无网络提示框
                        MessageBox.Instance.ClearAllBox();
                        // 恢复连接执行函数
                        if (ReconnectNetworkDlgt != null)
                        {
                            // Listeners run after s_isConnecting is reset and the counter
                            // increased, so a later NoNetwork frame starts the cycle again from
                            // the box.
                            ReconnectNetworkDlgt();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 用户点击屏幕时，进行重连
        /// </summary>
        private void TryAgain()
        {
            // 进入检测网络状态的流程
            s_isConnecting = true;
        }

        public static string GetDeviceModel()
        {
            return deviceInformation.CallStatic<string>("getDeviceModel");
        }

        public static string GetDeviceManufacturer()
        {
            return deviceInformation.CallStatic<string>("getDeviceManufacturer");
        }

        public static string GetIMEI()
        {
            // Any exception from the Java call is swallowed and null is returned, so callers must
            // handle null.
            try
            {
                return deviceInformation.CallStatic<string>("getIMEI", mContext);
            }
            catch
            {
            }
            return null;
        }

        public static string GetDeviceProduct()
        {
            return deviceInformation.CallStatic<string>("getDeviceProduct");
        }

        public static string GetDeviceAndroidVersion()
        {
            return deviceInformation.CallStatic<string>("getDeviceAndroidVersion");
        }

        public static string GetDeviceCPU()
        {
            return deviceInformation.CallStatic<string>("getCpuName");
        }

        /// <summary>
        /// 获取签名字符串
        /// </summary>
        public static string GetSignString(string appId, string busiSerial, string nonce, string timestamp, string routeType, string routeValue, string body)
        {
            return restHttpclient.CallStatic<string>("GetSignString", appId, busiSerial, nonce, timestamp, routeType, routeValue, body);
        }

        /// <summary>
        /// 通过安卓端发送Json的Post请求
        /// </summary>
        public static void PostJson(string serverUrl, string postJsonStr, AndroidHttpResponseCallback callBack)
        {
            // Nothing is returned here; the response reaches C# only through callBack.
            httpUtils.CallStatic("doPostJson", serverUrl, postJsonStr, callBack);
        }

        /// <summary>
        /// 设置请求头
        /// </summary>
        public static void PutHeader(Dictionary<string, string> dicList)
        {
            // Each pair becomes a separate Java put call; an empty dictionary sends nothing and a
            // null one throws before any call.
            foreach (KeyValuePair<string, string> header in dicList)
            {
                httpUtils.CallStatic("put", header.Key, header.Value);
            }
        }

        public static string GetUUID()
        {
            string uuid = restHttpclient.CallStatic<string>("GetUUID");
            Debug.Log("UUID = " + uuid);
            return uuid;
        }

        public static string AESEncrypt(string src, string key)
        {
            return aes.CallStatic<string>("Encrypt", src, key);
        }

        public static string AESDecrypt(string src, string key)
        {
            // Calls the Java method named CxDecrypt; only completion is logged, not the decrypted
            // text.
            string result = aes.CallStatic<string>("CxDecrypt", src, key);
            Debug.Log("AESDecrypt done");
            return result;
        }

        /// <summary>
        /// 带权限检查的下载接口
        /// </summary>
        public static void CheckPermission(string appUrl)
        {
            Debug.LogError("Dev ——————> 带权限检查的下载接口:" + appUrl);
            // Uses gvrupdata when the string form of sdkDefaultModel contains the first tested
            // substring, otherwise picoupdata when it contains the second. The first match wins,
            // and with neither match the call is silently dropped. Every method from here to
            // DownloadUpdate follows this pattern.
            if (MonoSingleton<SDKGlobalManager>.Instance.sdkDefaultModel.ToString().Contains("GVR"))
            {
                gvrupdata.Call("checkPermission", appUrl);
            }
            else if (MonoSingleton<SDKGlobalManager>.Instance.sdkDefaultModel.ToString().Contains("Pico"))
            {
                picoupdata.Call("checkPermission", appUrl);
            }
        }

        /// <summary>
        /// 调起提示框
        /// </summary>
        public static void PromptBox(int type)
        {
            Debug.LogError("Dev ——————> 调起提示框 类型:" + type);
            if (MonoSingleton<SDKGlobalManager>.Instance.sdkDefaultModel.ToString().Contains("GVR"))
            {
                // Of these update calls, only PromptBox also passes the activity; type is
                // forwarded without checks.
                gvrupdata.Call("PromptBox", mContext, type);
            }
            else if (MonoSingleton<SDKGlobalManager>.Instance.sdkDefaultModel.ToString().Contains("Pico"))
            {
                picoupdata.Call("PromptBox", mContext, type);
            }
        }

        /// <summary>
        /// 检查是否有安装权限
        /// </summary>
        public static bool HasInstallPermission()
        {
            // Stays false when neither model substring matches, so an unrecognised model reads as
            // having no install permission.
            bool hasPermission = false;
            Debug.LogError("Dev ——————> 检查是否有安装权限");
            if (MonoSingleton<SDKGlobalManager>.Instance.sdkDefaultModel.ToString().Contains("GVR"))
            {
                hasPermission = gvrupdata.Call<bool>("hasInstallPermission");
            }
            else if (MonoSingleton<SDKGlobalManager>.Instance.sdkDefaultModel.ToString().Contains("Pico"))
            {
                hasPermission = picoupdata.Call<bool>("hasInstallPermission");
            }
            return hasPermission;
        }

        /// <summary>
        /// 安装APP
        /// </summary>
        public static void InstallApp(string apkPath)
        {
            Debug.LogError("Dev ——————> 安装APP 路径:" + apkPath);
            if (MonoSingleton<SDKGlobalManager>.Instance.sdkDefaultModel.ToString().Contains("GVR"))
            {
                gvrupdata.Call("installApp", apkPath);
            }
            else if (MonoSingleton<SDKGlobalManager>.Instance.sdkDefaultModel.ToString().Contains("Pico"))
            {
                picoupdata.Call("installApp", apkPath);
            }
        }

        /// <summary>
        /// 申请安装权限
        /// </summary>
        public static void ApplyForInstallationPermissions()
        {
            Debug.LogError("Dev ——————> Android自动调用安装方法调起安装");
            if (MonoSingleton<SDKGlobalManager>.Instance.sdkDefaultModel.ToString().Contains("GVR"))
            {
                gvrupdata.Call("applyForInstallationPermissions");
            }
            else if (MonoSingleton<SDKGlobalManager>.Instance.sdkDefaultModel.ToString().Contains("Pico"))
            {
                picoupdata.Call("applyForInstallationPermissions");
            }
        }

        /// <summary>
        /// 暂停下载
        /// </summary>
        public static void PauseDownload(string appUrl)
        {
            Debug.LogError("Dev ——————> 暂停下载 appUrl:" + appUrl);
            if (MonoSingleton<SDKGlobalManager>.Instance.sdkDefaultModel.ToString().Contains("GVR"))
            {
                gvrupdata.Call("pauseDownload", appUrl);
            }
            else if (MonoSingleton<SDKGlobalManager>.Instance.sdkDefaultModel.ToString().Contains("Pico"))
            {
                picoupdata.Call("pauseDownload", appUrl);
            }
        }

        /// <summary>
        /// 继续下载
        /// </summary>
        public static void DownloadUpdate(string appUrl)
        {
            Debug.LogError("Dev ——————> 继续下载 appUrl:" + appUrl);
            if (MonoSingleton<SDKGlobalManager>.Instance.sdkDefaultModel.ToString().Contains("GVR"))
            {
                gvrupdata.Call("downloadUpdate", appUrl);
            }
            else if (MonoSingleton<SDKGlobalManager>.Instance.sdkDefaultModel.ToString().Contains("Pico"))
            {
                picoupdata.Call("downloadUpdate", appUrl);
            }
        }

        /// <summary>
        /// 电量回调
        /// </summary>
        public class ElectricityCallback : AndroidJavaProxy
        {
            /// <summary>
            /// The name must match the Java interface; AndroidJavaProxy routes Java calls of
            /// electricity to the public method of the same name below.
            /// </summary>
            public ElectricityCallback() : base("com.priteto.utils.javainterface.ElectricityCallback")
            {
            }

            public void electricity(string info)
            {
                // Split always returns at least one element, so a string without '*' is stored
                // whole; for example, "85*x" stores "85".
                string[] parts = info.Split('*');
                mElectricQuantity = parts[0];
            }
        }
    }
}
