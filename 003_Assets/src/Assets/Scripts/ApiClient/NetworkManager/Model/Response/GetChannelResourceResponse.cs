/*
 * Paged resource list. GetResourceByParentId reads only data from the first ChannelResourceBody
 * and passes it on even when it is empty or null.
 */
using System.Collections.Generic;
using Model;
using Newtonsoft.Json;

namespace Model.Response
{
    public class GetChannelResourceResponse : BaseResult
    {
        public class ChannelResourceBody
        {
            [JsonProperty("ascs")] public string ascs { get; set; }

            [JsonProperty("data")] public List<ChannelResource> data { get; set; }

            [JsonProperty("descs")] public string descs { get; set; }

            [JsonProperty("page_num")] public int? page_num { get; set; }

            [JsonProperty("page_size")] public int? page_size { get; set; }

            [JsonProperty("total_records")] public int? total_records { get; set; }
        }

        [JsonProperty("body")] public List<ChannelResourceBody> body { get; set; }
    }
}
