using System;

namespace PBNamedPipe.H.Pipes.Args
{
    public class ConnectionEventArgs<T> : EventArgs
    {
        public string PipeName { get; }

        public ConnectionEventArgs(string pipeName)
        {
            PipeName = pipeName;
        }
    }

    public class ConnectionMessageEventArgs<T> : ConnectionEventArgs<T>
    {
        public T Message { get; }

        public ConnectionMessageEventArgs(string pipeName, T message) : base(pipeName)
        {
            Message = message;
        }
    }
}
