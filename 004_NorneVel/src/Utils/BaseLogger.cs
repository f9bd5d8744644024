/*
 * Shared logging for named subclasses. All sinks and the on/off switch are static, so one
 * SetLoggerMethod call redirects every logger instance. Each write first hands the message to the
 * optional trace capture. Then, unless gated off, it formats the message and sends it to the
 * error, warning or general sink, with the general sink as the fallback.
 */
using System;
using System.Runtime.CompilerServices;

namespace NorneVel.Utils
{
    public class BaseLogger
    {
        protected string LoggerName = "";
        private static Action<string>? _errorLogger = null;
        private static Action<string>? _warnLogger = null;
        /// <summary>
        /// Receives every message with its severity and a send flag before any gating, so traces
        /// are captured even while logs are off.
        /// </summary>
        private static Action<LogSeverity, string, bool>? _captureTrace = null;

        public static bool AreLogsActive { get; private set; } = true;

        private static Action<string> _loggingMethod = Console.WriteLine;

        public static void SetLogsActive(bool isActive)
        {
            AreLogsActive = isActive;
        }

        /// <summary>
        /// Replaces all four sinks at once. An omitted optional argument resets that sink to null,
        /// so a call with only loggingMethod drops an error or warning sink set earlier.
        /// </summary>
        public static void SetLoggerMethod(
            Action<string> loggingMethod,
            Action<string>? errorLogger = null,
            Action<string>? warnLogger = null,
            Action<LogSeverity, string, bool>? captureTrace = null
        )
        {
            _loggingMethod = loggingMethod;
            _errorLogger = errorLogger;
            _warnLogger = warnLogger;
            _captureTrace = captureTrace;
        }

        public void Log(
            string message,
            bool allowInProd = false
        )
        {
            _captureTrace?.Invoke(LogSeverity.Debug, message ?? string.Empty, false);

            // Debug output is skipped when logs are off unless allowInProd is true; the trace call
            // above has already run.
            if (!AreLogsActive && !allowInProd)
            {
                return;
            }

            // With LoggerName "PIP" and message "ready", this writes "[PIP] -> ready".
            string fullMessage = $"[{LoggerName}] -> {message}";
            _loggingMethod(fullMessage);
        }

        /// <summary>
        /// isHandled only tells the reader that the caller has dealt with the condition logged;
        /// it does not change the output.
        /// </summary>
        public void LogWithFunctionName(
            string? message,
            [CallerMemberName] string callerFunction = "",
            bool allowInProd = false,
            bool isHandled = false
        )
        {
            // callerFunction is filled with the calling member's name when omitted, so allowInProd
            // has to be passed by name. The output starts with "[Method]" instead of LoggerName.
            _captureTrace?.Invoke(LogSeverity.Debug, message ?? string.Empty, false);

            if (!AreLogsActive && !allowInProd)
            {
                return;
            }

            string fullMessage = $"[Method] -> {callerFunction} - {message}";
            _loggingMethod(fullMessage);
        }

        public void ErrorWithFunctionName(Exception exception, bool sendTrace = false, [CallerMemberName] string callerFunction = "")
        {
            // Errors are never gated by AreLogsActive; a null exception throws when its Message is
            // read.
            _captureTrace?.Invoke(LogSeverity.Error, exception.Message, sendTrace);

            string fullMessage = $"{callerFunction} - {exception.Message} \nTRACE: {exception.StackTrace}";

            (_errorLogger ?? _loggingMethod)(fullMessage);
        }

        public void Error(Exception exception, bool sendTrace = false)
        {
            _captureTrace?.Invoke(LogSeverity.Error, exception.Message, sendTrace);

            string fullMessage = $"[EXCEPTION] - {exception.Message} \nTRACE: {exception.StackTrace}";

            (_errorLogger ?? _loggingMethod)(fullMessage);
        }

        public void Error(string message, bool sendTrace = false, bool isHandled = false)
        {
            _captureTrace?.Invoke(LogSeverity.Error, message, sendTrace);

            string fullMessage = $"[ERROR] - {message}";

            (_errorLogger ?? _loggingMethod)(fullMessage);
        }

        public void Warn(string message)
        {
            _captureTrace?.Invoke(LogSeverity.Warning, message, false);

            // Warnings have no allowInProd override: when logs are off, only the trace capture
            // sees them.
            if (!AreLogsActive)
            {
                return;
            }

            var fullMessage = $"[WARN] - {message}";

            (_warnLogger ?? _loggingMethod)(fullMessage);
        }

        public void WarnWithFunctionName(string message, [CallerMemberName] string callerFunction = "")
        {
            _captureTrace?.Invoke(LogSeverity.Warning, message, false);

            if (!AreLogsActive)
            {
                return;
            }

            string fullMessage = $"[WARN] - {callerFunction} - {message}";

            (_warnLogger ?? _loggingMethod)(fullMessage);
        }
    }
}
