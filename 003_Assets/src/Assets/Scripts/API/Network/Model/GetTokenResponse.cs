/*
 * Token response model whose body lists token records with result code and message, access and
 * refresh tokens, token type, expiry and scope. Unlike most models here, it does not derive from
 * BaseResult.
 */
using System.Collections.Generic;

namespace Model.Response
{
    public class GetTokenResponse
    {
        public List<TokenData> body { get; set; }

        public class TokenData
        {
            public int? result_code { get; set; }

            public string result_message { get; set; }

            public string access_token { get; set; }

            public string refresh_token { get; set; }

            public string token_type { get; set; }

            public string expires_in { get; set; }

            public string scope { get; set; }
        }

        public GetTokenResponse(List<TokenData> body)
        {
            this.body = body;
        }
    }
}
