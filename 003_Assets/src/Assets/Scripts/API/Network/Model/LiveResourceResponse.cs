/*
 * Live-stream response model whose body lists LiveResource entries. Unlike the other models here,
 * a Header sits beside the body with a message id, result code and message, system time and
 * version. Each LiveResource holds its Brand, play and push addresses, recording paths, start and
 * end times, state, visibility flags and shared packages.
 */
using System.Collections.Generic;

namespace Model.Response
{
    public class LiveResourceResponse
    {
        public List<LiveResource> body { get; set; }

        public Header header { get; set; }

        public class Brand
        {
            public string brand_name { get; set; }

            public string id { get; set; }

            public string mobile_logo_url { get; set; }

            public string pc_logo_url { get; set; }

            public string store_status { get; set; }
        }

        public class LiveResource
        {
            public Brand brand { get; set; }

            public string content { get; set; }

            public string create_by { get; set; }

            public string create_time { get; set; }

            /// <summary>
            /// 回放时是否展示直播信息，0是不可见，1是可见
            /// </summary>
            public int? display { get; set; }

            public string end_time { get; set; }
            /// <summary>
            /// 直播源http播放地址
            /// </summary>
            public string http_play_addresses { get; set; }

            public string id { get; set; }

            public string live_resource_id { get; set; }

            public string type { get; set; }

            public string mobile_cover_id { get; set; }

            public string vertical_cover_id { get; set; }

            public string pc_cover_id { get; set; }

            public string push_address { get; set; }

            /// <summary>
            /// push_status and state are nullable ints, and nothing here maps their numbers to
            /// meanings.
            /// </summary>
            public int? push_status { get; set; }

            public string record_video_id { get; set; }

            public string record_video_path { get; set; }

            public string record_video_resolution_ratio { get; set; }
            /// <summary>
            /// rtmp拉流地址
            /// </summary>
            public string rtmp_play_addresses { get; set; }

            public string origin_video_path { get; set; }

            /// <summary>
            /// Recording transcode paths form a string-to-string map that stays null until set, so
            /// check it before indexing.
            /// </summary>
            public Dictionary<string, string> record_video_trans_path { get; set; }

            public string start_time { get; set; }

            public int? state { get; set; }

            public bool? favorite_status { get; set; }

            public string sub_title { get; set; }

            public string summary { get; set; }

            public string title { get; set; }

            public string update_by { get; set; }

            public string update_time { get; set; }

            /// <summary>
            /// visible is an int here, whereas GetVideoDetailResult holds visible as a nullable
            /// bool.
            /// </summary>
            public int? visible { get; set; }

            /// <summary>
            /// watch_time is a long here, while the video models keep it as an int or a string.
            /// </summary>
            public long? watch_time { get; set; }

            public string third_url { get; set; }

            public List<GetTopicContentsListResponse.Package> packages { get; set; }
        }

        public class Header
        {
            public string msg_id { get; set; }

            /// <summary>
            /// result_code and system_time are not nullable, so an unset value reads as 0 rather
            /// than null.
            /// </summary>
            public int result_code { get; set; }

            public string result_message { get; set; }

            public long system_time { get; set; }

            public string version { get; set; }
        }
    }
}
