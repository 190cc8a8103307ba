/*
 * Game models. The outer response carries a paged list of GameItem inside BodyItem blocks.
 * GameDetail is a separate response type whose body is a flat list of GameItem with no paging
 * counters. Both types extend BaseResult and so carry their own header. GameItem binds every
 * member with JsonProperty and mostly uses nullable types, so absent keys stay null.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Model.Response
{
    [Serializable]
    public class GetGameResponse : BaseResult
    {
        [JsonProperty("body")]
        public List<BodyItem> body { get; set; }

        [Serializable]
        public class BodyItem
        {
            [JsonProperty("ascs")]
            public string ascs { get; set; }

            [JsonProperty("data")]
            public List<GameItem> data { get; set; }

            [JsonProperty("descs")]
            public string descs { get; set; }

            /// <summary>
            /// Paging counters are plain ints here, so missing keys read as 0.
            /// </summary>
            [JsonProperty("page_num")]
            public int page_num { get; set; }

            [JsonProperty("page_size")]
            public int page_size { get; set; }

            [JsonProperty("total_records")]
            public int total_records { get; set; }
        }

        [Serializable]
        public class GameDetail : BaseResult
        {
            [JsonProperty("body")]
            public List<GameItem> body { get; set; }
        }

        [Serializable]
        public class GameItem
        {
            [JsonProperty("catalog_id")]
            public string catalog_id { get; set; }

            [JsonProperty("content_type")]
            public int? content_type { get; set; }

            [JsonProperty("create_by")]
            public string create_by { get; set; }

            [JsonProperty("create_name")]
            public string create_name { get; set; }

            [JsonProperty("create_time")]
            public string create_time { get; set; }

            [JsonProperty("detail")]
            public string detail { get; set; }

            /// <summary>
            /// enter_type is a long? here but a plain long in ExtraProperties, so only this model
            /// keeps a null.
            /// </summary>
            [JsonProperty("enter_type")]
            public long? enter_type { get; set; }

            [JsonProperty("examination_state")]
            public string examination_state { get; set; }

            [JsonProperty("id")]
            public string id { get; set; }

            [JsonProperty("introduction")]
            public string introduction { get; set; }

            [JsonProperty("label")]
            public List<string> label { get; set; }

            /// <summary>
            /// main_cover_url and image are separate keys on the same item.
            /// </summary>
            [JsonProperty("main_cover_url")]
            public string main_cover_url { get; set; }

            [JsonProperty("image")]
            public string image { get; set; }

            [JsonProperty("name")]
            public string name { get; set; }
            
            /// <summary>
            /// exname is bound as its own key, next to name.
            /// </summary>
            [JsonProperty("exname")]
            public string exname { get; set; }

            [JsonProperty("online_status")]
            public int? online_status { get; set; }

            [JsonProperty("size")]
            public long? size { get; set; }

            [JsonProperty("sub_cover_urls")]
            public string sub_cover_urls { get; set; }

            /// <summary>
            /// terminal is a list of ints, like the same key in ExtraProperties and
            /// CustomBannerData.
            /// </summary>
            [JsonProperty("terminal")]
            public List<int> terminal { get; set; }

            [JsonProperty("update_by")]
            public string update_by { get; set; }

            [JsonProperty("update_name")]
            public string update_name { get; set; }

            [JsonProperty("update_time")]
            public string update_time { get; set; }

            [JsonProperty("url")]
            public string url { get; set; }

            [JsonProperty("package_name")]
            public string package_name { get; set; }

            [JsonProperty("position")]
            public int? position { get; set; }

            /// <summary>
            /// download_count is the only non-nullable number in GameItem, so an absent key reads
            /// as 0 and a JSON null makes Newtonsoft throw.
            /// </summary>
            [JsonProperty("download_count")]
            public int download_count { get; set; }

            [JsonProperty("favorite_status")]
            public bool? favorite_status { get; set; }

            /// <summary>
            /// packages reuses GetTopicContentsListResponse.Package.
            /// </summary>
            [JsonProperty("packages")]
            public List<GetTopicContentsListResponse.Package> packages { get; set; }
        }
    }
}
