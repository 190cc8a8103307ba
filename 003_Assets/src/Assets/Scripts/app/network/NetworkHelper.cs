/*
 * Builds and sends the app's HTTP requests as Unity coroutines, and routes each reply to a typed
 * success callback or to an error message. Each public Send method builds a UnityWebRequest for
 * one verb and body format, then hands it to SendHttpRequest. That method can first check the
 * guest token, then stamps the common headers through InitRequest, lets an optional handler adjust
 * the request, and waits for the reply. A 401 reply resets the token and retries once on a cloned
 * request; any other reply is parsed as JSON into the caller's type. Requests in flight are kept
 * in a shared static list, so DisposeAllRequest can dispose them together.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using LitJson;
using Model;
using Model.Response;
using Newtonsoft.Json;
using UI.Base;
using UI.Player;
using UnityEngine;
using UnityEngine.Networking;
using Utils;

namespace Network
{
    public static class NetworkHelper
    {
        public const string PlatformType = "xxxxxxxxxxxxxxxxxxxxxxxxxxx";
        public const string DeviceChannelId = "luoyan";
        /// <summary>
        /// Null as written, so ChannelId below resolves to DeviceChannelId. A non-empty value here
        /// would replace it in the channel header.
        /// </summary>
        public static string SpecialChannelId => null;
        public static string ChannelId => string.IsNullOrEmpty(SpecialChannelId)
            ? DeviceChannelId
            : SpecialChannelId;

        public const string BaseUrl = "https://vr-portal.example";

        public const string CdnBaseUrl = "https://vr-portal.example";

        /// <summary>
        /// Sent as the terminal_code header only once it holds a non-null value; until then
        /// InitRequest leaves that header out.
        /// </summary>
        public static string terminal_code = null;

        /// <summary>
        /// Filled by InitRequest the first time it is found empty, then reused by later calls.
        /// </summary>
        public static string UserAgent = null;

        /// <summary>
        /// Applies the headers shared by every request. SendHttpRequest calls it after the
        /// guest-token check, so the Authorization header carries the token current at that point.
        /// </summary>
        public static void InitRequest(UnityWebRequest request, bool needTokenFlag = true)
        {
            request.timeout = 10;//设置超时时间
            // The Authorization header is added only when the caller wants a token and one is
            // stored. An empty token sends the request without it.
            if (needTokenFlag && !string.IsNullOrEmpty(TokenManager.GetToken()))
            {
                request.SetRequestHeader("Authorization", GetAuthorization());
            }

            if (string.IsNullOrEmpty(UserAgent))
            {
                UserAgent = "vr_machine pico " + Plugin.MobilePluginManager.GetAppVersionName();
            }

            request.SetRequestHeader("client", "0");
            request.SetRequestHeader("channel", ChannelId);
            request.SetRequestHeader("referer", $"{BaseUrl}/vr-client/home");
            if (terminal_code != null)
            {
                request.SetRequestHeader("terminal_code", terminal_code);
            }

            request.SetRequestHeader("client-uuid", ResourceUsageUtils.GetDeviceId());
        }

        private static string GetAuthorization()
        {
            return $"Bearer {TokenManager.GetToken()}";
        }

        /// <summary>
        /// GET overload: there is no body and the handler passed on is null, so the headers come
        /// only from InitRequest.
        /// </summary>
        public static IEnumerator SendHttpGetRequest<T>(string url, CallBack<T> callback,
            string errorHint = null, ErrorCallBack errorCallBack = null, bool showLoadingFlag = true,
            bool checkFlag = true)
        {
            var www = UnityWebRequest.Get(url);
            yield return SendHttpRequest(www, url, callback, null, errorHint: errorHint, errorCallBack,
                showLoadingFlag, checkFlag);
        }

        public static IEnumerator SendHttpDeleteRequest<T>(string url, Dictionary<string, string> param,
            CallBack<T> callback, string errorHint = null, ErrorCallBack errorCallBack = null,
            bool showLoadingFlag = true, bool checkFlag = true)
        {
            var www = UnityWebRequest.Delete(url);
            // UnityWebRequest.Delete creates a request without upload or download handlers, so
            // SetupFormParam attaches a form body and a buffer for reading the reply.
            SetupFormParam(www, param);
            yield return SendHttpRequest(www, url, callback, null, errorHint: errorHint, errorCallBack,
                showLoadingFlag, checkFlag);
        }

        public static IEnumerator SendHttpPostRequest<T>(string url, Dictionary<string, string> param,
            CallBack<T> callback, string errorHint = null, ErrorCallBack errorCallBack = null,
            bool showLoadingFlag = true, bool checkFlag = true)
        {
            // UnityWebRequest.Post form-encodes the dictionary as the request body.
            var www = UnityWebRequest.Post(url, param);
            yield return SendHttpRequest(www, url, callback, null, errorHint: errorHint, errorCallBack,
                showLoadingFlag, checkFlag);
        }

        public static IEnumerator SendHttpStrPostRequest<T>(string url, string param, CallBack<T> callback,
            string errorHint = null, ErrorCallBack errorCallBack = null, bool showLoadingFlag = true,
            bool checkFlag = true)
        {
            var www = new UnityWebRequest(url, "POST");
            // The string is sent as-is in UTF-8, so the caller must already have serialized it to
            // JSON.
            var jsonToSend = Encoding.UTF8.GetBytes(param);
            www.uploadHandler = new UploadHandlerRaw(jsonToSend);
            www.downloadHandler = new DownloadHandlerBuffer();
            www.SetRequestHeader("Content-Type", "application/json");
            yield return SendHttpRequest(www, url, callback, null, errorHint: errorHint, errorCallBack,
                showLoadingFlag, checkFlag);
        }

        public static IEnumerator SendHttpStrDeleteRequest<T>(string url, string param, CallBack<T> callback,
            string errorHint = null, ErrorCallBack errorCallBack = null, bool showLoadingFlag = true,
            bool checkFlag = true)
        {
            var www = new UnityWebRequest(url, "DELETE");
            var jsonToSend = Encoding.UTF8.GetBytes(param);
            www.uploadHandler = new UploadHandlerRaw(jsonToSend);
            www.downloadHandler = new DownloadHandlerBuffer();
            www.SetRequestHeader("Content-Type", "application/json");
            yield return SendHttpRequest(www, url, callback, null, errorHint: errorHint, errorCallBack,
                showLoadingFlag, checkFlag);
        }

        /// <summary>
        /// This is the one overload that forwards needTokenFlag, so a form POST can go out without
        /// the Authorization header.
        /// </summary>
        public static IEnumerator SendHttpPostRequest<T>(string url, Dictionary<string, string> param,
            CallBack<T> callback, RequestHandler handler, string errorHint = null, ErrorCallBack errorCallBack = null,
            bool showLoadingFlag = true, bool checkFlag = true, bool needTokenFlag = true)
        {
            var www = UnityWebRequest.Post(url, param);
            yield return SendHttpRequest(www, url, callback, handler, errorHint: errorHint, errorCallBack,
                showLoadingFlag, checkFlag, needTokenFlag);
        }

        public static IEnumerator SendHttpPostJsonRequest<T>(string url, Dictionary<string, string> param,
            CallBack<T> callback, RequestHandler handler, string errorHint = null, ErrorCallBack errorCallBack = null,
            bool showLoadingFlag = true, bool checkFlag = true)
        {
            // Newtonsoft turns the dictionary into a flat JSON object of strings. For example, a
            // single entry id=7 becomes {"id":"7"}, so numbers arrive quoted.
            string content = JsonConvert.SerializeObject(param);
            var jsonToSend = Encoding.UTF8.GetBytes(content);
            var www = new UnityWebRequest(url, "POST");
            www.uploadHandler = new UploadHandlerRaw(jsonToSend);
            www.downloadHandler = new DownloadHandlerBuffer();
            www.SetRequestHeader("Content-Type", "application/json");
            yield return SendHttpRequest(www, url, callback, handler, errorHint: errorHint, errorCallBack,
                showLoadingFlag, checkFlag);
        }

        public static IEnumerator SendHttpPatchJsonRequest<T>(string url, Dictionary<string, string> param,
            CallBack<T> callback, RequestHandler handler, string errorHint = null, ErrorCallBack errorCallBack = null,
            bool showLoadingFlag = true, bool checkFlag = true)
        {
            string content = JsonConvert.SerializeObject(param);
            var jsonToSend = Encoding.UTF8.GetBytes(content);
            // Same body as the JSON POST overload, but sent with the PATCH verb.
            var www = new UnityWebRequest(url, "PATCH");
            www.uploadHandler = new UploadHandlerRaw(jsonToSend);
            www.downloadHandler = new DownloadHandlerBuffer();
            www.SetRequestHeader("Content-Type", "application/json");
            yield return SendHttpRequest(www, url, callback, handler, errorHint: errorHint, errorCallBack,
                showLoadingFlag, checkFlag);
        }
        
        public static IEnumerator SendHttpPostJsonRequest<T>(string url, JsonData param,
            CallBack<T> callback, RequestHandler handler = null, string errorHint = null, ErrorCallBack errorCallBack = null,
            bool showLoadingFlag = true, bool checkFlag = true)
        {
            var encoding = Encoding.Default;
            // The body comes from LitJson's ToJson on the JsonData tree rather than from
            // Newtonsoft.
            byte[] bytes = encoding.GetBytes(param.ToJson());
            var req = new UnityWebRequest(url, "POST")
            {
                uploadHandler = new UploadHandlerRaw(bytes),
                downloadHandler = new DownloadHandlerBuffer()
            };
            req.SetRequestHeader("Content-Type", "application/json");
            yield return SendHttpRequest(req, url, callback, handler, errorHint: errorHint, errorCallBack,
                showLoadingFlag, checkFlag);
        }

        /// <summary>
        /// Each request sent through SendHttpRequest sits here from just before sending until it is
        /// disposed, which lets DisposeAllRequest reach it.
        /// </summary>
        private static readonly List<UnityWebRequest> RequestHolder = new List<UnityWebRequest>();

        public static IEnumerator SendHttpRequest<T>(UnityWebRequest www, string url, CallBack<T> callback,
            RequestHandler handler, string errorHint = null,
            ErrorCallBack errorCallBack = null, bool showLoadingFlag = true,
            bool checkFlag = true, bool needTokenFlag = true)
        {
            // Picks the error text for the user: the server's result_message first, then
            // errorHint, then a generic message with the HTTP code. When it is called with null,
            // it parses the response body itself.
            void OnRequestError(BaseResult result)
            {
                // dispatch error msg
                var errMsg = errorHint;
                // A body that is not JSON throws here, and errMsg keeps errorHint.
                try
                {
                    result ??= JsonConvert.DeserializeObject<BaseResult>(www.downloadHandler.text);
                    // A null result or header also counts as not 1000, so errMsg falls back to
                    // errorHint. Code 1000 only reaches this point when the success callback
                    // threw. With errorHint null the message is then "[-1]", since null
                    // interpolates as empty.
                    if (result?.header?.result_code != 1000)
                    {
                        errMsg = result?.header?.result_message ?? errorHint;
                    }
                    else
                    {
                        errMsg = $"[-1]{errorHint}";
                    }
                }
                catch (Exception)
                {
                    /*ignore*/
                }

                // Example: a 500 reply with an HTML body and no errorHint parses to nothing, so
                // the message becomes the generic text prefixed with [500].
                errMsg ??= $"[{www.responseCode}]请求数据失败，请稍后重试";
                // A caller-supplied errorCallBack replaces the toast entirely.
                if (errorCallBack != null)
                {
                    errorCallBack.Invoke(errMsg);
                }
                else
                {
                    if (errMsg != null)
                        UiElementManager.Toast(errMsg);
                }
            }

            // Waits one frame before any work, so a caller that starts this coroutine gets control
            // back before any request is touched.
            yield return null;

            if (checkFlag)
            {
                // Runs before InitRequest, so a guest token fetched here is already present when
                // the headers are stamped.
                yield return TokenManager.CheckGuestToken();
            }

            if (showLoadingFlag)
            {
                UiElementManager.StartLoading();
            }

            InitRequest(www, needTokenFlag);
            // The handler runs after the common headers are set, so it can override them or add to
            // them.
            handler?.Invoke(www);

            // Captured before sending, so a 401 can later be matched against the token that was
            // actually used.
            var tokenInRequest = www.GetRequestHeader("Authorization");
            RequestHolder.Add(www);

            yield return www.SendWebRequest();

            // requested url: {url} \n http code: {code} \n text: {text}

            try
            {
                // Logging is wrapped in a try, so a failure while reading the headers or body
                // cannot stop the reply handling below.
                LogUtils.Log($"Get:{url} | {www.responseCode} | {www.downloadHandler?.text} | head channel: {www.GetRequestHeader("channel")} | head terminal_code: {www.GetRequestHeader("terminal_code")}");
            }
            catch (Exception)
            {
                // ignore
            }

            CallBack<BaseResult> defaultErrorCallBack = OnRequestError;

            // Only a 401 counts as an invalid token. With checkFlag false, as on the retry below,
            // a 401 falls through to the normal error path instead, so each call retries at most
            // once.
            if (checkFlag && IsTokenInvalid(www))
            {
                var retry = CloneRequest(www, url); // before RefreshToken, which may dispose www
                var authorization = GetAuthorization();
                if (TokenManager.IsLogin())
                {
                    // The stored token is reset only if the failed request carried no token or the
                    // token still stored. If another request has already replaced it, the retry
                    // simply uses the newer one.
                    if (string.IsNullOrEmpty(tokenInRequest) || tokenInRequest.Equals( authorization))
                    {
                        // A logged-in user gets ClearToken(false) and then a refresh. For a guest
                        // the token is cleared outright, and the guest check below fetches a new
                        // one.
                        TokenManager.ClearToken(false);
                        TokenManager.RefreshToken();
                    }
                }
                else
                {
                    if (string.IsNullOrEmpty(tokenInRequest) || tokenInRequest.Equals( authorization))
                    {
                        TokenManager.ClearToken();
                    }
                }

                yield return TokenManager.CheckGuestToken();
                // The retry is a full nested call on the clone, with the standard headers and the
                // handler applied again. checkFlag is false, so the retry skips the guest check
                // and cannot retry again.
                yield return SendHttpRequest(retry, url, callback, handler, errorHint,
                    errorCallBack, showLoadingFlag, false, needTokenFlag);
            }
            else
            {
                // Success needs no HTTP or network error, a 2xx code and a readable body. Anything
                // else goes to OnRequestError with null, so it reads the body itself.
                if (!www.isHttpError && !www.isNetworkError
                                     && www.responseCode >= 200 &&
                                     www.responseCode < 300
                                     && www.downloadHandler?.text != null)
                {
                    try
                    {
                        var result = JsonConvert.DeserializeObject<T>(www.downloadHandler.text);
                        // When T derives from BaseResult, the envelope must also report
                        // result_code 1000. Other types are handed to the callback as soon as they
                        // deserialize.
                        if (result is BaseResult baseResult)
                        {
                            if (baseResult.header?.result_code == 1000)
                            {
                                try
                                {
                                    callback.Invoke(result);
                                }
                                catch (Exception)
                                {
                                    // An exception inside the caller's callback is reported as an
                                    // error instead of escaping the coroutine.
                                    defaultErrorCallBack.Invoke(null);
                                }
                            }
                            else
                            {
                                defaultErrorCallBack.Invoke(baseResult);
                            }
                        }
                        else
                        {
                            callback.Invoke(result);
                        }
                    }
                    catch (Exception e)
                    {
                        // Reached when JSON parsing fails, or when the callback for a type that is
                        // not BaseResult throws.
                        defaultErrorCallBack.Invoke(null);
                        Debug.LogException(e);
                        Debug.Log(e.ToString());
                    }
                }
                else
                {
                    defaultErrorCallBack.Invoke(null);
                }
            }

            // Loading stops here whether the call succeeded, failed or retried. On a retry the
            // nested call also starts and stops its own loading.
            if (showLoadingFlag)
            {
                UiElementManager.StopLoading();
            }

            www.Dispose();
            RequestHolder.Remove(www);
        }

        /// <summary>
        /// Only the HTTP 401 status is checked; the JSON result code plays no part.
        /// </summary>
        private static bool IsTokenInvalid(UnityWebRequest request)
        {
            return request.responseCode == 401;
        }

        /// <summary>
        /// Builds a fresh request with the same verb, body bytes and Content-Type header. Other
        /// headers are not copied; SendHttpRequest applies them again through InitRequest and the
        /// handler on the retry.
        /// </summary>
        private static UnityWebRequest CloneRequest(UnityWebRequest source, string url)
        {
            var clone = new UnityWebRequest(url, source.method) { downloadHandler = new DownloadHandlerBuffer() };
            // A request without a body, such as a GET, has no upload handler, so the clone gets
            // none either.
            var data = source.uploadHandler?.data;
            if (data != null)
            {
                clone.uploadHandler = new UploadHandlerRaw(data) { contentType = source.uploadHandler.contentType };
            }

            var contentType = source.GetRequestHeader("Content-Type");
            if (!string.IsNullOrEmpty(contentType))
            {
                clone.SetRequestHeader("Content-Type", contentType);
            }

            return clone;
        }

        /// <summary>
        /// Disposes every request still tracked in RequestHolder and empties the list.
        /// </summary>
        public static void DisposeAllRequest()
        {
            foreach (var request in RequestHolder)
            {
                request.Dispose();
            }

            RequestHolder.Clear();
        }


        /// <summary>
        /// Builds the same form body that UnityWebRequest.Post would, for verbs such as DELETE
        /// whose factory adds no body.
        /// </summary>
        private static void SetupFormParam(UnityWebRequest request, Dictionary<string, string> formFields)
        {
            byte[] body = null;
            // Only set a body if the user supplied form fields
            if (formFields != null && formFields.Count != 0)
            {
                body = UnityWebRequest.SerializeSimpleForm(formFields);
            }

            var uploadHandler = new UploadHandlerRaw(body);
            uploadHandler.contentType = "application/x-www-form-urlencoded";
            request.uploadHandler = uploadHandler;
            request.downloadHandler = new DownloadHandlerBuffer();
        }
    }
}
