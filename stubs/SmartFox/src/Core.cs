// Stand-in for the SmartFox client library (Sfs2X): Sfs2X.Core (events, listeners, the engine's in/out threads).
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;

namespace Sfs2X.Core
{
    public delegate void EventListenerDelegate(BaseEvent evt);

    public class BaseEvent
    {
        internal BaseEvent(string type, Dictionary<string, object> parameters)
        {
            Type = type;
            Params = parameters;
        }

        /// <summary>
        /// Type is internal here, while the real BaseEvent exposes the event type publicly.
        /// </summary>
        internal string Type { get; }

        public IDictionary<string, object> Params { get; set; }
    }

    public class SFSEvent : BaseEvent
    {
        /// <summary>
        /// Only these event types are declared here; the real SFSEvent defines many more.
        /// </summary>
        public static readonly string CONNECTION = "connection";
        public static readonly string CONNECTION_LOST = "connectionLost";
        public static readonly string CONNECTION_RETRY = "connectionRetry";
        public static readonly string CONNECTION_RESUME = "connectionResume";
        public static readonly string CRYPTO_INIT = "cryptoInit";
        public static readonly string SOCKET_ERROR = "socketError";
        public static readonly string LOGIN = "login";
        public static readonly string LOGIN_ERROR = "loginError";
        public static readonly string LOGOUT = "logout";
        public static readonly string ROOM_JOIN = "roomJoin";
        public static readonly string ROOM_JOIN_ERROR = "roomJoinError";
        public static readonly string USER_EXIT_ROOM = "userExitRoom";
        public static readonly string EXTENSION_RESPONSE = "extensionResponse";
        public static readonly string PING_PONG = "pingPong";

        internal SFSEvent(string type, Dictionary<string, object> parameters) : base(type, parameters)
        {
        }
    }

    /// <summary>
    /// Two pump threads: "in" handles what the server sent (and so dispatches events), "out" writes
    /// queued requests to the socket. Both run while <c>running</c> is set and exit within one poll
    /// interval after it is cleared.
    /// </summary>
    public class ThreadManager
    {
        private const int PollMs = 50;
        private volatile bool running;
        private Thread inThread;
        private Thread outThread;
        private readonly BlockingCollection<Action> inQueue = new BlockingCollection<Action>();
        private readonly BlockingCollection<byte[]> outQueue = new BlockingCollection<byte[]>();
        private readonly Action<byte[]> writer;

        internal ThreadManager(Action<byte[]> writer)
        {
            this.writer = writer;
        }

        internal bool IsRunning => running;

        internal void Start()
        {
            lock (this)
            {
                if (running) return;
                while (inQueue.TryTake(out _)) { }
                while (outQueue.TryTake(out _)) { }
                running = true;
                inThread = new Thread(InLoop) { IsBackground = true, Name = "Sfs2X in" };
                outThread = new Thread(OutLoop) { IsBackground = true, Name = "Sfs2X out" };
                inThread.Start();
                outThread.Start();
            }
        }

        internal void Stop()
        {
            running = false;
        }

        internal void EnqueueIn(Action action)
        {
            inQueue.Add(action);
        }

        internal void EnqueueOut(byte[] data)
        {
            outQueue.Add(data);
        }

        private void InLoop()
        {
            while (running)
            {
                if (inQueue.TryTake(out var action, PollMs))
                {
                    action();
                }
            }
        }

        private void OutLoop()
        {
            while (running)
            {
                if (outQueue.TryTake(out var data, PollMs))
                {
                    writer(data);
                }
            }
        }
    }
}
