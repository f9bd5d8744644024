using System.Collections.Generic;
using PBNamedPipe;
using PBNamedPipe.Model;

namespace PBClient
{
    /// <summary>
    /// The table's side of its pipe to the bridge: every outgoing request goes through here.
    /// </summary>
    public class UnityPipeManager : ClientPipeManager
    {
        public static UnityPipeManager Instance { get; } = new UnityPipeManager();

        private UnityPipeManager()
        {
        }

        /// <summary>
        /// A server request for the room: the bridge's connector sends Data["request_data"] as the
        /// request's JSON data under the command name.
        /// </summary>
        public void SendSfsMessageViaPipe<T>(string roomName, string cmd, T data)
        {
            SendMessageToPipe(new PipeMessage
            {
                EventName = "send_extension_event_to_connector",
                RequestId = cmd,
                Data = new Dictionary<string, object> { { "request_data", data } },
            });
        }

        public void StopUnityPipeClient()
        {
            _pipeClient?.StopClient();
        }
    }
}
