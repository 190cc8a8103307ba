/*
 * Response model whose body is a plain list of strings.
 */
using System.Collections.Generic;

namespace Model.Response
{
    public class AccountAvatarInfoResponse : BaseResult
    {
        public List<string> body { get; set; }
    }
}
