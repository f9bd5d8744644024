/*
 * A single lazily created BaseLogger named "SFS", which SafeConvertToClassType uses to report
 * parse failures; it shares the static sinks.
 */
using System;

namespace NorneVel.Utils
{
    public class SeldeFen : BaseLogger
    {
        private SeldeFen()
        {
            LoggerName = "SFS";
        }

        private static readonly Lazy<SeldeFen> SingleInstance = new Lazy<SeldeFen>(() =>
        {
            return new SeldeFen();
        });

        public static SeldeFen Instance => SingleInstance.Value;
    }
}
