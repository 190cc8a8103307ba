/*
 * Covers the user endpoints as coroutines over NetworkHelper: guest and refreshed tokens, reading
 * and updating the profile, favourites, history, the user's own videos, avatar choices and account
 * deletion. Most methods pass a fixed error hint with the caller's error callback and take the
 * first body element before calling back. Methods that yield call NetworkHelper only when the
 * coroutine is first advanced, while those that return its enumerator call it at once. The
 * favourite calls check TokenManager.IsLogin first and use UiElementManager.Toast as their error
 * handler.
 */
using System.Collections;
using System.Collections.Generic;
using System.Web;
using Model;
using Model.Response;
using Newtonsoft.Json;
using UI.Base;
using UnityEngine;
using UnityEngine.Networking;
using Utils;

namespace Network
{
public static class UserDataSource
{
    /// <summary>
    /// A page size offered to callers; the paged methods here take their size as a parameter
    /// instead.
    /// </summary>
    public const int PageSize = 10;
    
    /// <summary>
    /// Asks for a guest token with the loading indicator shown and passes on the first body item.
    /// Since this method is not an iterator, NetworkHelper is called as soon as GetUserToken is
    /// invoked.
    /// </summary>
    public static IEnumerator GetUserToken(CallBack<GetTokenResponse.TokenData> callback, ErrorCallBack errorCallBack)
    {
        return NetworkHelper.SendHttpGetRequest<GetTokenResponse>("https://portal.media-hub.example/customer-consumer/v1/mobile/guest",
            (data) =>
            {
                GetTokenResponse.TokenData tokenData = data.body[0];
                callback(tokenData);
            },
            "获取游客token错误，请重试！",
            errorCallBack, 
            showLoadingFlag:true);
    }

    /// <summary>
    /// Posts the refresh token as a form field and hands the first body item, a LoginData, to the
    /// caller.
    /// </summary>
    public static IEnumerator RefreshUserToken(string refreshToken, CallBack<LoginResponse.LoginData> callback, ErrorCallBack errorCallBack)
    {
        return NetworkHelper.SendHttpPostRequest<LoginResponse>("https://portal.media-hub.example/customer-consumer/v1/mobile/refresh_token",
            new Dictionary<string, string>()
            {
                ["refresh_token"] = refreshToken
            },
            (data) =>
            {
                LoginResponse.LoginData tokenData = data.body[0];
                callback(tokenData);
            },
            "刷新token错误，请重试！",
            errorCallBack, 
            showLoadingFlag:true);
    }
    
    /// <summary>
    /// checkFlag is forwarded to NetworkHelper unchanged, and the caller supplies the error hint.
    /// </summary>
    public static IEnumerator GetUserInfo(CallBack<GetUserInfoResponse> callback, string errorHint, ErrorCallBack errorCallBack,
        bool checkFlag = true)
    {
        yield return NetworkHelper.SendHttpGetRequest<GetUserInfoResponse>(UrlConstants.GetUserInfoUrl,
            callback, errorHint, errorCallBack, checkFlag:checkFlag);
    }

    /// <summary>
    /// When not logged in, it shows a toast and ends without calling callBack. Otherwise it posts
    /// the JSON body to CollectionUrl and shows a success toast before calling callBack.
    /// </summary>
    public static IEnumerator Collect(string id, int type, CallBack callBack, bool showLoading = true)
    {
        if (!TokenManager.IsLogin())
        {
            UiElementManager.Toast("请先登录！");
            yield break;
        }

        // Using object values keeps related_type a JSON number after serialization, unlike the
        // string dictionaries used for other forms.
        var form = new Dictionary<string, object>()
        {
            {"related_id", id},
            {"related_type", type}
        };

        yield return NetworkHelper.SendHttpStrPostRequest<BaseResult>(UrlConstants.CollectionUrl,
            JsonConvert.SerializeObject(form),
            (data) =>
            {
                UiElementManager.Toast("收藏成功");
                callBack();
            }, "操作失败", UiElementManager.Toast, showLoading);
    }

    /// <summary>
    /// Mirrors Collect: it sends the same JSON body to the same URL as a DELETE.
    /// </summary>
    public static IEnumerator CancelCollect(string id, int type, CallBack callBack, bool showLoading = true)
    {
        if (!TokenManager.IsLogin())
        {
            UiElementManager.Toast("请先登录！");
            yield break;
        }

        var form = new Dictionary<string, object>()
        {
            {"related_id", id},
            {"related_type", type}
        };

        yield return NetworkHelper.SendHttpStrDeleteRequest<BaseResult>(UrlConstants.CollectionUrl,
            JsonConvert.SerializeObject(form),
            (data) =>
            {
                UiElementManager.Toast("取消收藏成功");
                callBack();
            }, "操作失败", UiElementManager.Toast, showLoading);
    }

    /// <summary>
    /// Passes the caller's page values to UrlConstants.GetUserViewsUrl and shows the loading
    /// indicator.
    /// </summary>
    public static IEnumerator GetUserHistoryVideoWithPageSize(int pageNum, int pageSizeU,
        CallBack<GetTopicContentsListResponse> callback, ErrorCallBack errorCallBack)
    {
        return NetworkHelper.SendHttpGetRequest<GetTopicContentsListResponse>(
            UrlConstants.GetUserViewsUrl(pageNum, pageSizeU),
            callback,
            ("获取历史记录错误，请重试！"),
            errorCallBack,
            showLoadingFlag: true);
    }

    public static IEnumerator GetUserCollectionVideoWithPageSize(int pageNum, int pageSizeU,
        CallBack<GetTopicContentsListResponse> callback, ErrorCallBack errorCallBack)
    {
        return NetworkHelper.SendHttpGetRequest<GetTopicContentsListResponse>(
            UrlConstants.GetUserStoresUrl(pageNum, pageSizeU),
            callback,
            ("获取我的收藏错误，请重试！"),
            errorCallBack,
            showLoadingFlag:true);
    }

    /// <summary>
    /// Reuses GetVideoListWithPageSize with the user's own-video endpoint and its error hint.
    /// </summary>
    public static IEnumerator GetUserOwnVideoWithPageSize(int? pageNum, int? pageSizeU, CallBack<VideoItemData.BodyBean> callback, ErrorCallBack errorCallBack)
    {
        return GetVideoListWithPageSize("https://portal.media-hub.example/customer-consumer/v1/m/user/profile/my_vedio", "获取我的视频错误，请重试！", pageNum,
            pageSizeU, callback, errorCallBack);
    }
    
    /// <summary>
    /// The page query is built from nullable values, so a null pageNum or PageSizeU is sent as an
    /// empty parameter.
    /// </summary>
    public static IEnumerator GetVideoListWithPageSize(string url, string errorHint, int? pageNum, int? PageSizeU, CallBack<VideoItemData.BodyBean> callback, ErrorCallBack errorCallBack)
    {
        return NetworkHelper.SendHttpGetRequest<CustomVideoListResponse>($"{url}?page_num={pageNum}&page_size={PageSizeU}",
        (data) =>
        {
            VideoItemData.BodyBean resultBean = new VideoItemData.BodyBean
            {
                videoList = new System.Collections.Generic.List<VideoItemData.BodyBean.VideoListBean>()
            };
            // The callback always gets a bean. Without body data its list is empty and the total
            // and paging fields keep their defaults; otherwise each item becomes a VideoListBean's
            // video_detail_dto.
            if (data.body != null && data.body.Count > 0 && data.body[0].data != null)
            {
                foreach (var item in data.body[0].data)
                {
                    resultBean.videoList.Add(new VideoItemData.BodyBean.VideoListBean
                    {
                        video_detail_dto = item,
                    });
                }
                resultBean.total = data.body[0].total_records;
                resultBean.page_num = data.body[0].page_num;
                resultBean.page_size = data.body[0].page_size;
            }

            callback(resultBean);
        }, errorHint, errorCallBack);
    }
    
    /// <summary>
    /// gender is always sent. nickname and head_portrait_url are added only when they are not null,
    /// so passing null leaves that field out of the PATCH.
    /// </summary>
    public static IEnumerator UpdateUserInfo(string avatarUrl, string nickname, int gender, CallBack<UserInfo> callback, ErrorCallBack errBack)
    {
        var form = new Dictionary<string, string>()
        {
            {"gender", $"{gender}"}
        };
        if (nickname!=null)
        {
            form.Add("nickname", nickname);
        }

        if (avatarUrl!=null)
        {
            form.Add("head_portrait_url", avatarUrl);
        }
        yield return NetworkHelper.SendHttpPatchJsonRequest<GetUserInfoResponse>("https://portal.media-hub.example/customer-consumer/v2/users",
            form,
            (response) =>
            {
                // A response with no non-null first body item counts as failure and goes to
                // errBack, with the same message used for transport errors.
                if (response?.body?.Count > 0)
                {
                    var userInfo = response.body[0];
                    if (userInfo != null)
                    {
                        callback(userInfo);
                    }
                    else
                    {
                        errBack("用户信息修改失败，请重试");
                    }
                }
                else
                {
                    errBack("用户信息修改失败，请重试");
                }
            },
            null, errorHint: "用户信息修改失败，请重试",
            errorCallBack: errBack);
    }

    /// <summary>
    /// The body is used as a list of strings as-is; an empty or missing list goes to errBack.
    /// </summary>
    public static IEnumerator GetUserAvatarList(CallBack<List<string>> callback, ErrorCallBack errBack)
    {
        yield return NetworkHelper.SendHttpGetRequest<AccountAvatarInfoResponse>(
            "https://portal.media-hub.example/customer-consumer/v2/users/head_portraits",
            (response) =>
            {
                if (response?.body?.Count > 0)
                {
                    List<string> avatars = response.body;
                    if (avatars != null)
                    {
                        callback(avatars);
                    }
                    else
                    {
                        errBack("获取用户头像列表失败，请重试");
                    }
                }
                else
                {
                    errBack("获取用户头像列表失败，请重试");
                }
            },"获取用户头像列表失败，请重试", errBack);
    }

    /// <summary>
    /// Sends the stored phone number and the SMS code. Each is encrypted and then URL-encoded
    /// because both travel in the query string.
    /// </summary>
    public static  IEnumerator DeleteAccount(string smsCode, CallBack callBack)
    {
        yield return NetworkHelper.SendHttpDeleteRequest<BaseResult>($"https://portal.media-hub.example/customer-consumer/v2/users?phone={HttpUtility.UrlEncode(IOUtils.EncryptString(TokenManager.GetUserInfo()?.phone))}&message_code={HttpUtility.UrlEncode(IOUtils.EncryptString(smsCode))}", null,
            (response) =>
            {
                callBack();
            },"注销用户失败，请重试");
    }
    
    
}
}
