// Stand-in for the SmartFox client library (Sfs2X): Sfs2X.Logging (the client's own trace).
using System;

namespace Sfs2X.Logging
{
    public enum LogLevel
    {
        DEBUG = 100,
        INFO = 200,
        WARN = 300,
        ERROR = 400
    }

    public class Logger
    {
        public bool EnableConsoleTrace { get; set; } = true;
        public LogLevel LoggingLevel { get; set; } = LogLevel.INFO;

        internal void Log(LogLevel level, string message)
        {
            if (EnableConsoleTrace && level >= LoggingLevel)
            {
                Console.WriteLine($"[Sfs2X {level}] {message}");
            }
        }
    }
}
