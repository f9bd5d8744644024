using NorneVel.Models;
using PBNamedPipe;

namespace PBClient
{
    /// <summary>
    /// Starts the table client's side of the pipe: UI events go to the given handler, pipe
    /// messages to the pipe handler.
    /// </summary>
    public class PBClientApplication
    {
        public static PBClientApplication Instance { get; } = new PBClientApplication();

        private PBClientApplication()
        {
        }

        public void Init(ConnectionParams connectionParams, string pipeName, IPipeMessageHandler pipeMessageHandler, IUiEventHandler uiEventHandler)
        {
            ClientEventHandler.SetUiEventHandler(uiEventHandler);
            UnityPipeManager.Instance.StartPipeClient(connectionParams, pipeMessageHandler, pipeName);
        }
    }
}
