/*
 * StartPipeClient builds a PipeClient for the given pipe name, wires its events and starts it, and
 * every later SendMessageToPipe writes through that client. On connect and on disconnect the
 * handler is told first and the subclass hook runs after it. Received messages go straight to the
 * handler's ProcessMessage, while client exceptions are only logged. A send made before
 * StartPipeClient is dropped with an error log rather than thrown.
 */
using System;
using System.Collections.Generic;
using NorneVel.Models;
using NorneVel.Utils;
using PBNamedPipe.H.Pipes;
using PBNamedPipe.Model;

namespace PBNamedPipe
{
    /// <summary>
    /// Base of a pipe client (the bridge's side of the lobby pipe, a table's side of its table
    /// pipe): connects to the named server, keeps reconnecting, and hands messages to the handler.
    /// </summary>
    public abstract class ClientPipeManager
    {
        protected PipeClient _pipeClient;
        protected ConnectionParams _connectionParams;

        protected virtual void OnConnectedToServer()
        {
        }

        protected virtual void OnClientDisconnected()
        {
        }

        /// <summary>
        /// A client already running for this manager is stopped first.
        /// </summary>
        public void StartPipeClient(ConnectionParams connectionParams, IPipeMessageHandler pipeMessageHandler, string pipeName)
        {
            _pipeClient?.StopClient();
            _connectionParams = connectionParams;
            // The event lambdas capture this call's pipeName and pipeMessageHandler, so each
            // client reports to the handler it was started with.
            var client = new PipeClient(pipeName);
            client.Connected += (_, _) =>
            {
                PipeLogger.Instance.LogWithFunctionName($"Connected to pipe {pipeName}");
                pipeMessageHandler.OnConnected();
                OnConnectedToServer();
            };
            client.Disconnected += (_, _) =>
            {
                PipeLogger.Instance.LogWithFunctionName($"Disconnected from pipe {pipeName}");
                pipeMessageHandler.OnDisconnected();
                OnClientDisconnected();
            };
            client.MessageReceived += (_, args) => pipeMessageHandler.ProcessMessage(args.Message);
            client.ExceptionOccurred += exception => PipeLogger.Instance.Error(exception);
            _pipeClient = client;
            client.Start();
        }

        /// <summary>
        /// With data left at null, the message carries only its event name.
        /// </summary>
        public void SendMessageToPipe(string eventName, Dictionary<string, object> data = null)
        {
            SendMessageToPipe(new PipeMessage { EventName = eventName, Data = data });
        }

        public void SendMessageToPipe(PipeMessage message)
        {
            // Write failures are logged here and never reach the caller, so a failed send looks
            // like a successful one.
            try
            {
                if (_pipeClient == null)
                {
                    PipeLogger.Instance.Error($"Pipe client not started, dropped {message.EventName}");
                    return;
                }
                _pipeClient.Write(message);
            }
            catch (Exception e)
            {
                PipeLogger.Instance.ErrorWithFunctionName(e);
            }
        }
    }
}
