using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using PBNamedPipe.Model;

namespace PBNamedPipe.H.Pipes.Messaging
{
    /// <summary>
    /// Frame on the wire: a 4-byte little-endian length, then that many bytes of UTF-8 JSON of a
    /// PipeMessage.
    /// </summary>
    public static class PipeMessageFormatter
    {
        private const int MaxMessageBytes = 64 * 1024 * 1024;

        public static byte[] Serialize(PipeMessage message)
        {
            var body = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(message));
            var frame = new byte[4 + body.Length];
            BinaryPrimitives.WriteInt32LittleEndian(frame, body.Length);
            body.CopyTo(frame, 4);
            return frame;
        }

        /// <summary>
        /// Date-like strings stay strings, and an object in Data becomes a dictionary.
        /// </summary>
        public static PipeMessage Deserialize(string json)
        {
            using var reader = new JsonTextReader(new StringReader(json)) { DateParseHandling = DateParseHandling.None };
            var obj = JObject.Load(reader);
            var data = obj["Data"];
            return new PipeMessage
            {
                EventName = (string)obj["EventName"],
                RequestId = (string)obj["RequestId"],
                Data = data is JObject dict ? dict.ToObject<Dictionary<string, object>>() : data?.ToObject<object>(),
            };
        }

        /// <summary>
        /// Returns null when the stream ends before a frame starts; a frame cut short throws.
        /// </summary>
        public static async Task<string> ReadFrameAsync(Stream stream, CancellationToken token)
        {
            var header = new byte[4];
            if (!await ReadExactlyAsync(stream, header, token, true))
            {
                return null;
            }
            var length = BinaryPrimitives.ReadInt32LittleEndian(header);
            if (length < 0 || length > MaxMessageBytes)
            {
                throw new InvalidDataException($"Bad pipe frame length {length}");
            }
            var body = new byte[length];
            await ReadExactlyAsync(stream, body, token, false);
            return Encoding.UTF8.GetString(body);
        }

        private static async Task<bool> ReadExactlyAsync(Stream stream, byte[] buffer, CancellationToken token, bool allowEnd)
        {
            var read = 0;
            while (read < buffer.Length)
            {
                var n = await stream.ReadAsync(buffer.AsMemory(read), token);
                if (n == 0)
                {
                    if (read == 0 && allowEnd)
                    {
                        return false;
                    }
                    throw new EndOfStreamException("Pipe closed inside a frame");
                }
                read += n;
            }
            return true;
        }
    }
}
