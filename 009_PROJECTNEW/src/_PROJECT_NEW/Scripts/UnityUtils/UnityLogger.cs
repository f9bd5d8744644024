/*
 * Writes log lines to Unity's console with a timestamp prefix and maps log severities onto Sentry
 * breadcrumbs or events. The logger is a lazily created singleton. InitLogger hands BaseLogger the
 * active flag, the three console writers and the Sentry mapper as delegates. The IGameLogger
 * members forward to BaseLogger.
 */
using System;
using ElveFen.Contracts;
using NorneVel.Utils;
using Sentry;
using UnityEngine;

namespace _PROJECT_NEW.Scripts.UnityUtils
{
    public class UnityLogger : BaseLogger, IGameLogger
    {
        #region SINGLETON
        private static UnityLogger _instance = null;

        UnityLogger()
        {
            LoggerName = "UNITY";
        }
        /// <summary>
        /// Created on first access and reused afterwards.
        /// </summary>
        public static UnityLogger Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new UnityLogger();
                }
                return _instance;
            }
        }
        #endregion
        
        public void SendException(Exception exception)
        {
            // Inside the class this Log call binds to the private Log(string) overload, so the
            // message and stack trace go straight to Unity's console before the exception reaches
            // GameUtils.SendException.
            Log($"Custom Exception{exception.Message} \nTRACE: {exception.StackTrace}");
            GameUtils.SendException(exception);
        }

        public void InitLogger(bool logsState)
        {
            // Sets whether logs are active, then registers the private writers and CaptureTrace
            // with BaseLogger through SetLoggerMethod.
            SetLogsActive(logsState);
            SetLoggerMethod(Log, LogError, LogWarning, CaptureTrace);
        }

        private void Log(string log)
        {
            // Each writer prefixes local time in square brackets as year-month-day and 24-hour
            // time, with milliseconds after a colon.
            Debug.Log($"[{DateTime.Now:yyyy-MM-dd HH:mm:ss:fff}] {log}");
        }
        private void LogError(string errorLog)
        {
            Debug.LogError($"[{DateTime.Now:yyyy-MM-dd HH:mm:ss:fff}] {errorLog}");
        }
        private void LogWarning(string warningLog)
        {
            Debug.LogWarning($"[{DateTime.Now:yyyy-MM-dd HH:mm:ss:fff}] {warningLog}");
        }

        /// <summary>
        /// Maps severities to Sentry. Warning is recorded as a Warning breadcrumb. Error becomes an
        /// Error-level event only when sendTrace is set; otherwise it is an Error breadcrumb.
        /// </summary>
        private static void CaptureTrace(LogSeverity severity, string message, bool sendTrace)
        {
            switch (severity)
            {
                // Debug messages become Debug breadcrumbs; a severity with no case here is not
                // sent to Sentry.
                case LogSeverity.Debug:
                    SentrySdk.AddBreadcrumb(message, null, null, null, BreadcrumbLevel.Debug);
                    break;
                case LogSeverity.Warning:
                {
                    SentrySdk.AddBreadcrumb(message, null, null, null, BreadcrumbLevel.Warning);
                    break;
                }
                case LogSeverity.Error:
                    if(sendTrace)
                        SentrySdk.CaptureMessage(message, SentryLevel.Error);
                    else
                        SentrySdk.AddBreadcrumb(message, null, null, null, BreadcrumbLevel.Error);
                    break;
            }
        }

        /// <summary>
        /// These explicit implementations are reachable only through an IGameLogger reference and
        /// forward to BaseLogger, so interface callers get BaseLogger's handling.
        /// </summary>
        void IGameLogger.Log(string message, bool allowInProd)
        {
            base.Log(message, allowInProd);
        }

        void IGameLogger.Warn(string message)
        {
            base.Warn(message);
        }

        void IGameLogger.Error(string message, bool sendTrace)
        {
            base.Error(message, sendTrace);
        }

        void IGameLogger.Error(Exception exception, bool sendTrace)
        {
            base.Error(exception, sendTrace);
        }
    }
}
