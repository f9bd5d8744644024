// Stand-in for the SmartFox client library (Sfs2X): Sfs2X.Entities.Data (SFSObject). On the wire an
// SFSObject is a JSON object: UTF strings as JSON strings, byte arrays as {"$bytes": "<base64>"}.
using System;
using System.Collections.Generic;
using System.Text;
using Newtonsoft.Json.Linq;
using Sfs2X.Util;

namespace Sfs2X.Entities.Data
{
    /// <summary>
    /// Declares only PutUtfString, unlike the real ISFSObject, which also has getters and typed
    /// puts.
    /// </summary>
    public interface ISFSObject
    {
        void PutUtfString(string key, string val);
    }

    public class SFSObject : ISFSObject
    {
        private readonly Dictionary<string, object> data = new Dictionary<string, object>();

        public void PutUtfString(string key, string val)
        {
            data[key] = val;
        }

        public string GetUtfString(string key)
        {
            return data.TryGetValue(key, out var value) ? value as string : null;
        }

        public ByteArray GetByteArray(string key)
        {
            return data.TryGetValue(key, out var value) ? value as ByteArray : null;
        }

        public string GetDump()
        {
            var dump = new StringBuilder();
            foreach (var (key, value) in data)
            {
                // Any value that is not a byte array is labelled utf_string, numbers included,
                // since FromJson keeps those as JSON text; the real dump names each value's own
                // type.
                dump.Append(value is ByteArray bytes
                    ? $"\t(byte_array) {key}: {bytes.Bytes?.Length ?? 0} bytes\n"
                    : $"\t(utf_string) {key}: {value}\n");
            }
            return dump.ToString();
        }

        internal JObject ToJson()
        {
            var json = new JObject();
            foreach (var (key, value) in data)
            {
                json[key] = value is ByteArray bytes
                    ? new JObject { ["$bytes"] = Convert.ToBase64String(bytes.Bytes ?? Array.Empty<byte>()) }
                    : new JValue(value);
            }
            return json;
        }

        internal static SFSObject FromJson(JObject json)
        {
            var sfsObject = new SFSObject();
            if (json == null) return sfsObject;
            foreach (var property in json.Properties())
            {
                if (property.Value is JObject inner && inner["$bytes"] != null)
                {
                    sfsObject.data[property.Name] = new ByteArray(Convert.FromBase64String((string)inner["$bytes"]));
                }
                else if (property.Value.Type != JTokenType.Null)
                {
                    sfsObject.data[property.Name] = property.Value.Type == JTokenType.String
                        ? (string)property.Value
                        : property.Value.ToString(Newtonsoft.Json.Formatting.None);
                }
            }
            return sfsObject;
        }
    }
}
