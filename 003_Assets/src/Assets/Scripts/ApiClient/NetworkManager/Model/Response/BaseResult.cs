/*
 * Base for the response models here that carry a header, plus a shared table that maps numeric
 * result codes to message text.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Model.Response
{
    [Serializable]
    public class BaseResult
    {
        /// <summary>
        /// Filled once in the static constructor, after which a lookup by result_code gives the
        /// message text.
        /// </summary>
        public static Dictionary<int, string> map = new Dictionary<int, string>();

        /// <summary>
        /// Dictionary.Add throws on a repeated key, so adding a code twice would make type
        /// initialization fail. Insertion order has no effect on lookups.
        /// </summary>
        static BaseResult()
        {
            map.Add(1000, "操作成功");
            map.Add(1001, "操作失败，存在已有属性");
            map.Add(1002, "数据不存在");
            map.Add(1003, "操作失败，存在依赖此数据的其他数据");
            map.Add(1004, "不允许此操作");
            map.Add(1010, "用户名或密码错误");
            map.Add(1011, "验证码错误");
            map.Add(1012, "用户已被禁用");
            map.Add(1013, "用户不存在");
            map.Add(1014, "密码错误");
            map.Add(1020, "验证码仍在有效期内，不允许再次发送");
            map.Add(1015, "密码不符合规范");
            map.Add(1016, "验证码已失效");
            map.Add(1017, "新的密码和旧的密码一致");
            map.Add(1051, "文件上传失败");
            map.Add(1053, "您的文件过大，文件大小不能超过3G");
            map.Add(1052, "文件合并失败");
            map.Add(1099, "系统错误");
        }

        [JsonProperty("header")] public HeaderBean header { get; set; }

        public class HeaderBean
        {
            [JsonProperty("msg_id")] public string msg_id { get; set; }

            /// <summary>
            /// result_code is an int?, so a header without it leaves null, which matches no code in
            /// map.
            /// </summary>
            [JsonProperty("result_code")] public int? result_code { get; set; }

            [JsonProperty("system_time")] 
            public long? system_time { get; set; }

            [JsonProperty("version")] public string version { get; set; }

            [JsonProperty("result_message")] public string result_message { get; set; }
        }
    }
}
