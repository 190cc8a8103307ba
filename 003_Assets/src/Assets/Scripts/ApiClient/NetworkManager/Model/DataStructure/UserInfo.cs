/*
 * Newtonsoft model for a user profile, with each property bound to its snake_case key.
 */
using System.Collections.Generic;
using Model.Response;
using Newtonsoft.Json;

namespace Model
{
    public class UserInfo
    {
        [JsonProperty("create_time")] public string create_time { get; set; }

        [JsonProperty("email")] public string email { get; set; }

        [JsonProperty("head_portrait_url")] public string head_portrait_url { get; set; }

        [JsonProperty("homepage_url")] public string homepage_url { get; set; }

        [JsonProperty("id")] public string id { get; set; }

        /// <summary>
        /// packages uses GetTopicContentsListResponse.Package, the same type the content models
        /// use.
        /// </summary>
        [JsonProperty("packages")] public List<GetTopicContentsListResponse.Package> packages { get; set; }

        [JsonProperty("phone")] public string phone { get; set; }

        [JsonProperty("user_alias")] public string user_alias { get; set; }

        [JsonProperty("username")] public string username { get; set; }

        [JsonProperty("nickname")] public string nickname { get; set; }

        /// <summary>
        /// birthday and create_time are kept as text, and no date parsing happens here.
        /// </summary>
        [JsonProperty("birthday")] public string birthday { get; set; }

        /// <summary>
        /// user_type and gender are plain ints, so a missing key reads as 0 and cannot be told
        /// apart from a sent 0.
        /// </summary>
        [JsonProperty("user_type")] public int user_type { get; set; }

        [JsonProperty("gender")] public int gender { get; set; }

        [JsonProperty("channel")] public string channel { get; set; }
    }
}
