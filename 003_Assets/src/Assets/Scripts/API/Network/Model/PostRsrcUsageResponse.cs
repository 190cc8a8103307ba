/*
 * Response model whose body is a bare list of strings on top of BaseResult.
 */
using System.Collections.Generic;

namespace Model.Response
{
    public class PostRsrcUsageResponse: BaseResult
    {
        public List<string> body { get; set; }
    }
}
