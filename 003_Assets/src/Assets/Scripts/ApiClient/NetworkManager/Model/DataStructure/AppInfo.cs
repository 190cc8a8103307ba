/*
 * Newtonsoft.Json model for one app record, with JsonProperty attributes tying most properties to
 * their snake_case keys. Most value types are nullable, so a key missing from the response leaves
 * null rather than 0 or false.
 */
using System.Collections.Generic;
using Model.Response;
using Newtonsoft.Json;

namespace Model
{
    public class AppInfo
    {
        [JsonProperty("app_type")] public string app_type { get; set; }

        [JsonProperty("cover_picture_url")] public string cover_picture_url { get; set; }

        [JsonProperty("vertical_cover_id")] public string vertical_cover_id { get; set; }

        [JsonProperty("create_by")] public string create_by { get; set; }

        /// <summary>
        /// create_time is a long? here, while several other models in this document read the same
        /// key as a string.
        /// </summary>
        [JsonProperty("create_time")] public long? create_time { get; set; }

        /// <summary>
        /// desc, pkg_name, app_version and update_time have no attribute, so Newtonsoft matches
        /// their keys by property name.
        /// </summary>
        public string desc { get; set; }

        [JsonProperty("download_count")] public int? download_count { get; set; }

        [JsonProperty("examination_status")] public int? examination_status { get; set; }

        [JsonProperty("examination_user")] public string examination_user { get; set; }

        [JsonProperty("id")] public string id { get; set; }

        [JsonProperty("plugin_id")] public string plugin_id { get; set; }

        [JsonProperty("is_visible")] public string is_visible { get; set; }

        [JsonProperty("name")] public string name { get; set; }

        [JsonProperty("online_status")] public int? online_status { get; set; }

        /// <summary>
        /// size is a long? so large values fit, while GetAppListResponse.DataItem reads the same
        /// key as an int.
        /// </summary>
        [JsonProperty("size")] public long? size { get; set; }

        [JsonProperty("package_url")] public string package_url { get; set; }

        [JsonProperty("description")] public string description { get; set; }

        [JsonProperty("content")] public string content { get; set; }

        [JsonProperty("openUrl")] public string openUrl { get; set; }

        public string pkg_name { get; set; }

        public string app_version { get; set; }

        /// <summary>
        /// update_time is plain text and is separate from update_time_str, which has its own key.
        /// </summary>
        public string update_time { get; set; }
        
        [JsonProperty("update_time_str")] public string update_time_str { get; set; }

        [JsonProperty("favorite_status")] public bool? favorite_status { get; set; }

        /// <summary>
        /// packages reuses the Package type nested in GetTopicContentsListResponse, as UserInfo,
        /// ExtraProperties and the game and video models do.
        /// </summary>
        [JsonProperty("packages")] public List<GetTopicContentsListResponse.Package> packages { get; set; }
    }
}
