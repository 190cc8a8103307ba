// Stand-in for LitJson (JsonData, JsonMapper), handing the parsing and writing on to Newtonsoft.Json.
// JsonData keeps LitJson's shape: an object, an array or a scalar, filled by reference through its indexers.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace LitJson
{
    public class JsonData
    {
        object _value;                                // scalar: string, int, long, double, bool or null
        bool _scalar;
        OrderedDictionary<string, JsonData> _object;
        List<JsonData> _array;

        public JsonData() { }
        public JsonData(object value) { _value = value; _scalar = true; }

        public static implicit operator JsonData(string v) => new JsonData(v);
        public static implicit operator JsonData(int v) => new JsonData(v);
        public static implicit operator JsonData(long v) => new JsonData(v);
        public static implicit operator JsonData(double v) => new JsonData(v);
        public static implicit operator JsonData(bool v) => new JsonData(v);

        public JsonData this[string key]
        {
            get => (_object ?? throw new InvalidOperationException("Instance of JsonData is not a dictionary"))[key];
            // Setting a key on an instance that already holds an array or a scalar adds a
            // dictionary beside it instead of throwing, and ToJson then writes only that
            // dictionary; LitJson throws InvalidOperationException there.
            set { _object ??= new OrderedDictionary<string, JsonData>(); _object[key] = value; }
        }

        public JsonData this[int index] =>
            (_array ?? throw new InvalidOperationException("Instance of JsonData is not a list"))[index];

        /// <summary>
        /// A scalar or a new empty instance counts 0 here, whereas LitJson throws
        /// InvalidOperationException because it is not a collection.
        /// </summary>
        public int Count => _object?.Count ?? _array?.Count ?? 0;

        public override string ToString() =>
            _object != null ? "JsonData object" : _array != null ? "JsonData array"
            : _value is double d ? d.ToString(CultureInfo.InvariantCulture) : Convert.ToString(_value, CultureInfo.InvariantCulture) ?? "";

        public string ToJson() => ToToken().ToString(Formatting.None);

        JToken ToToken() =>
            _object != null ? new JObject(_object.Select(kv => new JProperty(kv.Key, kv.Value?.ToToken() ?? JValue.CreateNull())))
            : _array != null ? new JArray(_array.Select(v => v?.ToToken() ?? JValue.CreateNull()))
            : _scalar ? new JValue(_value) : new JObject();

        internal static JsonData FromToken(JToken t)
        {
            switch (t.Type)
            {
                case JTokenType.Object:
                    var o = new JsonData { _object = new OrderedDictionary<string, JsonData>() };
                    foreach (var p in ((JObject)t).Properties()) o._object[p.Name] = p.Value.Type == JTokenType.Null ? null : FromToken(p.Value);
                    return o;
                case JTokenType.Array:
                    return new JsonData { _array = t.Select(v => v.Type == JTokenType.Null ? null : FromToken(v)).ToList() };
                case JTokenType.Integer:
                    var l = (long)t;
                    return l >= int.MinValue && l <= int.MaxValue ? new JsonData((int)l) : new JsonData(l);
                default:
                    return new JsonData(((JValue)t).Value);
            }
        }
    }

    public class JsonMapper
    {
        public static string ToJson(object obj) =>
            obj is JsonData d ? d.ToJson() : JsonConvert.SerializeObject(obj);

        public static JsonData ToObject(string json)
        {
            using var reader = new JsonTextReader(new StringReader(json)) { DateParseHandling = DateParseHandling.None };
            return JsonData.FromToken(JToken.ReadFrom(reader));
        }

        public static T ToObject<T>(string json) => JsonConvert.DeserializeObject<T>(json);
    }
}
