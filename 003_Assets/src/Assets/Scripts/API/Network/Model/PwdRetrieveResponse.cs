/*
 * Response model whose body is a plain string list on top of BaseResult.
 */
using System.Collections.Generic;

namespace Model.Response
{
    public class PwdRetrieveResponse: BaseResult
    {
        public List<string> body { get; set; }
    }
}
