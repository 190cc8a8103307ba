/*
 * Paged menu response read by GetHomeMenu, which takes data from the first body block. With no
 * JsonProperty attributes, members bind by their own names.
 */
using System.Collections.Generic;

namespace Model.Response
{
    public class GetCommonResourceDataResponse : BaseResult
    {
        public class CommonResourceDataBody
        {
            public string ascs { get; set; }
            public List<CommonResourceData> data { get; set; }
            public string descs { get; set; }
            public int? page_num { get; set; }
            public int? page_size { get; set; }
            public int? total_records { get; set; }
        }

        public List<CommonResourceDataBody> body { get; set; }
    }
}
