/*
 * Response listing pairs of an id and a nullable type under body, each bound by JsonProperty.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Model.Response
{
    public class GetPageIdResponse : BaseResult
    {
        public class BodyBean
        {
            [JsonProperty("id")] public string id { get; set; }

            [JsonProperty("type")] public int? type { get; set; }
        }

        [JsonProperty("body")] public List<BodyBean> body { get; set; }
    }
}
