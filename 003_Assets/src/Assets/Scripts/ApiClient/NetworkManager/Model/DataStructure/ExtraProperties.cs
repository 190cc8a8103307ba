/*
 * Detail record stored under a ChannelResource's extra_properties, covering content metadata such
 * as covers, labels, packages and device lists. Several members are non-nullable value types: a
 * missing key gives 0 or false, and a JSON null for one of them makes Newtonsoft throw during
 * deserialization.
 */
using System.Collections.Generic;
using Model.Response;
using Newtonsoft.Json;

namespace Model
{
    public class ExtraProperties
    {
        [JsonProperty("id")] public string id { get; set; }
        [JsonProperty("name")] public string name { get; set; }
        [JsonProperty("catalog_id")] public string catalog_id { get; set; }
        /// <summary>
        /// content_type, enter_type, online_status and size default to 0 when the key is absent, so
        /// absence cannot be told apart from a sent 0.
        /// </summary>
        [JsonProperty("content_type")] public int content_type { get; set; }
        [JsonProperty("create_by")] public string create_by { get; set; }
        [JsonProperty("create_name")] public string create_name { get; set; }
        [JsonProperty("create_time")] public string create_time { get; set; }
        [JsonProperty("detail")] public string detail { get; set; }
        /// <summary>
        /// download_count is a string here, while AppInfo and GetGameResponse.GameItem read it as a
        /// number.
        /// </summary>
        [JsonProperty("download_count")] public string download_count { get; set; }
        [JsonProperty("enter_type")] public long enter_type { get; set; }
        [JsonProperty("examination_state")] public string examination_state { get; set; }
        /// <summary>
        /// favorite_status is a plain bool, so an absent key reads as false.
        /// </summary>
        [JsonProperty("favorite_status")] public bool favorite_status { get; set; }
        [JsonProperty("introduction")] public string introduction { get; set; }
        [JsonProperty("label")] public List<string> label { get; set; }
        [JsonProperty("main_cover_url")] public string main_cover_url { get; set; }
        [JsonProperty("online_status")] public int online_status { get; set; }
        [JsonProperty("package_name")] public string package_name { get; set; }
        [JsonProperty("packages")] public List<GetTopicContentsListResponse.Package> packages { get; set; }
        [JsonProperty("size")] public long size { get; set; }
        /// <summary>
        /// sub_cover_urls arrives as a single string rather than a list.
        /// </summary>
        [JsonProperty("sub_cover_urls")] public string sub_cover_urls { get; set; }
        /// <summary>
        /// compatible_device holds strings and terminal holds ints, and both stay null when absent.
        /// </summary>
        [JsonProperty("compatible_device")] public List<string> compatible_device { get; set; }
        [JsonProperty("terminal")] public List<int> terminal { get; set; }
        [JsonProperty("update_by")] public string update_by { get; set; }
        [JsonProperty("update_name")] public string update_name { get; set; }
        [JsonProperty("update_time")] public string update_time { get; set; }
        [JsonProperty("url")] public string url { get; set; }
        [JsonProperty("display")] public int? display { get; set; }
        /// <summary>
        /// display and duration are nullable, so a missing value can be told apart from zero.
        /// </summary>
        [JsonProperty("duration")] public float? duration { get; set; }
    }
}
