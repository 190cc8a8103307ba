/*
 * Response model whose body lists PluginInfo entries on top of BaseResult.
 */
using System.Collections.Generic;

namespace Model.Response
{
    public class GetPluginInfoResponse: BaseResult
    {
        public List<PluginInfo> body { get; set; }
    }
}
