/*
 * Reads and records the user's view history against a single endpoint. A GET with paging, sort and
 * creator filters returns the first body item to the caller. A POST records a visit without a
 * callback and with loading hidden, and both of its outcomes only write to the debug log.
 */
using System.Collections;
using System.Collections.Generic;
using Model;
using Model.Response;
using Newtonsoft.Json;
using UnityEngine;

namespace Network
{
    public static class UserViewDataSource
    {
        private static readonly string USER_VIEW_URL = "https://portal.media-hub.example/customer-consumer/v1/m/user_views";

        public const int PageSize = 10;

        public static IEnumerator GetUserViewsList(string keyword, string descs, string ascs,
            string createBy, int? pageNum, int pageSize,
            CallBack<GetUserViewsResponse.Body> callback, ErrorCallBack errorCallBack)
        {
            // Each optional filter adds an &key=value fragment only when it is not null. For
            // example, descs "a" with null ascs and createBy adds just "&descs=a".
            var descsParam = descs == null ? "" : $"&descs={descs}";
            var ascsParam = ascs == null ? "" : $"&ascs={ascs}";
            var createByParam = createBy == null ? "" : $"&create_by={createBy}";
            return NetworkHelper.SendHttpGetRequest<GetUserViewsResponse>(
                $"{USER_VIEW_URL}?page_num={pageNum}&page_size={pageSize}{descsParam}{ascsParam}{createByParam}",
                (data) =>
                {
                    var resultBean = data.body[0];
                    callback(resultBean);
                },
                ("获取浏览历史错误，请重试！"),
                errorCallBack,
                showLoadingFlag: true);
        }

        public static IEnumerator PostUserViews(string relatedId, DataType relatedType)
        {
            // related_type is sent as the enum's integer value in string form.
            var form = new Dictionary<string, string>()
            {
                {"related_id", relatedId},
                {"related_type", ((int)relatedType).ToString()}
            };

            yield return NetworkHelper.SendHttpStrPostRequest<UserViewResponse>(USER_VIEW_URL,
                JsonConvert.SerializeObject(form),
                (data) =>
                {
                    // The log line reads the related type and id from the first body item.
                    var info = data?.body[0];
                    if (data != null)
                    {
                        Debug.Log($"PostUserViews: {info!.related_type} {info.related_id}");
                    }
                }, "记录用户访问失败, 网络错误",
                (hint) =>
                {
                    Debug.Log($"PostUserView Failed.");
                }
                , showLoadingFlag: false);
        }
    }
}
