/*
 * Response model whose body lists UserInfo records on top of BaseResult.
 */
using System.Collections.Generic;

namespace Model.Response
{
    public class GetUserInfoResponse: BaseResult
    {
        public List<UserInfo> body { get; set; }
    }
}
