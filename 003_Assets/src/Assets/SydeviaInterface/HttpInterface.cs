/*
 * Singleton component that builds JSON, query or multipart requests for the content, user, order,
 * upgrade and statistics endpoints of one fixed server, passes them to PhpShell, and turns each
 * reply into a call on a public static delegate. Each request method first checks the shared
 * IsPosting flag and returns at once if it is set; most then set IsPosting and clear IsPostDone
 * before sending, and every response handler clears IsPosting again, so only one gated request is
 * in flight at a time. A reply whose code is "1000" counts as success (the ratings handler uses
 * "0"). A failure raises the shared m_tryTimes counter, and in most handlers the failure that
 * brings it to 3 resets it and sets CurrentEPGStatus to Waiting. Requests answered by
 * OnCommonRequest depend on CurrentEPGStatus, which no request method here assigns, to choose the
 * delegate that DelegateFunctionStart fires.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using LitJson;
using PriteTo.StanderMobile.Data;
using PriteTo.StanderMobile.Utilites;

namespace PriteTo.StanderMobile.Interface
{
    /// <summary>
    /// Results go out through the static delegates declared below, so subscribers attach to the
    /// type while requests are made on the instance. None of the handlers queue or resend anything:
    /// a request dropped by the IsPosting gate, or a failed one, is only repeated if a caller calls
    /// the request method again.
    /// </summary>
    public class HttpInterface : MonoSingleton<HttpInterface>
    {
        /// <summary>
        /// Single-request gate shared by every request method. While it is true, each of them
        /// returns without sending, and the caller gets no callback or delegate call for the
        /// dropped request. It is set just before PhpShell is called and cleared as the first step
        /// of each handler, before any parsing, so a handler that throws still reopens the gate.
        /// </summary>
        public bool IsPosting = false;
        /// <summary>
        /// Companion to IsPosting for code that polls: false while a gated request is outstanding,
        /// true once its handler has started. Methods that send without touching IsPosting (the
        /// statistics reports and ReportUserInfoRecord) leave it unchanged.
        /// </summary>
        public bool IsPostDone = false;

        // 服务器ip地址
        private const string ServerAdrress = "203.0.113.10";
        //  服务器端口
        private const string ServerPort = "8888";

        #region 代理
        /// <summary>
        /// 代理 获取EPG配置信息
        /// </summary>
        /// <param name="data"></param>
        public delegate void OnGetEPGConfigDelegate(EPGConfigResponse data);
        /// <summary>
        /// Called by OnGetCMSConfig on a "1000" reply without a null check; with no subscriber the
        /// call throws inside the handler's try block, and the catch counts it as a failed attempt.
        /// </summary>
        public static OnGetEPGConfigDelegate GetEPGConfigDlgt;
        /// <summary>
        /// 代理 获取首页数据
        /// </summary>
        /// <param name="data"></param>
        public delegate void OnGetFirstPageDelegate(EPGFirstPageResponse data);
        /// <summary>
        /// Null-checked by onGetFirstPage, so leaving it unset simply drops the first-page data
        /// without touching the retry counter.
        /// </summary>
        public static OnGetFirstPageDelegate GetFirstPageGlgt;

        /// <summary>
        /// 代理 获取二级页面栏目分类
        /// </summary>
        /// <param name="data"></param>
        public delegate void OnGetCatagoryDelegate(EPGCatagoryResponse data);
        /// <summary>
        /// Fed by onGetCatagory, which is the handler for GetCatagory; it is null-checked there.
        /// </summary>
        public static OnGetCatagoryDelegate GetCatagoryDlgt;
        public delegate void OnGetCatagoryDelegateTopList(EPGCatagoryResponse data);
        /// <summary>
        /// Fed by onGetCatagoryTopList with the same response type and endpoint as the ordinary
        /// category list; keeping a separate delegate lets the fixed-column top list and the
        /// caller-chosen category list reach different subscribers. It is called without a null
        /// check.
        /// </summary>
        public static OnGetCatagoryDelegateTopList GetCatagoryTopListGlgt;
        /// <summary>
        /// 代理 获取栏目内容
        /// </summary>
        /// <param name="data"></param>
        public delegate void OnGetCatagoryContentsDelegate(EPGCatagoryContentsResponse data);
        /// <summary>
        /// Receives both column contents from onGetCatagoryItem and the collection list from
        /// onGetCollection, because both replies are parsed as EPGCatagoryContentsResponse; a
        /// subscriber can tell them apart only by which request it made. Neither handler checks it
        /// for null.
        /// </summary>
        public static OnGetCatagoryContentsDelegate GetCatagoryContentsGlgt;
        /// <summary>
        /// 代理 获取视频详情
        /// </summary>
        /// <param name="data"></param>
        public delegate void OnGetCatagoryContentsDetailDelegate(EPGCatagoryContentDetailsResponse data);
        /// <summary>
        /// Called by onGetDetail without a null check; a missing subscriber throws into that
        /// handler's catch, which also shows the no-button message box.
        /// </summary>
        public static OnGetCatagoryContentsDetailDelegate GetCatagoryContentsDetailGlgt;

        // 获取升级代理
        public delegate void OnAppUpdateDelegate(AppUpdateInfo data);
        /// <summary>
        /// Invoked by AppUpdateCallback for any non-empty reply, with null when the reply carries
        /// no data, so a handler must accept a null argument.
        /// </summary>
        public static OnAppUpdateDelegate GetAppUpdateGlgt;

        /// <summary>
        /// 获取点播历史代理
        /// </summary>
        /// <param name="data"></param>
        public delegate void OnGetVedioHistoryDelegate(EPGVedioHistoryResponse data);
        /// <summary>
        /// Called by onGetvideoHistory on a "1000" reply; no null check.
        /// </summary>
        public static OnGetVedioHistoryDelegate GetVedioHistroyGlgt;

        /// <summary>
        /// 删除点播历史代理
        /// </summary>
        public delegate void OnDeleteVedioHistoryDelegate();
        /// <summary>
        /// Fired by OnDeletHistory after a "1000" reply; it carries no data, so the subscriber
        /// learns only that the deletion was accepted.
        /// </summary>
        public static OnDeleteVedioHistoryDelegate OnDeleteVedioHistroyGlgt;

        /// <summary>
        /// 获取收藏代理
        /// </summary>
        /// <param name="data"></param>
        public delegate void CollectionDelegate(EPGCollectResponse data);
        public static CollectionDelegate GetCollectionGlgt;

        // 关键字搜索代理
        public delegate void OnSearchVideoListDelegate(SearchData data);
        /// <summary>
        /// Called by OnGetSearchVideoList with the parsed SearchData on a "1000" reply; no null
        /// check.
        /// </summary>
        public static OnSearchVideoListDelegate GetSearchdateGlgt;

        /// <summary>
        /// 用户注册代理
        /// </summary>
        public delegate void OnUserRegisterDelegate(bool flg, string code);
        /// <summary>
        /// OnUserRegister calls it with (true, null) on success and with (false, code) when the
        /// server refuses, passing the reply's code string; it is null-checked in both places.
        /// </summary>
        public static OnUserRegisterDelegate UserRegisterDlgt;

        /// <summary>
        /// 用户登录代理
        /// </summary>
        /// <param name="data"></param>
        public delegate void OnUserLoginDelegate(EPGUserLoginRespone data, bool flg);
        /// <summary>
        /// OnUserLogin calls it with true on success (null-checked) and with false only on the
        /// failure that brings m_tryTimes to 3, where it is called without a null check. Empty
        /// replies and exceptions never reach it.
        /// </summary>
        public static OnUserLoginDelegate UserLoginDlgt;

        /// <summary>
        /// 用户修改密码代理
        /// </summary>
        public delegate void OnUserModifyPwdDelegate(bool flg);
        /// <summary>
        /// Fired through DelegateFunctionStart when CurrentEPGStatus is UserModifyPwd as the reply
        /// is handled: true on a "1000" reply, false on the third failure.
        /// </summary>
        public static OnUserModifyPwdDelegate UserModifyPwdDlgt;

        /// <summary>
        /// 用户设置信息代理
        /// </summary>
        public delegate void OnUserSetInfoDelegate(bool flg);
        /// <summary>
        /// Same routing as UserModifyPwdDlgt, keyed on EPGStatus.UserSetInfo.
        /// </summary>
        public static OnUserSetInfoDelegate UserSetInfoDlgt;

        // 登录登出信息上送
        public delegate void OnUserloginlogoutInfoUpDelegate();
        /// <summary>
        /// Called only by OnUserLoginLogoutInfoUp after a "1000" reply, null-checked.
        /// </summary>
        public static OnUserloginlogoutInfoUpDelegate UserloginlogoutInfoUpDlgt;

        // 收藏
        public delegate void OnCollectionDelegate();
        /// <summary>
        /// Fired by onSetCollection after a "1000" reply, without a null check. Both adding and
        /// cancelling go through SetClientCollection, so the same delegate fires for either.
        /// </summary>
        public static OnCollectionDelegate OnCollectionDlgt;

        // 点赞
        public delegate void OnLikedDelegate();
        /// <summary>
        /// Declared with the collection delegate type; both are parameterless, so any handler fits
        /// either. onSetLike calls it without a null check.
        /// </summary>
        public static OnCollectionDelegate OnLikedDlgt;

        //客户端开机关机上送
        public delegate void OnReportClientStartOrShutDelegate();
        /// <summary>
        /// Called by OnReportClientStartOrShut on a "1000" reply, without a null check.
        /// </summary>
        public static OnReportClientStartOrShutDelegate OnReportClientStartOrShutDlgt;

        //客户端心跳
        public delegate void OnClientHeartBeatDelegate();
        /// <summary>
        /// Parameterless, so DelegateFunctionStart fires it both on success and on the third
        /// failure; the subscriber cannot tell the two apart.
        /// </summary>
        public static OnClientHeartBeatDelegate OnClientHeartBeatDlgt;

        // 视频播放信息上送
        public delegate void OnReportVideoPlayInfoDelegate();
        public static OnReportVideoPlayInfoDelegate OnReportVideoPlayInfoDlgt;

        // 视频播放心跳
        public delegate void OnVideoPlayHeartBeatDelegate();
        /// <summary>
        /// Like the client heartbeat delegate: fired for the VideoPlayHeartBeat status whether the
        /// reply succeeded or failed for the third time.
        /// </summary>
        public static OnVideoPlayHeartBeatDelegate OnVideoPlayHeartBeatDlgt;

        // 继续播放
        public delegate void OnPlayContinuationDelegate(EPGPlayContinuationRespone data);
        /// <summary>
        /// OnPlayContinuation calls it with every parsed reply, including one whose data is null;
        /// it is not called for an empty body or a parse error.
        /// </summary>
        public static OnPlayContinuationDelegate OnPlayCotinuationDlgt;

        // 全景视频播放信息上送
        public delegate void OnReportPanoramaPlayInfoDelegate();
        public static OnReportPanoramaPlayInfoDelegate OnReportPanoramaPlayInfoDlgt;

        // 页面信息上送回调
        public delegate void OnReportPageInfoDelegate();
        public static OnReportPageInfoDelegate OnReportPageInfoDlgt;

        // 剧集内容列表回调
        public delegate void OnSeriesContentListDelegate(SeriesContentList data);
        /// <summary>
        /// Called by OnGetDramaSeries on a "1000" reply; that handler has no try block, so a
        /// missing subscriber or a parse error is not caught there.
        /// </summary>
        public static OnSeriesContentListDelegate OnSeriesContentListDlgt;

        // 获取票务商信息回调
        public delegate void OnGetProductByFilmIdDelegate(bool flg, string data);
        /// <summary>
        /// This and the following (bool, string) delegates are all fired by DelegateFunctionStart
        /// through OnCommonRequest. On success they get true and the raw reply text; on the third
        /// failure they get false with the reply text, which is empty when the body was empty and
        /// null when parsing threw.
        /// </summary>
        public static OnGetProductByFilmIdDelegate OnGetProductByFilmIdDlgt;

        // 订单同步回调
        public delegate void OnOrderSyncDelegate(bool flg, string data);
        public static OnOrderSyncDelegate OnOrderSyncDlgt;

        // 获取订单列表回调
        public delegate void OnGetOrderListDelegate(bool flg, string data);
        public static OnGetOrderListDelegate OnGetOrderListDlgt;

        // 获取内容相关产品回调
        public delegate void OnGetContentRelateProductDelegate(bool flg, string data);
        public static OnGetContentRelateProductDelegate OnGetContentRelateProductDlgt;

        // 播放鉴权回调
        public delegate void OnPlayAuthenticateDelegate(bool flg, string data);
        /// <summary>
        /// By the time this fires, PlayAuthenticateCallbackManager has already reset
        /// Global.s_needProductPackage and refreshed Global.s_playAnthenticateDataLst, so the
        /// subscriber can read them.
        /// </summary>
        public static OnPlayAuthenticateDelegate OnPlayAuthenticateDlgt;

        // 获取短信验证码回调
        public delegate void OnGetVerifyCodeDelegate(bool flg, string data);
        public static OnGetVerifyCodeDelegate OnGetVerifyCodeDlgt;

        // 重置密码回调
        public delegate void OnResetPasswordDelegate(bool flg, string data);
        public static OnResetPasswordDelegate OnResetPasswordDlgt;
        #endregion
        /// <summary>
        /// Set from outside before a login. OnUserLogin reads it to choose between
        /// VSPInterface.Register() and the stored third-party login, hides the error message boxes
        /// on failure while it is true, and sets it back to false after a success or after the
        /// third failed attempt.
        /// </summary>
        public bool m_isAutoLogin = false;

        /// <summary>
        /// Doubles as routing state: OnCommonRequest reads it when a reply arrives to decide which
        /// delegate to fire, then sets it to Waiting. Handlers set it to Waiting on most outcomes;
        /// the config reply sets it to Catagory and a successful registration sets it to UserLogin.
        /// </summary>
        public EPGStatus CurrentEPGStatus;

        /// <summary>
        /// One failure counter shared by every handler, not one per endpoint. For example, two
        /// failed category replies followed by one failed config reply bring it to 3, and the
        /// config handler shows its restart dialog. Most successful replies reset it to 0; the
        /// OnCommonRequest, continuation and upgrade handlers never reset it on success.
        /// </summary>
        private int m_tryTimes = 0;

        /// <summary>
        /// Only logs; no state is prepared here, and the request methods need none beyond the
        /// Global values they read when called.
        /// </summary>
        public override void Init()
        {
            Debug.Log("Http tools working");
        }

        #region Requesting
        /// <summary>
        /// Requests the app configuration with the app id only; the reply goes to OnGetCMSConfig,
        /// whose third failure offers only a quit button.
        /// </summary>
        public void GetCMSConfig()
        {
            if (IsPosting) return;

            JsonData resultData = new JsonData();
            // No headers are built for this call, so the user id, token and mac that
            // CreateCMSHeader would add are not sent.
            resultData["appId"] = Global.c_appId;

            string url = "http://" + ServerAdrress + ":" + ServerPort + "/bmsClient/api/configList";
            Debug.Log("get cms config url = " + url);
            IsPostDone = false;
            IsPosting = true;

            // Goes through PhpShell.Get with the JsonData as request data rather than as a JSON
            // body.
            PhpShell.Instance.Get(url, OnGetCMSConfig, resultData);
        }

        /// <summary>
        /// 创建请求头
        /// </summary>
        /// <returns></returns>
        private Dictionary<string, string> CreateCMSHeader()
        {
            // Reads the Global values at call time, so a token stored by OnUserLogin is carried by
            // every header built afterwards. Dictionary.Add throws on a repeated key, which is why
            // callers that add another header (SetClientCollection) use a key not already present.
            Dictionary<string, string> headerDic = new Dictionary<string, string>();
            headerDic.Add("userId", Global.s_currentCvrUserID);
            headerDic.Add("token", Global.CurrentUserToken);
            headerDic.Add("Content-Type", "application/json");
            headerDic.Add("mac", Global.s_mac);
            headerDic.Add("filmId", Global.filmId);
            headerDic.Add("appId", Global.c_appId);
            return headerDic;
        }

        // 无参数头
        private Dictionary<string, string> CreateCMSEmptyHeader()
        {
            Dictionary<string, string> headerDic = new Dictionary<string, string>();
            return headerDic;
        }

        /// <summary>
        /// 获取首页数据
        /// </summary>
        public void GetCmsFirstPage(int firstPageCloumID)
        {
            if (IsPosting)
            {
                return;
            }
            // Sends the common headers plus mac and filmId again in the body; the page is chosen
            // by firstPageCloumID, and category is always 2.
            Dictionary<string, string> headerDic = CreateCMSHeader();
            JsonData resultData = new JsonData();
            Debug.Log(headerDic.Count);
            resultData["filmId"] = Global.filmId;
            resultData["mac"] = Global.s_mac;
            resultData["baseCategoryId"] = firstPageCloumID;
            resultData["category"] = 2;

            string url = "http://" + ServerAdrress + ":" + ServerPort + "/cmsClient/api/getAppIndexData";
            Debug.Log("get cms first page url at " + url);
            IsPostDone = false;
            IsPosting = true;

            PhpShell.Instance.PostJson(url, resultData, onGetFirstPage, headerDic);
        }

        /// <summary>
        /// 获取介绍页分类
        /// </summary>
        /// <param name="columnId"></param>
        public void GetCatagory(int columnId = 0)
        {
            // columnId defaults to 0, and 0 means no column filter: firstColumnId is left out of
            // the body rather than sent as 0.
            if (IsPosting)
            {
                return;
            }

            string serverAddress = "http://" + ServerAdrress + ":" + ServerPort;
            Dictionary<string, string> headerDic = CreateCMSHeader();

            JsonData resultData = new JsonData();
            resultData["filmId"] = Global.filmId;
            resultData["mac"] = Global.s_mac;
            if (columnId != 0) resultData["firstColumnId"] = columnId;

            string url = serverAddress + "/cmsClient/content/getCategoryList";
            Debug.Log("get Catagory url = " + url);

            IsPostDone = false;
            IsPosting = true;

            PhpShell.Instance.PostJson(url, resultData, onGetCatagory, headerDic);
        }


        /// <summary>
        /// 获取栏目内容
        /// </summary>
        /// <param name="columnId"></param>
        /// <param name="page"></param>
        /// <param name="size"></param>
        public void GetGatagoryContents(int columnId, int page, int size)
        {
            // page and size are passed through unchecked, so the caller chooses the numbering; the
            // reply goes to onGetCatagoryItem and then to GetCatagoryContentsGlgt.
            if (IsPosting)
            {
                return;
            }
            Dictionary<string, string> headerDic = CreateCMSHeader();
            string serverAddress = "http://" + ServerAdrress + ":" + ServerPort;

            JsonData resultData = new JsonData();
            resultData["columnId"] = columnId;
            resultData["page"] = page;
            resultData["size"] = size;

            string url = serverAddress + "/cmsClient/content/getContentList";
            Debug.Log("get Gatagory Contents url = " + url + " canshu = " + resultData.ToJson());
            IsPostDone = false;
            IsPosting = true;

            PhpShell.Instance.PostJson(url, resultData, onGetCatagoryItem, headerDic);
        }

        /// <summary>
        /// 获取内容详情
        /// </summary>
        /// <param name="contentNumber"></param>
        /// <param name="contentType"></param>
        public void GetContentsDetail(string contentNumber, int contentType)
        {
            // The contentNumber and contentType pair identifies the item; the reply is parsed by
            // onGetDetail, whose parse failures show a message box to the user.
            if (IsPosting)
            {
                return;
            }

            string serverAddress = "http://" + ServerAdrress + ":" + ServerPort;
            Dictionary<string, string> headerDic = CreateCMSHeader();

            JsonData resultData = new JsonData();
            resultData["contentNumber"] = contentNumber;
            resultData["contentType"] = contentType;

            string url = serverAddress + "/cmsClient/content/getContentDetail";
            Debug.Log("contentNumber = " + contentNumber + " contentType = " + contentType);

            Debug.Log("get Contents detail url = " + url);
            IsPostDone = false;
            IsPosting = true;

            PhpShell.Instance.PostJson(url, resultData, onGetDetail, headerDic);
        }

        /// <summary>
        /// 获取剧集内容列表
        /// </summary>
        /// <param name="levelNum"></param>
        public void GetDramaSeries(string levelNum)
        {
            // Asks for page 1 with size 1000 in one call, so every episode up to 1000 comes back
            // in a single reply with no paging by the caller.
            if (IsPosting)
            {
                return;
            }

            string serverAddress = "http://" + ServerAdrress + ":" + ServerPort;
            Dictionary<string, string> headerDic = CreateCMSHeader();

            JsonData resultData = new JsonData();
            resultData["userId"] = Global.s_currentCvrUserID;
            resultData["mac"] = Global.s_mac;
            resultData["levelNum"] = levelNum;
            resultData["page"] = 1;
            resultData["size"] = 1000;

            string url = serverAddress + "/cmsClient/content/getDramaSeriesContentList";
            Debug.Log("getDramaSeriesContentList" + "   url = " + url);
            IsPostDone = false;
            IsPosting = true;

            PhpShell.Instance.PostJson(url, resultData, OnGetDramaSeries, headerDic);
        }

        public void GetRecomandContents(int contentType)
        {
            // The body carries a fixed filmId literal instead of Global.filmId, and the handler
            // onGetRecommands only clears the flags, so the reply is logged and reaches no
            // delegate.
            if (IsPosting) return;
            Dictionary<string, string> headerDic = CreateCMSHeader();
            JsonData resultData = new JsonData();
            string serverAddress = "http://" + ServerAdrress + ":" + ServerPort;
            resultData["filmId"] = "123456";
            resultData["contentType"] = contentType;
            string url = ServerAdrress + ":" + ServerPort + "/cmsClient/content/getContentByType?type=1";

            IsPostDone = false;
            IsPosting = true;

            PhpShell.Instance.PostJson(url, resultData, onGetRecommands, headerDic);
        }

        public void GetCategoryTopList()
        {
            if (IsPosting)
            {
                return;
            }

            string serverAddress = "http://" + ServerAdrress + ":" + ServerPort;
            Dictionary<string, string> headerDic = CreateCMSHeader();
            JsonData resultData = new JsonData();

            resultData["filmId"] = Global.filmId;
            resultData["mac"] = Global.s_mac;
            // A fixed column id; unlike GetCatagory, the caller cannot choose the column, and the
            // reply goes to the top-list delegate instead of GetCatagoryDlgt.
            resultData["firstColumnId"] = 683;

            string url = serverAddress + "/cmsClient/content/getCategoryList";
            Debug.Log("get Catagory url = " + url);
            IsPostDone = false;
            IsPosting = true;

            PhpShell.Instance.PostJson(url, resultData, onGetCatagoryTopList, headerDic);
        }

        /// <summary>
        /// Same endpoint as SetClientLikes, told apart by type 1 in the body. The collect argument
        /// decides between adding and cancelling: 0 adds the collect header, any other value sends
        /// the request without it.
        /// </summary>
        public void SetClientCollection(string contentNumber, int contentType, int collect)
        {
            if (IsPosting) return;

            string serverAddress = "http://" + ServerAdrress + ":" + ServerPort;

            Dictionary<string, string> headerDic = CreateCMSHeader();

            JsonData resultData = new JsonData();
            resultData["contentNumber"] = contentNumber;
            resultData["contentType"] = contentType;
            resultData["type"] = 1;
            if (collect == 0)
            {
                // Adding "collect" cannot clash, since CreateCMSHeader never adds that key; a
                // repeated key would make Dictionary.Add throw before anything is sent.
                headerDic.Add("collect", collect.ToString()); //取消收藏
            }
            Debug.Log(contentNumber + " " + contentType + " AA");
            string url = serverAddress + "/cmsClient/currencys/handle";
            Debug.Log("SetClientCollection url = " + url);
            IsPostDone = false;
            IsPosting = true;

            PhpShell.Instance.PostJson(url, resultData, onSetCollection, headerDic);
        }

        /// <summary>
        /// Shares /cmsClient/currencys/handle with SetClientCollection, with type 2; there is no
        /// flag to undo a like, and the reply goes to onSetLike.
        /// </summary>
        public void SetClientLikes(string contentNumber, int contentType)
        {
            if (IsPosting) return;
            string serverAddress = "http://" + ServerAdrress + ":" + ServerPort;

            Dictionary<string, string> headerDic = CreateCMSHeader();
            JsonData resultData = new JsonData();
            resultData["contentNumber"] = contentNumber;
            resultData["contentType"] = contentType;
            resultData["type"] = 2; //点赞

            string url = serverAddress + "/cmsClient/currencys/handle";
            Debug.Log("setClientOpinions url = " + url);
            IsPostDone = false;
            IsPosting = true;

            PhpShell.Instance.PostJson(url, resultData, onSetLike, headerDic);
        }

        public void GetSearchVideoList(string keyword)
        {
            if (IsPosting) return;

            string serverAddress = "http://" + ServerAdrress + ":" + ServerPort;
            // Only filmId is sent as a header; the user id, token and mac headers that
            // CreateCMSHeader adds are not part of a search.
            Dictionary<string, string> headerDic = new Dictionary<string, string>();
            headerDic.Add("filmId", Global.filmId);

            JsonData resultData = new JsonData();
            resultData["keyword"] = keyword;

            string url = serverAddress + "/cmsClient/content/searchByColumn";
            Debug.Log("setClientOpinions url = " + url);
            Debug.Log(" resultData  " + resultData.ToJson());

            IsPostDone = false;
            IsPosting = true;

            // The keyword goes to PhpShell.Get as request data alongside the header dictionary;
            // results reach GetSearchdateGlgt through OnGetSearchVideoList.
            PhpShell.Instance.Get(url, OnGetSearchVideoList, headerDic, resultData);
        }

        public void BiVideoRatings(string contentNumber, int contentType, string contentName, string cpid, string startTime, string endTime)
        {
            if (IsPosting) return;

            string serverAddress = "http://" + ServerAdrress + ":" + ServerPort;

            // Built as multipart form sections rather than JSON, and sent through PhpShell.Post
            // without headers.
            List<IMultipartFormSection> formData = new List<IMultipartFormSection>();
            formData.Add(new MultipartFormDataSection("videoId", contentNumber));
            formData.Add(new MultipartFormDataSection("videoName", contentName));
            formData.Add(new MultipartFormDataSection("cpId", cpid.ToString()));
            formData.Add(new MultipartFormDataSection("type", contentType.ToString()));
            // The userId section is left out entirely when no user id is known, instead of being
            // sent as an empty value.
            if (!string.IsNullOrEmpty(Global.s_currentCvrUserID))
            {
                formData.Add(new MultipartFormDataSection("userId", Global.s_currentCvrUserID));
            }
            // The ipAddr section carries the ServerAdrress constant, the same host the request is
            // sent to.
            formData.Add(new MultipartFormDataSection("ipAddr", ServerAdrress));
            formData.Add(new MultipartFormDataSection("browsePageName", contentNumber));
            formData.Add(new MultipartFormDataSection("startTime", startTime.ToString()));
            formData.Add(new MultipartFormDataSection("endTime", endTime.ToString()));
            formData.Add(new MultipartFormDataSection("channel", "020"));
            formData.Add(new MultipartFormDataSection("terminal", "华为glass"));
            formData.Add(new MultipartFormDataSection("appId", Global.c_appId));

            string url = serverAddress + "/biClient/api/biVideoRatings";
            Debug.Log("biVideoRatings url = " + url);
            IsPostDone = false;
            IsPosting = true;

            // The reply is judged by onBiVideoRatings, the only handler here that treats code "0"
            // as success.
            PhpShell.Instance.Post(url, formData, onBiVideoRatings);
        }

        public void GetClientvideoHistory(int page, int size)
        {
            // page and size are passed to PhpShell.Get as request data together with the common
            // headers; results go to GetVedioHistroyGlgt.
            if (IsPosting) return;
            string serverAddress = "http://" + ServerAdrress + ":" + ServerPort;

            Dictionary<string, string> headerDic = CreateCMSHeader();

            JsonData resultData = new JsonData();
            resultData["page"] = page;
            resultData["size"] = size;
            Debug.Log("Global.CurrentUserID" + Global.s_currentCvrUserID);
            string url = serverAddress + "/biClient/biVideoPlay/videoHistory";
            Debug.Log("GetClientvideoHistory url = " + url);
            Debug.Log(page);

            IsPostDone = false;
            IsPosting = true;

            PhpShell.Instance.Get(url, onGetvideoHistory, headerDic, resultData);
        }

        /// <summary>
        /// 删除点播历史
        /// </summary>
        /// <param name="idList"></param>
        public void DeleteHistory(List<long> idList)
        {
            if (IsPosting)
            {
                return;
            }
            string serverAddress = "http://" + ServerAdrress + ":" + ServerPort;
            Dictionary<string, string> headerDic = CreateCMSHeader();

            // The ids are wrapped in deletehistort so the body becomes an object with one ids
            // array; for ids 12 and 34 the body is {"ids":[12,34]}, and an empty list gives
            // {"ids":[]}.
            deletehistort d = new deletehistort(idList);
            // Serialized with Newtonsoft and parsed back with LitJson, because PhpShell.PostJson
            // takes a LitJson JsonData.
            string deletestr = Newtonsoft.Json.JsonConvert.SerializeObject(d);
            JsonData resultData = JsonMapper.ToObject(deletestr);
            Debug.Log("header" + headerDic["filmId"]);
            string url = serverAddress + "/biClient/biVideoPlay/deleteHistory";
            Debug.Log("----------DeleteHistory url = " + url);
            Debug.Log("----------DeleteHistory resultData = " + resultData.ToJson());
            IsPostDone = false;
            IsPosting = true;

            PhpShell.Instance.PostJson(url, resultData, OnDeletHistory, headerDic);
        }

        /// <summary>
        /// 获取收藏
        /// </summary>
        /// <param name="page"></param>
        /// <param name="size"></param>
        public void GetClientCollection(int page, int size)
        {
            if (IsPosting)
            {
                return;
            }
            string serverAddress = "http://" + ServerAdrress + ":" + ServerPort;

            Dictionary<string, string> headerDic = CreateCMSHeader();

            JsonData resultData = new JsonData();
            resultData["type"] = 1;
            resultData["page"] = page;
            resultData["size"] = size;
            Debug.Log("header" + headerDic["filmId"]);
            string url = serverAddress + "/cmsClient/currencys/getHandleList";
            Debug.Log("setClientOpinions url = " + url);
            IsPostDone = false;
            IsPosting = true;

            PhpShell.Instance.Get(url, onGetCollection, headerDic, resultData);
        }

        /// <summary>
        /// 一次登录信息上送
        /// </summary>
        /// <param name="info"></param>
        /// <param name="userId"></param>
        public void ReportClientStartOrShut(AppSystemInfo info, string userId, int loginStatus, int operation, string appId, string businessFlowNumber)
        {
            // Checks IsPosting but never sets it and passes no callback, so the report is sent
            // without holding the gate and its reply is not read here; the operation and
            // loginStatus values go into the body unchanged.
            if (IsPosting)
            {
                return;
            }
            string serverAddress = "http://" + ServerAdrress + ":" + ServerPort;
            Dictionary<string, string> headerDic = CreateCMSHeader();

            JsonData resultData = new JsonData();
            resultData["userId"] = userId;
            resultData["loginStatus"] = loginStatus;
            resultData["clientBrand"] = info.clientBrand;
            resultData["androidVersion"] = info.androidVersion;
            // clientImei comes from BiReportInterface.s_devicesFlowNumber, not from the
            // AppSystemInfo passed in.
            resultData["clientImei"] = BiReportInterface.s_devicesFlowNumber;
            resultData["mac"] = info.mac;
            resultData["localIp"] = info.localIp;
            resultData["extranetIp"] = info.extranetIp;
            resultData["appId"] = Global.c_appId;
            resultData["appPackage"] = info.appPackage;
            resultData["appVersion"] = info.appVersion;
            resultData["clientCpu"] = info.clientCpu;
            resultData["clientMemory"] = info.clientMemory;
            resultData["operation"] = operation;
            resultData["businessFlowNumber"] = businessFlowNumber;
            resultData["networkType"] = info.networkType;
            // Maps SDKGlobalManager's default equipment model to the numeric deviceType: the two
            // models that share one case give 6, the next case 7, the next 5, the last listed case
            // 0, and any model not listed keeps the initial 0.
            int deviceType = 0;
            switch (SDKGlobalManager.Instance.sdkDefaultModel)
            {
                case EquipmentModel.Pico:
                case EquipmentModel.PicoLauncher:
                    deviceType = 6;
                    break;

                case EquipmentModel.EVDELIA:
                    deviceType = 7;
                    break;

                case EquipmentModel.GVR:
                    deviceType = 5;
                    break;

                case EquipmentModel.GVRSDK:
                    deviceType = 0;
                    break;
            }
            resultData["deviceType"] = deviceType;
            // clientModel is read from AndroidInterface.GetDeviceModel at send time instead of
            // from the AppSystemInfo fields.
            resultData["clientModel"] = PriteTo.StanderMobile.AndroidInterface.AndroidInterface.GetDeviceModel();

            string url = serverAddress + "/biClient/biClientLoginout/report";

            Debug.Log("ReportClientStartOrShut url = " + url);

            // The null callback means the reply is neither parsed nor counted against m_tryTimes.
            PhpShell.Instance.PostJson(url, resultData, null, headerDic);
        }

        /// <summary>
        /// 客户端心跳
        /// </summary>
        /// <param name="info"></param>
        public void ClientHeartBeat(AppSystemInfo info, string businessFlowNumber, int biTimeInterval)
        {
            // Answered by OnCommonRequest, so OnClientHeartBeatDlgt only fires if CurrentEPGStatus
            // is ClientHeartBeat when the reply arrives; biTimeInterval is sent as given.
            if (IsPosting)
            {
                return;
            }
            string serverAddress = "http://" + ServerAdrress + ":" + ServerPort;
            Dictionary<string, string> headerDic = CreateCMSHeader();

            JsonData resultData = new JsonData();
            resultData["mac"] = info.mac;
            resultData["businessFlowNumber"] = businessFlowNumber;
            resultData["biTimeInterval"] = biTimeInterval;
            string url = serverAddress + "/biClient/biHeart/clientUserHeart";
            Debug.Log("ClientHeartBeat url = " + url);

            IsPostDone = false;
            IsPosting = true;
            // Holds the gate until the reply comes back, so a request made while the heartbeat is
            // outstanding is dropped.
            PhpShell.Instance.PostJson(url, resultData, OnCommonRequest, headerDic);
        }

        public void ReportUserInfoRecord(UserInfoRecordData userInfodata)
        {
            // Neither checks nor sets IsPosting; the object is serialized whole with Newtonsoft
            // and sent as a raw JSON string through PostJsonStr.
            string resultData = Newtonsoft.Json.JsonConvert.SerializeObject(userInfodata);
            Dictionary<string, string> headerDic = CreateCMSHeader();
            string serverAddress = "http://" + ServerAdrress + ":" + ServerPort;
            serverAddress += "/biClient/biUserInfoRecord/report";
            // The reply still goes through OnCommonRequest, which clears IsPosting and dispatches
            // by whatever CurrentEPGStatus holds at that moment.
            PhpShell.Instance.PostJsonStr(serverAddress, resultData, OnCommonRequest, headerDic);
        }

        public void UserLoginLogoutInfoUp(UserLoginLogoutInfo info)
        {
            // Checks the gate but does not set it, and sends without headers or a callback.
            if (IsPosting)
            {
                return;
            }
            string serverAddress = "http://" + ServerAdrress + ":" + ServerPort;

            JsonData resultData = new JsonData();
            resultData["type"] = info.type;
            resultData["currTime"] = info.currTime;
            resultData["bussinessFlowNumber"] = info.bussinessFlowNumber;
            resultData["userId"] = info.userId;
            resultData["terminalMac"] = info.terminalMac;
            resultData["loginTime"] = info.loginTime;
            resultData["logoutTime"] = info.logoutTime;
            // useTime is converted to a string before it is stored; the other fields go in with
            // the types they have on UserLoginLogoutInfo.
            resultData["useTime"] = info.useTime.ToString();
            resultData["loginIp"] = info.loginIp;
            resultData["belongDomain"] = info.belongDomain;
            string url = serverAddress + "/biClient/api/biUserLoginout";

            Debug.Log("UserLoginLogoutInfo url = " + url);

            // The two-argument PostJson overload attaches no callback, so no delegate fires for
            // this report.
            PhpShell.Instance.PostJson(url, resultData);
        }

        /// <summary>
        /// 终端登录及交互信息上送
        /// </summary>
        /// <param name="info"></param>
        public void ReportUserLoginLogoutInfo(AppSystemInfo info, string userId, int loginStatus, string appId, int operation, string businessFlowNumber)
        {
            // Uses the appId argument rather than Global.c_appId, and sends without headers or a
            // callback, so its result is not observed.
            if (IsPosting) return;
            string serverAddress = "http://" + ServerAdrress + ":" + ServerPort;
            JsonData resultData = new JsonData();
            resultData["userId"] = userId;
            resultData["loginStatus"] = loginStatus;
            resultData["clientImei"] = BiReportInterface.s_devicesFlowNumber;
            resultData["mac"] = info.mac;
            resultData["mobile"] = info.mobile;
            resultData["networkType"] = info.networkType;
            resultData["localIp"] = info.localIp;
            resultData["extranetIp"] = info.extranetIp;
            resultData["appId"] = appId;
            resultData["operation"] = operation;
            resultData["businessFlowNumber"] = businessFlowNumber;
            resultData["clientImei"] = BiReportInterface.s_devicesFlowNumber;

            string url = serverAddress + "/biClient/biUser/report";
            Debug.Log("UserLoginLogoutInfo url = " + url + ",businessFlowNumber = " + businessFlowNumber);

            PhpShell.Instance.PostJson(url, resultData);
        }

        /// <summary>
        /// 视频播放信息上送
        /// </summary>
        /// <param name="systemInfo"></param>
        public void ReportVideoPlayInfo(AppSystemInfo systemInfo, VideoPlayInfo videoPlayInfo, string userId, int loginStatus, string appId, string businessFlowNumber)
        {
            // Sends mobile as an empty string, unlike the panorama and page reports, which copy it
            // from the system info.
            if (IsPosting) return;
            string serverAddress = "http://" + ServerAdrress + ":" + ServerPort;
            JsonData resultData = new JsonData();
            resultData["userId"] = userId;
            resultData["loginStatus"] = loginStatus;
            resultData["clientImei"] = BiReportInterface.s_devicesFlowNumber;
            resultData["mac"] = systemInfo.mac;
            resultData["mobile"] = string.Empty;
            resultData["networkType"] = systemInfo.networkType;
            resultData["localIp"] = systemInfo.localIp;
            resultData["extranetIp"] = systemInfo.extranetIp;
            resultData["appId"] = appId;
            resultData["filmId"] = videoPlayInfo.filmId;
            resultData["cpId"] = videoPlayInfo.cpId;
            resultData["contentNumber"] = videoPlayInfo.contentNumber;
            resultData["contentName"] = videoPlayInfo.contentName;
            resultData["dramaSeriesNumber"] = videoPlayInfo.dramaSeriesNumber;
            resultData["dramaSeriesContentName"] = videoPlayInfo.dramaSeriesContentName;
            if (videoPlayInfo.dramaSeriesLevelInfo != null)
            {
                // The series level object is nested as a JSON string rather than as a JSON object;
                // when it is null the key is left out.
                resultData["dramaSeriesLevelInfo"] = string.Empty + Newtonsoft.Json.JsonConvert.SerializeObject(videoPlayInfo.dramaSeriesLevelInfo);
            }
            resultData["currentNumber"] = videoPlayInfo.currentNumber;
            resultData["category"] = videoPlayInfo.category;
            resultData["contentType"] = videoPlayInfo.contentType;
            resultData["playStartTime"] = videoPlayInfo.playStartTime;
            resultData["enterResource"] = videoPlayInfo.enterResource;
            resultData["enterResourceId"] = videoPlayInfo.enterResourceId;
            resultData["enterResourceName"] = videoPlayInfo.enterResourceName;
            resultData["charge"] = videoPlayInfo.charge;
            resultData["singlePrice"] = videoPlayInfo.singlePrice;
            resultData["operation"] = videoPlayInfo.operation;
            resultData["playTime"] = videoPlayInfo.playTime;
            resultData["businessFlowNumber"] = businessFlowNumber;
            resultData["firstColumn"] = videoPlayInfo.firstColumn;
            resultData["secondColumn"] = videoPlayInfo.secondColumn;
            resultData["thirdColumn"] = videoPlayInfo.thirdColumn;
            resultData["allColumns"] = videoPlayInfo.allColumns;
            // Links the play report to the client start report through
            // BiReportInterface.s_clientStartBusinessFlowNumber.
            resultData["clientLoginoutFlowNum"] = BiReportInterface.s_clientStartBusinessFlowNumber;

            string url = serverAddress + "/biClient/biVideoOperation/report";
            Debug.Log("ReportVideoInfo url = " + url);

            PhpShell.Instance.PostJson(url, resultData);
        }

        /// <summary>
        /// 视频播放心跳
        /// </summary>
        /// <param name="playTime"></param>
        public void VideoPlayHeartBeat(string playTime, string businessFlowNumber, int biTimeInterval)
        {
            // Same flow as ClientHeartBeat: OnVideoPlayHeartBeatDlgt fires only if
            // CurrentEPGStatus is VideoPlayHeartBeat when OnCommonRequest runs.
            if (IsPosting)
            {
                return;
            }
            string serverAddress = "http://" + ServerAdrress + ":" + ServerPort;
            Dictionary<string, string> headerDic = CreateCMSHeader();

            JsonData resultData = new JsonData();
            resultData["playTime"] = playTime;
            resultData["businessFlowNumber"] = businessFlowNumber;
            resultData["biTimeInterval"] = biTimeInterval;
            string url = serverAddress + "/biClient/biHeart/videoHeart";

            IsPostDone = false;
            IsPosting = true;
            PhpShell.Instance.PostJson(url, resultData, OnCommonRequest, headerDic);
        }

        /// <summary>
        /// 继续播放接口
        /// </summary>
        /// <param name="info"></param>
        /// <param name="contentNumber"></param>
        public void PlayContinuation(AppSystemInfo info, string contentNumber)
        {
            // Asks where playback can resume for one item; the reply is passed on by
            // OnPlayContinuation, which clears Global.playCotinuationInfo when nothing usable
            // comes back.
            if (IsPosting) return;

            string serverAddress = "http://" + ServerAdrress + ":" + ServerPort;
            Dictionary<string, string> headerDic = CreateCMSHeader();

            JsonData resultData = new JsonData();
            resultData["mac"] = info.mac;
            resultData["userId"] = Global.s_currentCvrUserID;
            resultData["appId"] = Global.c_appId;

            // Global.isSerial picks the key: dramaSeriesContentNumber for a series episode,
            // contentNumber otherwise, so the same argument is read differently depending on that
            // flag.
            if (Global.isSerial)
            {
                resultData["dramaSeriesContentNumber"] = contentNumber;
            }
            else
            {
                resultData["contentNumber"] = contentNumber;
            }

            string url = serverAddress + "/biClient/biVideoPlay/videoContinuation";

            Debug.Log("PlayContinuation url = " + url);

            IsPostDone = false;
            IsPosting = true;

            PhpShell.Instance.Get(url, OnPlayContinuation, headerDic, resultData);
        }

        /// <summary>
        /// 全景视频播放信息上送
        /// </summary>
        /// <param name="systemInfo"></param>
        public void ReportPanoramaPlayInfo(AppSystemInfo systemInfo, PanoramaPlayInfo PanoramaPlayInfo, string userId, int loginStatus, string appId, string businessFlowNumber)
        {
            // Sent without headers or a callback, like the other statistics reports; the body
            // reuses the system-info fields and adds the panorama fields.
            if (IsPosting) return;
            string serverAddress = "http://" + ServerAdrress + ":" + ServerPort;
            JsonData resultData = new JsonData();
            resultData["userId"] = userId;
            resultData["loginStatus"] = loginStatus;
            resultData["clientImei"] = BiReportInterface.s_devicesFlowNumber;
            resultData["mac"] = systemInfo.mac;
            resultData["mobile"] = systemInfo.mobile;
            resultData["networkType"] = systemInfo.networkType;
            resultData["localIp"] = systemInfo.localIp;
            resultData["extranetIp"] = systemInfo.extranetIp;
            resultData["appId"] = appId;

            resultData["filmId"] = PanoramaPlayInfo.filmId;
            resultData["cpId"] = PanoramaPlayInfo.cpId;
            resultData["contentNumber"] = PanoramaPlayInfo.contentNumber;
            resultData["contentName"] = PanoramaPlayInfo.contentName;
            resultData["panoramaFileId"] = PanoramaPlayInfo.panoramaFileId;
            resultData["category"] = PanoramaPlayInfo.category;
            resultData["contentType"] = PanoramaPlayInfo.contentType;
            resultData["playStartTime"] = PanoramaPlayInfo.playStartTime;
            resultData["enterResource"] = PanoramaPlayInfo.enterResource;
            // These two keys are sent in snake case while enterResource stays camel case, so the
            // key names must match exactly what the server reads.
            resultData["enter_resource_id"] = PanoramaPlayInfo.enter_resource_id;

            resultData["enter_resource_name"] = PanoramaPlayInfo.enter_resource_name;
            resultData["charge"] = PanoramaPlayInfo.charge;
            resultData["operation"] = PanoramaPlayInfo.operation;
            resultData["businessFlowNumber"] = businessFlowNumber;

            string url = serverAddress + "/biClient/biPanorama/report";

            Debug.Log("ReportPanoramaPlayInfo url = " + url);

            PhpShell.Instance.PostJson(url, resultData);
        }

        /// <summary>
        /// 上送页码统计接口
        /// </summary>
        /// <param name="systemInfo"></param>
        public void ReportPageInfo(AppSystemInfo systemInfo, PageInfo pageInfo, string userId, int loginStatus, string appId, string filmId, string businessFlowNumber)
        {
            if (IsPosting) return;
            string serverAddress = "http://" + ServerAdrress + ":" + ServerPort;

            JsonData resultData = new JsonData();
            resultData["userId"] = userId;
            resultData["loginStatus"] = loginStatus;
            resultData["clientImei"] = BiReportInterface.s_devicesFlowNumber;
            resultData["mac"] = systemInfo.mac;
            resultData["mobile"] = systemInfo.mobile;
            resultData["networkType"] = systemInfo.networkType;
            resultData["localIp"] = systemInfo.localIp;
            resultData["extranetIp"] = systemInfo.extranetIp;

            resultData["pageType"] = pageInfo.pageType;
            resultData["pageColumnId"] = pageInfo.pageColumnId;
            // pageInfo.currentPage counts from zero and the server receives it counting from one:
            // a currentPage of 0 is sent as 1.
            resultData["currentPage"] = pageInfo.currentPage + 1;
            resultData["subjectDetail"] = pageInfo.subjectDetail;
            resultData["enterResource"] = pageInfo.enter_resource;
            resultData["enterResourceId"] = pageInfo.enter_resource_id;

            resultData["enterResourceName"] = pageInfo.enter_resource_name;
            resultData["businessFlowNumber"] = businessFlowNumber;
            resultData["appId"] = appId;
            resultData["filmId"] = filmId;

            string url = serverAddress + "/biClient/biPage/report";

            Debug.Log("ReportPageInfo url = " + url);

            PhpShell.Instance.PostJson(url, resultData);
        }

        /// <summary>
        /// 用户注册接口
        /// </summary>
        /// <param name="userName"></param>
        /// <param name="passWord"></param>
        public void UserRegister(string userName, string passWord)
        {
            // Credentials go in the JSON body with no headers, and the password is sent as given;
            // the reply goes to OnUserRegister.
            if (IsPosting)
            {
                return;
            }
            string serverAddress = "http://" + ServerAdrress + ":" + ServerPort;
            JsonData resultData = new JsonData();
            resultData["userId"] = userName;
            resultData["userPass"] = passWord;
            resultData["appId"] = Global.c_appId;

            IsPostDone = false;
            IsPosting = true;

            string url = serverAddress + "/bmsClient/api/register";
            Debug.Log("user regiter url = " + url);

            PhpShell.Instance.PostJson(url, resultData, OnUserRegister);
        }

        /// <summary>
        /// 用户登陆接口
        /// </summary>
        /// <param name="userName"></param>
        /// <param name="password"></param>
        public void UserLogin(string userName, string password)
        {
            if (IsPosting)
            {
                return;
            }

            // Login sends its credentials as headers with no body, so this dictionary is built by
            // hand instead of by CreateCMSHeader.
            Dictionary<string, string> headerDic = new Dictionary<string, string>();
            headerDic.Add("username", userName);
            // The password is passed through MyMD5.EncryptString before it goes into the header.
            headerDic.Add("password", MyMD5.EncryptString(password));
            headerDic.Add("token", Global.CurrentUserToken);
            headerDic.Add("Content-Type", "application/json");
            headerDic.Add("mac", Global.s_mac);
            headerDic.Add("filmId", Global.filmId);
            headerDic.Add("appId", Global.c_appId);

            string serverAddress = "http://" + ServerAdrress + ":" + ServerPort;

            string url = serverAddress + "/bmsClient/api/login";
            Debug.Log("user login url = " + url);

            IsPostDone = false;
            IsPosting = true;
            // The null body means only the headers carry the request; the reply goes to
            // OnUserLogin.
            PhpShell.Instance.PostJson(url, null, OnUserLogin, headerDic);
        }

        /// <summary>
        /// 用户修改密码
        /// </summary>
        /// <param name="userName"></param>
        /// <param name="oldPwd"></param>
        /// <param name="newPwd"></param>
        public void UserModifyPwd(string userName, string oldPwd, string newPwd)
        {
            if (IsPosting) return;

            // The userId header comes from the userName argument rather than
            // Global.s_currentCvrUserID, which is what CreateCMSHeader would use.
            Dictionary<string, string> headerDic = new Dictionary<string, string>();
            headerDic.Add("userId", userName);
            headerDic.Add("token", Global.CurrentUserToken);
            headerDic.Add("Content-Type", "application/json");
            headerDic.Add("mac", Global.s_mac);
            headerDic.Add("filmId", Global.filmId);
            headerDic.Add("appId", Global.c_appId);

            string serverAddress = "http://" + ServerAdrress + ":" + ServerPort;
            JsonData resultData = new JsonData();
            resultData["oldPassword"] = oldPwd;
            resultData["newPassword"] = newPwd;

            string url = serverAddress + "/bmsClient/api/updatePass";
            Debug.Log("user modify password url = " + url);

            IsPostDone = false;
            IsPosting = true;

            // Answered by OnCommonRequest, so UserModifyPwdDlgt fires only if CurrentEPGStatus is
            // UserModifyPwd when the reply arrives.
            PhpShell.Instance.PostJson(url, resultData, OnCommonRequest, headerDic);
        }

        /// <summary>
        /// 用户注册时 设置个人信息
        /// </summary>
        /// <param name="nickname"></param>
        /// <param name="gender"></param>
        /// <param name="email"></param>
        public void UserSetInfo(string nickname, int gender, string email)
        {
            // Routed like UserModifyPwd, keyed on EPGStatus.UserSetInfo; gender is sent as an int.
            if (IsPosting) return;

            Dictionary<string, string> headerDic = CreateCMSHeader();

            string serverAddress = "http://" + ServerAdrress + ":" + ServerPort;

            JsonData resultData = new JsonData();
            resultData["nickname"] = nickname;
            resultData["gender"] = gender;
            resultData["email"] = email;

            string url = serverAddress + "/bmsClient/api/setUserInfo";
            Debug.Log("UserSetInfo url = " + url);

            IsPostDone = false;
            IsPosting = true;

            PhpShell.Instance.PostJson(url, resultData, OnCommonRequest, headerDic);
        }

        /// <summary>
        /// 获取验证码
        /// </summary>
        /// <param name="phoneNum"></param>
        public void GetVerifyCode(string phoneNum)
        {
            // No headers are sent, since the user is not logged in at this point; the mobile
            // number goes to PhpShell.Get as request data.
            if (IsPosting) return;

            JsonData resultData = new JsonData();
            resultData["mobile"] = phoneNum;

            string url = "http://" + ServerAdrress + ":" + ServerPort + "/bmsClient/message/verCode";
            Debug.Log("GetVerifyCode url = " + url);

            IsPostDone = false;
            IsPosting = true;

            PhpShell.Instance.Get(url, OnCommonRequest, resultData);
        }

        /// <summary>
        /// 重置密码
        /// </summary>
        /// <param name="phoneNum"></param>
        /// <param name="verifyCode"></param>
        /// <param name="newPwd"></param>
        public void ResetPassword(string phoneNum, string verifyCode, string newPwd)
        {
            // The phone number is sent as userId together with the code and the new password; no
            // headers are sent.
            if (IsPosting) return;

            JsonData resultData = new JsonData();
            resultData["userId"] = phoneNum;
            resultData["code"] = verifyCode;
            resultData["newPass"] = newPwd;

            string url = "http://" + ServerAdrress + ":" + ServerPort + "/bmsClient/api/forgotPass";
            Debug.Log("ResetPassword url = " + url);

            IsPostDone = false;
            IsPosting = true;

            PhpShell.Instance.PostJson(url, resultData, OnCommonRequest);
        }

        /// <summary>
        /// 根据影片ID获取套餐产品信息
        /// </summary>
        public void GetProductByFilmId()
        {
            // No body; the film is identified only by the filmId header from CreateCMSHeader.
            if (IsPosting) return;

            Dictionary<string, string> headerDic = CreateCMSHeader();
            string serverAddress = "http://" + ServerAdrress + ":" + ServerPort;
            string url = serverAddress + "/cmsClient/content/getProductByFilmId";
            Debug.Log("GetProductByFilmId url = " + url);

            IsPostDone = false;
            IsPosting = true;

            PhpShell.Instance.Get(url, OnCommonRequest, headerDic);
        }

        /// <summary>
        /// 订单同步
        /// </summary>
        /// <param name="contentNumber"></param>
        /// <param name="category"></param>
        /// <param name="orderBo"></param>
        /// <param name="tradeNo"></param>
        /// <param name="amount"></param>
        /// <param name="thirdProductCode"></param>
        /// <param name="buySource"></param>
        /// <param name="paySuccessTime"></param>
        /// <param name="payStatus"></param>
        /// <param name="orderFlag"></param>
        /// <param name="startTime"></param>
        /// <param name="endTime"></param>
        public void OrderSync(string contentNumber, int category, string orderBo,
            string tradeNo, string amount, string thirdProductCode, string buySource,
            string paySuccessTime, string payStatus, string orderFlag, string startTime, string endTime)
        {
            if (IsPosting) return;

            Dictionary<string, string> headerDic = CreateCMSHeader();

            JsonData resultData = new JsonData();
            resultData["contentNumber"] = contentNumber;
            resultData["category"] = category;
            // The orderBo argument is sent under the key orderNo.
            resultData["orderNo"] = orderBo;
            resultData["tradeNo"] = tradeNo;
            // pay and orderSource are fixed for every call and are not taken from the arguments.
            resultData["pay"] = 3;
            resultData["amount"] = amount;
            resultData["thirdProductCode"] = thirdProductCode;
            resultData["orderSource"] = "客户端";
            resultData["buySource"] = buySource;
            resultData["paySuccessTime"] = paySuccessTime;
            resultData["payStatus"] = payStatus;
            resultData["orderFlag"] = orderFlag;

            string serverAddress = "http://" + ServerAdrress + ":" + ServerPort;
            string url = serverAddress + "/bmsClient/order/preOrder";
            Debug.Log("OrderSync url = " + url);
            IsPostDone = false;
            IsPosting = true;
            PhpShell.Instance.PostJson(url, resultData, OnCommonRequest, headerDic);
        }

        /// <summary>
        /// 获取订单列表
        /// </summary>
        public void GetOrderList()
        {
            // Always asks for page 0 with size 100 and type 1, so at most 100 orders come back in
            // one reply.
            if (IsPosting) return;

            Dictionary<string, string> headerDic = CreateCMSHeader();

            JsonData resultData = new JsonData();
            resultData["page"] = 0;
            resultData["size"] = 100;
            resultData["type"] = 1;

            string serverAddress = "http://" + ServerAdrress + ":" + ServerPort;
            string url = serverAddress + "/bmsClient/order/list";
            Debug.Log("GetOrderList url = " + url);

            IsPostDone = false;
            IsPosting = true;
            PhpShell.Instance.Get(url, OnCommonRequest, headerDic, resultData);
        }

        /// <summary>
        /// 获取内容相关产品
        /// </summary>
        /// <param name="contentNumber"></param>
        public void GetContentRelateProduct(string contentNumber)
        {
            if (IsPosting) return;

            Dictionary<string, string> headerDic = CreateCMSHeader();
            JsonData resultData = new JsonData();

            string serverAddress = "http://" + ServerAdrress + ":" + ServerPort;
            string url = serverAddress + "/cmsClient/content/getContentProduct";
            Debug.Log("GetContentRelateProduct url = " + url);
            // Added after the URL is built; the order does not matter, since the body is only read
            // when PhpShell.Get is called.
            resultData["contentNumber"] = contentNumber;
            IsPostDone = false;
            IsPosting = true;

            PhpShell.Instance.Get(url, OnCommonRequest, headerDic, resultData);
        }

        /// <summary>
        /// 播放鉴权
        /// </summary>
        public void PlayAuthenticate(string contentNumber, int columnId)
        {
            // The reply goes through OnCommonRequest, which for the PlayAuthenticate status
            // updates the Global product state before OnPlayAuthenticateDlgt fires.
            if (IsPosting) return;

            Dictionary<string, string> headerDic = CreateCMSHeader();
            JsonData resultData = new JsonData();
            resultData["contentNumber"] = contentNumber;
            resultData["columnId"] = columnId;
            string serverAddress = "http://" + ServerAdrress + ":" + ServerPort;
            string url = serverAddress + "/cmsClient/auth/contentAuth";
            Debug.Log("PlayAuthenticate url = " + url);

            IsPostDone = false;
            IsPosting = true;

            PhpShell.Instance.PostJson(url, resultData, OnCommonRequest, headerDic);
        }
        #endregion

        #region Requesting Callback
        /// <summary>
        /// 获取CMS配置
        /// </summary>
        /// <param name="request"></param>
        private void OnGetCMSConfig(UnityWebRequest request)
        {
            // Handles the config reply: a "1000" reply calls GetEPGConfigDlgt and sets
            // CurrentEPGStatus to Catagory. Failures count towards m_tryTimes, and the third
            // offers only a quit button.
            Debug.Log("OnGetCMSConfig = " + request.downloadHandler.text);
            IsPosting = false;
            IsPostDone = true;

            try
            {
                // An empty body is treated as a failure like a bad code, not as an exception.
                if (request.downloadHandler.text != string.Empty)
                {
                    EPGConfigResponse respone = Newtonsoft.Json.JsonConvert.DeserializeObject<EPGConfigResponse>(request.downloadHandler.text);
                    Debug.Log("response.code = " + respone.code);
                    // code is compared through ToString(), so a numeric or a string 1000 in the
                    // JSON both match.
                    if (respone.code.ToString() == "1000")
                    {
                        GetEPGConfigDlgt(respone);
                        CurrentEPGStatus = EPGStatus.Catagory;
                        m_tryTimes = 0;
                    }
                    else
                    {
                        m_tryTimes++;
                        // With the counter at 0: the first failure makes it 1, the second 2, and
                        // the third reaches 3, resets it to 0 and shows the dialog. Failures in
                        // other handlers count too.
                        if (m_tryTimes >= 3)
                        {
                            m_tryTimes = 0;
                            CurrentEPGStatus = EPGStatus.Waiting;
                            DbgLog.Dbg.Log(Logtag.Lornedor, "error happens when post request to EPG server error Code = " + respone.code.ToString(), null);
                            MessageBox.Instance.ShowOneBtnBox("网络错误，请重启", Color.white, CustomUtilites.QuitAPP, null);
                        }
                    }
                }
                else
                {
                    Debug.LogError("OnGetCMSConfig request is null");
                    m_tryTimes++;
                    if (m_tryTimes >= 3)
                    {
                        m_tryTimes = 0;
                        CurrentEPGStatus = EPGStatus.Waiting;
                        MessageBox.Instance.ShowOneBtnBox("网络错误，请重启", Color.white, CustomUtilites.QuitAPP, null);
                    }
                }
            }
            catch (Exception e)
            {
                // Parse errors and exceptions thrown by a subscriber land here; the third one sets
                // Waiting and shows the dialog, but this branch does not reset the counter.
                Debug.LogError("OnGetCMSConfig Catch :" + e.Message);
                m_tryTimes++;
                if (m_tryTimes >= 3)
                {
                    CurrentEPGStatus = EPGStatus.Waiting;
                    MessageBox.Instance.ShowOneBtnBox("网络错误，请重启", Color.white, CustomUtilites.QuitAPP, null);
                }
            }
        }

        /// <summary>
        /// No try block here, so a parse error or a code comparison on a null code is not caught by
        /// this handler.
        /// </summary>
        void onGetCatagory(UnityWebRequest request)
        {
            Debug.Log("call back with " + request.downloadHandler.text);
            IsPostDone = true;
            IsPosting = false;
            if (request.downloadHandler.text != string.Empty)
            {
                EPGCatagoryResponse respone = Newtonsoft.Json.JsonConvert.DeserializeObject<EPGCatagoryResponse>(request.downloadHandler.text);
                if (respone.code == "1000")
                {
                    // The delegate is null-checked, so an unsubscribed category reply still counts
                    // as a success and resets the counter.
                    if (GetCatagoryDlgt != null)
                        GetCatagoryDlgt(respone);
                    m_tryTimes = 0;
                }
                else
                {
                    m_tryTimes++;
                    if (m_tryTimes >= 3)
                    {
                        m_tryTimes = 0;
                        CurrentEPGStatus = EPGStatus.Waiting;
                        DbgLog.Dbg.Log(Logtag.Lornedor, "error happens when post request to EPG server error Code = " + respone.code.ToString(), null);
                        MessageBox.Instance.ShowOneBtnBox("网络错误，请重启", Color.white, CustomUtilites.QuitAPP, null);
                    }
                }
            }
            else
            {
                Debug.LogError("onGetCatagory request is null");
                m_tryTimes++;
                if (m_tryTimes >= 3)
                {
                    m_tryTimes = 0;
                    CurrentEPGStatus = EPGStatus.Waiting;
                    MessageBox.Instance.ShowOneBtnBox("网络错误，请重启", Color.white, CustomUtilites.QuitAPP, null);
                }
            }
        }

        /// <summary>
        /// Shares its delegate with onGetCollection. Failures only update counters and status; no
        /// message is shown.
        /// </summary>
        void onGetCatagoryItem(UnityWebRequest request)
        {
            Debug.Log("call back with " + request.downloadHandler.text);
            IsPostDone = true;
            IsPosting = false;
            try
            {
                if (request.downloadHandler.text != string.Empty)
                {
                    EPGCatagoryContentsResponse data = Newtonsoft.Json.JsonConvert.DeserializeObject<EPGCatagoryContentsResponse>(request.downloadHandler.text);
                    if (data.code.ToString() == "1000")
                    {
                        // The status is set to Waiting before the delegate runs, so a subscriber
                        // that reads CurrentEPGStatus sees Waiting.
                        CurrentEPGStatus = EPGStatus.Waiting;
                        GetCatagoryContentsGlgt(data);
                        m_tryTimes = 0;
                    }
                    else
                    {
                        DbgLog.Dbg.Log(Logtag.Lornedor, "error happens when post request to EPG server error Code = " + data.code.ToString(), null);
                        m_tryTimes++;
                        if (m_tryTimes >= 3)
                        {
                            m_tryTimes = 0;
                            CurrentEPGStatus = EPGStatus.Waiting;
                        }
                    }
                }
                else
                {
                    Debug.LogError("onGetCatagoryItem request is null");
                    m_tryTimes++;
                    if (m_tryTimes >= 3)
                    {
                        m_tryTimes = 0;
                        CurrentEPGStatus = EPGStatus.Waiting;
                    }
                }
            }
            catch (Exception e)
            {
                Debug.LogError("onGetCatagoryItem Catch :" + e.Message);
                m_tryTimes++;
                if (m_tryTimes >= 3)
                {
                    m_tryTimes = 0;
                    CurrentEPGStatus = EPGStatus.Waiting;
                }
            }
        }

        /// <summary>
        /// Handles content details; failures increase the shared counter the same way as the other
        /// handlers.
        /// </summary>
        void onGetDetail(UnityWebRequest request)
        {
            Debug.Log("call back with " + request.downloadHandler.text);
            IsPostDone = true;
            IsPosting = false;

            try
            {
                if (request.downloadHandler.text != string.Empty)
                {
                    EPGCatagoryContentDetailsResponse data = Newtonsoft.Json.JsonConvert.DeserializeObject<EPGCatagoryContentDetailsResponse>(request.downloadHandler.text);
                    if (data.code == "1000")
                    {
                        CurrentEPGStatus = EPGStatus.Waiting;
                        GetCatagoryContentsDetailGlgt(data);
                        m_tryTimes = 0;
                    }
                    else
                    {
                        Debug.LogError("error happens when post request to EPG server error Code = " + data.code);
                        m_tryTimes++;
                        if (m_tryTimes >= 3)
                        {
                            m_tryTimes = 0;
                            CurrentEPGStatus = EPGStatus.Waiting;
                        }
                    }
                }
                else
                {
                    Debug.LogError("onGetDetail request is null");
                    m_tryTimes++;
                    if (m_tryTimes >= 3)
                    {
                        m_tryTimes = 0;
                        CurrentEPGStatus = EPGStatus.Waiting;
                    }
                }
            }
            catch (Exception e)
            {
                Debug.Log("详情返回  报错：" + e.Message);
                m_tryTimes++;
                if (m_tryTimes >= 3)
                {
                    m_tryTimes = 0;
                    CurrentEPGStatus = EPGStatus.Waiting;
                }
                // Shown on every caught exception, not only on the third, since it sits outside
                // the count check.
                MessageBox.Instance.ShowNoBtnBox("这个节目可能跑偏了，换个节目试试吧！", Color.white);
            }
        }

        /// <summary>
        /// Handles the series episode list; unlike most handlers it has no try block, so only empty
        /// bodies and non-"1000" codes are counted.
        /// </summary>
        private void OnGetDramaSeries(UnityWebRequest request)
        {
            Debug.Log("剧集" + " call back with " + request.downloadHandler.text);
            IsPostDone = true;
            IsPosting = false;

            if (request.downloadHandler.text != string.Empty)
            {
                SeriesContentList data = Newtonsoft.Json.JsonConvert.DeserializeObject<SeriesContentList>(request.downloadHandler.text);
                if (data.code == "1000")
                {
                    OnSeriesContentListDlgt(data);
                    CurrentEPGStatus = EPGStatus.Waiting;
                    m_tryTimes = 0;
                }
                else
                {
                    Debug.LogError("error happens when post request to EPG server error Code = " + data.code);
                    m_tryTimes++;
                    if (m_tryTimes >= 3)
                    {
                        m_tryTimes = 0;
                        CurrentEPGStatus = EPGStatus.Waiting;
                    }
                }
            }
            else
            {
                Debug.LogError("onGetDetail request is null");
                m_tryTimes++;
                if (m_tryTimes >= 3)
                {
                    m_tryTimes = 0;
                    CurrentEPGStatus = EPGStatus.Waiting;
                }
            }
        }

        /// <summary>
        /// Does not change CurrentEPGStatus on success, only on the third failure.
        /// </summary>
        void onGetFirstPage(UnityWebRequest request)
        {
            IsPostDone = true;
            IsPosting = false;

            try
            {
                if (request.downloadHandler.text != string.Empty)
                {
                    EPGFirstPageResponse respone = Newtonsoft.Json.JsonConvert.DeserializeObject<EPGFirstPageResponse>(request.downloadHandler.text);
                    if (respone.code.ToString() == "1000")
                    {
                        if (GetFirstPageGlgt != null)
                            GetFirstPageGlgt(respone);
                        m_tryTimes = 0;
                    }
                    else
                    {
                        Debug.LogError("error happens when post request to EPG server error Code = " + respone.code);
                        m_tryTimes++;
                        if (m_tryTimes >= 3)
                        {
                            m_tryTimes = 0;
                            CurrentEPGStatus = EPGStatus.Waiting;
                        }
                    }
                }
                else
                {
                    Debug.LogError("onGetFirstPage request is null");
                    m_tryTimes++;
                    if (m_tryTimes >= 3)
                    {
                        m_tryTimes = 0;
                        CurrentEPGStatus = EPGStatus.Waiting;
                    }
                }
            }
            catch (Exception e)
            {
                Debug.LogError("onGetFirstPage Catch :" + e.Message);
                m_tryTimes++;
                if (m_tryTimes >= 3)
                {
                    m_tryTimes = 0;
                    CurrentEPGStatus = EPGStatus.Waiting;
                }
            }
        }

        /// <summary>
        /// Only reopens the request gate; the reply is not parsed, and no delegate or counter is
        /// touched.
        /// </summary>
        void onGetRecommands(UnityWebRequest request)
        {
            Debug.Log("call back with " + request.downloadHandler.text);
            IsPostDone = true;
            IsPosting = false;
        }

        /// <summary>
        /// Handles the top list; on success it resets the counter and sets Waiting after the
        /// delegate returns.
        /// </summary>
        void onGetCatagoryTopList(UnityWebRequest request)
        {
            Debug.Log("call back with " + request.downloadHandler.text);
            IsPostDone = true;
            IsPosting = false;
            try
            {
                if (request.downloadHandler.text != string.Empty)
                {
                    EPGCatagoryResponse respone = Newtonsoft.Json.JsonConvert.DeserializeObject<EPGCatagoryResponse>(request.downloadHandler.text);
                    if (respone.code == "1000")
                    {
                        GetCatagoryTopListGlgt(respone);
                        m_tryTimes = 0;
                        CurrentEPGStatus = EPGStatus.Waiting;
                    }
                    else
                    {
                        Debug.LogError("error happens when post request to EPG server error Code = " + respone.code);
                        m_tryTimes++;
                        if (m_tryTimes >= 3)
                        {
                            m_tryTimes = 0;
                            CurrentEPGStatus = EPGStatus.Waiting;
                        }
                    }
                }
                else
                {
                    Debug.LogError("onGetCatagory request is null");
                    m_tryTimes++;
                    if (m_tryTimes >= 3)
                    {
                        m_tryTimes = 0;
                        CurrentEPGStatus = EPGStatus.Waiting;
                    }
                }
            }
            catch (Exception e)
            {
                Debug.LogError("onGetCatagory Catch :" + e.Message);
                m_tryTimes++;
                if (m_tryTimes >= 3)
                {
                    m_tryTimes = 0;
                    CurrentEPGStatus = EPGStatus.Waiting;
                }
            }
        }

        /// <summary>
        /// Handles watch history; the delegate is called before the counter and status are reset,
        /// so if it throws, the catch counts a failure.
        /// </summary>
        void onGetvideoHistory(UnityWebRequest request)
        {
            Debug.Log("call back with " + request.downloadHandler.text);
            IsPostDone = true;
            IsPosting = false;
            try
            {
                if (request.downloadHandler.text != string.Empty)
                {
                    EPGVedioHistoryResponse data = Newtonsoft.Json.JsonConvert.DeserializeObject<EPGVedioHistoryResponse>(request.downloadHandler.text);
                    if (data.code.ToString() == "1000")
                    {
                        GetVedioHistroyGlgt(data);
                        m_tryTimes = 0;
                        CurrentEPGStatus = EPGStatus.Waiting;
                    }
                    else
                    {
                        Debug.LogError("error happens when post request to EPG server error Code = " + data.code);
                        m_tryTimes++;
                        if (m_tryTimes >= 3)
                        {
                            m_tryTimes = 0;
                            CurrentEPGStatus = EPGStatus.Waiting;
                        }
                    }
                }
                else
                {
                    Debug.LogError("onGetvideoHistory request is null");
                    m_tryTimes++;
                    if (m_tryTimes >= 3)
                    {
                        m_tryTimes = 0;
                        CurrentEPGStatus = EPGStatus.Waiting;
                    }
                }
            }
            catch (Exception e)
            {
                Debug.LogError("onGetvideoHistory Catch :" + e.Message);
                m_tryTimes++;
                if (m_tryTimes >= 3)
                {
                    m_tryTimes = 0;
                    CurrentEPGStatus = EPGStatus.Waiting;
                }
            }
        }

        /// <summary>
        /// Collection replies are parsed as column contents and passed to GetCatagoryContentsGlgt.
        /// </summary>
        void onGetCollection(UnityWebRequest request)
        {
            Debug.Log("call back with " + request.downloadHandler.text);
            IsPostDone = true;
            IsPosting = false;
            try
            {
                if (request.downloadHandler.text != string.Empty)
                {
                    EPGCatagoryContentsResponse data = Newtonsoft.Json.JsonConvert.DeserializeObject<EPGCatagoryContentsResponse>(request.downloadHandler.text);
                    if (data.code.ToString() == "1000")
                    {
                        GetCatagoryContentsGlgt(data);
                        m_tryTimes = 0;
                        CurrentEPGStatus = EPGStatus.Waiting;
                    }
                    else
                    {
                        Debug.LogError("error happens when post request to EPG server error Code = " + data.code);
                        m_tryTimes++;
                        if (m_tryTimes >= 3)
                        {
                            m_tryTimes = 0;
                            CurrentEPGStatus = EPGStatus.Waiting;
                        }
                    }
                }
                else
                {
                    Debug.LogError("onGetCollection request is null");
                    m_tryTimes++;
                    if (m_tryTimes >= 3)
                    {
                        m_tryTimes = 0;
                        CurrentEPGStatus = EPGStatus.Waiting;
                    }
                }
            }
            catch (Exception e)
            {
                Debug.LogError("onGetCollection Catch :" + e.Message);
                m_tryTimes++;
                if (m_tryTimes >= 3)
                {
                    m_tryTimes = 0;
                    CurrentEPGStatus = EPGStatus.Waiting;
                }
            }
        }

        /// <summary>
        /// Parses with LitJson rather than a typed class, since only the code is read; the deletion
        /// result carries no data to pass on.
        /// </summary>
        void OnDeletHistory(UnityWebRequest request)
        {
            Debug.Log("call back with " + request.downloadHandler.text);
            IsPostDone = true;
            IsPosting = false;
            try
            {
                if (request.downloadHandler.text != string.Empty)
                {
                    JsonData data = JsonMapper.ToObject(request.downloadHandler.text);
                    if (data["code"].ToString() == "1000")
                    {
                        OnDeleteVedioHistroyGlgt();
                        Debug.Log("OnDeleteHistory Success");
                        m_tryTimes = 0;
                        CurrentEPGStatus = EPGStatus.Waiting;
                    }
                    else
                    {
                        Debug.LogError("error happens when post request to EPG server error Code = " + data["code"].ToString());
                        m_tryTimes++;
                        if (m_tryTimes >= 3)
                        {
                            m_tryTimes = 0;
                            CurrentEPGStatus = EPGStatus.Waiting;
                        }
                    }
                }
                else
                {
                    Debug.LogError("OnDeletHistory request is null");
                    m_tryTimes++;
                    if (m_tryTimes >= 3)
                    {
                        m_tryTimes = 0;
                        CurrentEPGStatus = EPGStatus.Waiting;
                    }
                }
            }
            catch (Exception e)
            {
                Debug.LogError("OnDeletHistory Catch :" + e.Message);
                m_tryTimes++;
                if (m_tryTimes >= 3)
                {
                    m_tryTimes = 0;
                    CurrentEPGStatus = EPGStatus.Waiting;
                }
            }
        }

        /// <summary>
        /// Success here is code "0", the only handler that does not use "1000"; nothing is passed
        /// to subscribers either way.
        /// </summary>
        void onBiVideoRatings(UnityWebRequest request)
        {
            Debug.Log("call back with " + request.downloadHandler.text);
            IsPostDone = true;
            IsPosting = false;
            try
            {
                if (request.downloadHandler.text != string.Empty)
                {
                    EPGRecodeResponse data = Newtonsoft.Json.JsonConvert.DeserializeObject<EPGRecodeResponse>(request.downloadHandler.text);
                    if (data.code == "0")
                    {
                        Debug.Log("onBiVideoRatings Success");
                        m_tryTimes = 0;
                        CurrentEPGStatus = EPGStatus.Waiting;
                    }
                    else
                    {
                        Debug.LogError("error happens when post request to EPG server error Code = " + data.code);
                        m_tryTimes++;
                        if (m_tryTimes >= 3)
                        {
                            m_tryTimes = 0;
                            CurrentEPGStatus = EPGStatus.Waiting;
                        }
                    }
                }
                else
                {
                    Debug.LogError("onBiVideoRatings request is null");
                    m_tryTimes++;
                    if (m_tryTimes >= 3)
                    {
                        m_tryTimes = 0;
                        CurrentEPGStatus = EPGStatus.Waiting;
                    }
                }
            }
            catch (Exception e)
            {
                Debug.LogError("onBiVideoRatings Catch :" + e.Message);
                m_tryTimes++;
                if (m_tryTimes >= 3)
                {
                    m_tryTimes = 0;
                    CurrentEPGStatus = EPGStatus.Waiting;
                }
            }
        }

        /// <summary>
        /// Updates the counter and status before calling OnCollectionDlgt, so an exception thrown
        /// by the subscriber reaches the catch with those already reset.
        /// </summary>
        void onSetCollection(UnityWebRequest request)
        {
            Debug.Log("call back with " + request.downloadHandler.text);
            IsPostDone = true;
            IsPosting = false;
            try
            {
                if (request.downloadHandler.text != string.Empty)
                {
                    EPGRecodeResponse data = Newtonsoft.Json.JsonConvert.DeserializeObject<EPGRecodeResponse>(request.downloadHandler.text);
                    if (data.code == "1000")
                    {
                        Debug.Log("onSetCollection Success");
                        m_tryTimes = 0;
                        CurrentEPGStatus = EPGStatus.Waiting;
                        OnCollectionDlgt();
                    }
                    else
                    {
                        Debug.LogError("error happens when post request to EPG server error Code = " + data.code);
                        m_tryTimes++;
                        if (m_tryTimes >= 3)
                        {
                            m_tryTimes = 0;
                            CurrentEPGStatus = EPGStatus.Waiting;
                        }
                    }
                }
                else
                {
                    Debug.LogError("onSetCollection request is null");
                    m_tryTimes++;
                    if (m_tryTimes >= 3)
                    {
                        m_tryTimes = 0;
                        CurrentEPGStatus = EPGStatus.Waiting;
                    }
                }
            }
            catch (Exception e)
            {
                Debug.LogError("onSetCollection Catch :" + e.Message);
                m_tryTimes++;
                if (m_tryTimes >= 3)
                {
                    m_tryTimes = 0;
                    CurrentEPGStatus = EPGStatus.Waiting;
                }
            }
        }

        /// <summary>
        /// Same flow as onSetCollection, but calls OnLikedDlgt.
        /// </summary>
        void onSetLike(UnityWebRequest request)
        {
            Debug.Log("call back with " + request.downloadHandler.text);
            IsPostDone = true;
            IsPosting = false;
            try
            {
                if (request.downloadHandler.text != string.Empty)
                {
                    EPGRecodeResponse data = Newtonsoft.Json.JsonConvert.DeserializeObject<EPGRecodeResponse>(request.downloadHandler.text);
                    if (data.code == "1000")
                    {
                        Debug.Log("onSetLike Success");
                        m_tryTimes = 0;
                        CurrentEPGStatus = EPGStatus.Waiting;
                        OnLikedDlgt();
                    }
                    else
                    {
                        Debug.LogError("error happens when post request to EPG server error Code = " + data.code);
                        m_tryTimes++;
                        if (m_tryTimes >= 3)
                        {
                            m_tryTimes = 0;
                            CurrentEPGStatus = EPGStatus.Waiting;
                        }
                    }
                }
                else
                {
                    Debug.LogError("onSetLike request is null");
                    m_tryTimes++;
                    if (m_tryTimes >= 3)
                    {
                        m_tryTimes = 0;
                        CurrentEPGStatus = EPGStatus.Waiting;
                    }
                }
            }
            catch (Exception e)
            {
                Debug.LogError("onSetLike Catch :" + e.Message);
                m_tryTimes++;
                if (m_tryTimes >= 3)
                {
                    m_tryTimes = 0;
                    CurrentEPGStatus = EPGStatus.Waiting;
                }
            }
        }

        /// <summary>
        /// Logs failures with Debug.Log rather than Debug.LogError, but counts them the same way.
        /// </summary>
        void OnGetSearchVideoList(UnityWebRequest request)
        {
            Debug.Log("OnGetSearchVideoList" + " call back with " + request.downloadHandler.text);
            IsPostDone = true;
            IsPosting = false;
            try
            {
                if (request.downloadHandler.text != string.Empty)
                {
                    SearchData data = Newtonsoft.Json.JsonConvert.DeserializeObject<SearchData>(request.downloadHandler.text);
                    if (data.code == "1000")
                    {
                        GetSearchdateGlgt(data);
                        m_tryTimes = 0;
                        CurrentEPGStatus = EPGStatus.Waiting;
                    }
                    else
                    {
                        Debug.Log("error happens when post request to EPG server error Code = " + data.code);
                        m_tryTimes++;
                        if (m_tryTimes >= 3)
                        {
                            m_tryTimes = 0;
                            CurrentEPGStatus = EPGStatus.Waiting;
                        }
                    }
                }
                else
                {
                    Debug.Log("OnGetSearchVideoList request is null");
                    m_tryTimes++;
                    if (m_tryTimes >= 3)
                    {
                        m_tryTimes = 0;
                        CurrentEPGStatus = EPGStatus.Waiting;
                    }
                }
            }
            catch (Exception e)
            {
                Debug.Log("OnGetSearchVideoList Catch :" + e.Message);
                m_tryTimes++;
                if (m_tryTimes >= 3)
                {
                    m_tryTimes = 0;
                    CurrentEPGStatus = EPGStatus.Waiting;
                }
            }
        }

        /// <summary>
        /// Logs the reply's msg field on failure instead of its code.
        /// </summary>
        private void OnReportClientStartOrShut(UnityWebRequest request)
        {
            Debug.Log("OnReportClientStartOrShut" + " call back with " + request.downloadHandler.text);
            IsPostDone = true;
            IsPosting = false;
            try
            {
                if (request.downloadHandler.text != string.Empty)
                {
                    JsonData data = LitJson.JsonMapper.ToObject(request.downloadHandler.text);
                    if (data["code"].ToString() == "1000")
                    {
                        OnReportClientStartOrShutDlgt();
                        m_tryTimes = 0;
                        CurrentEPGStatus = EPGStatus.Waiting;
                    }
                    else
                    {
                        Debug.LogError("error happens when post request to EPG server error Code = " + data["msg"]);
                        m_tryTimes++;
                        if (m_tryTimes >= 3)
                        {
                            m_tryTimes = 0;
                            CurrentEPGStatus = EPGStatus.Waiting;
                        }
                    }
                }
                else
                {
                    Debug.LogError("OnReportClientStartOrShut request is null");
                    m_tryTimes++;
                    if (m_tryTimes >= 3)
                    {
                        m_tryTimes = 0;
                        CurrentEPGStatus = EPGStatus.Waiting;
                    }
                }
            }
            catch (Exception e)
            {
                Debug.LogError("OnReportClientStartOrShut Catch :" + e.Message);
                m_tryTimes++;
                if (m_tryTimes >= 3)
                {
                    m_tryTimes = 0;
                    CurrentEPGStatus = EPGStatus.Waiting;
                }
            }
        }

        /// <summary>
        /// OnUserLoginLogoutInfoUp handles the login and logout report reply; the delegate is
        /// called last, after the counter and status are reset.
        /// </summary>
        private void OnUserLoginLogoutInfoUp(UnityWebRequest request)
        {
            Debug.Log("call back with " + request.downloadHandler.text);
            IsPostDone = true;
            IsPosting = false;
            try
            {
                if (request.downloadHandler.text != string.Empty)
                {
                    JsonData data = LitJson.JsonMapper.ToObject(request.downloadHandler.text);
                    if (data["code"].ToString() == "1000")
                    {
                        Debug.Log("OnUserLoginLogoutInfoUp Success!");
                        CurrentEPGStatus = EPGStatus.Waiting;
                        m_tryTimes = 0;

                        if (UserloginlogoutInfoUpDlgt != null)
                        {
                            UserloginlogoutInfoUpDlgt();
                        }
                    }
                    else
                    {
                        Debug.LogError("error happens when post request to EPG server error Code = " + data["code"].ToString());
                        m_tryTimes++;
                        if (m_tryTimes >= 3)
                        {
                            m_tryTimes = 0;
                            CurrentEPGStatus = EPGStatus.Waiting;
                        }
                    }
                }
                else
                {
                    Debug.LogError("OnUserLoginLogoutInfoUp request is null");
                    m_tryTimes++;
                    if (m_tryTimes >= 3)
                    {
                        m_tryTimes = 0;
                        CurrentEPGStatus = EPGStatus.Waiting;
                    }
                }
            }
            catch (Exception e)
            {
                Debug.Log("OnUserLoginLogoutInfoUp Catch :" + e.Message);
                m_tryTimes++;
                if (m_tryTimes >= 3)
                {
                    m_tryTimes = 0;
                    CurrentEPGStatus = EPGStatus.Waiting;
                }
            }
        }

        /// <summary>
        /// OnReportVideoPlayInfo checks its delegate for null and calls it only after resetting
        /// state.
        /// </summary>
        private void OnReportVideoPlayInfo(UnityWebRequest request)
        {
            Debug.Log("call back with " + request.downloadHandler.text);
            IsPostDone = true;
            IsPosting = false;
            try
            {
                if (request.downloadHandler.text != string.Empty)
                {
                    JsonData data = LitJson.JsonMapper.ToObject(request.downloadHandler.text);
                    if (data["code"].ToString() == "1000")
                    {
                        Debug.Log("OnReportVideoPlayInfo Success!");
                        m_tryTimes = 0;
                        CurrentEPGStatus = EPGStatus.Waiting;
                        if (OnReportVideoPlayInfoDlgt != null)
                        {
                            OnReportVideoPlayInfoDlgt();
                        }
                    }
                    else
                    {
                        Debug.LogError("error happens when post request to EPG server error Code = " + data["code"].ToString());
                        m_tryTimes++;
                        if (m_tryTimes >= 3)
                        {
                            m_tryTimes = 0;
                            CurrentEPGStatus = EPGStatus.Waiting;
                        }
                    }
                }
                else
                {
                    Debug.LogError("OnReportVideoPlayInfo request is null");
                    m_tryTimes++;
                    if (m_tryTimes >= 3)
                    {
                        m_tryTimes = 0;
                        CurrentEPGStatus = EPGStatus.Waiting;
                    }
                }
            }
            catch (Exception e)
            {
                Debug.Log("OnUserLoginLogoutInfoUp Catch :" + e.Message);
                m_tryTimes++;
                if (m_tryTimes >= 3)
                {
                    m_tryTimes = 0;
                    CurrentEPGStatus = EPGStatus.Waiting;
                }
            }
        }

        /// <summary>
        /// A refusal resets the counter and fires the delegate at once instead of waiting for three
        /// failures; only empty bodies and exceptions are counted.
        /// </summary>
        private void OnUserRegister(UnityWebRequest request)
        {
            Debug.Log("call back with " + request.downloadHandler.text);
            IsPostDone = true;
            IsPosting = false;
            try
            {
                if (request.downloadHandler.text != string.Empty)
                {
                    JsonData data = LitJson.JsonMapper.ToObject(request.downloadHandler.text);
                    if (data["code"].ToString() == "1000")
                    {
                        Debug.Log("user register success!");
                        m_tryTimes = 0;
                        if (UserRegisterDlgt != null)
                        {
                            UserRegisterDlgt(true, null);
                        }
                        // The UserLogin status is set only after registration succeeds.
                        CurrentEPGStatus = EPGStatus.UserLogin;
                    }
                    else
                    {
                        Debug.LogError("error happens when post request to EPG server error Code = " + data["code"].ToString());
                        // 1001 and 1004 get their own messages; any other refusal code reaches the
                        // delegate with no message shown.
                        if (data["code"].ToString() == "1001") //已经注册过了
                        {
                            MessageBox.Instance.ShowNoBtnBox("注册失败，换个号码试试？", Color.white);
                        }
                        else if (data["code"].ToString() == "1004")  //密码格式错误
                        {
                            MessageBox.Instance.ShowNoBtnBox("密码格式为 8~16 位字母数字组合或字母符号组合。", Color.white);
                        }
                        CurrentEPGStatus = EPGStatus.Waiting;
                        if (UserRegisterDlgt != null)
                        {
                            UserRegisterDlgt(false, data["code"].ToString());
                        }
                        m_tryTimes = 0;
                    }
                }
                else
                {
                    Debug.LogError("onUserRegister request is null");
                    m_tryTimes++;
                    if (m_tryTimes >= 3)
                    {
                        m_tryTimes = 0;
                        CurrentEPGStatus = EPGStatus.Waiting;
                    }
                }
            }
            catch (Exception e)
            {
                Debug.Log("onUserRegister Catch :" + e.Message);
                m_tryTimes++;
                if (m_tryTimes >= 3)
                {
                    m_tryTimes = 0;
                    CurrentEPGStatus = EPGStatus.Waiting;
                }
            }
        }

        /// <summary>
        /// On success stores the token, fires UserLoginDlgt, then continues the third-party
        /// sign-in. Refusals are counted, and only the third shows a message (when not auto-login),
        /// fires the delegate with false and calls VSPInterface.Register().
        /// </summary>
        private void OnUserLogin(UnityWebRequest request)
        {
            Debug.Log("call back with " + request.downloadHandler.text);
            IsPostDone = true;
            IsPosting = false;

            try
            {
                if (request.downloadHandler.text != string.Empty)
                {
                    EPGUserLoginRespone data = Newtonsoft.Json.JsonConvert.DeserializeObject<EPGUserLoginRespone>(request.downloadHandler.text);
                    if (data.code.ToString() == "1000")
                    {
                        Debug.Log("user login success!");
                        m_tryTimes = 0;
                        // Stored before the delegate runs, so headers built by the subscriber
                        // already carry the new token.
                        Global.CurrentUserToken = data.data.token;
                        CurrentEPGStatus = EPGStatus.Waiting;

                        if (UserLoginDlgt != null)
                        {
                            UserLoginDlgt(data, true);
                        }

                        // An auto-login goes to VSPInterface.Register(); a manual login continues
                        // only when stored login data holds a non-empty thirdPass, decrypted by
                        // Global.AESDecryptThirdPwd.
                        if (m_isAutoLogin)
                        {
                            VSPInterface.Register();
                        }
                        else
                        {
                            if (Global.s_epgUserLoginData != null)
                            {
                                if (!string.IsNullOrEmpty(Global.s_epgUserLoginData.thirdPass))
                                {
                                    VSPInterface.Instance.LoginAuthenticateReady(Global.s_currentCvrUserID, "0", Global.AESDecryptThirdPwd(Global.s_epgUserLoginData.thirdPass));
                                }
                            }
                        }

                        // Cleared after every success, so the next login is treated as manual
                        // unless the caller sets it again.
                        m_isAutoLogin = false;
                    }
                    else
                    {
                        Debug.LogError("error happens when post request to EPG server error Code = " + data.code.ToString());

                        m_tryTimes++;
                        if (m_tryTimes >= 3)
                        {
                            // The messages are skipped during auto-login, but the delegate call
                            // and VSPInterface.Register() below run either way.
                            if (!m_isAutoLogin)
                            {
                                if (data.code.ToString() == "1001")
                                {
                                    MessageBox.Instance.ShowNoBtnBox("该号码暂未注册。", Color.white);
                                }
                                else if (data.code.ToString() == "1002")
                                {
                                    MessageBox.Instance.ShowNoBtnBox("用户不存在或用户手机号错误。", Color.white);
                                }
                                else if (data.code.ToString() == "1003")
                                {
                                    MessageBox.Instance.ShowNoBtnBox("手机号或密码错误。", Color.white);
                                }
                            }
                            m_tryTimes = 0;

                            UserLoginDlgt(data, false);
                            m_isAutoLogin = false;
                            CurrentEPGStatus = EPGStatus.Waiting;

                            VSPInterface.Register();
                        }
                    }
                }
                else
                {
                    Debug.LogError("OnUserLogin request is null");
                    // An empty body calls VSPInterface.Register() on the third attempt without
                    // firing UserLoginDlgt.
                    m_tryTimes++;
                    if (m_tryTimes >= 3)
                    {
                        m_tryTimes = 0;
                        m_isAutoLogin = false;
                        VSPInterface.Register();
                        CurrentEPGStatus = EPGStatus.Waiting;
                    }
                }
            }
            catch (Exception e)
            {
                Debug.Log("OnUserLogin Catch :" + e.Message);
                m_tryTimes++;
                // After an exception the third attempt also calls VSPInterface.Register(), but
                // m_isAutoLogin keeps its value.
                if (m_tryTimes >= 3)
                {
                    m_tryTimes = 0;
                    VSPInterface.Register();
                    CurrentEPGStatus = EPGStatus.Waiting;
                }
            }
        }

        /// <summary>
        /// Does not use the shared counter. Global.playCotinuationInfo is cleared when the reply
        /// has no data, when the body is empty and when parsing fails.
        /// </summary>
        private void OnPlayContinuation(UnityWebRequest request)
        {
            Debug.Log("call back with " + request.downloadHandler.text);
            IsPostDone = true;
            IsPosting = false;
            try
            {
                if (request.downloadHandler.text != string.Empty)
                {
                    EPGPlayContinuationRespone data = Newtonsoft.Json.JsonConvert.DeserializeObject<EPGPlayContinuationRespone>(request.downloadHandler.text);
                    CurrentEPGStatus = EPGStatus.Waiting;
                    if (data.data == null)
                    {
                        Global.playCotinuationInfo = null;
                    }
                    OnPlayCotinuationDlgt(data);
                }
                else
                {
                    Global.playCotinuationInfo = null;
                    Debug.LogError("OnPlayContinuation request is null");
                }
            }
            catch (Exception e)
            {
                Global.playCotinuationInfo = null;
                Debug.LogError("OnPlayContinuation Catch :" + e.Message);
            }
        }

        /// <summary>
        /// Shared handler for replies whose meaning depends on CurrentEPGStatus. On "1000" it fires
        /// the matching delegate with true; otherwise it fires with false only on the third counted
        /// failure.
        /// </summary>
        private void OnCommonRequest(UnityWebRequest request)
        {
            Debug.Log("共用接口返回：" + request.downloadHandler.text);
            IsPostDone = true;
            IsPosting = false;
            try
            {
                if (request.downloadHandler.text != string.Empty)
                {
                    JsonData resultData = JsonMapper.ToObject(request.downloadHandler.text);
                    if (resultData["code"].ToString() == "1000")
                    {
                        // The status is saved before it is reset to Waiting; with the reset first,
                        // DelegateFunctionStart would always see Waiting and fire nothing.
                        EPGStatus status = CurrentEPGStatus;
                        CurrentEPGStatus = EPGStatus.Waiting;
                        DelegateFunctionStart(status, true, request.downloadHandler.text);
                    }
                    else
                    {
                        Debug.LogError("error happens when post request to EPG server error Code = " + resultData["code"].ToString());
                        m_tryTimes++;
                        // Before the third failure nothing fires and CurrentEPGStatus keeps its
                        // value, so a repeated request is still routed to the same delegate.
                        if (m_tryTimes >= 3)
                        {
                            m_tryTimes = 0;
                            EPGStatus status = CurrentEPGStatus;
                            CurrentEPGStatus = EPGStatus.Waiting;
                            DelegateFunctionStart(status, false, request.downloadHandler.text);
                        }
                    }
                }
                else
                {
                    // The body is empty here, so the (bool, string) delegates receive an empty
                    // string.
                    Debug.LogError(CurrentEPGStatus.ToString() + " request is null");
                    m_tryTimes++;
                    if (m_tryTimes >= 3)
                    {
                        m_tryTimes = 0;
                        EPGStatus status = CurrentEPGStatus;
                        CurrentEPGStatus = EPGStatus.Waiting;
                        DelegateFunctionStart(status, false, request.downloadHandler.text);
                    }
                }

            }
            catch (Exception e)
            {
                Debug.Log(CurrentEPGStatus.ToString() + " Catch :" + e.Message);
                m_tryTimes++;
                if (m_tryTimes >= 3)
                {
                    m_tryTimes = 0;
                    EPGStatus status = CurrentEPGStatus;
                    CurrentEPGStatus = EPGStatus.Waiting;
                    // No body is passed, so data is null, and PlayAuthenticateCallbackManager
                    // skips parsing.
                    DelegateFunctionStart(status, false);
                }
            }
        }

        /// <summary>
        /// 回调函数触发
        /// </summary>
        /// <param name="status"></param>
        /// <param name="flg"></param>
        /// <param name="data"></param>
        private void DelegateFunctionStart(EPGStatus status, bool flg, string data = null)
        {
            // Maps a saved status to one delegate; any status not listed, such as Waiting, does
            // nothing. Each delegate is null-checked, so an unsubscribed status is silently
            // dropped.
            switch (status)
            {
                // The heartbeat delegates take no flag, so they fire on success and on the third
                // failure alike.
                case EPGStatus.ClientHeartBeat:
                    if (OnClientHeartBeatDlgt != null)
                    {
                        OnClientHeartBeatDlgt();
                    }

                    break;
                case EPGStatus.VideoPlayHeartBeat:
                    if (OnVideoPlayHeartBeatDlgt != null)
                    {
                        OnVideoPlayHeartBeatDlgt();
                    }
                    break;

                case EPGStatus.UserModifyPwd:
                    if (UserModifyPwdDlgt != null)
                    {
                        UserModifyPwdDlgt(flg);
                    }
                    break;

                case EPGStatus.UserSetInfo:
                    if (UserSetInfoDlgt != null)
                    {
                        UserSetInfoDlgt(flg);
                    }
                    break;

                case EPGStatus.GetProductByFilmId:
                    if (OnGetProductByFilmIdDlgt != null)
                    {
                        OnGetProductByFilmIdDlgt(flg, data);
                    }
                    break;

                case EPGStatus.OrderSync:
                    if (OnOrderSyncDlgt != null)
                    {
                        OnOrderSyncDlgt(flg, data);
                    }
                    break;

                case EPGStatus.GetOrderList:
                    if (OnGetOrderListDlgt != null)
                    {
                        OnGetOrderListDlgt(flg, data);
                    }
                    break;

                case EPGStatus.GetContentRelateProduct:
                    if (OnGetContentRelateProductDlgt != null)
                    {
                        OnGetContentRelateProductDlgt(flg, data);
                    }
                    break;

                case EPGStatus.PlayAuthenticate:
                    // Runs first so Global's product state is updated before
                    // OnPlayAuthenticateDlgt runs.
                    PlayAuthenticateCallbackManager(flg, data);
                    if (OnPlayAuthenticateDlgt != null)
                    {
                        OnPlayAuthenticateDlgt(flg, data);
                    }
                    break;

                case EPGStatus.GetVerifyCode:
                    if (OnGetVerifyCodeDlgt != null)
                    {
                        OnGetVerifyCodeDlgt(flg, data);
                    }
                    break;

                case EPGStatus.ResetPassword:
                    if (OnResetPasswordDlgt != null)
                    {
                        OnResetPasswordDlgt(flg, data);
                    }
                    break;
            }
        }

        /// <summary>
        /// 播放鉴权解析和返回
        /// </summary>
        /// <param name="flg"></param>
        /// <param name="requestStr"></param>
        private void PlayAuthenticateCallbackManager(bool flg, string requestStr)
        {

            // Reset on every call, so the result of an earlier authentication never carries over.
            Global.s_needProductPackage = EnumProductPackage.None;
            // Success clears the stored product list; on failure the reply is read for the
            // products that allow playback.
            if (flg)
            {
                if (Global.s_playAnthenticateDataLst != null)
                    Global.s_playAnthenticateDataLst.Clear();
            }
            else if (!string.IsNullOrEmpty(requestStr))
            {
                // Not wrapped in try here; a parse error is raised inside OnCommonRequest's try
                // and counted as a failure.
                PlayAuthenticate DataClss = Newtonsoft.Json.JsonConvert.DeserializeObject<PlayAuthenticate>(requestStr);

                Global.s_playAnthenticateDataLst = DataClss.data;

                if (DataClss.data != null)
                {
                    // Each product's type is passed to Global.CheckProductPackageType in list
                    // order; an empty or null list leaves the package at None.
                    for (int i = 0; i < DataClss.data.Count; i++)
                    {
                        Global.CheckProductPackageType(DataClss.data[i].productType);
                    }
                }

            }

        }

        #region 下载升级
        /// <summary>
        /// 获取升级信息
        /// </summary>
        public void CheckUpdate()
        {
            // Asks the upgrade service about this build: the package name comes from SDK config
            // and the version from Application.version.
            if (IsPosting)
            {
                return;
            }

            Debug.Log("--------获取升级---------");

            string serverAddress = "http://" + ServerAdrress + ":" + ServerPort;

            Dictionary<string, string> headerDic = CreateCMSHeader();
            JsonData otaJsondata = new JsonData();

            otaJsondata["appId"] = Global.c_appId;
            otaJsondata["packageName"] = SDKGlobalManager.Instance.buildConfig.PackageName;
            otaJsondata["version"] = Application.version;
            otaJsondata["mac"] = Global.s_mac;
            // deviceModel is always "Android" rather than the device model read in
            // ReportClientStartOrShut.
            otaJsondata["deviceModel"] = "Android";  //type of device
            otaJsondata["deviceIp"] = CustomUtilites.GetLocalIP();

            otaJsondata["userId"] = Global.s_currentCvrUserID;

            IsPostDone = false;
            IsPosting = true;
            string serverAddress1 = serverAddress + "/otaClient/api/otaApp";
            Debug.Log("Upate  url = " + serverAddress1);
            Debug.Log("  resultData " + LitJson.JsonMapper.ToJson(otaJsondata));
            // The reply goes to AppUpdateCallback, which stores the result in
            // Global.AppUpdateinfo.
            PhpShell.Instance.PostJson(serverAddress1, otaJsondata, AppUpdateCallback, headerDic);
        }

        /// <summary>
        /// Does not use the shared counter. Any non-empty reply resets the status to Waiting and
        /// calls GetAppUpdateGlgt.
        /// </summary>
        private void AppUpdateCallback(UnityWebRequest request)
        {
            IsPostDone = true;
            IsPosting = false;
            Debug.Log(" 获取升级返回： " + request.downloadHandler.text);
            if (!string.IsNullOrEmpty(request.downloadHandler.text))
            {
                AppUpdateClass UpadatData = Newtonsoft.Json.JsonConvert.DeserializeObject<AppUpdateClass>(request.downloadHandler.text);
                CurrentEPGStatus = EPGStatus.Waiting;
                // Global.AppUpdateinfo matches the delegate's argument in both branches, so null
                // means no upgrade data.
                if (UpadatData.data != null)
                {
                    Global.AppUpdateinfo = UpadatData.data;
                    GetAppUpdateGlgt(UpadatData.data);
                }
                else
                {
                    Global.AppUpdateinfo = null;
                    GetAppUpdateGlgt(UpadatData.data);
                    Debug.Log(" AppUpdate.resultData   is null");
                }
            }
            else
            {
                // For an empty body neither Global.AppUpdateinfo nor the delegate is touched, so
                // subscribers get no signal.
                Debug.Log("AppUpdateCallback  request is null ");
            }
        }
        #endregion

        #endregion

        /// <summary>
        /// Its single public ids field sets the JSON key that DeleteHistory sends, so renaming the
        /// field changes the body the server receives.
        /// </summary>
        class deletehistort
        {
            public List<long> ids;

            public deletehistort(List<long> list)
            {
                ids = list;
            }
        }
    }
}
