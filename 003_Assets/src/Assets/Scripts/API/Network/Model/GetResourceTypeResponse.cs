/*
 * Response model listing resource-type entries, each carrying only an id and a parent_id string.
 */
using System.Collections.Generic;

namespace Model.Response
{
    public class GetResourceTypeResponse: BaseResult
    {
        public List<BodyBean> body { get; set; }

        public class BodyBean
        {
            public string id { get; set; }

            public string parent_id { get; set; }
        }
    }
}
