using System;
using System.IO;
using System.IO.Pipes;
using System.Threading;
using System.Threading.Tasks;
using PBNamedPipe.H.Pipes.Messaging;
using PBNamedPipe.Model;

namespace PBNamedPipe.H.Pipes
{
    /// <summary>
    /// One connected pipe stream: a read loop that hands each message on, and writes serialized
    /// one at a time.
    /// </summary>
    internal sealed class PipeConnection
    {
        private readonly PipeStream _stream;
        private readonly object _writeLock = new object();

        public PipeConnection(PipeStream stream)
        {
            _stream = stream;
        }

        /// <summary>
        /// Returns when the other side closes the pipe or the token is cancelled. A message that
        /// cannot be parsed, or whose handler throws, goes to onMessageError and reading goes on.
        /// </summary>
        public async Task ReadLoopAsync(Action<PipeMessage> onMessage, Action<Exception> onMessageError, CancellationToken token)
        {
            while (!token.IsCancellationRequested)
            {
                var json = await PipeMessageFormatter.ReadFrameAsync(_stream, token);
                if (json == null)
                {
                    return;
                }
                try
                {
                    onMessage(PipeMessageFormatter.Deserialize(json));
                }
                catch (Exception e)
                {
                    onMessageError(e);
                }
            }
        }

        public void Write(PipeMessage message)
        {
            var frame = PipeMessageFormatter.Serialize(message);
            lock (_writeLock)
            {
                _stream.Write(frame, 0, frame.Length);
                _stream.Flush();
            }
        }

        public static bool IsClosedPipe(Exception e)
        {
            return e is OperationCanceledException || e is IOException || e is ObjectDisposedException;
        }
    }
}
