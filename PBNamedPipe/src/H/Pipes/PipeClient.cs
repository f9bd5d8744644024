using System;
using System.Collections.Generic;
using System.IO.Pipes;
using System.Threading;
using System.Threading.Tasks;
using PBNamedPipe.H.Pipes.Args;
using PBNamedPipe.Model;

namespace PBNamedPipe.H.Pipes
{
    /// <summary>
    /// Named-pipe client that keeps connecting: it waits for the server, reads until the server
    /// goes away, then connects again, until StopClient. Messages written while not connected are
    /// kept (up to MaxPendingMessages) and sent on the next connect.
    /// </summary>
    public sealed class PipeClient
    {
        private const int MaxPendingMessages = 1000;
        private static readonly TimeSpan ReconnectDelay = TimeSpan.FromMilliseconds(500);

        public string PipeName { get; }
        public event EventHandler<ConnectionEventArgs<PipeMessage>> Connected;
        public event EventHandler<ConnectionEventArgs<PipeMessage>> Disconnected;
        public event EventHandler<ConnectionMessageEventArgs<PipeMessage>> MessageReceived;
        public event Action<Exception> ExceptionOccurred;

        private readonly string _serverName;
        private readonly List<PipeMessage> _pending = new List<PipeMessage>();
        private readonly object _pendingLock = new object();
        private CancellationTokenSource _cts;
        private volatile NamedPipeClientStream _stream;
        private volatile PipeConnection _connection;

        public PipeClient(string pipeName, string serverName = ".")
        {
            PipeName = pipeName;
            _serverName = serverName;
        }

        public bool IsConnected => _connection != null;

        public void Start()
        {
            _cts = new CancellationTokenSource();
            var token = _cts.Token;
            _ = Task.Run(() => RunAsync(token));
        }

        private async Task RunAsync(CancellationToken token)
        {
            while (!token.IsCancellationRequested)
            {
                var stream = new NamedPipeClientStream(_serverName, PipeName, PipeDirection.InOut, PipeOptions.Asynchronous);
                _stream = stream;
                var connected = false;
                try
                {
                    await stream.ConnectAsync(token);
                    var connection = new PipeConnection(stream);
                    lock (_pendingLock)
                    {
                        foreach (var message in _pending)
                        {
                            connection.Write(message);
                        }
                        _pending.Clear();
                        _connection = connection;
                    }
                    connected = true;
                    Connected?.Invoke(this, new ConnectionEventArgs<PipeMessage>(PipeName));
                    await connection.ReadLoopAsync(
                        message => MessageReceived?.Invoke(this, new ConnectionMessageEventArgs<PipeMessage>(PipeName, message)),
                        e => ExceptionOccurred?.Invoke(e), token);
                }
                catch (Exception e)
                {
                    if (!PipeConnection.IsClosedPipe(e))
                    {
                        ExceptionOccurred?.Invoke(e);
                    }
                }
                finally
                {
                    _connection = null;
                    stream.Dispose();
                }
                if (token.IsCancellationRequested)
                {
                    return;
                }
                if (connected)
                {
                    Disconnected?.Invoke(this, new ConnectionEventArgs<PipeMessage>(PipeName));
                }
                try
                {
                    await Task.Delay(ReconnectDelay, token);
                }
                catch (OperationCanceledException)
                {
                    return;
                }
            }
        }

        public void Write(PipeMessage message)
        {
            PipeConnection connection;
            lock (_pendingLock)
            {
                connection = _connection;
                if (connection == null)
                {
                    if (_pending.Count < MaxPendingMessages)
                    {
                        _pending.Add(message);
                    }
                    return;
                }
            }
            connection.Write(message);
        }

        public void StopClient()
        {
            _cts?.Cancel();
            _stream?.Dispose();
        }
    }
}
