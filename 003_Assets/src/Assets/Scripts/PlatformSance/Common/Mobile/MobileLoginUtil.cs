/*
 * Static helpers that forward the single string result of SsoUtil's UmcLoginPre or AutoLogin to
 * the caller's callback, skipping the call when the callback is null.
 */
using UnityEngine;
using Plugin;
using Network;

namespace Mobile
{
    public class MobileLoginUtil
    {
        public delegate void MobileLoginUtilCallback(string phone);

        public static void getCurrentPhoneWithCallback(MobileLoginUtilCallback callback)
        {
            Plugin.SsoUtil.UmcLoginPre((s1) => {
                callback?.Invoke(s1);
            });
        }

        public static void loginUsingCurrentMobileWithCallback(MobileLoginUtilCallback callback)
        {
            Plugin.SsoUtil.AutoLogin((s1) => {
                callback?.Invoke(s1);
            });
        }
    }
}
