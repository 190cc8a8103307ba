/*
 * Holds the access token, refresh token, login flag and user profile in static fields, restores
 * them from prefs the first time Awake runs, and saves them back through SetToken and
 * SaveUserInfo. Callers yield on the WaitUntil returned by CheckGuestToken. When a new token is
 * needed, it starts a refresh-token request if the user is logged in and a guest-token request
 * otherwise, then waits until _token is non-null. _tokenRefreshFlag stops a second request from
 * starting while one is in flight. Requests run as coroutines on the instance last set in Awake.
 */
using System;
using Model;
using Model.Response;
using network;
using network.DataSource;
using Newtonsoft.Json;
using UI.Base;
using UI.Event;
using UI.Player;
using UI.Player.State;
using UnityEngine;
using Utils;

namespace Network
{
    public class TokenManager : MonoBehaviour
    {
        public const string KeyUserTokenData = "KeyUserTokenData";
        public const string KeyUserInfoData = "KeyUserInfoData";

        /// <summary>
        /// Set while a token request is in flight, and cleared by each of that request's success
        /// and failure callbacks.
        /// </summary>
        private static bool _tokenRefreshFlag;
        private static string _token;

        private static string _refreshToken;

        private static string _phone;
        private static bool _loginFlag;

        public static string Token_TYPE;
        private static UserInfo _userInfo;
        /// <summary>
        /// Public and static, so the prefs restore below runs only once even if Awake runs again on
        /// a later instance.
        /// </summary>
        public static bool _loadFinishFlag;

        private static TokenManager _instance;

        /// <summary>
        /// When set, the next CheckGuestToken asks for a new token even though one is held;
        /// _needRefreshUserInfo makes that refresh reload the profile too.
        /// </summary>
        private static bool _needRefreshFlag;
        private static bool _needRefreshUserInfo;

        private void Awake()
        {
            // Assigned before the early return, so a later instance still hosts the coroutines
            // that GetGuestToken and RefreshToken start.
            _instance = this;
            if (_loadFinishFlag)
            {
                return;
            }

            _loadFinishFlag = true;

            // Check user token
            var data = PrefsUtils.GetString(KeyUserTokenData);
            if (!string.IsNullOrEmpty(data))
            {
                try
                {
                    // SetToken also sets the login flag and writes the data back to prefs; a parse
                    // failure drops to the outer catch and leaves the fields unset.
                    SetToken(JsonConvert.DeserializeObject<LoginResponse.LoginData>(data));
                    if (!string.IsNullOrEmpty(_token))
                    {
                        //Check user info
                        var userData = PrefsUtils.GetString(KeyUserInfoData);
                        if (!string.IsNullOrEmpty(userData))
                        {
                            try
                            {
                                SaveUserInfo(JsonConvert.DeserializeObject<UserInfo>(userData));
                            }
                            catch (Exception e)
                            {
                                LogUtils.Log(e);
                            }
                        }

                        // Makes the first CheckGuestToken refresh the restored token and reload
                        // the profile instead of using the stored token as is.
                        SetRefreshFlag(true);
                    }
                }
                catch (Exception e)
                {
                    LogUtils.Log(e);
                }
            }
        }

        private void OnDestroy()
        {
            _instance = null;
        }

        public static bool IsLogin()
        {
            return _loginFlag;
        }

        public static void SetRefreshFlag(bool refreshUserInfo = false)
        {
            _needRefreshFlag = true;
            _needRefreshUserInfo = refreshUserInfo;
        }

        /// <summary>
        /// With tokenInvalid true, only the tokens are cleared and the cached profile stays in
        /// memory and prefs; in both cases listeners get the logged-out event and the pages are
        /// reset.
        /// </summary>
        public static void QuitLogin(bool tokenInvalid = false)
        {
            ClearToken();
            if (!tokenInvalid)
            {
                _userInfo = null;
                ClearUserData();
            }

            LoginStateChangeEvent.OnLoginStateChange(false);
            BaseScene.ResetPage();
        }

        /// <summary>
        /// clearRefresh false keeps the in-memory refresh token, but the saved login data in prefs
        /// is emptied either way.
        /// </summary>
        public static void ClearToken(bool clearRefresh = true)
        {
            if (clearRefresh)
            {
                _refreshToken = null;
            }

            _token = null;
            Token_TYPE = null;
            _loginFlag = false;
            ClearTokenData();
        }

        public static WaitUntil CheckGuestToken()
        {
            // Starts a request only if there is no token or a refresh is flagged, and no request
            // is already in flight. Example: logged in, _token null, not refreshing → the flag is
            // cleared, _token stays null and RefreshToken runs.
            if (_token == null || _needRefreshFlag)
            {
                if (!_tokenRefreshFlag)
                {
                    _needRefreshFlag = false;
                    if (IsLogin())
                    {
                        _token = null;
                        RefreshToken();
                    }
                    else
                    {
                        _token = null;
                        _tokenRefreshFlag = true;
                        GetGuestToken();
                    }
                }
            }

            // A fresh WaitUntil on each call; whichever request next sets _token satisfies it.
            return new WaitUntil(() => { return _token != null; });
        }

        private static void GetGuestToken()
        {
            _instance.StartCoroutine(OauthDataSource.GetUserToken(
                (s1) =>
                {
                    _token = s1.access_token;
                    // A guest token has no refresh token and does not set the login flag, so
                    // IsLogin stays false.
                    _refreshToken = null;
                    _tokenRefreshFlag = false;
                },
                (hint) =>
                {
                    _tokenRefreshFlag = false;
                    // On failure, GetGuestToken and NetworkHelper.DisposeAllRequest are passed as
                    // the dialog's two actions, so the user can retry or drop the pending
                    // requests.
                    UiElementManager.ShowErrorDialog(hint, "重试", GetGuestToken, NetworkHelper.DisposeAllRequest);
                }));
        }

        public static void RefreshToken()
        {
            if (_tokenRefreshFlag)
                return;

            // Without a refresh token the session cannot be renewed, so pending requests are
            // dropped and the user is logged out.
            if (string.IsNullOrEmpty(_refreshToken))
            {
                NetworkHelper.DisposeAllRequest();
                UiElementManager.Toast("登录失效，请重新登录！");
                QuitLogin();
            }
            else
            {
                _tokenRefreshFlag = true;
                _instance.StartCoroutine(OauthDataSource.RefreshUserToken(_refreshToken,
                    (s1) =>
                    {
                        // _tokenRefreshFlag stays set until the profile request finishes, so no
                        // other refresh can start between the two requests; an empty body leaves
                        // the cached profile as it was.
                        if (_needRefreshUserInfo)
                        {
                            _needRefreshUserInfo = false;
                            SetToken(s1);
                            var enumerator = UserDataSource.GetUserInfo(
                                (response) =>
                                {
                                    if ((response?.body?.Count ?? 0) > 0)
                                    {
                                        SaveUserInfo(response.body[0]);
                                    }

                                    _tokenRefreshFlag = false;
                                },
                                "", (hint) => { _tokenRefreshFlag = false; }, false);
                            _instance.StartCoroutine(enumerator);
                        }
                        else
                        {
                            SetToken(s1);
                            _tokenRefreshFlag = false;
                        }
                    },
                    (hint) =>
                    {
                        _tokenRefreshFlag = false;
                        // Logout waits until the user confirms the dialog; until then _token stays
                        // null.
                        UiElementManager.ShowDialog("登录失效\n请重新登录！", "确定",
                            () =>
                            {
                                NetworkHelper.DisposeAllRequest();
                                QuitLogin();
                            });
                    }));
            }
        }

        public static string GetToken()
        {
            return _token;
        }

        public static string GetPhone()
        {
            return _phone;
        }

        public static UserInfo GetUserInfo()
        {
            return _userInfo;
        }
        
        /// <summary>
        /// Uses the nickname unless user_type is 3 or the nickname is empty, then falls back to
        /// alias, then username, then "". Example: user_type 3, nickname "A", alias "B" → "B"; a
        /// null _userInfo gives "".
        /// </summary>
        public static string GetUserName() => _userInfo?.user_type != 3 && _userInfo?.nickname is { Length: > 0 }
            ? _userInfo.nickname 
            : _userInfo?.user_alias ?? _userInfo?.username ?? "";


        /// <summary>
        /// A null argument changes nothing; otherwise the whole login data is saved as JSON so
        /// Awake can restore it.
        /// </summary>
        public static void SetToken(LoginResponse.LoginData loginData)
        {
            if (loginData != null)
            {
                Debug.Log("SaveToken authorization");
                _token = loginData.access_token;
                _refreshToken = loginData.refresh_token;
                _loginFlag = true;
                Token_TYPE = loginData.token_type;
                var loginData1 = JsonConvert.SerializeObject(loginData);
                PrefsUtils.SetString(KeyUserTokenData, loginData1);
            }
        }

        public static void SaveUserInfo(UserInfo userInfo)
        {
            _userInfo = userInfo;
            var userData = JsonConvert.SerializeObject(_userInfo);
            PrefsUtils.SetString(KeyUserInfoData, userData);
        }

        /// <summary>
        /// Awake treats an empty value as no saved login.
        /// </summary>
        private static void ClearTokenData()
        {
            PrefsUtils.SetString(KeyUserTokenData, "");
        }

        private static void ClearUserData()
        {
            PrefsUtils.SetString(KeyUserInfoData, "");
        }
    }
}
