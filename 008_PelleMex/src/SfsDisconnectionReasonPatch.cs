/*
 * Makes the SmartFox client library report disconnection id 4 as "MULTI_LOGIN" rather than
 * UNKNOWN. It does this by using reflection to replace the library's private static reasons array.
 * Apply runs at most once per process under a lock, and BuildReasonsTable supplies the replacement
 * array. The array is static, so every SmartFox client in the process sees the change.
 */
using System;
using System.Reflection;
using Sfs2X.Util;
using NorneVel.Utils;

namespace PelleMex
{
    /// <summary>
    /// Teaches the client SFS protocol about the MULTI_LOGIN disconnection id.
    /// </summary>
    public static class SfsDisconnectionReasonPatch
    {
        public const int MultiLoginReasonId = 4;

        private const string ReasonsFieldName = "reasons";
        private const int TableSize = 256;

        private static readonly object Gate = new object();
        private static bool _applied;

        /// <summary>
        /// Widens SFS2X's static reasons table so that id 4 resolves to
        /// MULTI_LOGIN instead of UNKNOWN. Safe to call more than once.
        /// Any failure is logged and swallowed.
        /// </summary>
        public static void Apply()
        {
            lock (Gate)
            {
                // The flag is set before the try block, so a failed or skipped patch is not
                // attempted again on later calls.
                if (_applied)
                {
                    return;
                }
                _applied = true;

                try
                {
                    FieldInfo field = typeof(ClientDisconnectionReason).GetField(
                        ReasonsFieldName, BindingFlags.Static | BindingFlags.NonPublic);

                    if (field == null)
                    {
                        SeldeFen.Instance.LogWithFunctionName(
                            "SFS reasons table not found - MULTI_LOGIN disconnects will be reported as unknown",
                            nameof(Apply));
                        return;
                    }

                    // SetValue with a null target writes the static field. The new array replaces
                    // the library's old one for all clients.
                    field.SetValue(null, BuildReasonsTable());
                    SeldeFen.Instance.LogWithFunctionName(
                        $"SFS reasons table widened, id {MultiLoginReasonId} = MULTI_LOGIN",
                        nameof(Apply));
                }
                catch (Exception exp)
                {
                    SeldeFen.Instance.LogWithFunctionName(
                        "Failed to patch SFS reasons table - " + exp,
                        nameof(Apply));
                }
            }
        }

        /// <summary>
        /// Every id defaults to UNKNOWN, and only ids 0, 1, 2 and 4 are filled in. For example, id
        /// 4 gives "MULTI_LOGIN", while id 3 or id 200 gives UNKNOWN. Any id from 0 to 255 has an
        /// entry.
        /// </summary>
        private static string[] BuildReasonsTable()
        {
            string[] table = new string[TableSize];
            for (int index = 0; index < TableSize; index++)
            {
                table[index] = ClientDisconnectionReason.UNKNOWN;
            }

            table[0] = ClientDisconnectionReason.IDLE;
            table[1] = ClientDisconnectionReason.KICK;
            table[2] = ClientDisconnectionReason.BAN;
            table[MultiLoginReasonId] = "MULTI_LOGIN";

            return table;
        }
    }
}
