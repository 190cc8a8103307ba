/*
 * Response model carrying a list of SMS records whose fields, times included, are all strings.
 */
using System.Collections.Generic;

namespace Model.Response
{
    public class GetSmsResponse:BaseResult
    {
        public List<SmsData> body { get; set; }
        public class SmsData
        {
            public string effective_time { get; set; }
            public string create_time { get; set; }
            public string sms { get; set; }
            public string desc { get; set; }
        }
        /// <summary>
        /// No parameterless constructor exists, so each instance needs its body list.
        /// </summary>
        public GetSmsResponse(List<SmsData> body)
        {
            this.body = body;
        }
    }
}
