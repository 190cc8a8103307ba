/*
 * Paged response model of a user's view records. Each UserViewsData names the viewed item by
 * related_id and related_type and carries its cover, type flags, times and view_num.
 */
using System.Collections.Generic;

namespace Model.Response
{
    public class GetUserViewsResponse : BaseResult
    {
        public List<Body> body { get; set; }

        public class Body
        {
            /// <summary>
            /// This Body has no total_records field, unlike the other paged bodies in these models.
            /// </summary>
            public List<UserViewsData> data { get; set; }

            public int? page_num { get; set; }

            public int? page_size { get; set; }

            public class UserViewsData
            {
                public string id { get; set; }
                public string create_by { get; set; }

                public string related_id { get; set; }

                public string related_type { get; set; }

                public string name { get; set; }

                public string cover_id { get; set; }

                public int? video_type { get; set; }

                public string origin_resolution_ratio { get; set; }

                /// <summary>
                /// app_type is an int here, while the search and topic items hold app_type as a
                /// string.
                /// </summary>
                public int? app_type { get; set; }

                public int? game_type { get; set; }

                public int? live_state { get; set; }

                public string create_time { get; set; }
                public string update_time { get; set; }

                public int? view_num { get; set; }
            }
        }
    }
}
