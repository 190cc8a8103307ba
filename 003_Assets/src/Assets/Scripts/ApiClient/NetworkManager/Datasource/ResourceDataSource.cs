/*
 * Coroutine wrappers around the marketing, validation and statistics endpoints. Each method builds
 * a URL from UrlConstants.SERVER_URL, yields NetworkHelper's request coroutine and checks the
 * deserialized response inside a lambda. Results reach the caller only through the supplied
 * delegates. Because these are iterator methods, no request starts until a coroutine runner
 * iterates the returned enumerator. The last method only logs its reply and gives the caller
 * nothing back.
 */
using System.Collections.Generic;
using LitJson;
using Model;
using Model.Response;
using Utils;

namespace Network.DataSource
{
    /// <summary>
    ///     有关应用资源方面的网络接口管理
    /// </summary>
    public static class ResourceDataSource
    {
        /// <summary>
        ///     获取顶部菜单按钮
        /// </summary>
        /// <param name="callback"></param>
        /// <param name="errBack"></param>
        public static System.Collections.IEnumerator GetHomeMenu(CallBack<List<CommonResourceData>> callback,
            ErrorCallBack errBack)
        {
            // The same failure message is used in both error branches and is also passed to the
            // request call itself.
            yield return NetworkHelper.SendHttpGetRequest<GetCommonResourceDataResponse>(
                $"{UrlConstants.SERVER_URL}/customer-consumer/v1/m/marketing/channel_resources",
                response =>
                {
                    // A null response, a null body and an empty body all reach the outer else, so
                    // errBack gets the message instead of callback getting nothing.
                    if (response?.body?.Count > 0)
                    {
                        // Only the first body block's data is used, and any further blocks are
                        // ignored.
                        var data = response.body[0].data;
                        // An empty or null data list counts as an error here, so callback only
                        // ever receives a non-empty list.
                        if (data?.Count > 0)
                            callback.Invoke(data);
                        else errBack.Invoke("获取菜单错误，请重试");
                    }
                    else errBack.Invoke("获取菜单错误，请重试");
                }, "获取菜单错误，请重试", errBack);
        }

        /// <summary>
        /// Fetches the children of parentId, which is inserted into the path as given, with
        /// level=9999 in the query.
        /// </summary>
        public static System.Collections.IEnumerator GetResourceByParentId(string parentId,
            CallBack<List<ChannelResource>> callback, ErrorCallBack errBack)
        {
            yield return NetworkHelper.SendHttpGetRequest<GetChannelResourceResponse>(
                $"{UrlConstants.SERVER_URL}/customer-consumer/v1/m/marketing/resources/{parentId}/sub_resources?level=9999",
                response =>
                {
                    if (response?.body?.Count > 0)
                    {
                        var data = response.body[0].data;
                        // Unlike GetHomeMenu, this test accepts any count, treating a null list as
                        // 0, so callback receives data even when it is null or empty, and callers
                        // must handle both.
                        if ((data?.Count ?? 0) >= 0)
                            callback.Invoke(data);
                        else errBack.Invoke("获取菜单错误，请重试");
                    }
                    else errBack.Invoke("获取菜单错误，请重试");
                }, "获取菜单错误，请重试", errBack);
        }

        //判断资源是否已被下架或参与展示
        public static System.Collections.IEnumerator CheckResourceValidation(string resourceId, string categoryType,
            CallBack<string> callback, ErrorCallBack errBack)
        {
            // Neither an error message nor errBack is handed to the request call, so only the
            // result_code switch below reports outcomes.
            yield return NetworkHelper.SendHttpGetRequest<CheckRsrcValidationResponse>(
                $"{UrlConstants.SERVER_URL}/customer-consumer/v1/m/home/validation/{resourceId}?type={categoryType}",
                delegate(CheckRsrcValidationResponse response)
                {
                    // result_code is an int?, so a missing code matches no case and neither
                    // delegate runs.
                    switch (response.header.result_code)
                    {
                        case 1000:
                            // Code 1000 passes the first string of body to callback.
                            callback(response.body[0]);
                            break;
                        // Code 1001, and any code not listed, calls neither callback nor errBack,
                        // so the caller gets no reply.
                        case 1001:
                            break;
                        case 1002:
                            errBack("该资源已下线");
                            break;
                        case 1003:
                            errBack("当前设备不支持该内容");
                            break;
                    }
                });
        }

        /// <summary>
        /// Reports how long one piece of content was watched, and returns nothing to the caller.
        /// </summary>
        public static System.Collections.IEnumerator PostResourceUsageInfo(string deviceId, string sessionId,
            string contentId, string contentType, long watchDuration)
        {
            // LitJson's JsonData indexer builds a JSON object, and watchDuration goes in as a long
            // number.
            var parameter = new JsonData
            {
                ["device_id"] = deviceId,
                ["session_id"] = sessionId,
                ["content_id"] = contentId,
                ["content_type"] = contentType,
                ["watch_duration"] = watchDuration
            };
            // The reply is only logged, and a null response or null body logs null.
            yield return NetworkHelper.SendHttpPostJsonRequest<PostRsrcUsageResponse>(
                $"{UrlConstants.SERVER_URL}/customer-consumer/v1/external_statistics/content", parameter,
                response => { LogUtils.Log(response?.body?[0]); },
                null, "", hint => { }, false, false);
        }
    }


}
