/*
 * Requests and ends OAuth sessions, with each method sending the client id, the client secret and
 * grant-specific form fields through NetworkHelper's POST helper. The guest, password, SMS and
 * single-sign-on logins and the refresh all post to OauthTokenUrl and differ only in their fields
 * and error text. Exit instead sends the current token to the exit endpoint with DELETE. Each
 * success handler treats result_code 1000 as the only success; any other result reports the
 * server's result_message, or a fallback hint, through the error callback. Every method returns a
 * coroutine that does nothing until the caller runs it.
 */
using System.Collections;
using System.Collections.Generic;
using Model;
using Model.Response;
using static Model.Response.GetTokenResponse;
using Network;
using Plugin;
using UI.Base;
using Utils;

namespace network.DataSource
{
    public static class OauthDataSource
    {
        private const string BASE_URL = "https://service.example";

        /// <summary>
        /// Enum member names are sent verbatim through ToString(), so GrantType.guest becomes
        /// "guest". Renaming a member therefore changes the value the server receives.
        /// </summary>
        private enum GrantType
        {
            guest,
            vr_login
        }

        private enum LoginType
        {
            phone_sms_code,
            password,
            tyrz
        }

        private static string ClientId => "android";

        private static string ClientSecret => "<client-secret>";

        private static readonly string OauthTokenUrl = $"{BASE_URL}/auth-consumer/oauth/token";

        private static readonly string OauthExitUrl = $"{BASE_URL}/auth-consumer/oauth/exit";

        /// <summary>
        /// Logs in as a guest identified by the encrypted device serial. This method returns the
        /// helper's coroutine instead of yielding it, so the dictionary, including the plugin
        /// serial lookup, is built as soon as the method is called.
        /// </summary>
        public static IEnumerator GetUserToken(CallBack<TokenData> callback, ErrorCallBack errorCallBack)
        {
            // 发送 HTTP POST 请求
            var parameters = new Dictionary<string, string>
            {
                { "client_id", ClientId },
                { "client_secret", ClientSecret },
                { "grant_type", GrantType.guest.ToString() },
                { "guest_id", IOUtils.EncryptString(MobilePluginManager.GetDevicesSn()) },
                { "device_name", MobilePluginManager.GetDevicesName() }
            };
            return NetworkHelper.SendHttpPostRequest(OauthTokenUrl, parameters,
                (TokenData data) =>
                {
                    // A missing result_code counts as a failure, just like any code other than
                    // 1000, so a response without the field never reaches callback.
                    if (data.result_code == null || data.result_code != 1000)
                    {
                        errorCallBack?.Invoke(data.result_message ?? "获取游客token错误，请重试！");
                    }
                    else
                    {
                        callback(data);
                    }
                }, null, "获取游客token错误，请重试！", errorCallBack, checkFlag: false);
        }

        /// <summary>
        /// Because it uses yield return, this method is an iterator. The phone and password are
        /// encrypted and the form is built only when the coroutine is first advanced, not when
        /// PwdLogin is called.
        /// </summary>
        public static IEnumerator PwdLogin(string phone, string pwd, string errorHint,
            CallBack<LoginResponse.LoginData> callback,
            ErrorCallBack errorCallBack)
        {
            // 发送 HTTP POST 请求
            var parameters = new Dictionary<string, string>
            {
                { "client_id", ClientId },
                { "client_secret", ClientSecret },
                { "device_name", MobilePluginManager.GetDevicesName() },
                { "grant_type", GrantType.vr_login.ToString() },
                { "login_type", LoginType.password.ToString() },
                { "username", IOUtils.EncryptString(phone) },
                { "password", IOUtils.EncryptString(pwd) },
            };
            // The trailing arguments match GetUserToken's, except that checkFlag keeps its default
            // here while the guest and refresh calls pass false.
            yield return NetworkHelper.SendHttpPostRequest(OauthTokenUrl, parameters,
                (LoginResponse.LoginData data) =>
                {
                    if (data.result_code == null || data.result_code != 1000)
                    {
                        errorCallBack?.Invoke(data.result_message ?? errorHint);
                    }
                    else
                    {
                        callback(data);
                    }
                }, null, errorHint, errorCallBack);
        }

        /// <summary>
        /// Follows the same flow as PwdLogin, but under the phone_sms_code login type the encrypted
        /// phone and SMS verify_code replace the username and password.
        /// </summary>
        public static IEnumerator SmsLogin(string phone, string sms, string errorHint,
            CallBack<LoginResponse.LoginData> callback,
            ErrorCallBack errorCallBack)
        {
            // 发送 HTTP POST 请求
            var parameters = new Dictionary<string, string>
            {
                { "client_id", ClientId },
                { "client_secret", ClientSecret },
                { "device_name", MobilePluginManager.GetDevicesName() },
                { "grant_type", GrantType.vr_login.ToString() },
                { "login_type", LoginType.phone_sms_code.ToString() },
                { "phone", IOUtils.EncryptString(phone) },
                { "verify_code", IOUtils.EncryptString(sms) },
            };
            yield return NetworkHelper.SendHttpPostRequest(OauthTokenUrl, parameters,
                (LoginResponse.LoginData data) =>
                {
                    if (data.result_code == null || data.result_code != 1000)
                    {
                        errorCallBack?.Invoke(data.result_message ?? errorHint);
                    }
                    else
                    {
                        callback(data);
                    }
                }, null, errorHint, errorCallBack);
        }

        /// <summary>
        /// Exchanges a token from the single-sign-on SDK for a session. Unlike the other
        /// credentials, tyrz_token is sent without EncryptString.
        /// </summary>
        public static IEnumerator AutoLogin(string token, string errorHint,
            CallBack<LoginResponse.LoginData> callback,
            ErrorCallBack errorCallBack)
        {
            // 发送 HTTP POST 请求
            var parameters = new Dictionary<string, string>
            {
                { "client_id", ClientId },
                { "client_secret", ClientSecret },
                { "device_name", MobilePluginManager.GetDevicesName() },
                { "grant_type", GrantType.vr_login.ToString() },
                { "login_type", LoginType.tyrz.ToString() },
                { "tyrz_token", token },
            };
            yield return NetworkHelper.SendHttpPostRequest(OauthTokenUrl, parameters,
                (LoginResponse.LoginData data) =>
                {
                    if (data.result_code == null || data.result_code != 1000)
                    {
                        errorCallBack?.Invoke(data.result_message ?? errorHint);
                    }
                    else
                    {
                        callback(data);
                    }
                }, null, errorHint, errorCallBack);
        }

        /// <summary>
        /// Trades a refresh token for new login data using the plain refresh_token grant, and sends
        /// no device name or login type.
        /// </summary>
        public static IEnumerator RefreshUserToken(string refreshToken, CallBack<LoginResponse.LoginData> callback,
            ErrorCallBack errorCallBack)
        {
            // 发送 HTTP POST 请求
            var parameters = new Dictionary<string, string>
            {
                { "client_id", ClientId },
                { "client_secret", ClientSecret },
                { "grant_type", "refresh_token" },
                { "refresh_token", refreshToken },
            };
            return NetworkHelper.SendHttpPostRequest(OauthTokenUrl, parameters,
                (LoginResponse.LoginData data) =>
                {
                    if (data.result_code == null || data.result_code != 1000)
                    {
                        // The server's result_message is ignored here, so every refresh failure
                        // shows the same fixed text.
                        errorCallBack?.Invoke("刷新token错误，请重试！");
                    }
                    else
                    {
                        callback(data);
                    }
                }, null, "刷新token错误，请重试！", errorCallBack, checkFlag: false);
        }

        /// <summary>
        /// Reads the token through TokenManager.GetToken() at call time, so it must be called while
        /// the stored token is still present. No success callback is given, and Debug.Log is passed
        /// as the final delegate.
        /// </summary>
        public static IEnumerator Exit()
        {
            var parameters = new Dictionary<string, string>
            {
                { "token", TokenManager.GetToken() }
            };
            return NetworkHelper.SendHttpDeleteRequest<BaseResult>(OauthExitUrl, parameters, null, null, UnityEngine.Debug.Log);
        }
    }
}
