/*
 * Registration response model whose body lists account records holding address, brand details,
 * company details, contact data, alias, head photo, username and login times.
 */
using System.Collections.Generic;

namespace Model.Response
{
    public class RegisterResponse : BaseResult
    {
        public List<Body> body { get; set; }

        public class Body
        {
            public string address { get; set; }
            /// <summary>
            /// auth_flag has no access modifier, so it is private to Body and code outside the
            /// class cannot read it.
            /// </summary>
            bool auth_flag { get; set; }
            public string brand_introduction { get; set; }
            public string brand_name { get; set; }
            public string brand_photo { get; set; }
            public string comp_id { get; set; }
            public string comp_name { get; set; }
            public string comp_user_name { get; set; }
            public string comptel { get; set; }
            public string create_time { get; set; }
            public string email { get; set; }
            public string last_login_time { get; set; }
            public string phone { get; set; }
            public string user_alias { get; set; }
            public string user_head_photo { get; set; }
            public string username { get; set; }
        }
    }
}
