/*
 * Paged response model for a user's collection whose items reuse the VideoItemData video detail
 * type, so changes to that type apply here too.
 */
using System.Collections.Generic;

namespace Model.Response
{
    public class GetUserCollectionResponse : BaseResult
    {
        public List<Body> body { get; set; }

        public class Body
        {
            public int? page_num { get; set; }

            public int? page_size { get; set; }

            public int? total_records { get; set; }

            public List<VideoItemData.BodyBean.VideoListBean.VideoDetailDtoBean> data { get; set; }
        }
    }
}
