using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using NorneVel.Models;
using NorneVel.Utils;
using PBNamedPipe.H.Pipes;
using PBNamedPipe.H.Pipes.Args;
using PBNamedPipe.Model;

namespace PBNamedPipe
{
    /// <summary>
    /// messageType is one of BasePipeManager's message types; errorMessage is set for
    /// "exception_occurred" and "exception_occurred_on_message".
    /// </summary>
    public delegate void PipeConnectionCallback(ConnectionParams connectionParams, string messageType,
        ConnectionEventArgs<PipeMessage> args, ConnectionMessageEventArgs<PipeMessage> messageArgs, string errorMessage);

    /// <summary>
    /// The bridge's pipe server for one table. Callbacks carry the connection params current at
    /// the time of the event, so a table renamed by SetConnectionParams reports under its new room.
    /// </summary>
    public class BasePipeManager
    {
        public const string Started = "started";
        public const string MessageReceived = "message_received";
        public const string ExceptionOccurredOnMessage = "exception_occurred_on_message";
        public const string Connected = "connected";
        public const string Disconnected = "disconnected";
        /// <summary>
        /// The server itself failed (for example its name is taken); GetError reports it.
        /// </summary>
        public const string ExceptionOccurred = "exception_occurred";
        public const string ExtensionEvent = "extension_event";

        private PipeServer _server;
        private volatile ConnectionParams _connectionParams;
        private TableOpenParams _tableOpenParams;
        private volatile bool _isClientConnected;
        private string _pipeName;

        public void SetTableOpenParams(TableOpenParams tableOpenParams)
        {
            _tableOpenParams = tableOpenParams;
        }

        public TableOpenParams GetTableOpenParams()
        {
            return _tableOpenParams;
        }

        public void SetConnectionParams(ConnectionParams connectionParams)
        {
            _connectionParams = connectionParams;
        }

        public string GetPipeName()
        {
            return _pipeName;
        }

        public void SetClientConnected(bool isConnected)
        {
            _isClientConnected = isConnected;
        }

        public bool IsClientConnected()
        {
            return _isClientConnected;
        }

        /// <summary>
        /// Reports "started" once the pipe accepts clients, or "exception_occurred" with the
        /// exception's message when it cannot be created; both before this returns.
        /// </summary>
        public void InitServer(ConnectionParams connectionParams, PipeConnectionCallback callback, string pipeName)
        {
            _connectionParams = connectionParams;
            _pipeName = pipeName;
            var server = new PipeServer(pipeName);
            server.ClientConnected += (_, args) => callback(_connectionParams, Connected, args, null, null);
            server.ClientDisconnected += (_, args) => callback(_connectionParams, Disconnected, args, null, null);
            server.MessageReceived += (_, args) => callback(_connectionParams, MessageReceived, args, args, null);
            server.ExceptionOccurred += exception => callback(_connectionParams, ExceptionOccurredOnMessage, null, null, exception.Message);
            _server = server;
            try
            {
                server.Start();
            }
            catch (Exception e)
            {
                callback(_connectionParams, ExceptionOccurred, null, null, e.Message);
                return;
            }
            callback(_connectionParams, Started, null, null, null);
        }

        /// <summary>
        /// The error text of a failed server, or null for every other message type.
        /// </summary>
        public static string GetError(string messageType, string errorMessage)
        {
            return messageType == ExceptionOccurred ? errorMessage ?? "Pipe server error" : null;
        }

        public Task StopServer()
        {
            return _server?.StopAsync() ?? Task.CompletedTask;
        }

        /// <summary>
        /// Dropped (and logged) while no table client is connected.
        /// </summary>
        public void SendMessageToPipe(string eventName, Dictionary<string, object> data)
        {
            Send(new PipeMessage { EventName = eventName, Data = data });
        }

        /// <summary>
        /// Sent as "extension_event" with RequestId = Cmd and Data = {Cmd, BeanData, RoomName}.
        /// </summary>
        public void SendExtensionMessageToTableViaPipe(CmdBean cmdBean)
        {
            Send(new PipeMessage
            {
                EventName = ExtensionEvent,
                RequestId = cmdBean.Cmd,
                Data = new Dictionary<string, object>
                {
                    { nameof(CmdBean.Cmd), cmdBean.Cmd },
                    { nameof(CmdBean.BeanData), cmdBean.BeanData },
                    { nameof(CmdBean.RoomName), cmdBean.RoomName },
                },
            });
        }

        private void Send(PipeMessage message)
        {
            try
            {
                if (_server == null || !_server.IsConnected)
                {
                    PipeLogger.Instance.Log($"No table client on pipe {_pipeName}, dropped {message.EventName}");
                    return;
                }
                _server.Write(message);
            }
            catch (Exception e)
            {
                PipeLogger.Instance.ErrorWithFunctionName(e);
            }
        }
    }
}
