/*
 * Response for the latest app version. It does not extend BaseResult, so no header is read.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Model.Response
{
    public class GetAppUpdateResponse
    {
        public class UpdateData
        {
            [JsonProperty("id")]
            public string id { get; set; }

            [JsonProperty("os")]
            public int? os { get; set; }

            [JsonProperty("version")] public string version { get; set; }

            [JsonProperty("content")] public string content { get; set; }

            /// <summary>
            /// update_type is nullable, as os is, and both stay null when absent.
            /// </summary>
            [JsonProperty("update_type")] public int? update_type { get; set; }

            [JsonProperty("package_url")] public string package_url { get; set; }

            [JsonProperty("create_time")] public string create_time { get; set; }

            [JsonProperty("update_time")] public string update_time { get; set; }

            [JsonProperty("terminal_device_id")] public string terminal_device_id { get; set; }
        }

        /// <summary>
        /// This is the only constructor, so Newtonsoft calls it and passes the value of the body
        /// key, matching the parameter by name.
        /// </summary>
        public GetAppUpdateResponse(List<UpdateData> body)
        {
            this.body = body;
        }
        
        [JsonProperty("body")]
        public List<UpdateData> body { get; set; }
    }
}
