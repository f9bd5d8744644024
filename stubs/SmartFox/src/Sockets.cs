// Stand-in for the SmartFox client library (Sfs2X): Sfs2X.Core.Sockets (the socket layer the engine
// writes through, and its default plain TCP implementation).
using System;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Sfs2X.Core.Sockets
{
    public delegate void ConnectionDelegate();

    public delegate void DisconnectionDelegate(string reason);

    public delegate void OnDataDelegate(byte[] msg);

    public delegate void OnStringDataDelegate(string msg);

    public delegate void OnErrorDelegate(string msg, SocketError se);

    public interface ISocketLayer
    {
        bool IsConnected { get; }
        bool RequiresConnection { get; }
        ConnectionDelegate OnConnect { get; set; }
        DisconnectionDelegate OnDisconnect { get; set; }
        OnDataDelegate OnData { get; set; }
        OnStringDataDelegate OnStringData { get; set; }
        OnErrorDelegate OnError { get; set; }
        void Connect(string host, int port);
        void Disconnect();
        void Disconnect(string reason);
        void Kill();
        void Write(byte[] data);
        void Write(string data);
    }

    /// <summary>
    /// Plain TCP: connects and reads on background threads. Whoever claims the connection first
    /// (reader on end of stream, Disconnect or Kill) closes it; only the reader and Disconnect report.
    /// </summary>
    internal sealed class TcpSocketLayer : ISocketLayer
    {
        private TcpClient client;
        private NetworkStream stream;
        private int claimed = 1;
        private readonly object writeLock = new object();

        public bool IsConnected => Volatile.Read(ref claimed) == 0 && (client?.Connected ?? false);
        public bool RequiresConnection => true;
        public ConnectionDelegate OnConnect { get; set; }
        public DisconnectionDelegate OnDisconnect { get; set; }
        public OnDataDelegate OnData { get; set; }
        public OnStringDataDelegate OnStringData { get; set; }
        public OnErrorDelegate OnError { get; set; }

        public void Connect(string host, int port)
        {
            if (IsConnected) return;
            new Thread(() =>
            {
                try
                {
                    var tcp = new TcpClient { NoDelay = true };
                    tcp.Connect(host, port);
                    client = tcp;
                    stream = tcp.GetStream();
                    Volatile.Write(ref claimed, 0);
                }
                catch (SocketException ex)
                {
                    OnError?.Invoke(ex.Message, ex.SocketErrorCode);
                    return;
                }
                catch (Exception ex)
                {
                    OnError?.Invoke(ex.Message, SocketError.SocketError);
                    return;
                }

                OnConnect?.Invoke();
                new Thread(ReadLoop) { IsBackground = true, Name = "Sfs2X socket reader" }.Start();
            }) { IsBackground = true, Name = "Sfs2X socket connect" }.Start();
        }

        public void Disconnect()
        {
            Disconnect("Client disconnect");
        }

        public void Disconnect(string reason)
        {
            if (TryClaim()) Close();
            OnDisconnect?.Invoke(reason);
        }

        public void Kill()
        {
            if (TryClaim()) Close();
        }

        public void Write(byte[] data)
        {
            if (Volatile.Read(ref claimed) != 0) return;
            try
            {
                lock (writeLock)
                {
                    stream.Write(data, 0, data.Length);
                    stream.Flush();
                }
            }
            catch (Exception)
            {
                // The reader sees the broken stream and reports the disconnect.
                Close();
            }
        }

        public void Write(string data)
        {
            Write(Encoding.UTF8.GetBytes(data));
        }

        private void ReadLoop()
        {
            var buffer = new byte[4096];
            try
            {
                while (true)
                {
                    var read = stream.Read(buffer, 0, buffer.Length);
                    if (read <= 0) break;
                    var data = new byte[read];
                    Buffer.BlockCopy(buffer, 0, data, 0, read);
                    OnData?.Invoke(data);
                }
            }
            catch (Exception)
            {
                // A read broken by a close ends the connection like an end of stream.
            }

            if (TryClaim())
            {
                Close();
                OnDisconnect?.Invoke(null);
            }
        }

        private bool TryClaim()
        {
            return Interlocked.Exchange(ref claimed, 1) == 0;
        }

        private void Close()
        {
            try { stream?.Dispose(); } catch { }
            try { client?.Dispose(); } catch { }
        }
    }
}
