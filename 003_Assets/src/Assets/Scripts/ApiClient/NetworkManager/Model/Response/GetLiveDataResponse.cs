/*
 * Paged live stream list. Each Body block has paging counters and a data list of LiveData, which
 * VideoItemData also uses for its liveData entries. LiveData and Brand have no JsonProperty
 * attributes, so Newtonsoft binds their keys by member name.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Model.Response
{
    public class GetLiveDataResponse : BaseResult
    {
        public class Body
        {
            /// <summary>
            /// LiveData is nested inside Body, so other code refers to it as
            /// GetLiveDataResponse.Body.LiveData.
            /// </summary>
            public class LiveData
            {
                public class Brand
                {
                    public string brand_name { get; set; }
                    public string id { get; set; }
                    public string mobile_logo_url { get; set; }
                    public string pc_logo_url { get; set; }
                }

                /// <summary>
                /// brand holds a nested Brand whose logo has separate mobile and PC URLs.
                /// </summary>
                public Brand brand { get; set; }
                public string content { get; set; }
                public string create_by { get; set; }
                public string create_time { get; set; }
                public int? display { get; set; }
                public long? duration { get; set; }
                public string end_time { get; set; }
                /// <summary>
                /// http_play_addresses and rtmp_play_addresses are single strings, not lists.
                /// </summary>
                public string http_play_addresses { get; set; }
                public string id { get; set; }
                public string live_resource_id { get; set; }
                public string mobile_cover_id { get; set; }
                public string pc_cover_id { get; set; }
                public string push_address { get; set; }
                public string rtmp_play_addresses { get; set; }
                /// <summary>
                /// start_time and end_time are text, and no date parsing happens here.
                /// </summary>
                public string start_time { get; set; }
                public string sub_title { get; set; }
                public string summary { get; set; }
                public string title { get; set; }
                public string update_by { get; set; }
                public string update_time { get; set; }
                public int? visible { get; set; }
                public int? watch_time { get; set; }
                /// <summary>
                /// state, visible, display and watch_time are int?, so absent values stay null.
                /// </summary>
                public int? state { get; set; }
            }
            [JsonProperty("ascs")] public string ascs { get; set; }

            [JsonProperty("data")] public List<LiveData> data { get; set; }

            [JsonProperty("descs")] public string descs { get; set; }

            [JsonProperty("page_num")] public int? page_num { get; set; }

            [JsonProperty("page_size")] public int? page_size { get; set; }

            [JsonProperty("total_records")] public int? total_records { get; set; }
        }

        [JsonProperty("body")] public List<Body> body { get; set; }
    }
}
