/*
 * Paged list of video details. Each body block carries paging counters and a data list of
 * VideoItemData's VideoDetailDtoBean, so both video list responses share one detail type.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Model.Response
{
    public class CustomVideoListResponse : BaseResult
    {
        public new class Body
        {
            [JsonProperty("page_num")]
            public int? page_num { get; set; }

            [JsonProperty("page_size")]
            public int? page_size { get; set; }

            [JsonProperty("total_records")]
            public int? total_records { get; set; }

            [JsonProperty("data")]
            public List<VideoItemData.BodyBean.VideoListBean.VideoDetailDtoBean> data { get; set; }
        }
        
        [JsonProperty("body")]
        public List<Body> body { get; set; }
    }
}
