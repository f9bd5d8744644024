using Newtonsoft.Json;

namespace PBNamedPipe.Model
{
    /// <summary>
    /// One message on a pipe. After a read, a JSON object in Data arrives as a
    /// Dictionary&lt;string, object&gt; whose nested objects are JObjects and nested arrays JArrays.
    /// </summary>
    public class PipeMessage
    {
        public string EventName { get; set; }
        public string RequestId { get; set; }
        public object Data { get; set; }

        public override string ToString()
        {
            return JsonConvert.SerializeObject(this);
        }
    }
}
