/*
 * Validation response whose list of strings feeds the success callback of CheckResourceValidation.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Model.Response
{
    public class CheckRsrcValidationResponse : BaseResult
    {
        [JsonProperty("body")] public List<string> body { get; set; }
    }
}
