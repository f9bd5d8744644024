/*
 * A single lazily created BaseLogger whose Log lines carry the "PIP" name; it shares the static
 * sinks and switch.
 */
using System;

namespace NorneVel.Utils
{
    public class PipeLogger : BaseLogger
    {
        private PipeLogger()
        {
            LoggerName = "PIP";
        }

        private static readonly Lazy<PipeLogger> SingleInstance = new Lazy<PipeLogger>(() =>
        {
            return new PipeLogger();
        });

        public static PipeLogger Instance => SingleInstance.Value;
    }
}
