/*
 * Newtonsoft model for a plugin record. Every member is a string except online_status, which is an
 * int? and stays null when absent.
 */
using Newtonsoft.Json;

namespace Model
{
    public class PluginInfo
    {
        [JsonProperty("id")] public string id { get; set; }

        [JsonProperty("name")] public string name { get; set; }

        [JsonProperty("manufacturer_name")] public string manufacturer_name { get; set; }

        [JsonProperty("package_url")] public string package_url { get; set; }

        /// <summary>
        /// support_file_types and support_devices arrive as single strings, not lists, so callers
        /// get the raw text.
        /// </summary>
        [JsonProperty("support_file_types")] public string support_file_types { get; set; }

        [JsonProperty("plug_in_component_type")] public string plug_in_component_type { get; set; }

        [JsonProperty("online_status")] public int? online_status { get; set; }

        [JsonProperty("description")] public string description { get; set; }

        [JsonProperty("content")] public string content { get; set; }

        /// <summary>
        /// plugin_id is a separate key from id, and AppInfo carries a plugin_id key as well.
        /// </summary>
        [JsonProperty("plugin_id")] public string plugin_id { get; set; }

        [JsonProperty("support_devices")] public string support_devices { get; set; }

        [JsonProperty("version")] public string version { get; set; }

        [JsonProperty("package_name")] public string package_name { get; set; }

        [JsonProperty("create_by")] public string create_by { get; set; }

        /// <summary>
        /// create_time is text here, while AppInfo reads its create_time as a long?.
        /// </summary>
        [JsonProperty("create_time")] public string create_time { get; set; }
    }
}
