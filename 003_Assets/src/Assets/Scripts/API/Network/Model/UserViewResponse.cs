/*
 * View-record response model in which each entry holds related_id and related_type, creator,
 * times, view_num and channel_id.
 */
using System.Collections.Generic;

namespace Model.Response
{
    public class UserViewResponse : BaseResult
    {
        public List<Body> body { get; set; }

        /// <summary>
        /// Once this constructor is declared, no parameterless one remains.
        /// </summary>
        public UserViewResponse(List<Body> body)
        {
            this.body = body;
        }

        public class Body
        {
            public string id { get; set; }
            public string create_by { get; set; }
            public string related_id { get; set; }
            public string related_type { get; set; }
            public string create_time { get; set; }
            public string update_time { get; set; }
            public int? view_num { get; set; }
            public string channel_id { get; set; }
        }
    }
}
