/*
 * Routes taps on resource, topic and personal-list items either to another page or to the player
 * scene, based on string category codes and an int type. Video taps fetch details through
 * VideoDataSource. InitVideoInfo then builds the resolution list and playback URLs and stores them
 * in the static VideoInfo fields before ScenesHelper.GotoPlayerScene runs, so the player reads
 * whatever the last call wrote. Live taps take a parallel path through OnLiveClick and GetLiveUrl,
 * and a finished live with a recording is replayed through the video path. Network work runs as
 * coroutines on the calling page or behaviour, so that object must stay active until the callback
 * fires.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using App;
using DG.Tweening;
using Model;
using Model.Response;
using Network;
using Network.DataSource;
using Plugin;
using UI.Base;
using UI.Main.Home;
using UI.Player;
using UnityEngine;
using Utils;
using Debug = Utils.Debug;

namespace UI.Main.Utils
{
    public static class VrResourcesUtils
    {
        /// <summary>
        /// Maps device keys, as they arrive in a resource's compatibleDevice list, to display
        /// names; IsResourceSupport joins the names of every key it finds here.
        /// </summary>
        public static readonly Dictionary<string, string> SupportDevices = new Dictionary<string, string>()
        {
            { "236b8b1ec33571223c21a346e2dbb995", "Android端" },
            { "453811461f9e523dc6b0d1877e98eb5a", "PC端" },
            { "7bcd4ad921329672144d77beb643e143", "华为VR Glass" },
            { "97c30216b27865bd9dad5baed16ff6b8", "Pico一体机" },
            { "ab84c4703fd8d2a65e5014686df6c27b", "睿悦一体机" },
            { "ab84c4703fd8d2a65e5014686df6c27c", "大鹏一体机" },
            { "d42eafd2f3dd1864de27f215f57d186d", "iOS" },
        };

        /// <summary>
        /// Maps terminal codes to display names; the keys match the Terminal constants below.
        /// </summary>
        public static readonly Dictionary<int, string> SupportTerminal = new Dictionary<int, string>()
        {
            { 1, "Pc端" },
            { 2, "手机端" },
            { 3, "一体机端" }
        };

        /// <summary>
        /// Terminal codes as carried in a resource's terminal list; only TerminalGlass lets a
        /// category "1" item pass IsResourceSupport.
        /// </summary>
        public const int TerminalPc = 1;
        public const int TerminalMobile = 2;
        public const int TerminalGlass = 3;


        /// <summary>
        /// Overload for topic items: the category is always replaced with the item's
        /// category_root_id, and packages and name come from the item, so topicItem must not be
        /// null.
        /// </summary>
        public static void OnResourceItemClick(BasePage page, int? type, string categoryId, string id, GetTopicContentsListResponse.TopicItem topicItem,
            int isVertical = -1, bool showPageFlag = true, int? requestCode = null)
        {
            categoryId = GetCategoryType(topicItem, categoryId);
            OnResourceItemClick(page, type, categoryId, id, topicItem.packages, topicItem.name, showPageFlag, requestCode, isVertical);
        }

        /// <summary>
        /// Returns topicItem.category_root_id whatever categoryId is passed in.
        /// </summary>
        public static string GetCategoryType(GetTopicContentsListResponse.TopicItem topicItem, string categoryId)
        {
            return topicItem.category_root_id;
        }

        /// <summary>
        /// Asks the server whether the resource is still valid and opens the detail only from the
        /// success callback; failures are reported through UiElementManager.Toast. Because this
        /// runs as a coroutine on the page, ShowDetailPage never runs if the page stops its
        /// coroutines first.
        /// </summary>
        private static IEnumerator CheckValidation(BasePage page, string id, bool showPageFlag, int? requestCode,
            string categoryType, int isVertical)
        {
            yield return ResourceDataSource.CheckResourceValidation(id, categoryType, (a) => { ShowDetailPage(page, id, showPageFlag, requestCode, categoryType, isVertical); }, UiElementManager.Toast);
        }

        private static void ShowDetailPage(BasePage page, string id, bool showPageFlag,
            int? requestCode,
            string categoryType, int isVertical)
        {
            var bundle = new PageBundle();

            // Category "4" opens the live detail page, "1" starts video playback, "2" and "3" only
            // show an unsupported-content toast, and any other code does nothing.
            switch (categoryType)
            {
                case "3":
                    UiElementManager.Toast("当前设备不支持该内容");
                    return;
                case "4":
                    bundle.PutData("liveId", id);
                    bundle.PutData("FromVertical", isVertical);

                    OpenPage(showPageFlag, page, "/LiveDetail", requestCode, bundle);
                    return;
                case "1":
                    OnVideoClick(page, id, isVertical);
                    return;
                case "2":
                    UiElementManager.Toast("当前设备不支持该内容");
                    return;
            }
        }

        /// <summary>
        /// type 1 opens a single resource after the membership and validation checks; type 2
        /// switches to a category tab and preselects the topic id; any other type, including null,
        /// does nothing.
        /// </summary>
        public static void OnResourceItemClick(BasePage page, int? type, string categoryType, string id, List<GetTopicContentsListResponse.Package> packages,
            string resourcesName, bool showPageFlag = true, int? requestCode = null, int isVertical = -1)
        {
            if (page == null)
            {
                return;
            }

            if (type == 1)
            {
                // Only video (category "1") is gated here: if AuthUtils.CheckNoVipPermission
                // returns true for the packages, a dialog built from the name and packages is
                // shown and the validation request is never made.
                if (categoryType == "1" && AuthUtils.CheckNoVipPermission(packages))
                {
                    UiElementManager.ShowDialog(AuthUtils.getNoVipInfo(resourcesName, packages),
                        "知道了");
                    return;
                }

                page.StartCoroutine(CheckValidation(page, id, showPageFlag, requestCode, categoryType, isVertical));

                return;
            }

            if (type == 2)
            {
                string categoryPath = "";
                // Category "3" maps to the app tab, "4" to the live tab and "1" to the video tab.
                switch (categoryType)
                {
                    case "3": categoryPath = "/HomePage/AppPage"; break;
                    case "4": categoryPath = "/HomePage/LivePage"; break;
                    case "1": categoryPath = "/HomePage/VideoPage"; break;
                }

                var bundle = new PageBundle();
                bundle.PutData("NeedSelectedTopicId", id);
                page.SwitchPage(categoryPath, bundle);
            }
        }

        /// <summary>
        /// With showPageFlag true the page is opened through ShowPageForResult with requestCode;
        /// with false the current page is switched and requestCode is not passed on.
        /// </summary>
        private static void OpenPage(bool showPageFlag, BasePage page, string pagePath, int? requestCode, PageBundle bundle = null)
        {
            if (showPageFlag)
            {
                page.ShowPageForResult(pagePath, requestCode, bundle);
            }
            else
            {
                page.SwitchPage(pagePath, bundle);
            }
        }

        public static void OnTopicItemClick(BasePage page, string pageId, string id, bool isVerticalMode = false,
            int? requestCode = null, bool checkSupport = false,List<int> terminal = null,List<string> compatibleDevice = null)
        {
            // When checkSupport is set, an unsupported resource stops here after IsResourceSupport
            // has already shown its dialog; otherwise the video tab opens with the page id, the
            // vertical flag and the topic id to preselect.
            if (checkSupport && !IsResourceSupport(pageId,terminal,compatibleDevice))
            {
                return;
            }
            
            PageBundle bundle = new PageBundle();
            bundle.PutData("KeyPageResourceId", pageId);
            bundle.PutData("KeyIsVerticalMode", isVerticalMode);
            bundle.PutData("NeedSelectedTopicId", id);
            page.SwitchPage("/HomePage/VideoPage", bundle);
        }

        public static void OnPersonalItemClick(BasePage page, GetTopicContentsListResponse.TopicItem topicItem,
            int? requestCode = null)
        {
            if (topicItem == null)
            {
                return;
            }

            // Derives the category from whichever type field is set, in this order: a non-null
            // live_state wins over app_type, which wins over game_type, and none of them means
            // video "1". For example an item with both live_state and app_type set is treated as
            // live "4".
            string categoryType = "1";
            if (topicItem.live_state != null)
            {
                categoryType = "4";
            }
            else if (topicItem.app_type != null)
            {
                categoryType = "3";
            }
            else if (topicItem.game_type != null)
            {
                categoryType = "2";
            }

            // Prefers content_id and falls back to related_id; type 1 sends the item down the
            // membership and validation path.
            var id = topicItem.content_id ?? topicItem.related_id;
            OnResourceItemClick(page, 1, categoryType, id, topicItem.packages, topicItem.name, requestCode: requestCode);
        }

        /// <summary>
        /// Returns true for any category other than "1" and "3". For those two it returns true only
        /// on a match; otherwise it shows the unsupported dialog itself and returns false, so
        /// callers need not show another message.
        /// </summary>
        private static bool IsResourceSupport(string categoryId,List<int> terminal = null,List<string> compatibleDevice = null)
        {
            var stringBuilder = "";
            if (categoryId == "3")
            {
                // Apps pass as soon as their compatible device list contains this exact entry.
                if (compatibleDevice?.Contains("xxxxxxxxxxxxxxxxxxxxxxxxxxx") == true)
                {
                    return true;
                }

                if (compatibleDevice != null)
                {
                    // Collects the display name of each recognised device key, comma-joined: two
                    // known keys give "NameA,NameB", and unknown keys are skipped.
                    foreach (string s in compatibleDevice)
                    {
                        if (SupportDevices.ContainsKey(s))
                        {
                            var value = SupportDevices[s];

                            stringBuilder = string.IsNullOrEmpty(stringBuilder) ? value : stringBuilder + "," + value;
                        }
                    }
                }

                if (string.IsNullOrEmpty(stringBuilder))
                {
                    stringBuilder = "对应终端";
                }

                UiElementManager.ShowDialog("当前设备不支持该内容", "确定", () => { });
                return false;
            }

            if (categoryId == "1")
            {
                // Videos pass only if their terminal list includes TerminalGlass (3); a list of
                // {1, 2} fails and the dialog is shown.
                if (terminal?.Contains(TerminalGlass) == true)
                {
                    return true;
                }

                if (terminal != null)
                {
                    foreach (int s in terminal)
                    {
                        if (SupportTerminal.ContainsKey(s))
                        {
                            var value = SupportTerminal[s];

                            stringBuilder = string.IsNullOrEmpty(stringBuilder) ? value : stringBuilder + "," + value;
                        }
                    }
                }

                if (string.IsNullOrEmpty(stringBuilder))
                {
                    stringBuilder = "对应终端";
                }

                UiElementManager.ShowDialog("当前设备不支持该内容", "确定", () => { });
                return false;
            }

            return true;
        }

        /// <summary>
        /// Plays an already-fetched detail: only the first episode is used, and the scene changes
        /// only when InitVideoInfo returns true; a null or empty episode list does nothing.
        /// OnLiveClick uses this to replay a recording with recordFlag true.
        /// </summary>
        public static void OnVideoClick(GetVideoDetailResult.BodyBean detail, int isVertical, bool recordFlag = false)
        {
            var infoList = detail.vr_video_detail_dtos;
            if (infoList is { Count: > 0 } && InitVideoInfo(infoList[0]))
            {
                VideoInfo.VideoDetail = detail;
                VideoInfo.liveFlag = false;
                VideoInfo.RecordFlag = recordFlag;
                VideoInfo.isVertical = isVertical;
                ScenesHelper.GotoPlayerScene();
            }
        }


        public static void OnVideoClick(BasePage page, string id, int isVertical)
        {
            // Playback flags are set before the request, so they are already in place when the
            // callback switches scenes.
            TokenManager.SetRefreshFlag(false);
            VideoInfo.RecordFlag = false;
            VideoInfo.isVertical = isVertical;

            VideoInfo.liveFlag = false;
            var enumerator = VideoDataSource.GetVideoDetail(id, (detailResult) =>
            {
                // Only the first body entry is used; a null result or null body leaves the user on
                // the current page.
                var detail = detailResult?.body?[0];
                if (detail != null)
                {
                    //合集
                    if ((detail.series_type ?? 1) > 1)
                    {
                        VideoInfo.VideoDetail = detail;
                        ScenesHelper.GotoPlayerScene();
                        return;
                    }

                    List<GetVideoDetailResult.EpisodeInfo> infoList = detail.vr_video_detail_dtos;
                    if (infoList is { Count: > 0 })
                    {
                        var episodeInfo = infoList[0];
                        // A null video_type is passed as 0.
                        if (InitVideoInfo(episodeInfo, detail.video_type ?? 0))
                        {
                            VideoInfo.VideoDetail = detail;
                            ScenesHelper.GotoPlayerScene();
                        }
                    }
                }
            });
            page.StartCoroutine(enumerator);
        }

        /// <summary>
        /// 初始化视频信息
        /// </summary>
        /// <param name="episodeInfo"></param>
        /// <returns>true：可以进入播放页面、false：已调用第三方应用，不进入播放页面</returns>
        public static bool InitVideoInfo(GetVideoDetailResult.EpisodeInfo episodeInfo, int videoType = 0)
        {
            // MediaId is written to VideoInfo before any other check, so it changes even when
            // false is returned later.
            if (episodeInfo == null)
                return false;
            string mediaId = episodeInfo.video_resource_id;
            VideoInfo.MediaId = mediaId;

            var thirdFlag = false;
            var transInfoList = episodeInfo.vr_trans_info_dtos;
            // Without transcoded entries, a single entry is built from the episode: third_url when
            // present (marked third-party), otherwise path. With neither, false is returned before
            // the resolution fields of VideoInfo change. A null resolution_ratio becomes the
            // original-quality label.
            if (transInfoList == null || transInfoList.Count == 0)
            {
                transInfoList = new List<GetVideoDetailResult.ResolutionInfo>();
                if (string.IsNullOrEmpty(episodeInfo.third_url))
                {
                    var transPath = episodeInfo.path;
                    if (string.IsNullOrEmpty(transPath))
                    {
                        return false;
                    }

                    transInfoList.Add(new GetVideoDetailResult.ResolutionInfo
                    {
                        resolution_ratio = episodeInfo.resolution_ratio ?? "原画",
                        trans_path = transPath
                    });
                }
                else
                {
                    string transPath = episodeInfo.third_url;
                    thirdFlag = true;
                    transInfoList.Add(new GetVideoDetailResult.ResolutionInfo
                    {
                        resolution_ratio = episodeInfo.resolution_ratio ?? "原画",
                        trans_path = transPath
                    });
                }
            }

            // Builds one ResolutionData per entry in server order, and the first becomes
            // defaultData. m3u8Flag is reset here and set true if any URL contains ".m3u8".
            var list = new List<ResolutionData>();
            ResolutionData defaultData = null;
            VideoInfo.m3u8Flag = false;
            foreach (GetVideoDetailResult.ResolutionInfo info in transInfoList)
            {
                var url = info.trans_path;
                string path = null;
                // Parameters are appended with "?" unless the URL already has one, e.g. "a/b.m3u8"
                // gets "?token=..." while "a/b.m3u8?k=1" gets "&token=...".
                var connectChar = "?";
                if (url?.Contains(connectChar) == true)
                {
                    connectChar = "&";
                }

                if (url?.Contains(".m3u8") == true)
                {
                    VideoInfo.m3u8Flag = true;
                }

                // Spaces in the user agent become underscores and spaces in the device serial
                // become %20, so neither splits the query string; time is read again for each
                // entry.
                var resolutionParams = $"token={TokenManager.GetToken()}" +
                                       $"&channel_id={Network.NetworkHelper.ChannelId}" +
                                       $"&ua={Network.NetworkHelper.UserAgent.Replace(" ", "_")}" +
                                       $"&m_uuid={MobilePluginManager.GetDevicesSn().Replace(" ", "%20")}" +
                                       $"&time={TimeUtils.GetTime()}";

                // Third-party URLs are appended to a fixed media host. Otherwise
                // VideoStorageOssFlag chooses between the raw URL plus parameters and an HLS
                // endpoint on that host, which wraps the path and the media id.
                if (thirdFlag)
                {
                    path = "https://media.example/" + url + connectChar + resolutionParams;
                }
                else
                {
                    if (ApplicationConstants.VideoStorageOssFlag)
                    {
                        path = url + connectChar + resolutionParams;
                    }
                    else
                    {
                        path = "https://media.example/vod/hls?m3u8_path=" + url + "&vod_id=" + mediaId + "&" + resolutionParams;
                    }
                }

                ResolutionData resolutionData = new ResolutionData
                {
                    Title = info.resolution_ratio,
                    Url = path,
                };
                list.Add(resolutionData);
                if (defaultData == null)
                {
                    defaultData = resolutionData;
                }
            }

            VideoInfo.resolutionDataList = list;
            VideoInfo.defaultData = defaultData;
            VideoInfo.InitVideoType(videoType);
            var url1 = VideoInfo.defaultData?.Url;
            // If the default URL points at a .cmvr or .zip file, the value after
            // "third_url?third_url=" up to the next "&" is unescaped and handed to the native 8K
            // player. For example ".../third_url?third_url=a%2Fb.zip&token=..." yields "a/b.zip".
            // Returning false then tells callers not to enter the player scene.
            if (url1?.Contains(".cmvr") == true || url1?.Contains(".zip") == true)
            {
                const string third_url = "third_url?third_url=";

                var startIndex = url1.IndexOf(third_url, System.StringComparison.OrdinalIgnoreCase) + third_url.Length;
                var endIndex = url1.IndexOf("&", startIndex, System.StringComparison.OrdinalIgnoreCase);
                url1 = UnityEngine.Networking.UnityWebRequest.UnEscapeURL(url1.Substring(startIndex, endIndex - startIndex));
                Plugin.MobilePluginManager.Open8kPlayer(url1);
            }
            else
            {
                return true;
            }

            return false;
        }


        /// <summary>
        /// Fetches the live resource and routes on its state: 0 or null shows not-started, 2 shows
        /// ended, 1 with push_status 0 shows a host-away toast, 3 replays the recording through the
        /// video path, and any other value builds a single live stream entry and enters the player.
        /// </summary>
        public static void OnLiveClick(MonoBehaviour content, string id, int isVertical)
        {
            TokenManager.SetRefreshFlag(false);
            var enumerator = VideoDataSource.GetLiveResource(id, (result) =>
            {
                var body = result.body[0];
                // liveFlag is written before the early returns, so it changes even when a toast
                // ends the flow.
                VideoInfo.liveFlag = body.state == 1;
                if ((body.state ?? 0) == 0)
                {
                    UiElementManager.Toast("当前直播还未开始哦");
                    return;
                }

                if ((body.state ?? 0) == 2)
                {
                    UiElementManager.Toast("当前直播已结束");
                    return;
                }

                if (VideoInfo.liveFlag)
                {
                    if (body.push_status == 0)
                    {
                        UiElementManager.Toast("主播暂时离开，请稍后观看");
                        return;
                    }
                }

                if (body.state == 3)
                {
                    var recordVideoInfo = result.body[0];
                    var dictionary = recordVideoInfo.record_video_trans_path;
                    // When there are no per-resolution paths, a one-entry map from the recording's
                    // resolution label to its path is used instead.
                    if (dictionary == null || dictionary.Count == 0)
                    {
                        dictionary = new()
                        {
                            { recordVideoInfo.record_video_resolution_ratio, recordVideoInfo.record_video_path }
                        };
                    }

                    // A synthetic single-episode detail with series_type 1 forces the non-series
                    // path, and recordFlag true marks the playback as a recording.
                    OnVideoClick(new GetVideoDetailResult.BodyBean
                    {
                        series_type = 1,
                        series_module = 1,
                        id = recordVideoInfo.record_video_id,
                        video_type = 0,
                        vr_video_detail_dtos = new List<GetVideoDetailResult.EpisodeInfo>()
                        {
                            new GetVideoDetailResult.EpisodeInfo
                            {
                                vr_trans_info_dtos = GetLiveResolutionInfo(dictionary),
                            }
                        }
                    }, isVertical, true);
                    return;
                }

                // Live playback skips InitVideoInfo: defaultData is the only list entry, m3u8Flag
                // is forced true and RecordFlag cleared.
                VideoInfo.MediaId = body.id;
                VideoInfo.title = body?.title ?? ""; 
                VideoInfo.defaultData = new ResolutionData
                {
                    Url = GetLiveUrl(body),
                    Title = "直播",
                };
                if (body.state == 3)
                {
                    VideoInfo.defaultData.Title = "原画";
                }

                var list = new List<ResolutionData>();
                list.Add(VideoInfo.defaultData);
                VideoInfo.InitVideoType(0);
                VideoInfo.resolutionDataList = list;
                VideoInfo.m3u8Flag = true;
                VideoInfo.RecordFlag = false;
                ScenesHelper.GotoPlayerScene();
            });
            content.StartCoroutine(enumerator);
        }

        private static List<GetVideoDetailResult.ResolutionInfo> GetLiveResolutionInfo(Dictionary<string, string> dictionary)
        {
            // Each pair becomes one ResolutionInfo, in the dictionary's enumeration order.
            return dictionary.Select(pair => new GetVideoDetailResult.ResolutionInfo
            {
                resolution_ratio = pair.Key,
                trans_path = pair.Value
            }).ToList();
        }


        public static string GetLiveUrl(LiveResourceResponse.LiveResource resource)
        {
            string url;
            // Picks the source in priority order: a state-3 resource with a recording id uses the
            // HLS endpoint on the fixed host, then http_play_addresses as given, then third_url on
            // the fixed host. With none of these it returns null.
            if (!string.IsNullOrEmpty(resource.record_video_id) && resource.state == 3)
            {
                //回合播放
                url = "https://media.example/" + "vod/hls?m3u8_path=" + resource.record_video_path + "&vod_id=" + resource.record_video_id;
            }
            else if (!string.IsNullOrEmpty(resource.http_play_addresses))
            {
                url = resource.http_play_addresses;
            }
            else if (!string.IsNullOrEmpty(resource.third_url))
            {
                url = "https://media.example/" + resource.third_url;
            }
            else
            {
                return null;
            }

            // Same query joining as InitVideoInfo: "?" unless the URL already contains one.
            var connectChar = "?";
            if (url?.Contains(connectChar) == true)
            {
                connectChar = "&";
            }

            var base64ExRtmpxStrPlayUrl = $"channel_id={Network.NetworkHelper.ChannelId}" +
                                          $"&ua={Network.NetworkHelper.UserAgent.Replace(" ", "_")}";
            // The token is added only when the URL doesn't already contain "token" in any letter
            // case, so a play address carrying "?Token=x" keeps its own.
            if (!url.ToLower().Contains("token"))
            {
                base64ExRtmpxStrPlayUrl += $"&token={Network.TokenManager.GetToken()}";
            }


            // Example: "live/a.m3u8" becomes "live/a.m3u8?channel_id=...&ua=...&token=...".
            return url + connectChar + base64ExRtmpxStrPlayUrl;
        }
    }
}
