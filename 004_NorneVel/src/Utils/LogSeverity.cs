namespace NorneVel.Utils
{
    /// <summary>
    /// Severity handed to the trace-capture hook set through BaseLogger.SetLoggerMethod.
    /// </summary>
    public enum LogSeverity
    {
        Debug,
        Warning,
        Error
    }
}
