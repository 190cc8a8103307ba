/*
 * Reply whose body is a list of strings, with any other members inherited from BaseResult.
 */
using System.Collections.Generic;

namespace Model.Response
{
    public class GetVideoStorageTypeResponse: BaseResult
    {
        public List<string> body { get; set; }
    }
}
