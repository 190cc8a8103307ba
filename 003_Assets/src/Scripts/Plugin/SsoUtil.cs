/*
 * Connects Unity to the Java single-sign-on helper: Init registers the app id and key, and
 * AutoLogin and UmcLoginPre each start a Java request with an AndroidJavaProxy callback. Both show
 * the loading indicator before the request, hide it when Java calls back, and pass the result
 * string to the caller's callback on success. On failure, AutoLogin shows the string as a toast
 * and skips the callback, while UmcLoginPre calls back with an empty string.
 */
using System;
using Network;
using UI.Base;
using UnityEngine;

namespace Plugin
{
    public class SsoUtil
    {
        public delegate void LoginCallBack(bool succeed, string token);
        
        public static void Init()
        {
            using (var pluginManager = new AndroidJavaClass("com.selmelin.hy.vr.plugin.utils.SsoUtils"))
            {
                pluginManager.CallStatic("init", Sdk.SSoConstants.SSoAppId, Sdk.SSoConstants.SSoAppKey);
            }
        }

        public class AutoLoginCallBack : AndroidJavaProxy
        {
            private readonly LoginCallBack _loginCallBack;

            public AutoLoginCallBack(LoginCallBack loginCallBack) : base("com.selmelin.hy.vr.plugin.utils.ISsoLoginCallBack")
            {
                _loginCallBack = loginCallBack;
            }
            
            /// <summary>
            /// Java calls this method by name, so it must keep the interface's method name and
            /// parameters.
            /// </summary>
            public void onLoginCallBack(bool succeed, string token)
            {
                _loginCallBack(succeed, token);
            }
        }
        
        public static void AutoLogin(CallBack<string> callBack)
        {
            using (var pluginManager = new AndroidJavaClass("com.selmelin.hy.vr.plugin.utils.SsoUtils"))
            {
                UiElementManager.StartLoading();
                // On success, result is the token. On failure it is shown as the toast message and
                // callBack is not called.
                var autoLoginCallBack = new AutoLoginCallBack((succeed, result) =>
                {
                    UiElementManager.StopLoading();
                    if (succeed)
                    {
                        callBack(result);
                        return;
                    }
                    UiElementManager.Toast(result);
                });
                pluginManager.CallStatic("autoLogin", autoLoginCallBack);
            }
        }
        
        public class UmcLoginPreCallBack : AndroidJavaProxy
        {
            private readonly LoginCallBack _loginCallBack;

            public UmcLoginPreCallBack(LoginCallBack loginCallBack) : base("com.selmelin.hy.vr.plugin.utils.ISsoUmcLoginPreCallBack")
            {
                _loginCallBack = loginCallBack;
            }

            // ReSharper disable once InconsistentNaming
            public void onUmcLoginPre(bool succeed, String phone)
            {
                _loginCallBack(succeed, phone);
            }
        }
        
        public static void UmcLoginPre(CallBack<string> callBack)
        {
            using (var pluginManager = new AndroidJavaClass("com.selmelin.hy.vr.plugin.utils.SsoUtils"))
            {
                UiElementManager.StartLoading();
                var autoLoginCallBack = new UmcLoginPreCallBack((succeed, result) =>
                {
                    UiElementManager.StopLoading();
                    if (succeed)
                    {
                        callBack(result);
                        return;
                    }
                    // Failure reaches the caller as an empty string, so callers must test for it
                    // rather than expect a separate error path.
                    callBack("");
                });
                pluginManager.CallStatic("umcLoginPre", autoLoginCallBack);
            }
        }
    }
}
