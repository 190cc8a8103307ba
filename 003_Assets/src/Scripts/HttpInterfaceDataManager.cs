/*
 * Queues and dispatches EPG server requests through a status value held by HttpInterface. Each
 * public ...Ready method does nothing unless that status is Waiting; otherwise it stores its
 * arguments in private fields and sets the status to the matching request. Update reads the status
 * every frame and calls the HttpInterface method with the stored arguments, so only one request
 * can be staged at a time, and the call is made again on every frame the status still holds. Init
 * subscribes handlers to HttpInterface's result delegates; these copy responses into public fields
 * and Global, start follow-up steps such as auto-login, and feed a timer that queues client
 * heartbeats.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using PriteTo.StanderMobile.Utilites;
using PriteTo.StanderMobile.Interface;
using PriteTo.StanderMobile.Network;
using PriteTo.StanderMobile.Data;

/// <summary>
/// Singleton component whose public fields hold the latest server results, for other scripts to
/// read after the matching request completes.
/// </summary>
public class HttpInterfaceDataManager : MonoSingleton<HttpInterfaceDataManager>
{
    /// <summary>
    /// Categories from every OnGetCatagory response; entries are appended and never cleared, so a
    /// second response adds its items after the first.
    /// </summary>
    public List<EPGCatagoryDataNote> EPGCatagoryDataNoteList = new List<EPGCatagoryDataNote>();
    /// <summary>
    /// Categories from the latest top-list response; cleared and rebuilt on each response.
    /// </summary>
    public List<EPGCatagoryDataNote> EPGCatagoryDataNoteListTopList = new List<EPGCatagoryDataNote>();
    /// <summary>
    /// Items from the latest category-contents response; cleared before each refill.
    /// </summary>
    public List<EPGCatagoryContentsData> EPGCatagoryContentsDataList = new List<EPGCatagoryContentsData>();
    /// <summary>
    /// Watch-history items; each response is appended without clearing, so successive pages build
    /// up in one list.
    /// </summary>
    public List<EPGVedioHistoryData> EPGVedioHistoryDataList = new List<EPGVedioHistoryData>();

    /// <summary>
    /// Latest collection response, replaced whole on each callback.
    /// </summary>
    public EPGCollectResponse EPGcollect;
    public EPGFirstPageResponse EPGFirstPageData;
    /// <summary>
    /// Written by both the category and the top-list handlers, so it holds whichever of the two
    /// responses came last.
    /// </summary>
    public EPGCatagoryResponse EPGCatagoryData;
    public EPGCatagoryContentsResponse EPGCatagoryContentsValue;
    public EPGVedioHistoryResponse EPGVedioHistoryValue;
    /// <summary>
    /// Filled only by GetAllFirstPageData, keyed by category name.
    /// </summary>
    public Dictionary<string, EPGFirstPageResponse> EPGFirstPageDataDict = new Dictionary<string, EPGFirstPageResponse>();
    public Dictionary<string, EPGCollectResponse> EPGcollectDict = new Dictionary<string, EPGCollectResponse>();
    /// <summary>
    /// Paging info shared by the contents, top-list and history handlers; it reflects whichever of
    /// them ran last.
    /// </summary>
    public EPGContentsPageTable EPGCatagoryContentsPageable;
    public EPGContentsDetailsData EGPContentsDetailData;
    /// <summary>
    /// Index into EPGCatagoryData.data of the next category whose first page GetAllFirstPageData
    /// will fetch.
    /// </summary>
    private int CommonCount = 0;
    /// <summary>
    /// True while a first-page request from GetAllFirstPageData is in flight and its result still
    /// has to be stored; the Catagory case in Update clears it.
    /// </summary>
    private bool ReadyToGetDataFlg = false;
    /// <summary>
    /// Seconds built up toward the next client heartbeat. OnGetEPGConfig sets it to the full
    /// interval so the first heartbeat is queued on the next Waiting frame.
    /// </summary>
    private float m_clientHeartBeatInterval = 0.0f;

    /// <summary>
    /// Reused for every login/logout report; UserLoginLogoutInfoUpReady overwrites its fields in
    /// place before each send.
    /// </summary>
    private UserLoginLogoutInfo m_rdyUserLoginLogoutInfo = new UserLoginLogoutInfo();

    /// <summary>
    /// Column id passed to GetCatagory; 0 is the default when no column is given.
    /// </summary>
    private int m_rdyGetCatagoryid = 0;

    #region 5200 Params

    /// <summary>
    /// The fields below hold the staged arguments of each request type until Update passes them to
    /// HttpInterface.
    /// </summary>
    private string m_rdyGetContentDetailCntntNum = string.Empty;
    private int m_rdyGetContentDetailcntntTyp = -1;

    private string m_rdylevelNum;

    private int m_rdyGetContentsColumnId = -1;
    private int m_rdyGetContentsPage = -1;
    private int m_rdyGetContentsSize = -1;

    private int m_rdyGetFirstPageCloumID = -1;
    private int firstPageColumnId;

    private int m_rdyGetClientvideoHistoryPage = -1;
    private int m_rdyGetClientvideoHistorySize = -1;

    private int m_rdyGetCollectionPage = -1;
    private int m_rdyGetCollectionSize = -1;

    private List<long> m_rdyDeleteHistoryIdList = new List<long>();

    private string m_rdySetCollectionCnntNum = string.Empty;
    private int m_rdySetCollectionCnntTyp = -1;
    private int m_rdySetCollectionCollect = -1;

    private string m_rdySetLikeCnntNum = string.Empty;
    private int m_rdySetLikeCnntTyp = -1;

    private string m_rdyGetSearchVedioLstKeyWord = string.Empty;

    private string m_rdyUserRegisterUserId = string.Empty;
    private string m_rdyUserRegisterPwd = string.Empty;

    private string m_rdyUsrMdfyPwdUserId = string.Empty;
    private string m_rdyUsrMdfyPwdOld = string.Empty;
    private string m_rdyUsrMdfyPwdNew = string.Empty;

    private string m_rdyBiVideoRatingsCnntNum = string.Empty;
    private int m_rdyBiVideoRatingsCnntTyp = -1;
    private string m_rdyBiVideoRatingsCnntName = string.Empty;
    private string m_rdyBiVideoRatingsCpId = string.Empty;
    private string m_rdyBiVideoRatingsST = string.Empty;
    private string m_rdyBiVideoRatingsET = string.Empty;

    private AppSystemInfo m_rdyAppSystemInfo = null;
    private string m_rdyAppId;
    private string m_rdyBusinessFlowNumber;
    private int m_rdyBiTimeInterval;

    private VideoPlayInfo m_rdyVideoPlayInfo = null;
    private string m_rdyPlayTime;

    private PanoramaPlayInfo m_rdyPanoramaPlayInfo = null;

    private PageInfo m_rdyPageInfo = null;
    private string m_rdyUserId;
    private int m_rdyLoginStatus;
    private int m_rdyOperation = 0;

    /// <summary>
    /// Shared argument slots for the requests that have no named fields (user info, verify code,
    /// password reset, order sync, related product, play authentication). Each request writes its
    /// own slot layout, which is only safe to share because a request can be staged only while the
    /// status is Waiting.
    /// </summary>
    private string[] m_rdyPostStr = new string[20];
    private int[] m_rdyPostInt = new int[20];

    private string m_rdyContentNumber;
    #endregion

    void Start()
    {

    }
    /// <summary>
    /// Issues the staged request each frame, then runs the heartbeat timer. This switch does not
    /// reset the status itself; while the status keeps a request value, the same HttpInterface call
    /// is made again on the next frame.
    /// </summary>
    void Update()
    {
        switch (MonoSingleton<HttpInterface>.Instance.CurrentEPGStatus)
        {
            case EPGStatus.GetCMSConfig:
                MonoSingleton<HttpInterface>.Instance.GetCMSConfig();
                break;
            case EPGStatus.GetAppUpdateinfo:
                MonoSingleton<HttpInterface>.Instance.CheckUpdate();
                break;
            case EPGStatus.Catagory:
                // Clearing the flag here stops GetAllFirstPageData from storing a result against a
                // category once a new category load is requested.
                MonoSingleton<HttpInterface>.Instance.GetCatagory(this.m_rdyGetCatagoryid);
                ReadyToGetDataFlg = false;
                break;
            case EPGStatus.UserLoginLogoutInfoUp:
                MonoSingleton<HttpInterface>.Instance.UserLoginLogoutInfoUp(this.m_rdyUserLoginLogoutInfo);
                break;
            case EPGStatus.GetGatagoryContents:
                MonoSingleton<HttpInterface>.Instance.GetGatagoryContents(this.m_rdyGetContentsColumnId, this.m_rdyGetContentsPage, this.m_rdyGetContentsSize);
                break;
            case EPGStatus.GetContentsDetail:
                MonoSingleton<HttpInterface>.Instance.GetContentsDetail(this.m_rdyGetContentDetailCntntNum, this.m_rdyGetContentDetailcntntTyp);
                break;
            case EPGStatus.GetDramaSeries:
                MonoSingleton<HttpInterface>.Instance.GetDramaSeries(this.m_rdylevelNum);
                break;
            case EPGStatus.GetCmsFirstPage:
                MonoSingleton<HttpInterface>.Instance.GetCmsFirstPage(this.m_rdyGetFirstPageCloumID);
                break;
            case EPGStatus.GetClientvideoHistory:
                MonoSingleton<HttpInterface>.Instance.GetClientvideoHistory(this.m_rdyGetClientvideoHistoryPage, this.m_rdyGetClientvideoHistorySize);
                break;
            case EPGStatus.GetCategoryTopList:
                MonoSingleton<HttpInterface>.Instance.GetCategoryTopList();
                break;
            case EPGStatus.GetClientCollection:
                MonoSingleton<HttpInterface>.Instance.GetClientCollection(this.m_rdyGetCollectionPage, this.m_rdyGetCollectionSize);
                break;
            case EPGStatus.DeleteHistory:
                MonoSingleton<HttpInterface>.Instance.DeleteHistory(this.m_rdyDeleteHistoryIdList);
                break;
            case EPGStatus.SetClientCollection:
                MonoSingleton<HttpInterface>.Instance.SetClientCollection(this.m_rdySetCollectionCnntNum, this.m_rdySetCollectionCnntTyp, this.m_rdySetCollectionCollect);
                break;
            case EPGStatus.SetClientLikes:
                MonoSingleton<HttpInterface>.Instance.SetClientLikes(this.m_rdySetLikeCnntNum, this.m_rdySetLikeCnntTyp);
                break;
            case EPGStatus.GetSearchVideoList:
                MonoSingleton<HttpInterface>.Instance.GetSearchVideoList(this.m_rdyGetSearchVedioLstKeyWord);
                break;
            case EPGStatus.UserRegister:
                MonoSingleton<HttpInterface>.Instance.UserRegister(this.m_rdyUserRegisterUserId, this.m_rdyUserRegisterPwd);
                break;
            case EPGStatus.UserLogin:
                MonoSingleton<HttpInterface>.Instance.UserLogin(this.m_rdyUserRegisterUserId, this.m_rdyUserRegisterPwd);
                break;
            case EPGStatus.UserModifyPwd:
                MonoSingleton<HttpInterface>.Instance.UserModifyPwd(this.m_rdyUsrMdfyPwdUserId, this.m_rdyUsrMdfyPwdOld, this.m_rdyUsrMdfyPwdNew);
                break;
            case EPGStatus.UserSetInfo:
                // Slot layout for UserSetInfo: Str[0] nickname, Int[0] gender, Str[1] email, as
                // written by UserSetInfoReady.
                MonoSingleton<HttpInterface>.Instance.UserSetInfo(this.m_rdyPostStr[0], this.m_rdyPostInt[0], this.m_rdyPostStr[1]);
                break;
            case EPGStatus.GetVerifyCode:
                MonoSingleton<HttpInterface>.Instance.GetVerifyCode(this.m_rdyPostStr[0]);
                break;
            case EPGStatus.ResetPassword:
                // Slot layout for ResetPassword: phone number, verify code, new password in Str[0]
                // to Str[2].
                MonoSingleton<HttpInterface>.Instance.ResetPassword(this.m_rdyPostStr[0], this.m_rdyPostStr[1], this.m_rdyPostStr[2]);
                break;
            case EPGStatus.BiVideoRatings:
                MonoSingleton<HttpInterface>.Instance.BiVideoRatings(this.m_rdyBiVideoRatingsCnntNum,
                    this.m_rdyBiVideoRatingsCnntTyp,
                    this.m_rdyBiVideoRatingsCnntName,
                    this.m_rdyBiVideoRatingsCpId,
                    this.m_rdyBiVideoRatingsST,
                    this.m_rdyBiVideoRatingsET);
                break;
            case EPGStatus.ClientHeartBeat:
                MonoSingleton<HttpInterface>.Instance.ClientHeartBeat(this.m_rdyAppSystemInfo,
                    this.m_rdyBusinessFlowNumber,
                    this.m_rdyBiTimeInterval);
                break;
            case EPGStatus.VideoPlayHeartBeat:
                MonoSingleton<HttpInterface>.Instance.VideoPlayHeartBeat(this.m_rdyPlayTime,
                    this.m_rdyBusinessFlowNumber,
                    this.m_rdyBiTimeInterval);
                break;
            case EPGStatus.PlayContinuation:
                MonoSingleton<HttpInterface>.Instance.PlayContinuation(this.m_rdyAppSystemInfo,
                    this.m_rdyContentNumber);
                break;
            case EPGStatus.GetProductByFilmId:
                MonoSingleton<HttpInterface>.Instance.GetProductByFilmId();
                break;
            case EPGStatus.OrderSync:
                // Slot layout for OrderSync: Int[0] is the category and Str[0] to Str[10] are the
                // string arguments in the order OrderSyncReady wrote them.
                MonoSingleton<HttpInterface>.Instance.OrderSync(this.m_rdyPostStr[0], this.m_rdyPostInt[0],
                    m_rdyPostStr[1], m_rdyPostStr[2], m_rdyPostStr[3], m_rdyPostStr[4], m_rdyPostStr[5], m_rdyPostStr[6], m_rdyPostStr[7],
                    m_rdyPostStr[8], m_rdyPostStr[9], m_rdyPostStr[10]);
                break;
            case EPGStatus.GetOrderList:
                MonoSingleton<HttpInterface>.Instance.GetOrderList();
                break;
            case EPGStatus.GetContentRelateProduct:
                MonoSingleton<HttpInterface>.Instance.GetContentRelateProduct(this.m_rdyPostStr[0]);
                break;
            case EPGStatus.PlayAuthenticate:
                // Slot layout for PlayAuthenticate: Str[0] content number, Int[0] column id.
                MonoSingleton<HttpInterface>.Instance.PlayAuthenticate(this.m_rdyPostStr[0], this.m_rdyPostInt[0]);
                break;
        }
        // Pressing the A key queues a product lookup through the same Waiting-guarded path as any
        // other caller.
        if(Input.GetKeyDown(KeyCode.A))
        {
            GetProductByFilmIdReady();
        }

        // Runs after the switch, so it only counts time on frames where no request status is set.
        HeartBeatManager();
    }
    void OnDestroy()
    {

    }

    
    

    /// <summary>
    /// Wires every result handler to HttpInterface's delegates, then sets the status to
    /// GetCMSConfig so Update fetches the configuration first. Each call adds handlers again, so
    /// calling Init twice would run each handler twice per result.
    /// </summary>
    public override void Init()
    {
        HttpInterface.GetFirstPageGlgt += OnGetFirstPage;
        HttpInterface.GetCatagoryDlgt += OnGetCatagory;
        HttpInterface.GetEPGConfigDlgt += OnGetEPGConfig;
        HttpInterface.GetCatagoryContentsGlgt += GetCatagoryContents;
        HttpInterface.GetCatagoryContentsDetailGlgt += GetCatagoryContentsDetail;
        HttpInterface.GetAppUpdateGlgt += GetAppUpdate;
        HttpInterface.GetCollectionGlgt += GetCollection;
        HttpInterface.GetCatagoryTopListGlgt += OnGetCatagoryTopList;
        HttpInterface.GetVedioHistroyGlgt += GetVedioHistory;

        HttpInterface.UserRegisterDlgt += UserRegister;
        HttpInterface.UserLoginDlgt += UserLogin;
        HttpInterface.UserloginlogoutInfoUpDlgt += UserLoginLogoutInfoUp;

        MonoSingleton<HttpInterface>.Instance.CurrentEPGStatus = EPGStatus.GetCMSConfig;
    }

    /// <summary>
    /// Stores the collection response as is; EPGcollectDict is left untouched here.
    /// </summary>
    private void GetCollection(EPGCollectResponse response)
    {
        Debug.Log("OnGetcollect Success!!!");
        EPGcollect = response;
    }
    /// <summary>
    /// Copies known configuration keys into Global and seeds the heartbeat timer. Unknown keys are
    /// ignored. The two interval values go through int.Parse, which throws on a non-numeric value.
    /// </summary>
    private void OnGetEPGConfig(EPGConfigResponse response)
    {
        // Only a list with two or more entries is read; a single-entry or empty list leaves Global
        // and the heartbeat timer unchanged.
        if (response.data.Count > 1)
        {
            for (int i = 0; i < response.data.Count; i++)
            {
                if (response.data[i].interfaceKey == "filmlists")
                {
                    Global.filmlistUrl = response.data[i].interfaceValue;
                    Debug.Log("filmUrl = " + Global.filmlistUrl);
                }
                else if (response.data[i].interfaceKey == "imglists")
                {
                    Global.imageListUrl = response.data[i].interfaceValue;
                    Debug.Log("imageUrl = " + Global.imageListUrl);
                }
                else if (response.data[i].interfaceKey == "filmId")
                {
                    Global.filmId = response.data[i].interfaceValue;
                    Debug.Log("filmID = " + Global.filmId);
                }
                else if (response.data[i].interfaceKey == "qjtcdnlists")
                {
                    Global.s_panoramaListUrl = response.data[i].interfaceValue;
                    Debug.Log("PanoramaUrl = " + Global.s_panoramaListUrl);
                }
                else if (response.data[i].interfaceKey == "trySee")
                {
                    Global.trySeeTime = response.data[i].interfaceValue;
                    Debug.Log("trySeeTime = " + Global.trySeeTime);
                }
                else if (response.data[i].interfaceKey == "biLoginTimeInterval")
                {
                    Global.s_biLoginTimeInterval = int.Parse(response.data[i].interfaceValue);
                    Debug.Log("biLoginTimeInterval = " + Global.s_biLoginTimeInterval);
                }
                else if (response.data[i].interfaceKey == "biVideoTimeInterval")
                {
                    Global.s_biViedoTimeInterval = int.Parse(response.data[i].interfaceValue);
                    Debug.Log("biVideoTimeInterval = " + Global.s_biViedoTimeInterval);
                }
            }

            // Setting the counter to the full login interval means HeartBeatManager sees it as
            // already reached: with an interval of 60 it sends a heartbeat on the next Waiting
            // frame, then the remainder 60 % 60 = 0 restarts the count.
            m_clientHeartBeatInterval = Global.s_biLoginTimeInterval;
        }
    }

    private void OnGetFirstPage(EPGFirstPageResponse response)
    {
        EPGFirstPageData = response;
        Debug.Log("OnGetFirstPage Success!!!");
    }
    /// <summary>
    /// Stores the category response and picks the next step. On a GVR device build, or when no
    /// auto-login applies, the status goes back to Waiting and VSPInterface is registered.
    /// Otherwise, if Global.CheckSaveLoginState(90) returns false and a saved user name and
    /// password exist, the saved credentials are staged and UserLogin is queued. Finally every
    /// category is appended to EPGCatagoryDataNoteList.
    /// </summary>
    private void OnGetCatagory(EPGCatagoryResponse response)
    {
        EPGCatagoryData = response;
        Debug.Log("OnGetCatagory Success!!!");

        if (MonoSingleton<SDKGlobalManager>.Instance.buildConfig.device_model == EquipmentModel.GVRSDK)
        {
            MonoSingleton<HttpInterface>.Instance.CurrentEPGStatus = EPGStatus.Waiting;
            MonoSingleton<VSPInterface>.Register();
        }
        else
        {
            if (!Global.CheckSaveLoginState(90))
            {
                if (!string.IsNullOrEmpty(Global.UserNameInSave) && !string.IsNullOrEmpty(Global.UserPwdInSave))
                {
                    // Flags the login on HttpInterface as automatic, then stages the saved
                    // credentials in the same fields UserLoginReady uses, because the UserLogin
                    // handler reads them back on success.
                    MonoSingleton<HttpInterface>.Instance.m_isAutoLogin = true;
                    m_rdyUserRegisterUserId = Global.UserNameInSave;
                    m_rdyUserRegisterPwd = Global.UserPwdInSave;
                    MonoSingleton<HttpInterface>.Instance.CurrentEPGStatus = EPGStatus.UserLogin;
                }
                else
                {
                    MonoSingleton<HttpInterface>.Instance.CurrentEPGStatus = EPGStatus.Waiting;
                    MonoSingleton<VSPInterface>.Register();
                }
            }
            else
            {
                MonoSingleton<HttpInterface>.Instance.CurrentEPGStatus = EPGStatus.Waiting;
                MonoSingleton<VSPInterface>.Register();
            }
        }
        for (int i = 0; i < EPGCatagoryData.data.Length; i++)
        {
            EPGCatagoryDataNote CATAGORYdATE = EPGCatagoryData.data[i];
            EPGCatagoryDataNoteList.Add(CATAGORYdATE);
        }
    }
    /// <summary>
    /// Rebuilds the top list from this response and also replaces EPGCatagoryData. The paging info
    /// is taken from the most recent category-contents response, not from this response.
    /// </summary>
    private void OnGetCatagoryTopList(EPGCatagoryResponse response)
    {
        EPGCatagoryData = response;
        Debug.Log("OnGetCatagory Success!!!");
        EPGCatagoryDataNoteListTopList.Clear();
        EPGCatagoryContentsPageable = EPGCatagoryContentsValue.pageable;
        for (int i = 0; i < EPGCatagoryData.data.Length; i++)
        {
            EPGCatagoryDataNoteListTopList.Add(EPGCatagoryData.data[i]);

        }

    }



    /// <summary>
    /// Replaces the stored contents and paging with this response, logging each item as it is
    /// copied.
    /// </summary>
    private void GetCatagoryContents(EPGCatagoryContentsResponse response)
    {
        EPGCatagoryContentsValue = response;
        EPGCatagoryContentsPageable = EPGCatagoryContentsValue.pageable;
        EPGCatagoryContentsDataList.Clear();
        foreach (EPGCatagoryContentsData info in EPGCatagoryContentsValue.data)
        {
            Debug.Log("ContentsData = " + info.contentNumber + " contentName " + info.contentName + " contentType" + info.contentType + " posterHomePath " + info.posterHomePath);
            EPGCatagoryContentsDataList.Add(info);
        }

    }

    /// <summary>
    /// Keeps only the data part of the detail response.
    /// </summary>
    private void GetCatagoryContentsDetail(EPGCatagoryContentDetailsResponse response)
    {
        EGPContentsDetailData = response.data;
    }




    /// <summary>
    /// Fetches the first page of every category one at a time, storing each result under the
    /// category name. Each call is one step, meant to be repeated: while HttpInterface is posting
    /// it waits; once a post is done it stores the pending result (if the flag says one is pending)
    /// and requests the next category. With 3 categories, the calls request index 0, then store 0
    /// and request 1, store 1 and request 2, store 2; the next call sees CommonCount == 3 and sets
    /// the status to Waiting.
    /// </summary>
    private void GetAllFirstPageData()
    {
        if (CommonCount >= EPGCatagoryData.data.Length)
        {
            MonoSingleton<HttpInterface>.Instance.CurrentEPGStatus = EPGStatus.Waiting;
            return;
        }
        else if (MonoSingleton<HttpInterface>.Instance.IsPosting)
        {

        }
        else if (MonoSingleton<HttpInterface>.Instance.IsPostDone)
        {
            if (ReadyToGetDataFlg)
            {
                // EPGFirstPageData is the value last written by OnGetFirstPage. Dictionary.Add
                // throws if two categories share a name.
                EPGFirstPageDataDict.Add(EPGCatagoryData.data[CommonCount].name, EPGFirstPageData);
                CommonCount++;
                ReadyToGetDataFlg = false;
            }
            if (CommonCount < EPGCatagoryData.data.Length)
            {
                // Calls HttpInterface directly instead of going through the status switch, so this
                // path is not guarded by the Waiting check.
                MonoSingleton<HttpInterface>.Instance.GetCmsFirstPage(EPGCatagoryData.data[CommonCount].columnId);
                ReadyToGetDataFlg = true;
            }
        }
    }

    private void GetAppUpdate(AppUpdateInfo response)
    {
        Global.AppUpdateinfo = response;
    }

    /// <summary>
    /// On a successful registration the user info record is reported; a failure and its code are
    /// not acted on here.
    /// </summary>
    private void UserRegister(bool flg, string code)
    {
        if (flg)
        {
            BiReportInterface.ReportUserInfoRecord();
        }
    }

    /// <summary>
    /// On success, copies the staged user name and password into Global as the current user with
    /// type "0", keeps the login data, sets the gold VIP flag, saves the login state, stamps the
    /// login time and sends login reports. A failed login changes nothing.
    /// </summary>
    private void UserLogin(EPGUserLoginRespone respone, bool flg)
    {
        if (flg)
        {
            Global.s_currentCvrUserID = m_rdyUserRegisterUserId;
            Global.s_currentCvrUserPwd = m_rdyUserRegisterPwd;
            Global.s_currentCvrUserType = "0";
            Global.s_epgUserLoginData = respone.data;

            if (string.IsNullOrEmpty(respone.data.thirdPass))
            {
                Global.s_isQUANEMEXPhoneNum = true;
            }
            else
            {
                Global.s_isQUANEMEXPhoneNum = true;
            }

            // Gold VIP is reset first and then set if any membership has type 2, so a user with no
            // such membership ends as not VIP.
            Global.s_isGoldVIP = false;
            if (respone.data.memberList.Count > 0)
            {
                for (int i = 0; i < respone.data.memberList.Count; i++)
                {
                    if (respone.data.memberList[i].memberType == 2)
                    {
                        Global.s_isGoldVIP = true;
                    }
                }
            }

            Global.SaveLoginState(Global.s_currentCvrUserID, Global.s_currentCvrUserPwd, "3");
            // This timestamp uses the "yyyy/MM/dd HH:mm:ss" form that UserLoginLogoutInfoUpReady
            // later passes to MathTimeInterval as the start of the usage time.
            Global.s_loginTime = DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss");
            Global.SaveLoginState(Global.s_currentCvrUserID, Global.s_currentCvrUserPwd, Global.s_currentCvrUserType);
            // Sends immediately (flg true), but only if the status is Waiting when this handler
            // runs; otherwise this report is skipped, while the direct ReportUserLoginLogoutInfo
            // call below is always made.
            MonoSingleton<HttpInterfaceDataManager>.Instance.UserLoginLogoutInfoUpReady("login", Global.s_currentCvrUserID, true);
            MonoSingleton<HttpInterface>.Instance.ReportUserLoginLogoutInfo(BiReportInterface.s_appSystemInfo,
                Global.s_currentCvrUserID, 1, Global.c_appId, 1, BiReportInterface.s_clientStartBusinessFlowNumber);
        }
    }

    private void UserLoginLogoutInfoUp()
    {

    }

    /// <summary>
    /// Appends this page of history to the list and replaces the shared paging info with the
    /// history paging.
    /// </summary>
    private void GetVedioHistory(EPGVedioHistoryResponse response)
    {
        EPGVedioHistoryValue = response;
        EPGCatagoryContentsPageable = EPGVedioHistoryValue.pageable;
        foreach (EPGVedioHistoryData info in EPGVedioHistoryValue.data)
        {
            Debug.Log("ContentsData = " + info.contentNumber + " cnName " + info.contentName + " contentType" + info.contentType + " posterHomePath " + info.posterHomePath);
            EPGVedioHistoryDataList.Add(info);
        }

    }

    /// <summary>
    /// Fills the shared login/logout report and either sends it now (flg true) or queues it for
    /// Update (flg false). A "login" report gets a new business flow number; every other type
    /// reuses the one saved in Global, so a later logout is linked to its login.
    /// </summary>
    public void UserLoginLogoutInfoUpReady(string type, string userID, bool flg)
    {
        if (MonoSingleton<HttpInterface>.Instance.CurrentEPGStatus != EPGStatus.Waiting)
        {
            return;
        }

        this.m_rdyUserLoginLogoutInfo.type = type;
        this.m_rdyUserLoginLogoutInfo.currTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");

        if (type == "login")
        {
            // The flow number is the current time as 14 digits followed by a random number from 1
            // to 999998, since Random.Range with ints excludes the upper bound.
            this.m_rdyUserLoginLogoutInfo.bussinessFlowNumber = DateTime.Now.ToString("yyyyMMddHHmmss") + UnityEngine.Random.Range(1, 999999).ToString();
            Global.s_bussinessFlowNumber = m_rdyUserLoginLogoutInfo.bussinessFlowNumber;

        }
        else
        {
            this.m_rdyUserLoginLogoutInfo.bussinessFlowNumber = Global.s_bussinessFlowNumber;
        }

        this.m_rdyUserLoginLogoutInfo.userId = userID;
        this.m_rdyUserLoginLogoutInfo.terminalMac = Global.s_mac;
        // Login and logout times are both set to now; the session length goes into useTime
        // instead.
        this.m_rdyUserLoginLogoutInfo.loginTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
        this.m_rdyUserLoginLogoutInfo.logoutTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");

        String time = DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss");
        // Both times use the same "yyyy/MM/dd HH:mm:ss" format, so MathTimeInterval gets matching
        // strings: the span from the stored login time to now.
        this.m_rdyUserLoginLogoutInfo.useTime = CustomUtilites.MathTimeInterval(Global.s_loginTime, time);

        this.m_rdyUserLoginLogoutInfo.loginIp = "192.168.0.101";
        this.m_rdyUserLoginLogoutInfo.belongDomain = "020";
        if (flg)
        {
            MonoSingleton<HttpInterface>.Instance.UserLoginLogoutInfoUp(m_rdyUserLoginLogoutInfo);
        }
        else
        {
            MonoSingleton<HttpInterface>.Instance.CurrentEPGStatus = EPGStatus.UserLoginLogoutInfoUp;
        }
    }

    /// <summary>
    /// Queues a category load for the given column, or column 0 when none is given. The stored id
    /// is cleared before the Waiting check, so it is reset even when the call is rejected.
    /// </summary>
    public void GetCatagoryReady(int columnId = 0)
    {
        this.m_rdyGetCatagoryid = 0;

        if (MonoSingleton<HttpInterface>.Instance.CurrentEPGStatus != EPGStatus.Waiting)
        {
            return;
        }

        if (columnId != 0)
        {
            this.m_rdyGetCatagoryid = columnId;
        }

        MonoSingleton<HttpInterface>.Instance.CurrentEPGStatus = EPGStatus.Catagory;
    }

    /// <summary>
    /// Stages a content-detail request; the result arrives in EGPContentsDetailData.
    /// </summary>
    public void GetContentsDetailReady(string contentNumber, int contentType)
    {
        if (MonoSingleton<HttpInterface>.Instance.CurrentEPGStatus != EPGStatus.Waiting)
        {
            return;
        }

        this.m_rdyGetContentDetailCntntNum = contentNumber;
        this.m_rdyGetContentDetailcntntTyp = contentType;
        MonoSingleton<HttpInterface>.Instance.CurrentEPGStatus = EPGStatus.GetContentsDetail;
    }

    /// <summary>
    /// Stages a drama-series request for the given level number.
    /// </summary>
    public void GetDramaSeriesContentList(string levelNum)
    {
        if (MonoSingleton<HttpInterface>.Instance.CurrentEPGStatus != EPGStatus.Waiting)
        {
            return;
        }
        m_rdylevelNum = levelNum;
        MonoSingleton<HttpInterface>.Instance.CurrentEPGStatus = EPGStatus.GetDramaSeries;
    }

    /// <summary>
    /// Stages a category-contents page request; the handler replaces EPGCatagoryContentsDataList
    /// with the returned page.
    /// </summary>
    public void GetGatagoryContentsReady(int columnId, int page, int size)
    {
        if (MonoSingleton<HttpInterface>.Instance.CurrentEPGStatus != EPGStatus.Waiting)
        {
            return;
        }

        this.m_rdyGetContentsColumnId = columnId;
        this.m_rdyGetContentsPage = page;
        this.m_rdyGetContentsSize = size;
        MonoSingleton<HttpInterface>.Instance.CurrentEPGStatus = EPGStatus.GetGatagoryContents;
    }

    public void GetCmsFirstPageReady(int firstPageCloumID)
    {
        if (MonoSingleton<HttpInterface>.Instance.CurrentEPGStatus != EPGStatus.Waiting)
        {
            return;
        }

        this.m_rdyGetFirstPageCloumID = m_rdyGetFirstPageCloumID = firstPageCloumID;
        MonoSingleton<HttpInterface>.Instance.CurrentEPGStatus = EPGStatus.GetCmsFirstPage;
    }

    /// <summary>
    /// Stages a watch-history page request; returned pages are appended to EPGVedioHistoryDataList.
    /// </summary>
    public void GetClientvideoHistoryReady(int page, int size)
    {
        if (MonoSingleton<HttpInterface>.Instance.CurrentEPGStatus != EPGStatus.Waiting)
        {
            return;
        }

        this.m_rdyGetClientvideoHistoryPage = page;
        this.m_rdyGetClientvideoHistorySize = size;
        MonoSingleton<HttpInterface>.Instance.CurrentEPGStatus = EPGStatus.GetClientvideoHistory;
    }

    /// <summary>
    /// Queues the top-list request; it needs no arguments.
    /// </summary>
    public void GetCategoryTopListReady()
    {
        if (MonoSingleton<HttpInterface>.Instance.CurrentEPGStatus != EPGStatus.Waiting)
        {
            return;
        }
        MonoSingleton<HttpInterface>.Instance.CurrentEPGStatus = EPGStatus.GetCategoryTopList;
    }

    /// <summary>
    /// Stages a collection page request; the response replaces EPGcollect.
    /// </summary>
    public void GetClientCollectionReady(int page, int size)
    {
        if (MonoSingleton<HttpInterface>.Instance.CurrentEPGStatus != EPGStatus.Waiting)
        {
            return;
        }

        this.m_rdyGetCollectionPage = page;
        this.m_rdyGetCollectionSize = size;
        MonoSingleton<HttpInterface>.Instance.CurrentEPGStatus = EPGStatus.GetClientCollection;
    }

    /// <summary>
    /// Stages deletion of the given history ids. The list must hold at least one id, because the
    /// log line reads idList[0]; the list object itself is kept and passed on.
    /// </summary>
    public void DeleteHistoryReady(List<long> idList)
    {
        if (MonoSingleton<HttpInterface>.Instance.CurrentEPGStatus != EPGStatus.Waiting)
        {
            return;
        }
        this.m_rdyDeleteHistoryIdList = idList;
        Debug.Log("-----------------------------删除----------------" + idList[0]);
        MonoSingleton<HttpInterface>.Instance.CurrentEPGStatus = EPGStatus.DeleteHistory;
    }

    /// <summary>
    /// Stages a collect or uncollect call; the collect value is passed to HttpInterface unchanged.
    /// </summary>
    public void SetClientCollectionReady(string contentNumber, int contentType, int collect)
    {
        if (MonoSingleton<HttpInterface>.Instance.CurrentEPGStatus != EPGStatus.Waiting)
        {
            return;
        }

        this.m_rdySetCollectionCnntNum = contentNumber;
        this.m_rdySetCollectionCnntTyp = contentType;
        this.m_rdySetCollectionCollect = collect;
        MonoSingleton<HttpInterface>.Instance.CurrentEPGStatus = EPGStatus.SetClientCollection;
    }

    public void SetClientLikesReady(string contentNumber, int contentType)
    {
        if (MonoSingleton<HttpInterface>.Instance.CurrentEPGStatus != EPGStatus.Waiting)
        {
            return;
        }

        this.m_rdySetLikeCnntNum = contentNumber;
        this.m_rdySetLikeCnntTyp = contentType;
        MonoSingleton<HttpInterface>.Instance.CurrentEPGStatus = EPGStatus.SetClientLikes;
    }

    public void GetSearchVideoListReady(string keyword)
    {
        if (MonoSingleton<HttpInterface>.Instance.CurrentEPGStatus != EPGStatus.Waiting)
        {
            return;
        }
        this.m_rdyGetSearchVedioLstKeyWord = keyword;
        MonoSingleton<HttpInterface>.Instance.CurrentEPGStatus = EPGStatus.GetSearchVideoList;
    }

    /// <summary>
    /// Register and login share the same two staging fields, so the UserLogin handler reads back
    /// whichever name and password were staged last.
    /// </summary>
    public void UserRegisterReady(string userName, string passWord)
    {
        if (MonoSingleton<HttpInterface>.Instance.CurrentEPGStatus != EPGStatus.Waiting)
        {
            return;
        }

        this.m_rdyUserRegisterUserId = userName;
        this.m_rdyUserRegisterPwd = passWord;
        MonoSingleton<HttpInterface>.Instance.CurrentEPGStatus = EPGStatus.UserRegister;
    }

    public void UserLoginReady(string userName, string passWord)
    {
        if (MonoSingleton<HttpInterface>.Instance.CurrentEPGStatus != EPGStatus.Waiting)
        {
            return;
        }

        this.m_rdyUserRegisterUserId = userName;
        this.m_rdyUserRegisterPwd = passWord;
        MonoSingleton<HttpInterface>.Instance.CurrentEPGStatus = EPGStatus.UserLogin;
    }

    public void UserModifyPwdReady(string userName, string oldPwd, string newPwd)
    {
        if (MonoSingleton<HttpInterface>.Instance.CurrentEPGStatus != EPGStatus.Waiting)
        {
            return;
        }

        this.m_rdyUsrMdfyPwdUserId = userName;
        this.m_rdyUsrMdfyPwdOld = oldPwd;
        this.m_rdyUsrMdfyPwdNew = newPwd;
        MonoSingleton<HttpInterface>.Instance.CurrentEPGStatus = EPGStatus.UserModifyPwd;
    }

    /// <summary>
    /// Uses the shared slots: Str[0] nickname, Int[0] gender, Str[1] email.
    /// </summary>
    public void UserSetInfoReady(string nickname, int gender, string email)
    {
        if (MonoSingleton<HttpInterface>.Instance.CurrentEPGStatus != EPGStatus.Waiting)
        {
            return;
        }

        this.m_rdyPostStr[0] = nickname;
        this.m_rdyPostInt[0] = gender;
        this.m_rdyPostStr[1] = email;
        MonoSingleton<HttpInterface>.Instance.CurrentEPGStatus = EPGStatus.UserSetInfo;
    }

    /// <summary>
    /// Stores the phone number in the first shared slot.
    /// </summary>
    public void GetVerifyCodeReady(string phoneNum)
    {
        if (MonoSingleton<HttpInterface>.Instance.CurrentEPGStatus != EPGStatus.Waiting)
        {
            return;
        }

        this.m_rdyPostStr[0] = phoneNum;
        MonoSingleton<HttpInterface>.Instance.CurrentEPGStatus = EPGStatus.GetVerifyCode;
    }

    public void ResetPasswordReady(string phoneNum, string verifyCode, string newPwd)
    {
        if (MonoSingleton<HttpInterface>.Instance.CurrentEPGStatus != EPGStatus.Waiting)
        {
            return;
        }

        this.m_rdyPostStr[0] = phoneNum;
        this.m_rdyPostStr[1] = verifyCode;
        this.m_rdyPostStr[2] = newPwd;
        MonoSingleton<HttpInterface>.Instance.CurrentEPGStatus = EPGStatus.ResetPassword;
    }

    /// <summary>
    /// Queues a viewing report for the video now playing, only when it exists and has category 2.
    /// The end time is stamped as milliseconds since 1970-01-01 UTC. A report is queued only if a
    /// start time was recorded and is not "-1"; afterwards StartPlayTime is set to "-1" in every
    /// case, so a second call without a new start time queues nothing.
    /// </summary>
    public void BiVideoRatingsReady()
    {
        if (MonoSingleton<HttpInterface>.Instance.CurrentEPGStatus != EPGStatus.Waiting)
        {
            return;
        }

        if(Global.playSceneCurrentVedioDetail == null)
        {
            return;
        }

        if(Global.playSceneCurrentVedioDetail.category != 2)
        {
            return;
        }

        EPGContentsDetailsData data = Global.playSceneCurrentVedioDetail;
        data.EndTime = Convert.ToInt64(DateTime.UtcNow.Subtract(new DateTime(1970, 1, 1, 0, 0, 0, 0)).TotalMilliseconds).ToString();
        if (data.StartPlayTime != null && data.StartPlayTime != "-1")
        {
            this.m_rdyBiVideoRatingsCnntNum = data.contentNumber;
            this.m_rdyBiVideoRatingsCnntTyp = data.contentType;
            this.m_rdyBiVideoRatingsCnntName = data.cnName;
            this.m_rdyBiVideoRatingsCpId = data.cpId;
            this.m_rdyBiVideoRatingsST = data.StartPlayTime;
            this.m_rdyBiVideoRatingsET = data.EndTime;

            MonoSingleton<HttpInterface>.Instance.CurrentEPGStatus = EPGStatus.BiVideoRatings;
        }
        data.StartPlayTime = "-1";
    }

    /// <summary>
    /// Stages a client heartbeat. The flow number and interval fields are shared with
    /// VideoPlayHeartBeatReady; only one of them can be staged at a time.
    /// </summary>
    public void ClientHeartBeatReady(AppSystemInfo info, string businessFlowNumber, int biTimeInterval)
    {
        if (MonoSingleton<HttpInterface>.Instance.CurrentEPGStatus != EPGStatus.Waiting)
        {
            return;
        }

        this.m_rdyAppSystemInfo = info;
        this.m_rdyBusinessFlowNumber = businessFlowNumber;
        this.m_rdyBiTimeInterval = biTimeInterval;

        MonoSingleton<HttpInterface>.Instance.CurrentEPGStatus = EPGStatus.ClientHeartBeat;
    }

    /// <summary>
    /// Stages a play heartbeat with the play time, flow number and interval.
    /// </summary>
    public void VideoPlayHeartBeatReady(string playTime, string businessFlowNumber, int biTimeInterval)
    {
        if (MonoSingleton<HttpInterface>.Instance.CurrentEPGStatus != EPGStatus.Waiting)
        {
            return;
        }

        this.m_rdyPlayTime = playTime;
        this.m_rdyBusinessFlowNumber = businessFlowNumber;
        this.m_rdyBiTimeInterval = biTimeInterval;

        MonoSingleton<HttpInterface>.Instance.CurrentEPGStatus = EPGStatus.VideoPlayHeartBeat;
    }

    /// <summary>
    /// Stages a play-continuation query; the system info field is shared with the client heartbeat.
    /// </summary>
    public void PlayContinuationReady(AppSystemInfo info, string contentNumber)
    {
        if (MonoSingleton<HttpInterface>.Instance.CurrentEPGStatus != EPGStatus.Waiting)
        {
            return;
        }

        this.m_rdyAppSystemInfo = info;
        this.m_rdyContentNumber = contentNumber;
        MonoSingleton<HttpInterface>.Instance.CurrentEPGStatus = EPGStatus.PlayContinuation;
    }

    public void GetProductByFilmIdReady()
    {
        if (MonoSingleton<HttpInterface>.Instance.CurrentEPGStatus != EPGStatus.Waiting)
        {
            return;
        }

        MonoSingleton<HttpInterface>.Instance.CurrentEPGStatus = EPGStatus.GetProductByFilmId;
    }

    /// <summary>
    /// Stages an order sync. The status is set before the arguments are stored; the slots are
    /// filled in the order listed in the Update case, with category in Int[0].
    /// </summary>
    public void OrderSyncReady(string contentNumber, int category, string orderBo, string tradeNo, string amount,
        string thirdProductCode, string buySource, string paySuccessTime, string payStatus, string orderFlag,
        string startTime, string endTime)
    {
        if (MonoSingleton<HttpInterface>.Instance.CurrentEPGStatus != EPGStatus.Waiting)
        {
            return;
        }
        MonoSingleton<HttpInterface>.Instance.CurrentEPGStatus = EPGStatus.OrderSync;

        m_rdyPostStr[0] = contentNumber;
        m_rdyPostInt[0] = category;
        m_rdyPostStr[1] = orderBo;
        m_rdyPostStr[2] = tradeNo;
        m_rdyPostStr[3] = amount;
        m_rdyPostStr[4] = thirdProductCode;
        m_rdyPostStr[5] = buySource;
        m_rdyPostStr[6] = paySuccessTime;
        m_rdyPostStr[7] = payStatus;
        m_rdyPostStr[8] = orderFlag;
        m_rdyPostStr[9] = startTime;
        m_rdyPostStr[10] = endTime;
    }

    /// <summary>
    /// Queues the order list request; it needs no arguments.
    /// </summary>
    public void GetOrderListReady()
    {
        if (MonoSingleton<HttpInterface>.Instance.CurrentEPGStatus != EPGStatus.Waiting)
        {
            return;
        }
        MonoSingleton<HttpInterface>.Instance.CurrentEPGStatus = EPGStatus.GetOrderList;
    }

    /// <summary>
    /// Sets the status before storing the content number in Str[0].
    /// </summary>
    public void GetContentRelateProductReady(string contentNumber)
    {
        if (MonoSingleton<HttpInterface>.Instance.CurrentEPGStatus != EPGStatus.Waiting)
        {
            return;
        }
        MonoSingleton<HttpInterface>.Instance.CurrentEPGStatus = EPGStatus.GetContentRelateProduct;
        m_rdyPostStr[0] = contentNumber;
    }

    /// <summary>
    /// Sets the status, then stores the content number in Str[0] and the column id in Int[0].
    /// </summary>
    public void PlayAuthenticateReady(string contentNumber, int columnId)
    {
        if (MonoSingleton<HttpInterface>.Instance.CurrentEPGStatus != EPGStatus.Waiting)
        {
            return;
        }
        MonoSingleton<HttpInterface>.Instance.CurrentEPGStatus = EPGStatus.PlayAuthenticate;
        m_rdyPostStr[0] = contentNumber;
        m_rdyPostInt[0] = columnId;
    }

    #region CheckHeartBeat
    /// <summary>
    /// Counts Waiting time toward the next client heartbeat and queues one when the configured
    /// login interval is reached. Since queuing changes the status, no time is counted while that
    /// heartbeat or any other request is pending.
    /// </summary>
    private void HeartBeatManager()
    {
        if (MonoSingleton<HttpInterface>.Instance.CurrentEPGStatus != EPGStatus.Waiting)
        {
            return;
        }

        if (m_clientHeartBeatInterval < Global.s_biLoginTimeInterval)
        {
            m_clientHeartBeatInterval += Time.deltaTime;
        }

        if (m_clientHeartBeatInterval >= Global.s_biLoginTimeInterval)
        {
            ClientHeartBeatReady(BiReportInterface.s_appSystemInfo,
                BiReportInterface.s_clientStartBusinessFlowNumber,
                Global.s_biLoginTimeInterval);
            // The modulo keeps the overshoot instead of dropping it: with an interval of 60 and
            // 60.02 seconds counted, the next count starts at 0.02.
            m_clientHeartBeatInterval %= Global.s_biLoginTimeInterval;
        }
    }

    #endregion
}
