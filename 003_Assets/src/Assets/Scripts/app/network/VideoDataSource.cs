/*
 * Builds GET requests for the video and live endpoints under BaseUrl through
 * NetworkHelper.SendHttpGetRequest and returns each as an IEnumerator for the caller to run as a
 * coroutine. Most methods pass the response straight to the callback. GetVideoList forwards only
 * the first body element, and GetLiveList turns the live page into the same type as the video
 * list. GetLiveResource(id) and GetVideoStorageType have no callback; they write their result into
 * LiveState.LiveResource and App.ApplicationConstants.VideoStorageOssFlag for other code to read.
 */
using System.Collections;
using System.Linq;
using Model;
using Model.Response;
using network;
using UI.Player;
using UI.Player.State;
using UnityEngine.Networking;
using Utils;
using static Network.NetworkHelper;

namespace Network
{
    public static class VideoDataSource
    {
        /// <summary>
        /// Used as the page size by GetLiveList; GetVideoList takes its size from the caller.
        /// </summary>
        public const int PageSize = 10;

        public static IEnumerator GetVideoList(string keyword, string catalogId, int? pageNum, int pageSize,
            CallBack<VideoItemData.BodyBean> callback, ErrorCallBack errorCallBack)
        {
            // catalog_id is added only for a non-null id. Example: pageNum 2, catalogId null,
            // pageSize 10 → "...video?page_num=2&page_size=10"; a null pageNum gives "page_num=".
            var catalogStr = "";
            if (catalogId != null)
            {
                catalogStr = "&catalog_id=" + catalogId;
            }

            return SendHttpGetRequest<VideoItemData>(
                $"{BaseUrl}/customer-consumer/v1/m/home/video?page_num={pageNum}{catalogStr}&page_size={pageSize}",
                (data) =>
                {
                    // Only the first body element reaches the callback.
                    var body = data.body[0];
                    callback.Invoke(body);
                },
                errorHint: "获取视频列表错误，请重试！", errorCallBack);
        }

        public static IEnumerator GetVideoType(CallBack<VideoMenuDataResponse> callback,
            ErrorCallBack errorCallBack)
        {
            return SendHttpGetRequest($"{BaseUrl}/customer-consumer/v1/m/home/videos/video_catalog", callback,
                errorHint: "获取视频类型错误，请重试！", errorCallBack);
        }

        /// <summary>
        /// This overload passes no error hint or error callback, so SendHttpGetRequest's defaults
        /// apply.
        /// </summary>
        public static IEnumerator GetVideoDetail(string id, CallBack<GetVideoDetailResult> callback)
        {
            return SendHttpGetRequest($"{BaseUrl}/customer-consumer/v1/m/home/videos/{id}",
                callback);
        }

        public static IEnumerator GetVideoDetail(string id, CallBack<GetVideoDetailResult> callback, ErrorCallBack errBack)
        {
            return SendHttpGetRequest($"{BaseUrl}/customer-consumer/v1/m/home/videos/{id}",
                callback,"获取视频详情错误", errBack);
        }

        public static IEnumerator GetVideoResource(string id, CallBack<GetVideoResourceResponse> callback)
        {
            return SendHttpGetRequest($"{BaseUrl}/customer-consumer/v1/m/video/resource?id={id}", callback);
        }

        public static IEnumerator GetLiveList(int? pageNum, CallBack<VideoItemData.BodyBean> callback,
            ErrorCallBack errorCallBack)
        {
            return SendHttpGetRequest(
                $"{BaseUrl}/customer-consumer/v1/m/home/lives?page_num={pageNum}&page_size={PageSize}",
                (GetLiveDataResponse result) =>
                {
                    // Copies the paging fields, maps total_records to total and wraps each live
                    // item in a VideoListBean with only liveData set, so callers get the same
                    // BodyBean that GetVideoList delivers.
                    VideoItemData.BodyBean bean = new VideoItemData.BodyBean
                    {
                        page_num = result.body[0].page_num,
                        page_size = result.body[0].page_size,
                        total = result.body[0].total_records,
                        videoList = new()
                    };
                    foreach (var data in result.body[0].data.Select(liveData =>
                                 new VideoItemData.BodyBean.VideoListBean { liveData = liveData }))
                    {
                        bean.videoList.Add(data);
                    }

                    callback.Invoke(bean);
                }, errorHint: "获取直播列表错误，请重试！", errorCallBack);
        }

        public static IEnumerator GetLiveResource(string id,
            CallBack<LiveResourceResponse> callback)
        {
            return SendHttpGetRequest($"{BaseUrl}/customer-consumer/v1/m/home/lives/{id}", callback);
        }

        public static IEnumerator GetLiveResource(string id)
        {
            // Stores the first body element; on error it sets null, so readers never keep a stale
            // resource after a failed fetch.
            return SendHttpGetRequest($"{BaseUrl}/customer-consumer/v1/m/home/lives/{id}",
                (LiveResourceResponse result) => { LiveState.LiveResource = result.body[0]; }, "",
                (string hint) => { LiveState.LiveResource = null; });
        }

        public static IEnumerator GetVideoStorageType()
        {
            return SendHttpGetRequest($"{BaseUrl}/vod/upload/storage_switcher",
                (GetVideoStorageTypeResponse result) =>
                {
                    // The ToLower makes the check case-insensitive: "OSS" sets the flag true and
                    // any other value sets it false. The request runs without the loading
                    // indicator.
                    var storageType = result.body[0].ToLower();
                    if (storageType == "oss")
                    {
                        App.ApplicationConstants.VideoStorageOssFlag = true;
                    }
                    else
                    {
                        App.ApplicationConstants.VideoStorageOssFlag = false;
                    }
                }, showLoadingFlag: false);
        }
    }
}
