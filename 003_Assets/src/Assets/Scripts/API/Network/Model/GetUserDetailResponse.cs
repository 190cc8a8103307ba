/*
 * User detail response model whose body lists user records with account, contact and avatar fields
 * plus a list of shared Package entries.
 */
using System.Collections.Generic;

namespace Model.Response
{
    public class GetUserDetailResponse
    {
        public List<UserDetail> body { get; set; }

        public class UserDetail
        {
            public string id { get; set; }

            public string username { get; set; }

            public string user_alias { get; set; }

            public string email { get; set; }

            public string head_portrait { get; set; }

            public string homepage_url { get; set; }

            public string create_time { get; set; }

            public string phone { get; set; }
            public List<GetTopicContentsListResponse.Package> packages { get; set; }
        }

        /// <summary>
        /// With this constructor declared there is no parameterless one, so every instance is built
        /// with a body list.
        /// </summary>
        public GetUserDetailResponse(List<UserDetail> body)
        {
            this.body = body;
        }
    }
}
