/*
 * Response shape for a paged video list. The header comes from BaseResult, and body holds paging
 * blocks whose videoList entries can each carry a video, a brand, a live stream or an app record.
 * No JsonProperty attributes are used, so Newtonsoft binds by member name and matches keys
 * case-insensitively. CustomVideoListResponse reuses the video detail type for its data items.
 */
using System;
using System.Collections.Generic;
using Model.Response;

namespace Model
{
    [Serializable]
    public class VideoItemData : BaseResult
    {
        /// <summary>
        /// body is a public field, not a property, and Newtonsoft fills public fields too.
        /// </summary>
        public List<BodyBean> body;

        [Serializable]
        public class BodyBean
        {
            /// <summary>
            /// 总个数。
            /// </summary>
            public int? total { get; set; }
            /// <summary>
            /// page_num and page_size say which slice of total the list holds, and all three are
            /// nullable.
            /// </summary>
            public int? page_num { get; set; }
            /// <summary>
            /// 页大小
            /// </summary>
            public int? page_size { get; set; }
            /// <summary>
            /// videoList is camelCase, unlike the snake_case paging keys, and binds to a key of
            /// that name.
            /// </summary>
            public List<VideoListBean> videoList { get; set; }

            [Serializable]
            public class VideoListBean
            {
                public VideoDetailDtoBean video_detail_dto { get; set; }
                public BrandDetailDtoBean brand_detail_dto { get; set; }
                /// <summary>
                /// liveData and appData reuse types nested in GetLiveDataResponse and
                /// GetAppListResponse, so one entry may carry any mix of the four parts, and absent
                /// parts stay null.
                /// </summary>
                public GetLiveDataResponse.Body.LiveData liveData { get; set; }
                public GetAppListResponse.DataItem appData { get; set; }

                [Serializable]
                public class VideoDetailDtoBean
                {
                    public string id { get; set; }
                    public string video_resource_id { get; set; }
                    public string summary { get; set; }
                    public int? video_type { get; set; }
                    public string title { get; set; }
                    public string sub_title { get; set; }
                    public string content { get; set; }
                    public string pc_cover_id { get; set; }
                    public string mobile_cover_id { get; set; }
                    public string remark { get; set; }
                    /// <summary>
                    /// duration and size are long?, while watch_time is an int?, and each stays
                    /// null when absent.
                    /// </summary>
                    public long? duration { get; set; }
                    public long? size { get; set; }
                    public string catalog_id { get; set; }
                    public string album_id { get; set; }
                    public string tag { get; set; }
                    public string create_time { get; set; }
                    public string create_by { get; set; }
                    public string update_time { get; set; }
                    public string update_by { get; set; }
                    public int? examination_state { get; set; }
                    public int? display { get; set; }
                    public int? watch_time { get; set; }
                    public int? visible { get; set; }
                    public List<GetTopicContentsListResponse.Package> packages { get; set; }
                    public string resolution_ratio { get; set; }
                }

                [Serializable]
                public class BrandDetailDtoBean
                {
                    public string id { get; set; }
                    public string brand_name { get; set; }
                    public string website_address { get; set; }
                    public string logo_url { get; set; }
                    /// <summary>
                    /// product_number and watch_times are nullable counts.
                    /// </summary>
                    public int? product_number { get; set; }
                    public int? watch_times { get; set; }
                    public string brand_content { get; set; }
                }
            }
        }
    }
}
