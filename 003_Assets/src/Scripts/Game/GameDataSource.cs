/*
 * Builds request URLs for the game catalogue service and hands each one to NetworkHelper's GET
 * helpers, which return coroutines that the caller must run. Successful responses are unwrapped to
 * their first body element before they reach the caller's callback. Transport failures go to the
 * error callback along with a fixed hint message.
 */
using System.Collections;
using Model.Response;
using Network;

namespace Game
{
    public static class GameDataSource
    {
        private const string BASE_URL = "https://service.example";

        private static readonly string GAME_LIST_URL = $"{BASE_URL}/customer-consumer/v1/m/games";
        private static readonly string GAME_DETAIL_URL = $"{BASE_URL}/customer-consumer/v1//m/games/";
        private static readonly string GAME_DOWNLOAD_URL = $"{BASE_URL}/customer-consumer/v1/m/games/download";

        // ?page_num=1&page_size=5
        public static IEnumerator GetGameRecommendList(CallBack<GetGameResponse.BodyItem> callback,
            ErrorCallBack errorCallBack,
            int? pageNum = 1, int pageSize = 5)
        {
            // The interpolated query uses pageNum as it is. With pageNum 2 and the default size
            // the query is page_num=2&page_size=5, and a null pageNum yields an empty page_num=
            // value.
            return NetworkHelper.SendHttpGetRequest<GetGameResponse>(
                $"{BASE_URL}/customer-consumer/v1/m/games/recommend?page_num={pageNum}&page_size={pageSize}", data =>
                {
                    // Only body[0] is passed on, so the response must hold at least one element or
                    // this indexing throws.
                    var body = data.body[0];
                    callback(body);
                }, "获取游戏推荐列表错误，请重试！", errorCallBack);
        }

        public static IEnumerator GetGameDetail(string id, CallBack<GetGameResponse.GameItem> callback,
            ErrorCallBack errorCallBack)
        {
            return NetworkHelper.SendHttpGetRequest<GetGameResponse.GameDetail>(BASE_URL + "/customer-consumer/v1/m/games/" + id, data =>
                {
                    var body = data.body[0];
                    callback(body);
                }, "获取游戏详情错误，请重试！", errorCallBack);
        }

        public static IEnumerator GetGameAllList(int allGamePageIndex, int PageSize,
            CallBack<GetGameResponse.BodyItem> callback, ErrorCallBack errorCallBack)
        {
            return NetworkHelper.SendHttpGetRequest<GetGameResponse>(
                $"{BASE_URL}/customer-consumer/v1/m/games?page_num={allGamePageIndex}&page_size={PageSize}", data =>
                {
                    var body = data.body[0];
                    callback(body);
                }, "获取游戏列表错误，请重试！", errorCallBack);
        }

        public static IEnumerator CheckThirdUrl(string id, CallBack<BaseResult> callback, ErrorCallBack errorCallBack)
        {
            // Unlike the other calls, the parsed BaseResult goes straight to the callback with no
            // body unwrapping.
            return NetworkHelper.SendHttpGetRequest($"{BASE_URL}/customer-consumer/v1/m/games/third_url?id=" + id,
                callback,
                "获取第三方链接错误，请重试！", errorCallBack);
        }
    }
}
