/*
 * Fetches the paged app list and the details of a single app or plugin, using
 * NetworkHelper.SendHttpGetRequest. The list response is reshaped into VideoItemData.BodyBean,
 * with each app stored in a VideoListBean's appData, so apps move through the same list type as
 * videos. The detail methods pass the response to the caller unchanged.
 */
using System.Collections;
using System.Linq;
using Model;
using Model.Response;
using UnityEngine;

namespace Network
{
public static class AppListDataSource
{
    /// <summary>
    /// The page size sent with every list request.
    /// </summary>
    const int PageSize = 10;
    /// <summary>
    /// A null pageNum turns into empty text in the interpolated string, so page_num is sent blank.
    /// </summary>
    public static IEnumerator GetAppList(int? pageNum, CallBack<VideoItemData.BodyBean> callback,ErrorCallBack errorCallBack)
    {
        yield return NetworkHelper.SendHttpGetRequest<GetAppListResponse>($"https://portal.media-hub.example/customer-consumer/v1/m/apps?page_num={pageNum}&page_size={PageSize}",
            (result) =>
            {
                VideoItemData.BodyBean resultBean = new VideoItemData.BodyBean
                {
                    videoList = new System.Collections.Generic.List<VideoItemData.BodyBean.VideoListBean>()
                };
                // The callback always gets a bean with a non-null, possibly empty videoList. The
                // paging fields come only from the first body item, and page_num and page_size
                // default to 0.
                if (result?.body?.Count > 0)
                {
                    resultBean.page_num = result?.body[0].page_num ?? 0;
                    resultBean.page_size = result?.body[0].page_size ?? 0;
                    resultBean.total = result?.body[0].total_records;
                    if (result?.body[0].data != null && result?.body[0].data.Count > 0)
                    {
                        var list = result.body[0].data.Select(appData => new VideoItemData.BodyBean.VideoListBean{appData = appData});
                        foreach (var item in list)
                        {
                            resultBean.videoList.Add(item);
                        }
                    }
                }

                callback(resultBean);
            }, "获取应用列表错误，请重试！", errorCallBack);
    }

    /// <summary>
    /// This overload passes no error hint or error callback; the one below adds them and an
    /// optional loading indicator.
    /// </summary>
    public static IEnumerator GetAppDetail(string id, CallBack<GetAppInfoResponse> callback)
    {
        yield return NetworkHelper.SendHttpGetRequest<GetAppInfoResponse>($"https://portal.media-hub.example/customer-consumer/v1/m/apps/{id}",
        callback);
    }

    public static IEnumerator GetAppDetail(string id, CallBack<GetAppInfoResponse> callback, ErrorCallBack errBack, bool showLoading = false)
    {
        yield return NetworkHelper.SendHttpGetRequest<GetAppInfoResponse>($"https://portal.media-hub.example/customer-consumer/v1/m/apps/{id}",
            callback, "获取app详情错误", errBack, showLoading);
    }

    public static IEnumerator GetAppPluginDetail(string pluginId, CallBack<GetPluginInfoResponse> callback)
    {
        yield return NetworkHelper.SendHttpGetRequest<GetPluginInfoResponse>($"https://portal.media-hub.example/customer-consumer/v1/m/plug_in_components/{pluginId}",
            callback);
    }
}
}
