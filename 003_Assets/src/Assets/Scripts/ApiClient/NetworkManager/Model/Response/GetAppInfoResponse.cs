/*
 * Header plus a list of AppInfo records under body.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Model.Response
{
    public class GetAppInfoResponse : BaseResult
    {
        [JsonProperty("body")] public List<AppInfo> body { get; set; }
    }
}
