/*
 * Drives a client's session with a remote video service as a per-frame state machine: Update calls
 * ManagerBefore, which sends the request matching vspStatus, then HeartBeatManager, which keeps
 * the session alive while the status is Waiting. Startup runs Login, GetLoginPara and
 * LoginAuthenticate in that order, each callback moving vspStatus to the next step. Login's
 * response supplies vspURL and subnetID for every later request, and the authentication response
 * supplies the session IDs sent as cookies. Callers queue work through the Ready methods, which
 * store arguments in the m_rdy fields and set vspStatus, and they learn results through the static
 * delegates. isPosting allows one request in flight at a time. A callback that fails but leaves
 * the status unchanged makes the next frame resend the same request.
 */
using UnityEngine;
using LitJson;
using System;
using UnityEngine.Networking;
using System.Collections.Generic;
using PriteTo.StanderMobile.Utilites;
using PriteTo.StanderMobile.Data;

namespace PriteTo.StanderMobile.Interface
{
    /// <summary>
    /// Singleton component whose vspStatus starts as Login, so the first Update frames begin the
    /// login chain without any outside call.
    /// </summary>
    public class VSPInterface : MonoSingleton<VSPInterface>
    {
        /// <summary>
        /// Host and port are used only for the first request, Login; every later request is built
        /// from LoginResponse.vspURL instead.
        /// </summary>
        public string ServerAdrress = "203.0.113.10";
        public string ServerPort = "8082";

        //VSP回调事件
        public delegate void OnPlayAuthenticateDelegate(PlayAuthenticateResponse data);
        /// <summary>
        /// Static delegates let listeners subscribe without a reference to the instance. Each
        /// callback checks a delegate for null before invoking it, so an event with no listener is
        /// skipped. The play and live success delegates receive the parsed response, and the fail
        /// delegates receive a message string.
        /// </summary>
        public static OnPlayAuthenticateDelegate GetPlayAuthenticateDataDlgt;
        public delegate void OnPlayAuthenticateFailDelegate(string result);
        public static OnPlayAuthenticateFailDelegate GetPlayAuthenticateDataFailDlgt;
        public delegate void OnLiveAuthenticateDelegate(PlayAuthenticateResponse data);
        public static OnLiveAuthenticateDelegate GetLiveAuthenticateDataDlgt;
        public delegate void OnLiveAuthenticateFailDelegate(string result);
        public static OnLiveAuthenticateFailDelegate GetLiveAuthenticateDataFailDlgt;
        public delegate void OnMembershipRegisterDelegate();
        public static OnMembershipRegisterDelegate MembershipRegisterDlgt;
        public delegate void OnMembershipRegisterFailDelegate(string result);
        public static OnMembershipRegisterFailDelegate MembershipRegisterFailDlgt;
        public delegate void OnGetVrfyCodeDelegate();
        public static OnGetVrfyCodeDelegate GetVrfyCodeDlgt;
        public delegate void OnGetVrfyCodeFailDelegate(string result);
        public static OnGetVrfyCodeFailDelegate GetVrfyCodeFailDlgt;
        public delegate void OnLoginOutDelegate();
        public static OnLoginOutDelegate LoginOutDlgt;
        public delegate void OnModifyPasswordDelegate();
        public static OnModifyPasswordDelegate ModifyPasswordDlgt;
        public delegate void OnModifyPasswordFailDelegate(string result);
        public static OnModifyPasswordFailDelegate ModifyPasswordFailDlgt;
        public delegate void OnLoginAuthenticateDelegate(string userID, string userType, string userPwd);
        /// <summary>
        /// Raised after a successful authentication with the credentials that were just used, after
        /// Global's current-user fields have been updated.
        /// </summary>
        public static OnLoginAuthenticateDelegate LoginAuthenticateDlgt;
        public delegate void OnLoginAuthenticateFailDelegate(string mesg);
        /// <summary>
        /// Receives display text chosen from the server's retMsg, or null when none of the known
        /// phrases match.
        /// </summary>
        public static OnLoginAuthenticateFailDelegate LoginAuthenticateFailDlgt;
        //从EPG返回的相关信息
        public LoginResponse LoginResponse;
        public GetLoginParaResponse GetLoginParaResponse;
        /// <summary>
        /// Holds userToken and the jSessionID and cSessionId placed in every session request's
        /// Cookie header. It stays null until LoginAuthenticate first succeeds, so session requests
        /// need that step done first.
        /// </summary>
        public LoginAuthenticateResponse LoginAuthenticateResponse;
        public HeartBeatResponse HeartBeatResponse;

        public bool LoginSuccess = false;
        public bool GetLoginParaSuccess = false;
        public bool LoginAuthenticateSuccess = false;

        //VSP相关状态
        public VSPStatus vspStatus = VSPStatus.Login;
        /// <summary>
        /// True from sending a request until its callback runs. Every request method returns early
        /// while it is set, so ManagerBefore's repeated per-frame calls result in a single send.
        /// </summary>
        public bool isPosting;
        public bool isPostDone = false;

        /// <summary>
        /// Seconds until the next heartbeat. It counts down only in the Waiting state and is set
        /// from the server's nextCallInterval on success; a value of zero or below means send now.
        /// </summary>
        float nextHeartBeatInterval;
        /// <summary>
        /// Consecutive failure count shared by every request type. Each success and each give-up
        /// resets it to 0. Most callbacks give up at 3, while the play and live callbacks give up
        /// at 4.
        /// </summary>
        float m_tryTimes;

        /// <summary>
        /// Arguments stored by the Ready methods. ManagerBefore reads them each frame until the
        /// request is settled, so a resend uses the same values.
        /// </summary>
        string m_rdyPlayAthVodID;
        string m_rdyPlayAthMediaID;
        int m_rdyPlayAthIDType;
        string m_rdyLiveAthChannelID;
        string m_rdyLiveAthMediaID;
        int m_rdyLiveAthIDType;
        /// <summary>
        /// Credentials for the next LoginAuthenticate step. They start as the guest account with
        /// type 3 and are replaced in OnGetLoginPara when a third-party user is available. They are
        /// reset to guest after logout or after repeated non-guest authentication failure.
        /// </summary>
        string m_rdyLoginAthUserID = "guestusr";
        string m_rdyLoginAthUserType = "3";
        string m_rdyLoginAthUserPwd = "<GUEST_PASSWORD>";
        string m_rdyGetVCodePhoneNum;
        string m_rdyMmbshipRgtID;
        string m_rdyMmbshipRgtPwd;
        string m_rdyMmbShipRgtVCode;
        string m_rdyMdfyPwdOld;
        string m_rdyMdfyPwdNew;
        string m_rdyMdfyPwdConfirm;

        /// <summary>
        /// Credentials of the request in flight, copied when it is sent. The callback therefore
        /// stores and reports exactly what was authenticated, even if the m_rdy fields change
        /// meanwhile.
        /// </summary>
        string m_loginAthUserID;
        string m_loginAthUserType;
        string m_loginAthUserPwd;

        /* VSP TASKS START */
        public void Login()
        {
            if (isPosting)
            {
                return;
            }

            JsonData inData = new JsonData();
            inData["subscriberID"] = "1";

            // This is the only request built from ServerAdrress and ServerPort. Its response's
            // vspURL and subnetID feed all later requests.
            var url = "http://" + ServerAdrress + ":" + ServerPort + "/EDS/V3/LoginRoute";
            Debug.Log("Login VSP " + url);
            PhpShell.Instance.PostJson(url, inData, OnLogin);
            isPosting = true;
        }
        /// <summary>
        /// On success, moves to GetLoginPara, which the next frame sends. On a failing retCode the
        /// status stays Login, so ManagerBefore resends next frame. Any exception, including a body
        /// without a result, gives up at once with a one-button box whose action quits the app.
        /// </summary>
        void OnLogin(UnityWebRequest request)
        {
            isPosting = false;
            isPostDone = true;
            Debug.Log("OnLogin call back with " + request.downloadHandler.text);
            try
            {
                LoginResponse = Newtonsoft.Json.JsonConvert.DeserializeObject<LoginResponse>(request.downloadHandler.text);
                if (LoginResponse.result.retCode == "000000000")
                {
                    vspStatus = VSPStatus.GetLoginPara;
                    m_tryTimes = 0;
                }
                else
                {
                    Debug.Log("OnLogin result:" + LoginResponse.result.retCode);
                    m_tryTimes++;
                    // Consecutive failing codes take m_tryTimes from 0 to 1 to 2 to 3; the third
                    // failure reaches 3, resets the count, parks in Waiting and shows the quit
                    // box.
                    if (m_tryTimes >= 3)
                    {
                        m_tryTimes = 0;
                        vspStatus = VSPStatus.Waiting;
                        MessageBox.Instance.ShowOneBtnBox("网络错误，请重启", Color.white, CustomUtilites.QuitAPP);
                    }
                }
            }
            catch (Exception e)
            {
                m_tryTimes = 0;
                vspStatus = VSPStatus.Waiting;
                Debug.Log("OnLogin Catch :" + e.Message);
                MessageBox.Instance.ShowOneBtnBox("网络错误，请重启", Color.white, CustomUtilites.QuitAPP);
            }
        }
        /// <summary>
        /// Second step. It needs LoginResponse from a successful Login and sends that response's
        /// subnetID to its vspURL.
        /// </summary>
        public void GetLoginPara()
        {
            if (isPosting)
            {
                return;
            }
            JsonData inData = new JsonData();
            inData["deviceModel"] = "Android";
            inData["subnetID"] = LoginResponse.subnetID;

            // vspURL from the Login response is the base address for every request from here on.
            var url = LoginResponse.vspURL + "/VSP/V3/Login";
            Debug.Log("Get Login Para " + url);
            PhpShell.Instance.PostJson(url, inData, OnGetLoginPara);
            isPosting = true;
        }

        /// <summary>
        /// On success, picks the credentials for LoginAuthenticate and moves to that status.
        /// Failure handling matches OnLogin: three failing codes or any exception end in the quit
        /// box.
        /// </summary>
        void OnGetLoginPara(UnityWebRequest request)
        {
            isPosting = false;
            isPostDone = true;
            Debug.Log("OnGetLoginPara call back with " + request.downloadHandler.text);
            try
            {
                GetLoginParaResponse = Newtonsoft.Json.JsonConvert.DeserializeObject<GetLoginParaResponse>(request.downloadHandler.text);
                if (GetLoginParaResponse.result.retCode == "000000000")
                {
                    // Defaults to the guest account. These values are replaced only when Global
                    // holds both a current user ID and a third-party password; the decrypted form
                    // of that password becomes the password.
                    m_rdyLoginAthUserID = "guestusr";
                    m_rdyLoginAthUserPwd = "<GUEST_PASSWORD>";
                    m_rdyLoginAthUserType = "3";
                    if (Global.s_epgUserLoginData != null && !string.IsNullOrEmpty(Global.s_epgUserLoginData.thirdPass))
                    {
                        Debug.Log("AAAAAA4:" + Global.s_currentCvrUserID + ",0");
                        if (!string.IsNullOrEmpty(Global.s_currentCvrUserID) &&
                            !string.IsNullOrEmpty(Global.s_epgUserLoginData.thirdPass) &&
                            !string.IsNullOrEmpty("0"))
                        {
                            m_rdyLoginAthUserID = Global.s_currentCvrUserID;
                            m_rdyLoginAthUserPwd = Global.AESDecryptThirdPwd(Global.s_epgUserLoginData.thirdPass);
                            //init type =3(tv only),=0(online user),=1(offline user)
                            m_rdyLoginAthUserType = "0";
                        }
                    }
                    // The next frame sends LoginAuthenticate with the credentials just chosen.
                    vspStatus = VSPStatus.LoginAuthenticate;
                    m_tryTimes = 0;
                }
                else
                {
                    Debug.LogError("OnGetLoginPara result:" + GetLoginParaResponse.result.retCode);
                    m_tryTimes++;
                    if (m_tryTimes >= 3)
                    {
                        m_tryTimes = 0;
                        vspStatus = VSPStatus.Waiting;
                        MessageBox.Instance.ShowOneBtnBox("网络错误，请重启", Color.white, CustomUtilites.QuitAPP);
                    }
                }
            }
            catch (Exception e)
            {
                m_tryTimes = 0;
                vspStatus = VSPStatus.Waiting;
                Debug.LogError("OnGetLoginPara Catch :" + e.Message);
                MessageBox.Instance.ShowOneBtnBox("网络错误，请重启", Color.white, CustomUtilites.QuitAPP);
            }
        }
        /// <summary>
        /// Builds the nested authenticateBasic and authenticateDevice body, taking the device ID
        /// from the MAC address reported by AndroidInterface. userType is sent as a number:
        /// TryParse leaves 0 when the string isn't an integer, so "3" sends 3 and "x" sends 0.
        /// </summary>
        public void LoginAuthenticate(string userId, string userType, string userPassword)
        {
            if (isPosting)
            {
                return;
            }
            m_loginAthUserID = userId;
            m_loginAthUserType = userType;
            m_loginAthUserPwd = userPassword;

            JsonData inData = new JsonData();
            string physicalDeviceID = AndroidInterface.AndroidInterface.GetMac();
            Debug.Log("Mac:" + physicalDeviceID);
            int userTypeValue;
            int.TryParse(userType, out userTypeValue);
            JsonData authenticateBasic = new JsonData();
            authenticateBasic["userID"] = userId;
            authenticateBasic["userType"] = userTypeValue;
            authenticateBasic["clientPasswd"] = userPassword;
            JsonData authenticateDevice = new JsonData();
            authenticateDevice["deviceModel"] = "AndroidPhone";
            authenticateDevice["physicalDeviceID"] = physicalDeviceID;
            inData["authenticateBasic"] = authenticateBasic;
            inData["authenticateDevice"] = authenticateDevice;

            var url = LoginResponse.vspURL + "/VSP/V3/Authenticate";
            Debug.Log("Login Authenticate " + url);
            PhpShell.Instance.PostJson(url, inData, OnLoginAuthenticate);
            isPosting = true;
        }

        /// <summary>
        /// A failing retCode leaves the status as LoginAuthenticate, so the same credentials are
        /// resent on the next frame.
        /// </summary>
        void OnLoginAuthenticate(UnityWebRequest request)
        {
            isPosting = false;
            isPostDone = true;
            Debug.Log("OnLoginAuthenticate call back with " + request.downloadHandler.text);
            try
            {
                LoginAuthenticateResponse = Newtonsoft.Json.JsonConvert.DeserializeObject<LoginAuthenticateResponse>(request.downloadHandler.text);
                if (LoginAuthenticateResponse.result.retCode == "000000000")
                {
                    // Waiting enables HeartBeatManager. At first login nextHeartBeatInterval is
                    // still 0, so the first heartbeat follows on the next frame.
                    vspStatus = VSPStatus.Waiting;
                    // Moves the previous current user into Global's last-user fields before
                    // recording the newly authenticated user.
                    Global.s_lastUserID = Global.s_currentVspUserID;
                    Global.s_lastUserType = Global.s_currentVspUserType;
                    Global.s_currentVspUserID = m_loginAthUserID;
                    Global.s_currentVspUserType = m_loginAthUserType;
                    Global.s_currentVspUserPwd = m_loginAthUserPwd;
                    if (LoginAuthenticateDlgt != null)
                    {
                        LoginAuthenticateDlgt(m_loginAthUserID, m_loginAthUserType, m_loginAthUserPwd);
                    }
                    m_tryTimes = 0;
                }
                else
                {
                    Debug.LogError("OnLoginAuthenticate result:" + LoginAuthenticateResponse.result.retMsg);
                    m_tryTimes++;
                    if (m_tryTimes >= 3)
                    {
                        // After the third failure, a guest login has nothing to fall back to, so
                        // it shows the quit box. Any other user type swaps the pending credentials
                        // to guest while the status stays LoginAuthenticate, so the next frame
                        // authenticates as guest and the fail delegate tells listeners why.
                        if (m_loginAthUserType == "3")
                        {
                            m_tryTimes = 0;
                            vspStatus = VSPStatus.Waiting;
                            MessageBox.Instance.ShowOneBtnBox("网络错误，请重启", Color.white, CustomUtilites.QuitAPP);
                        }
                        else
                        {
                            //login guest user and process again
                            m_tryTimes = 0;
                            m_rdyLoginAthUserPwd = "<GUEST_PASSWORD>";
                            m_rdyLoginAthUserID = "guestusr";
                            m_rdyLoginAthUserType = "3";
                            if (LoginAuthenticateFailDlgt != null)
                            {
                                // Maps known retMsg phrases to display text. The checks run in
                                // order, so a later match overwrites an earlier one; if none
                                // match, the delegate receives null.
                                String str = null;
                                if (LoginAuthenticateResponse.result.retMsg.Contains("device has arrive at the upper limit"))
                                {
                                    str = "该账号已在其他设备上登录";
                                }
                                if (LoginAuthenticateResponse.result.retMsg.Contains("Username or password is error"))
                                {
                                    str = "账号或密码错误，请重新输入";
                                }
                                if (LoginAuthenticateResponse.result.retMsg.Contains("User is locked"))
                                {
                                    str = "该账号登录异常，过会儿再试试吧";
                                }
                                LoginAuthenticateFailDlgt(str);
                            }
                            else
                            {
                                Debug.Log("LoginAuthenticateFailDlgt is null");
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                m_tryTimes = 0;
                vspStatus = VSPStatus.Waiting;
                Debug.LogError("OnLoginAuthenticate Catch :" + e.Message);
                MessageBox.Instance.ShowOneBtnBox("网络错误，请重启", Color.white, CustomUtilites.QuitAPP);
            }
        }
        /// <summary>
        /// No status value dispatches this request, so it runs only when called directly. It needs
        /// userToken from a completed authentication.
        /// </summary>
        public void ZJLogin()
        {
            if (isPosting)
            {
                return;
            }

            JsonData inData = new JsonData();
            inData["userToken"] = LoginAuthenticateResponse.userToken;

            var url = LoginResponse.vspURL + "/VSP/V3/ZJLogin";
            Debug.Log("ZJLogin " + url);
            PhpShell.Instance.PostJson(url, inData, OnZJLogin);
            isPosting = true;
        }
        /// <summary>
        /// Only clears the in-flight flag. The response body is logged but not parsed, and
        /// vspStatus and m_tryTimes are left unchanged.
        /// </summary>
        public void OnZJLogin(UnityWebRequest request)
        {
            Debug.Log("OnZJLogin call back with " + request.downloadHandler.text);
            isPosting = false;
            isPostDone = true;
        }

        //发送心跳
        public void HeartBeat()
        {
            // Exceptions thrown here are swallowed. isPosting then stays false, so
            // HeartBeatManager calls again on the next Waiting frame.
            try
            {
                if (isPosting)
                {
                    return;
                }
                JsonData inData = new JsonData();
                inData["deviceModel"] = "Android";
                Dictionary<string, string> header = new Dictionary<string, string>();
                // Cookie header carrying both session IDs from the authentication response. The
                // same header is built for each session request below.
                header.Add("Cookie", "JSESSIONID=" + LoginAuthenticateResponse.jSessionID +
                      ";CSESSIONID=" + LoginAuthenticateResponse.cSessionId +
                      ";CSRFSESSION" + LoginAuthenticateResponse.cSessionId);
                var url = LoginResponse.vspURL + "/VSP/V3/OnLineHeartbeat";
                Debug.Log("HeartBeat " + url);
                PhpShell.Instance.PostJson(url, inData, OnHeatBeat, header);
                isPosting = true;
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Parsed with LitJson rather than a typed response. An empty body changes nothing and
        /// leaves nextHeartBeatInterval at zero or below, so another heartbeat goes out on the next
        /// frame.
        /// </summary>
        void OnHeatBeat(UnityWebRequest request)
        {
            isPosting = false;
            isPostDone = true;
            Debug.Log("OnHeatBeat call back with " + request.downloadHandler.text);
            try
            {
                if (!string.IsNullOrEmpty(request.downloadHandler.text))
                {
                    JsonData jsonData = JsonMapper.ToObject(request.downloadHandler.text);
                    if (jsonData["result"]["retCode"].ToString() == "000000000")
                    {
                        // For example, nextCallInterval 300 lets HeartBeatManager count down 300
                        // seconds of Waiting frame time before sending again. int.Parse throws if
                        // the field isn't an integer, which lands in the catch below.
                        nextHeartBeatInterval = int.Parse(jsonData["nextCallInterval"].ToString());
                        Debug.Log(nextHeartBeatInterval);
                        m_tryTimes = 0;
                    }
                    else
                    {
                        Debug.LogError("OnHeatBeat result:" + jsonData["result"]["retMsg"].ToString() + "," + jsonData["result"]["retCode"]);
                        m_tryTimes++;
                        // Failures don't touch the interval, so each one resends on the next
                        // frame. On the third failure, code 125023001 sends the client back to
                        // Login to rebuild the whole session, while any other code shows the quit
                        // box and stays in Waiting.
                        if (m_tryTimes >= 3)
                        {
                            m_tryTimes = 0;
                            Debug.Log("Login again!");
                            if (jsonData["result"]["retCode"].ToString() == "125023001")
                            {
                                vspStatus = VSPStatus.Login;
                            }
                            else
                            {
                                MessageBox.Instance.ShowOneBtnBox("网络错误，请重启", Color.white, CustomUtilites.QuitAPP);
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Debug.LogError("OnHeatBeat Catch :" + e.Message);
                // Exceptions add to the same shared failure count as failing return codes.
                m_tryTimes++;
                if (m_tryTimes >= 3)
                {
                    MessageBox.Instance.ShowOneBtnBox("网络错误，请重启", Color.white, CustomUtilites.QuitAPP);
                }
            }
        }
        /// <summary>
        /// Requests playback of a channel with businessType fixed to BTV. It needs both
        /// LoginResponse and LoginAuthenticateResponse.
        /// </summary>
        public void LiveAuthenticate(string channelId, string mediaID, int idType)
        {
            if (isPosting)
            {
                return;
            }
            JsonData inData = new JsonData();
            inData["channelID"] = channelId;
            inData["mediaID"] = mediaID;
            inData["IDType"] = idType;
            inData["businessType"] = "BTV";

            var url = LoginResponse.vspURL + "/VSP/V3/PlayChannel";
            Debug.Log("LiveAuthenticate " + url);

            Dictionary<string, string> header = new Dictionary<string, string>();
            header.Add("Cookie", "JSESSIONID=" + LoginAuthenticateResponse.jSessionID +
                  ";CSESSIONID=" + LoginAuthenticateResponse.cSessionId +
                  ";CSRFSESSION" + LoginAuthenticateResponse.cSessionId);
            PhpShell.Instance.PostJson(url, inData, OnLiveAuthenticate, header);
            isPosting = true;
        }
        /// <summary>
        /// The status drops to Waiting before anything else, so an empty body or an exception ends
        /// the attempt without a resend. Only a parsed failing retCode puts the status back to
        /// LiveAuthenticate for the next frame.
        /// </summary>
        void OnLiveAuthenticate(UnityWebRequest request)
        {
            isPosting = false;
            isPostDone = true;
            Debug.Log("OnLiveAuthenticate call back with " + request.downloadHandler.text);
            vspStatus = VSPStatus.Waiting;
            if (!string.IsNullOrEmpty(request.downloadHandler.text))
            {
                try
                {
                    PlayAuthenticateResponse result = Newtonsoft.Json.JsonConvert.DeserializeObject<PlayAuthenticateResponse>(request.downloadHandler.text);
                    if (result.result.retCode == "000000000")
                    {
                        m_tryTimes = 0;
                        if (GetLiveAuthenticateDataDlgt != null)
                        {
                            GetLiveAuthenticateDataDlgt(result);
                        }

                        vspStatus = VSPStatus.Waiting;
                    }
                    else
                    {
                        Debug.LogError("OnPlayAuthenticate result:" + result.result.ToString());

                        m_tryTimes++;
                        vspStatus = VSPStatus.LiveAuthenticate;
                        // Uses > 3, so the give-up happens on the fourth consecutive failure.
                        // Counts 1, 2 and 3 resend; count 4 raises the fail delegate, resets the
                        // count, and moves to Login for code 125023001 or to Waiting otherwise.
                        if (m_tryTimes > 3)
                        {
                            if (GetLiveAuthenticateDataFailDlgt != null)
                            {
                                GetLiveAuthenticateDataFailDlgt(result.result.ToString());
                            }

                            m_tryTimes = 0;
                            if (result.result.retCode == "125023001")
                            {
                                vspStatus = VSPStatus.Login;
                            }
                            else
                            {
                                vspStatus = VSPStatus.Waiting;
                            }

                            ResponseErrorHandler(result.result.ToString());
                        }
                    }
                }
                catch (Exception)
                {
                    m_tryTimes = 0;
                    vspStatus = VSPStatus.Waiting;
                    Debug.LogError("OnPlayAuthenticate Catch :" + request.downloadHandler.text);
                }
            }
        }
        /// <summary>
        /// Same request shape as LiveAuthenticate, but for a VOD item, sent to PlayVOD without a
        /// businessType.
        /// </summary>
        public void PlayAuthenticate(string vodId, string mediaID, int idType)
        {
            if (isPosting)
            {
                return;
            }
            JsonData inData = new JsonData();
            inData["VODID"] = vodId;
            inData["mediaID"] = mediaID;
            inData["IDType"] = idType;

            var url = LoginResponse.vspURL + "/VSP/V3/PlayVOD";
            Debug.Log("PlayAuthenticate " + url);

            Dictionary<string, string> header = new Dictionary<string, string>();
            header.Add("Cookie", "JSESSIONID=" + LoginAuthenticateResponse.jSessionID +
                  ";CSESSIONID=" + LoginAuthenticateResponse.cSessionId +
                  ";CSRFSESSION" + LoginAuthenticateResponse.cSessionId);
            PhpShell.Instance.PostJson(url, inData, OnPlayAuthenticate, header);
            isPosting = true;
        }
        /// <summary>
        /// Unlike the live callback, this leaves the status as PlayAuthenticate until success or
        /// give-up, so an empty body or a failing retCode resends next frame. It also gives up on
        /// the fourth failure, and its fail delegate receives retMsg.
        /// </summary>
        void OnPlayAuthenticate(UnityWebRequest request)
        {
            isPosting = false;
            isPostDone = true;
            Debug.Log("OnPlayAuthenticate call back with " + request.downloadHandler.text);
            if (!string.IsNullOrEmpty(request.downloadHandler.text))
            {
                PlayAuthenticateResponse result = Newtonsoft.Json.JsonConvert.DeserializeObject<PlayAuthenticateResponse>(request.downloadHandler.text);
                if (result.result.retCode == "000000000")
                {
                    m_tryTimes = 0;
                    if (GetPlayAuthenticateDataDlgt != null)
                    {
                        GetPlayAuthenticateDataDlgt(result);
                    }
                    vspStatus = VSPStatus.Waiting;
                }
                else
                {
                    Debug.LogError("OnPlayAuthenticate result:" + result.result.retMsg);
                    m_tryTimes++;
                    if (m_tryTimes > 3)
                    {
                        if (GetPlayAuthenticateDataFailDlgt != null)
                        {
                            GetPlayAuthenticateDataFailDlgt(result.result.retMsg);
                        }
                        m_tryTimes = 0;
                        if (result.result.retCode == "125023001")
                        {
                            vspStatus = VSPStatus.Login;
                        }
                        else
                        {
                            vspStatus = VSPStatus.Waiting;
                        }
                        ResponseErrorHandler(result.result.retMsg);
                    }
                }
            }
        }
        /// <summary>
        /// Ends the session identified by the cookies; type is sent as the string "1".
        /// </summary>
        public void Logout()
        {
            if (isPosting)
            {
                return;
            }
            JsonData inData = new JsonData();
            inData["type"] = "1";

            var url = LoginResponse.vspURL + "/VSP/V3/Logout";
            Debug.Log("Logout " + url);

            Dictionary<string, string> header = new Dictionary<string, string>();
            header.Add("Cookie", "JSESSIONID=" + LoginAuthenticateResponse.jSessionID +
                  ";CSESSIONID=" + LoginAuthenticateResponse.cSessionId +
                  ";CSRFSESSION" + LoginAuthenticateResponse.cSessionId);
            PhpShell.Instance.PostJson(url, inData, OnLogout, header);
            isPosting = true;
        }
        /// <summary>
        /// On success, returns to LoginAuthenticate with guest credentials so the client signs in
        /// as guest on the next frame, and raises LoginOutDlgt right away. Three failing codes or
        /// any exception show the quit box.
        /// </summary>
        void OnLogout(UnityWebRequest request)
        {
            isPosting = false;
            isPostDone = true;
            Debug.Log("OnLogout call back with " + request.downloadHandler.text);
            try
            {
                // An empty body leaves the status as LoginOut, so the logout is sent again on the
                // next frame.
                if (!string.IsNullOrEmpty(request.downloadHandler.text))
                {
                    JsonData jsonData = JsonMapper.ToObject(request.downloadHandler.text);
                    if (jsonData["result"]["retCode"].ToString() == "000000000")
                    {
                        Debug.Log("OnLogout Success!");
                        vspStatus = VSPStatus.LoginAuthenticate;
                        //更改guestusr登陆
                        m_rdyLoginAthUserID = "guestusr";
                        m_rdyLoginAthUserType = "3";
                        m_rdyLoginAthUserPwd = "<GUEST_PASSWORD>";
                        if (LoginOutDlgt != null)
                        {
                            LoginOutDlgt();
                        }
                        m_tryTimes = 0;
                    }
                    else
                    {
                        Debug.LogError("OnLogout result:" + jsonData["result"]["retMsg"].ToString());
                        m_tryTimes++;
                        if (m_tryTimes >= 3)
                        {
                            m_tryTimes = 0;
                            vspStatus = VSPStatus.Waiting;
                            MessageBox.Instance.ShowOneBtnBox("网络错误，请重启", Color.white, CustomUtilites.QuitAPP);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                m_tryTimes = 0;
                vspStatus = VSPStatus.Waiting;
                Debug.LogError("OnLogout Catch :" + e.Message);
                MessageBox.Instance.ShowOneBtnBox("网络错误，请重启", Color.white, CustomUtilites.QuitAPP);
            }
        }
        /* VSP TASKS END */

        /* VSP MANAGERS START */
        void ManagerBefore() //管理非空闲状态
        {
            // Waiting and DoNothing are idle states. Every other state calls its request method on
            // every frame, and the isPosting guard inside turns that into one send at a time.
            // Because the state changes only in callbacks, a failure is resent automatically.
            if (vspStatus == VSPStatus.Waiting || vspStatus == VSPStatus.DoNothing)
                return;

            if (vspStatus == VSPStatus.Login)
            {
                Login();
            }
            else if (vspStatus == VSPStatus.GetLoginPara)
            {
                GetLoginPara();
            }
            else if (vspStatus == VSPStatus.LoginAuthenticate)
            {
                // If the stored user ID is empty, nothing is sent and the message below is logged
                // on every frame until the ID is set.
                if (!string.IsNullOrEmpty(m_rdyLoginAthUserID) && !string.IsNullOrEmpty(m_rdyLoginAthUserID) &&
                    !string.IsNullOrEmpty(m_rdyLoginAthUserID))
                {
                    LoginAuthenticate(m_rdyLoginAthUserID, m_rdyLoginAthUserType, m_rdyLoginAthUserPwd);
                }
                else
                {
                    Debug.Log("m_rdyLoginAthUserID or m_rdyLoginAthUserType or m_rdyLoginAthUserPwd error!");
                }
            }
            else if (vspStatus == VSPStatus.PlayAuthenticate)
            {
                // Reads the arguments stored by the matching Ready method.
                PlayAuthenticate(m_rdyPlayAthVodID, m_rdyPlayAthMediaID, m_rdyPlayAthIDType);
            }
            else if (vspStatus == VSPStatus.LiveAuthenticate)
            {
                LiveAuthenticate(m_rdyLiveAthChannelID,m_rdyLiveAthMediaID,m_rdyLiveAthIDType);
            }
            else if (vspStatus == VSPStatus.GetVerifyCode)
            {
                GetVerificationCode(m_rdyGetVCodePhoneNum);
            }
            else if (vspStatus == VSPStatus.MembershipRegiser)
            {
                MembershipRegister(m_rdyMmbshipRgtID,m_rdyMmbshipRgtPwd, m_rdyMmbShipRgtVCode);
            }
            else if (vspStatus == VSPStatus.ModifyPassword)
            {
                ModifyPassword(m_rdyMdfyPwdOld,m_rdyMdfyPwdNew,m_rdyMdfyPwdConfirm);
            }
            else if (vspStatus == VSPStatus.LoginOut)
            {
                Logout();
            }
        }
        /// <summary>
        /// Runs only while Waiting, so heartbeats pause during any other request, and time spent in
        /// other states isn't subtracted. For example, an interval of 30 at 60 fps drops by about
        /// 1/60 each frame, so the heartbeat goes out after about 30 seconds of Waiting frames.
        /// </summary>
        void HeartBeatManager()
        {
            if (vspStatus != VSPStatus.Waiting)
            {
                return;
            }
            
            if (nextHeartBeatInterval > 0)
            {
                nextHeartBeatInterval -= Time.deltaTime;
            }
            if (!isPosting && nextHeartBeatInterval <= 0)
            {
                HeartBeat();
            }
        }
        /* VSP MANAGERS END*/

        /* MEMBERCENTER START */
        //获取手机验证码
        public void GetVerificationCode(string phoneNum)
        {
            if (isPosting)
            {
                return;
            }

            // Asks the server to send an SMS verification code to phoneNum, using a fixed template
            // code and language.
            JsonData inData = new JsonData();
            inData["loginName"] = phoneNum;
            inData["lang"] = "zh";
            inData["templateCode"] = "VRSendVerifyCode";

            var url = LoginResponse.vspURL + "/VSP/V3/SendSMS";
            Debug.Log("GetVerificationCode " + url);

            Dictionary<string, string> header = new Dictionary<string, string>();
            header.Add("Cookie", "JSESSIONID=" + LoginAuthenticateResponse.jSessionID +
                  ";CSESSIONID=" + LoginAuthenticateResponse.cSessionId +
                  ";CSRFSESSION" + LoginAuthenticateResponse.cSessionId);
            PhpShell.Instance.PostJson(url, inData, OnGetVerificationCode, header);
            isPosting = true;
        }
        /// <summary>
        /// Success raises GetVrfyCodeDlgt and returns to Waiting. A failing retCode leaves
        /// GetVerifyCode set, so the same number is resent. The third failure, or the third
        /// exception, raises the fail delegate and shows a 3-second box with no button rather than
        /// quitting.
        /// </summary>
        void OnGetVerificationCode(UnityWebRequest request)
        {
            isPosting = false;
            isPostDone = true;
            Debug.Log("OnGetVerificationCode call back with " + request.downloadHandler.text);
            try
            {
                if (!string.IsNullOrEmpty(request.downloadHandler.text))
                {
                    JsonData jsonData = JsonMapper.ToObject(request.downloadHandler.text);
                    if (jsonData["result"]["retCode"].ToString() == "000000000")
                    {
                        m_tryTimes = 0;
                        if (GetVrfyCodeDlgt != null)
                        {
                            GetVrfyCodeDlgt();
                        }
                        vspStatus = VSPStatus.Waiting;
                    }
                    else
                    {
                        Debug.LogError("OnGetVerificationCode result:" + jsonData["result"]["retMsg"].ToString());
                        m_tryTimes++;
                        if (m_tryTimes >= 3)
                        {
                            m_tryTimes = 0;
                            if (GetVrfyCodeFailDlgt!=null)
                            {
                                GetVrfyCodeFailDlgt(jsonData["result"]["retMsg"].ToString());
                            }
                            vspStatus = VSPStatus.Waiting;
                            MessageBox.Instance.ShowNoBtnBox("获取验证码失败，请重试", Color.white, 3f);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Debug.LogError("OnGetVerificationCode Catch :" + e.Message);
                m_tryTimes++;
                if (m_tryTimes >= 3)
                {
                    m_tryTimes = 0;
                    vspStatus = VSPStatus.Waiting;
                    MessageBox.Instance.ShowNoBtnBox("获取验证码失败，请重试", Color.white, 3f);
                }
            }
        }
        //会员注册
        public void MembershipRegister(string phoneNum, string password, string verificationCode)
        {
            if (isPosting)
            {
                return;
            }

            // Creates an account whose login name is the phone number, sent together with the SMS
            // verification code.
            JsonData inData = new JsonData();
            inData["loginName"] = phoneNum;
            inData["password"] = password;
            inData["verifyCode"] = verificationCode;
            inData["subnetId"] = "8601"; //若不存在此字段则填默认值“8601”

            var url = LoginResponse.vspURL + "/VSP/V3/CreateSubscriber";
            Debug.Log("MembershipRegistration " + url);

            Dictionary<string, string> header = new Dictionary<string, string>();
            header.Add("Cookie", "JSESSIONID=" + LoginAuthenticateResponse.jSessionID +
                  ";CSESSIONID=" + LoginAuthenticateResponse.cSessionId +
                  ";CSRFSESSION" + LoginAuthenticateResponse.cSessionId);
            PhpShell.Instance.PostJson(url, inData, OnMembershipRegister, header);
            isPosting = true;
        }
        /// <summary>
        /// On success, LoginAuthenticateReady queues authentication of the new account as user type
        /// 0 with the stored phone number and password, so the next frame signs it in. On failure,
        /// reads the result's regMsg field; after three failures it raises the fail delegate and
        /// shows a 3-second box.
        /// </summary>
        void OnMembershipRegister(UnityWebRequest request)
        {
            isPosting = false;
            isPostDone = true;
            Debug.Log("OnMembershipRegister call back with " + request.downloadHandler.text);
            try
            {
                if (!string.IsNullOrEmpty(request.downloadHandler.text))
                {
                    JsonData jsonData = JsonMapper.ToObject(request.downloadHandler.text);
                    if (jsonData["result"]["retCode"].ToString() == "000000000")
                    {
                        Debug.Log("OnMembershipRegister Success!");
                        LoginAuthenticateReady(m_rdyMmbshipRgtID, "0", m_rdyMmbshipRgtPwd);
                        if (MembershipRegisterDlgt != null)
                        {
                            MembershipRegisterDlgt();
                        }
                        m_tryTimes = 0;
                    }
                    else
                    {
                        Debug.LogError("OnMembershipRegister result:" + jsonData["result"]["regMsg"].ToString());
                        m_tryTimes++;
                        if (m_tryTimes >= 3)
                        {
                            m_tryTimes = 0;
                            vspStatus = VSPStatus.Waiting;
                            if (MembershipRegisterFailDlgt != null)
                            {
                                MembershipRegisterFailDlgt(jsonData["result"]["regMsg"].ToString());
                            }
                            MessageBox.Instance.ShowNoBtnBox("注册失败，请重试", Color.white, 3f);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Debug.LogError("OnMembershipRegister Catch :" + e.Message);
                m_tryTimes++;
                if (m_tryTimes >= 3)
                {
                    m_tryTimes = 0;
                    vspStatus = VSPStatus.Waiting;
                    MessageBox.Instance.ShowNoBtnBox("注册失败，请重试", Color.white, 3f);
                }
            }
        }
        //修改密码
        public void ModifyPassword(string oldPwd, string newPwd, string confirmPwd)
        {
            if (isPosting)
            {
                return;
            }

            // This method does not compare newPwd with confirmPwd; all three values are sent as
            // given.
            JsonData inData = new JsonData();
            inData["oldPwd"] = oldPwd;
            inData["newPwd"] = newPwd;
            inData["confirmPwd"] = confirmPwd;
            inData["type"] = 2;//"3"代表直接使用eds旧密码调用；"2"代表使用web发过来的密码调用，此时必须传入userID, "1"代表直接使用eds老密码调用，并且重置密码。其他未知情况。   备注：未来使用类型3

            var url = LoginResponse.vspURL + "/VSP/V3/ModifyPassword";
            Debug.Log("ModifyPassword " + url);

            Dictionary<string, string> header = new Dictionary<string, string>();
            header.Add("Cookie", "JSESSIONID=" + LoginAuthenticateResponse.jSessionID +
                  ";CSESSIONID=" + LoginAuthenticateResponse.cSessionId +
                  ";CSRFSESSION" + LoginAuthenticateResponse.cSessionId);
            PhpShell.Instance.PostJson(url, inData, OnModifyPassword, header);
            isPosting = true;
        }
        /// <summary>
        /// Follows the same pattern as the verification-code callback. Success returns to Waiting
        /// and raises ModifyPasswordDlgt. The third failure raises the fail delegate and shows a
        /// 3-second box.
        /// </summary>
        void OnModifyPassword(UnityWebRequest request)
        {
            isPosting = false;
            isPostDone = true;
            Debug.Log("OnModifyPassword call back with " + request.downloadHandler.text);
            try
            {
                if (!string.IsNullOrEmpty(request.downloadHandler.text))
                {
                    JsonData jsonData = JsonMapper.ToObject(request.downloadHandler.text);
                    if (jsonData["result"]["retCode"].ToString() == "000000000")
                    {
                        Debug.Log("OnModifyPassword Success!");
                        vspStatus = VSPStatus.Waiting;
                        if (ModifyPasswordDlgt != null)
                        {
                            ModifyPasswordDlgt();
                        }
                        m_tryTimes = 0;
                    }
                    else
                    {
                        Debug.LogError("OnModifyPassword result:" + jsonData["result"]["retMsg"].ToString());
                        m_tryTimes++;
                        if (m_tryTimes >= 3)
                        {
                            m_tryTimes = 0;
                            if(ModifyPasswordFailDlgt!=null)
                            {
                                ModifyPasswordFailDlgt(jsonData["result"]["retMsg"].ToString());
                            }
                            vspStatus = VSPStatus.Waiting;
                            MessageBox.Instance.ShowNoBtnBox("修改密码失败，请重试", Color.white, 3f);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Debug.LogError("OnModifyPassword Catch :" + e.Message);
                m_tryTimes++;
                if (m_tryTimes >= 3)
                {
                    m_tryTimes = 0;
                    vspStatus = VSPStatus.Waiting;
                    MessageBox.Instance.ShowNoBtnBox("修改密码失败，请重试", Color.white, 3f);
                }
            }
        }
        /* MEMBERCENTER END */

        public override void Init()
        {
            // Restarts the chain from Login, so the first Update afterwards sends the route
            // request.
            vspStatus = VSPStatus.Login;
        }
        /// <summary>
        /// Accepted only in Waiting. A call made while login or another request is in progress is
        /// dropped without any signal, so the caller must try again.
        /// </summary>
        public void PlayAuthenticateReady(string vodId,string mediaID,int idType)
        {
            if (vspStatus != VSPStatus.Waiting)
            {
                return;
            }
            vspStatus = VSPStatus.PlayAuthenticate;
            m_rdyPlayAthVodID = vodId;
            m_rdyPlayAthMediaID = mediaID;
            m_rdyPlayAthIDType = idType;
        }
        public void LiveAuthenticateReady(string channelId, string mediaID, int idType)
        {
            if (vspStatus != VSPStatus.Waiting)
            {
                return;
            }
            vspStatus = VSPStatus.LiveAuthenticate;
            m_rdyLiveAthChannelID = channelId;
            m_rdyLiveAthMediaID = mediaID;
            m_rdyLiveAthIDType = idType;
        }
        /// <summary>
        /// Unlike most of the Ready methods, this one doesn't check for Waiting.
        /// OnMembershipRegister calls it while the status is still MembershipRegiser to chain
        /// straight into sign-in.
        /// </summary>
        public void LoginAuthenticateReady(string userId, string userType, string userPassword)
        {
            m_rdyLoginAthUserID = userId;
            m_rdyLoginAthUserType = userType;
            m_rdyLoginAthUserPwd = userPassword;
            vspStatus = VSPStatus.LoginAuthenticate;
        }

        //VSP MemberCenter Message Port
        public void GetVerificationCodeReady(string phoneNum)
        {
            if (vspStatus != VSPStatus.Waiting)
            {
                return;
            }
            m_rdyGetVCodePhoneNum = phoneNum;
            vspStatus = VSPStatus.GetVerifyCode;
        }
        public void MembershipRegisterReady(string phoneNum, string password, string verificationCode)
        {
            if (vspStatus != VSPStatus.Waiting)
            {
                return;
            }
            vspStatus = VSPStatus.MembershipRegiser;
            m_rdyMmbshipRgtID = phoneNum;
            m_rdyMmbshipRgtPwd = password;
            m_rdyMmbShipRgtVCode = verificationCode;
        }
        public void ModifyPasswordReady(string oldPwd, string newPwd, string confirmPwd)
        {
            if (vspStatus != VSPStatus.Waiting)
            {
                return;
            }
            vspStatus = VSPStatus.ModifyPassword;
            m_rdyMdfyPwdOld = oldPwd;
            m_rdyMdfyPwdNew = newPwd;
            m_rdyMdfyPwdConfirm = confirmPwd;
        }
        /// <summary>
        /// Also unconditional. The logout goes out on the next frame when no request is in flight.
        /// </summary>
        public void LoginOutReady()
        {
            vspStatus = VSPStatus.LoginOut;
        }
        /// <summary>
        /// Only logs. Status and retry changes are made by the callers.
        /// </summary>
        void ResponseErrorHandler(string error)
        {
            Debug.LogError("error happens when post request to VSP server error Code = " + error);
        }
        // Use this for initialization
        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {
            // ManagerBefore acts only outside Waiting and HeartBeatManager only in Waiting, so
            // each frame at most one of them sends.
            ManagerBefore();
            HeartBeatManager();
        }
        void OnApplicationPause(bool pause)
        {
            if (pause == true)
            {
            }
            else
            {
                Debug.Log("App arouse");
                // Zeroing the interval makes a heartbeat go out on the next Waiting frame,
                // checking the session right after the app resumes.
                nextHeartBeatInterval = 0;
            }
        }
    }
}
