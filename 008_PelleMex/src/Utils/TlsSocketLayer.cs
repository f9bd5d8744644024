/*
 * Implements the Sfs2X ISocketLayer over a TCP connection wrapped in TLS. Connect starts a
 * background thread that connects, authenticates and calls Start. Start publishes a Connection
 * object and starts a reader thread, which passes each received chunk to OnData. The shared
 * _connection field decides teardown: whichever path first swaps it to null through TryClaim
 * closes that connection, and for the read-end and read-failure paths it also reports the
 * disconnect, once.
 */
using System;
using System.IO;
using System.Net.Security;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using NorneVel.Utils;
using Sfs2X.Core.Sockets;

namespace PelleMex.Utils
{
    internal sealed class TlsSocketLayer : ISocketLayer
    {
        private const int ReadBufferSize = 4096;
        private readonly string _tlsServerName;
        private Connection _connection;
        private Thread _connectThread;
        private Thread _readerThread;

        public TlsSocketLayer(string tlsServerName)
        {
            _tlsServerName = tlsServerName;
        }

        /// <summary>
        /// Is true only while a published connection's socket reports connected. It is false before
        /// Start and after a claim clears the field.
        /// </summary>
        public bool IsConnected => _connection?.Client?.Connected ?? false;

        public bool RequiresConnection => true;

        public ConnectionDelegate OnConnect { get; set; }

        public DisconnectionDelegate OnDisconnect { get; set; }

        public OnDataDelegate OnData { get; set; }

        public OnStringDataDelegate OnStringData { get; set; }

        public OnErrorDelegate OnError { get; set; }

        public void Connect(string host, int port)
        {
            if (IsConnected)
            {
                return;
            }

            _connectThread = new Thread(() => ConnectOnThread(host, port))
            {
                IsBackground = true,
                Name = "SFS TLS socket connect"
            };
            _connectThread.Start();
        }

        public void Disconnect()
        {
            Disconnect("Client disconnect");
        }

        /// <summary>
        /// Only a caller that wins TryClaim closes the connection, but OnDisconnect still fires
        /// with the given reason when nothing was open or another path already claimed it.
        /// </summary>
        public void Disconnect(string reason)
        {
            var connection = Volatile.Read(ref _connection);
            if (connection != null && TryClaim(connection))
            {
                Close(connection);
            }

            OnDisconnect?.Invoke(reason);
        }

        /// <summary>
        /// Does the same teardown as Disconnect but raises no callback.
        /// </summary>
        public void Kill()
        {
            var connection = Volatile.Read(ref _connection);
            if (connection != null && TryClaim(connection))
            {
                Close(connection);
            }
        }

        public void Write(byte[] data)
        {
            var connection = Volatile.Read(ref _connection);
            if (connection == null)
            {
                return;
            }

            try
            {
                // A lock per connection keeps one caller's bytes from interleaving with another's
                // when several threads write.
                lock (connection.WriteLock)
                {
                    connection.Stream.Write(data, 0, data.Length);
                    connection.Stream.Flush();
                }
            }
            catch (Exception ex)
            {
                var message = $"TLS socket write failed: {ex.Message}";
                // The error is logged only if this connection is still the current one. If it was
                // already claimed or replaced, it is logged as a warning instead.
                if (Volatile.Read(ref _connection) == connection)
                {
                    SeldeFen.Instance.Error(message);
                }
                else
                {
                    SeldeFen.Instance.Warn(message);
                }
                Close(connection);
            }
        }

        public void Write(string data)
        {
            Write(Encoding.UTF8.GetBytes(data));
        }

        private void ConnectOnThread(string host, int port)
        {
            TcpClient client = null;
            SslStream ssl = null;
            try
            {
                client = new TcpClient { NoDelay = true };
                client.Connect(host, port);
                ssl = new SslStream(client.GetStream(), false);
                // Validates the certificate against the name given to the constructor, not against
                // the host passed to Connect.
                ssl.AuthenticateAsClient(_tlsServerName);
                Start(client, ssl);
            }
            catch (SocketException ex)
            {
                // Disposes the partly built client and stream before OnError. _connection is never
                // set on this path.
                DisposeFailedConnect(client, ssl);
                HandleConnectFailure($"TLS socket connection failed: {ex.Message}", ex.SocketErrorCode);
            }
            catch (Exception ex)
            {
                DisposeFailedConnect(client, ssl);
                HandleConnectFailure($"TLS socket connection failed: {ex.Message}", SocketError.SocketError);
            }
        }

        private static void DisposeFailedConnect(TcpClient client, SslStream ssl)
        {
            try
            {
                ssl?.Dispose();
            }
            catch
            {
            }

            try
            {
                client?.Dispose();
            }
            catch
            {
            }
        }

        internal void Start(TcpClient client, Stream stream)
        {
            var connection = new Connection(client, stream);
            // Publishes the connection before OnConnect, so a handler that calls Write already
            // finds it.
            Volatile.Write(ref _connection, connection);

            OnConnect?.Invoke();

            _readerThread = new Thread(() => ReadLoop(connection))
            {
                IsBackground = true,
                Name = "SFS TLS socket reader"
            };
            _readerThread.Start();
        }

        private void ReadLoop(Connection connection)
        {
            var buffer = new byte[ReadBufferSize];
            try
            {
                // The loop ends once the field no longer holds this connection, so a claimed or
                // replaced connection stops reading after its current Read returns.
                while (Volatile.Read(ref _connection) == connection)
                {
                    var bytesRead = connection.Stream.Read(buffer, 0, buffer.Length);
                    // A Read that returns zero means the peer closed the stream.
                    if (bytesRead <= 0)
                    {
                        break;
                    }

                    // Copies the chunk into a new array of exactly the bytes read, for example 100
                    // bytes gives a 100-byte array, so the array passed to OnData does not share
                    // the reused 4096-byte buffer.
                    var data = new byte[bytesRead];
                    Buffer.BlockCopy(buffer, 0, data, 0, bytesRead);
                    OnData?.Invoke(data);
                }

                HandleDisconnect(connection, "Connection closed");
            }
            catch (IOException ex)
            {
                // IO errors count as an ordinary close. Any other exception takes the path that
                // also raises OnError.
                HandleDisconnect(connection, $"Connection closed: {ex.Message}");
            }
            catch (Exception ex)
            {
                HandleFailureWhileConnected(connection, $"TLS socket read failed: {ex.Message}");
            }
        }

        private void HandleConnectFailure(string message, SocketError socketError)
        {
            SeldeFen.Instance.Error(message);
            OnError?.Invoke(message, socketError);
        }

        private void HandleFailureWhileConnected(Connection connection, string message)
        {
            // If the claim is lost, another path already owns this connection, so nothing is
            // logged or raised a second time.
            if (!TryClaim(connection))
            {
                return;
            }

            SeldeFen.Instance.Error(message);
            Close(connection);
            // Raises OnError first, then OnDisconnect with a null reason.
            OnError?.Invoke(message, SocketError.SocketError);
            ReportDisconnect(message);
        }

        private void HandleDisconnect(Connection connection, string message)
        {
            if (!TryClaim(connection))
            {
                return;
            }

            Close(connection);
            ReportDisconnect(message);
        }

        private bool TryClaim(Connection connection)
        {
            // Atomically sets the field to null only if it still holds this connection, so exactly
            // one caller gets true for each connection.
            return Interlocked.CompareExchange(ref _connection, null, connection) == connection;
        }

        private void ReportDisconnect(string message)
        {
            SeldeFen.Instance.LogWithFunctionName($"TLS socket closed: {message}", "ReportDisconnect");
            OnDisconnect?.Invoke(null);
        }

        /// <summary>
        /// Guards each dispose on its own, so a failing stream dispose still lets the socket close.
        /// </summary>
        private static void Close(Connection connection)
        {
            try
            {
                connection.Stream.Dispose();
            }
            catch
            {
            }

            try
            {
                connection.Client?.Close();
            }
            catch
            {
            }
        }

        private sealed class Connection
        {
            public readonly TcpClient Client;
            public readonly Stream Stream;
            /// <summary>
            /// A new connection gets its own lock, so it never waits on writes to an older one.
            /// </summary>
            public readonly object WriteLock = new object();

            public Connection(TcpClient client, Stream stream)
            {
                Client = client;
                Stream = stream;
            }
        }
    }
}
