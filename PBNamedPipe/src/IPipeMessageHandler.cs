using PBNamedPipe.Model;

namespace PBNamedPipe
{
    /// <summary>
    /// Receiver of a pipe client's events. All three are called on the client's read thread.
    /// </summary>
    public interface IPipeMessageHandler
    {
        void OnConnected();
        void OnDisconnected();
        void ProcessMessage(PipeMessage pipeMessage);
    }
}
