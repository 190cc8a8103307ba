/*
 * Menu item deserialized from the channel_resources response, which GetHomeMenu passes to its
 * callback.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Model
{
    // 临时接口使用
    public class CommonResourceData
    {
        [JsonProperty("description")] public string description { get; set; }

        /// <summary>
        /// extra_properties stays a raw string here instead of being parsed into ExtraProperties.
        /// </summary>
        [JsonProperty("extra_properties")] public string extra_properties { get; set; }

        [JsonProperty("id")] public string id { get; set; }

        [JsonProperty("image")] public string image { get; set; }

        [JsonProperty("name")] public string name { get; set; }

        [JsonProperty("position")] public int? position { get; set; }

        [JsonProperty("resource_content")] public string resource_content { get; set; }

        [JsonProperty("type")] public int? type { get; set; }

        /// <summary>
        /// startup is a plain bool, so a missing key reads as false.
        /// </summary>
        [JsonProperty("startup")] public bool startup { get; set; }

        /// <summary>
        /// resource nests items of the same type, and is null when absent.
        /// </summary>
        [JsonProperty("resource")] public List<CommonResourceData> resource { get; set; }
    }
}
