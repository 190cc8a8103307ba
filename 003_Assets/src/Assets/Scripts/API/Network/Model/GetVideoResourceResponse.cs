/*
 * Plain data holder for a video-resource reply: body lists video entries, each carrying an
 * original path, transcoded paths keyed by string, and resolution, size and timing fields.
 */
using System.Collections.Generic;

namespace Model.Response
{
    public class GetVideoResourceResponse
    {
        public List<BodyBean> body { get; set; }

        public class BodyBean
        {
            public string id { get; set; }

            public string origin_video_path { get; set; }

            public Dictionary<string, string> trans_video_path { get; set; }

            /// <summary>
            /// Nullable like size and watch_time, so a missing value stays null instead of reading
            /// as zero.
            /// </summary>
            public int? duration { get; set; }

            public long? size { get; set; }

            public string origin_resolution_ratio { get; set; }

            public string trans_resolution_ratio { get; set; }

            public int? watch_time { get; set; }
        }
    }
}
