/*
 * Response model for a paged search: body holds page blocks, each with page number, page size,
 * total count and a data list of SearchItem results. SearchItem reuses
 * GetTopicContentsListResponse.Package, so any change to Package changes this shape as well.
 */
using System.Collections.Generic;

namespace Model.Response
{
    public class GetSearchListResponse: BaseResult
    {
        public List<Body> body { get; set; }

        public class Body
        {
            /// <summary>
            /// The paging counts are nullable and stay null when not set, so read them with a
            /// fallback rather than assuming 0.
            /// </summary>
            public int? page_num { get; set; }

            public int? page_size { get; set; }

            public int? total_records { get; set; }

            public List<SearchItem> data { get; set; }
        }

        public class SearchItem
        {
            public string id { get; set; }

            public string related_id { get; set; }

            public string name { get; set; }

            public string related_type { get; set; }

            public string cover_id { get; set; }

            public string vertical_cover_id { get; set; }

            public int? video_type { get; set; }

            public string origin_resolution_ratio { get; set; }

            public string app_type { get; set; }

            public int? game_type { get; set; }

            public int? live_state { get; set; }

            public List<GetTopicContentsListResponse.Package> packages { get; set; }
        }
    }
}
