/*
 * Paged app list. body holds BodyItem blocks, each with paging counters and a data list of
 * DataItem records, and VideoItemData also uses DataItem for its appData entries.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Model.Response
{
    public class GetAppListResponse : BaseResult
    {
        /// <summary>
        /// DataItem's numbers are non-nullable, so absent keys read as 0 and a JSON null for one of
        /// them makes Newtonsoft throw.
        /// </summary>
        public class DataItem
        {
            [JsonProperty("app_type")]
            public int  app_type { get; set; }
            [JsonProperty("content")]
            public  string content { get; set; }
            [JsonProperty("cover_picture_url")]
            public string cover_picture_url { get; set; }
            [JsonProperty("create_by")]
            public string create_by { get; set; }
            /// <summary>
            /// create_time is text here, unlike AppInfo's long?.
            /// </summary>
            [JsonProperty("create_time")]
            public string create_time { get; set; }
            [JsonProperty("description")]
            public  string description { get; set; }
            [JsonProperty("examination_status")]
            public int  examination_status { get; set; }
            [JsonProperty("examination_user")]
            public string examination_user { get; set; }
            [JsonProperty("id")]
            public  string id { get; set; }
            [JsonProperty("is_visible")]
            public  string is_visible { get; set; }
            [JsonProperty("name")]
            public  string name { get; set; }
            [JsonProperty("online_status")]
            public  int online_status { get; set; }
            [JsonProperty("package_url")]
            public  string package_url { get; set; }
            /// <summary>
            /// size is an int, so it cannot hold values above 2,147,483,647, while AppInfo reads
            /// the same key as a long?.
            /// </summary>
            [JsonProperty("size")]
            public  int size { get; set; }
        }
        [JsonProperty("body")]
        public List<BodyItem> body { get; set; }

        public class BodyItem
        {
            /// <summary>
            /// ascs and descs are carried as given, and nothing here interprets them.
            /// </summary>
            [JsonProperty("ascs")]
            public string  ascs { get; set; }
            
            [JsonProperty("data")]
            public List<DataItem> data { get; set; }
            [JsonProperty("descs")]
            public  string descs { get; set; }
            /// <summary>
            /// page_num, page_size and total_records are plain ints, so a missing key reads as 0.
            /// </summary>
            [JsonProperty("page_num")]
            public  int page_num { get; set; }
            [JsonProperty("page_size")]
            public  int page_size { get; set; }
            [JsonProperty("total_records")]
            public  int total_records { get; set; }

        }
    }
}
