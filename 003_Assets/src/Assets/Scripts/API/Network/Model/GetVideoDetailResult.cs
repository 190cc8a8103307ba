/*
 * Video detail response model in which each BodyBean describes one video: titles, covers, size,
 * brand, favourite state, original and transcoded paths, shared packages and, for series, a list
 * of EpisodeInfo entries. Each episode in turn lists ResolutionInfo pairs of a resolution string
 * and its transcoded path. The only logic is isShowVertical, which chooses between the vertical
 * and mobile covers.
 */
using System;
using System.Collections.Generic;

namespace Model.Response
{
    [Serializable]
    public class GetVideoDetailResult : BaseResult
    {
        public List<BodyBean> body { get; set; }

        [Serializable]
        public class BodyBean
        {
            public string id { get; set; }

            public string video_resource_id { get; set; }

            public string summary { get; set; }

            public int? video_type { get; set; }

            public string title { get; set; }

            public string sub_title { get; set;}

            public string pc_cover_id { get; set; }

            public string mobile_cover_id { get; set; }

            public string vertical_cover_id { get; set; }

            public string content { get; set; }

            public int? duration { get; set; }

            /// <summary>
            /// size is an int here but a long in GetVideoResourceResponse, so copying between them
            /// needs a cast.
            /// </summary>
            public int? size { get; set; }

            public string catalog_id { get; set; }

            public string album_id { get; set; }

            public string tag { get; set; }

            public string create_time { get; set; }

            public string create_by { get; set; }

            public string update_time { get; set; }

            public string update_by { get; set; }

            public int? examination_state { get; set; }
            /// <summary>
            /// watch_time is a string here, while GetVideoResourceResponse holds it as a nullable
            /// int.
            /// </summary>
            public string watch_time { get; set; }

            public bool? visible { get; set; }

            public string brand_name { get; set; }

            public string brand_pc_logo_url { get; set; }

            public string brand_mobile_logo_url { get; set; }

            public bool? favorite_status { get; set; }

            public string origin_video_path { get; set; }

            /// <summary>
            /// trans_video_path is a string-to-string map that stays null if not set, so check it
            /// before indexing.
            /// </summary>
            public Dictionary<string, string> trans_video_path { get; set; }

            public string origin_resolution_ratio { get; set; }

            public string trans_resolution_ratio { get; set; }

            public List<GetTopicContentsListResponse.Package> packages { get; set; }

            public int? series_type { get; set; }
            public int? series_module { get; set; }

            /// <summary>
            /// The episode list stays null when not set, so check it before iterating.
            /// </summary>
            public List<EpisodeInfo> vr_video_detail_dtos { get; set; }
            /// <summary>
            /// Only null counts as missing. Vertical "v1" with a null mobile cover gives true, both
            /// set gives false, and an empty-string mobile cover also gives false because it is not
            /// null.
            /// </summary>
            public bool isShowVertical()
            {
                //如果竖版图不为空但是手机横图为空，就展示竖版图
                if (null != vertical_cover_id && mobile_cover_id == null)
                {
                    return true;
                }
                return false;
            }
        }

        public class ResolutionInfo
        {
            public string resolution_ratio { get; set; }

            public string trans_path { get; set; }
        }

        // 各分集（系列/分集视频）
        public class EpisodeInfo
        {
            public string id { get; set; }

            public string name { get; set; }

            public string video_id { get; set; }

            /// <summary>
            /// sort is a string, so ordering by it is textual, and "10" sorts before "9" unless it
            /// is parsed first.
            /// </summary>
            public string sort { get; set; }

            public string video_resource_id { get; set; }

            public string resolution_ratio { get; set; }

            public int? duration { get; set; }

            public int? trans_status { get; set; }

            public string cut_status { get; set; }

            public string third_url { get; set; }

            public string path { get; set; }

            /// <summary>
            /// file_size is a long, so sizes beyond int range fit, while duration stays an int.
            /// </summary>
            public long? file_size { get; set; }

            public string medium_id { get; set; }

            public string create_time { get; set; }

            public string update_time { get; set; }

            public List<ResolutionInfo> vr_trans_info_dtos { get; set; }
        }


    }
}
