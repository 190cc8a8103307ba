/*
 * Node of the marketing resource tree returned for a parent id. Each node carries display fields,
 * a typed ExtraProperties object and its own list of child nodes.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Model
{
    public class ChannelResource
    {
        [JsonProperty("id")] public string id { get; set; }

        [JsonProperty("name")] public string name { get; set; }

        [JsonProperty("description")] public string description { get; set; }

        [JsonProperty("type")] public int? type { get; set; }

        [JsonProperty("resource_content")] public string resource_content { get; set; }

        [JsonProperty("image")] public string image { get; set; }

        [JsonProperty("position")] public int? position { get; set; }

        [JsonProperty("parent_id")] public string parent_id { get; set; }

        /// <summary>
        /// Parsed into ExtraProperties here, whereas CommonResourceData keeps the same key as a raw
        /// string.
        /// </summary>
        [JsonProperty("extra_properties")] public ExtraProperties extra_properties { get; set; }

        /// <summary>
        /// Child nodes have the same type, so the tree can be any depth, and the list is null when
        /// the key is absent.
        /// </summary>
        [JsonProperty("resources")] public List<ChannelResource> resources { get; set; }
    }
}
