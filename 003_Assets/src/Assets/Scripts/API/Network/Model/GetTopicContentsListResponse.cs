/*
 * Response model for the contents of a topic, returned as paged blocks whose data lists TopicItem
 * entries. Its nested Package type is also used by the search, user detail, video detail and live
 * resource models, so any edit to Package changes all of them.
 */
using System.Collections.Generic;

namespace Model.Response
{
    public class GetTopicContentsListResponse: BaseResult
    {
        public List<Body> body { get; set; }

        public class Body
        {
            public int? page_num { get; set; }

            public int? page_size { get; set; }

            public int? total_records { get; set; }

            public List<TopicItem> data { get; set; }
        }

        public class TopicItem
        {
            public string id { get; set; }

            public string content_id { get; set; }

            public string related_id { get; set; }

            public string topic_id { get; set; }

            public string name { get; set; }

            public string category_id { get; set; }

            public string cover_id { get; set; }

            public string vertical_cover_id { get; set; }

            /// <summary>
            /// sort is nullable, so a missing value reads as null rather than 0, and ordering needs
            /// a fallback.
            /// </summary>
            public int? sort { get; set; }

            public int? video_type { get; set; }

            public string origin_resolution_ratio { get; set; }

            public string app_type { get; set; }

            public int? game_type { get; set; }

            public int? live_state { get; set; }

            public string create_by { get; set; }

            public string create_time { get; set; }

            public string update_by { get; set; }

            public string update_time { get; set; }

            /// <summary>
            /// Each item can list several packages, and the list stays null when it is not set.
            /// </summary>
            public List<Package> packages { get; set; }

            public List<string> compatible_device { get; set; }

            /// <summary>
            /// terminal holds integer codes while compatible_device holds strings, and both lists
            /// stay null when absent.
            /// </summary>
            public List<int> terminal { get; set; }

            public string category_root_id { get; set; }
        }

        public class Package
        {
            public string id { get; set; }

            public string code { get; set; }

            public string name { get; set; }
        }
    }
}
