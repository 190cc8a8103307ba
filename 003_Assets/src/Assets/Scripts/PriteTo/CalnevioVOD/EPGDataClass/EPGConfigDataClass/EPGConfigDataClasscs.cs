/*
 * Holds configuration entries. EPGConfigResponse wraps an int code, msg and a list of ConfigInfo
 * records; each record is a named interfaceKey/interfaceValue pair tagged with groupId and a
 * deleted flag. Finding a setting means scanning the list by key.
 */
using System.Collections.Generic;


namespace PriteTo.StanderMobile.Data
{
    public class ConfigInfo
    {
        public ConfigInfo()
        { 
        }
        public int id { get; set; }
        public string name { get; set; }
        public string interfaceKey { get; set; }
        public string interfaceValue { get; set; }
        public int groupId { get; set; }
        public int deleted { get; set; }
        public string createTime { get; set; }
        public string updateTime { get; set; }
    }
    public class EPGConfigResponse
    {
        public EPGConfigResponse()
        { 
        }
        public int code { get; set; }
        public string msg { get; set; }
        public List<ConfigInfo> data { get; set; }
    }
}
