/*
 * Response model for a paged list of topics, each TopicData giving name, category, introduction,
 * cover, sort order, content count and create and update data.
 */
using System.Collections.Generic;

namespace Model.Response
{
    public class GetTopicsListResponse: BaseResult
    {
        public List<Body> body { get; set; }

        public class Body
        {
            public int? page_num { get; set; }

            public int? page_size { get; set; }

            public int? total_records { get; set; }

            public List<TopicData> data { get; set; }
        }

        public class TopicData
        {
            public string id { get; set; }

            public string name { get; set; }

            public string category_id { get; set; }

            public string introduction { get; set; }

            public string cover_id { get; set; }

            public int? sort { get; set; }

            /// <summary>
            /// content_num is nullable, so a topic without a count reads as null, not 0.
            /// </summary>
            public int? content_num { get; set; }

            public string create_by { get; set; }

            /// <summary>
            /// Create and update times are kept as raw strings, and nothing here parses them.
            /// </summary>
            public string create_time { get; set; }

            public string update_by { get; set; }

            public string update_time { get; set; }
        }
    }
}
