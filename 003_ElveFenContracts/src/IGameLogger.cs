/*
 * Declares a logging contract with message, warning and error levels, plus a call for reporting
 * exceptions.
 */
using System;

namespace ElveFen.Contracts
{
    public interface IGameLogger
    {
        void Log(string message, bool allowInProd = false);
        void Warn(string message);
        /// <summary>
        /// sendTrace defaults to false, and both Error overloads take it.
        /// </summary>
        void Error(string message, bool sendTrace = false);
        void Error(Exception exception, bool sendTrace = false);
        void SendException(Exception exception);
    }
}
