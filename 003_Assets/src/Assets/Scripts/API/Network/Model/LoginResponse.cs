/*
 * Login response model whose body lists login records with result code and message, access and
 * refresh tokens, token type, expiry, jti and an error string.
 */
using System.Collections.Generic;

namespace Model.Response
{
    public class LoginResponse:BaseResult
    {
        public List<LoginData> body { get; set; }

        public class LoginData
        {
            public int? result_code { get; set; }

            public string result_message { get; set; }

            public string access_token { get; set; }

            public string refresh_token { get; set; }

            public string token_type { get; set; }

            public string expires_in { get; set; }

            public string jti { get; set; }
            public string error { get; set; }
        }

        /// <summary>
        /// Without a parameterless constructor, every instance gets its body list here.
        /// </summary>
        public LoginResponse(List<LoginData> body)
        {
            this.body = body;
        }
    }
}
