/*
 * Helpers for SmartFox events: one renders an event's parameters as log text, and the other two
 * turn a login error event into a LoginError carrying a user-facing message and a session-expired
 * flag read from the "errorCode" parameter.
 */
using System;
using Sfs2X.Core;
using Sfs2X.Entities.Data;
using System.Text;
using NorneVel.Models;
using NorneVel.TableEvents.Enums;

namespace PelleMex.Utils
{
    public class SfSUtils
    {
        public static string IterateThroughSfsEvent(BaseEvent evt, bool iterateSfsObject = true)
        {
            if (evt == null)
            {
                return "";
            }

            var string_builder = new StringBuilder("\n\t[Key-Values] ");
            foreach (var (key, value) in evt.Params)
            {
                // The type check is exact, so only plain SFSObject values are printed as a trimmed
                // GetDump when nesting is off; every other value uses its ToString.
                if (!iterateSfsObject && value.GetType() == typeof(SFSObject))
                {
                    var dump = ((SFSObject)value).GetDump();
                    string_builder.Append($"{key} : {dump.Trim()}, ");
                }
                else
                {
                    string_builder.Append($"{key} : {value}, ");
                }
            }

            return string_builder.ToString();
        }

        public static LoginError? GetErrorMessageFromBaseEvent(BaseEvent evt)
        {
            var codeAndExpiry = GetErrorCodeAndSessionExpiry(evt);
            if (codeAndExpiry == null)
            {
                // No errorCode parameter yields the Default code, the generic message and a
                // session that is not expired.
                return new LoginError((int)LoadingErrorCode.Default, "Oops! Something seems to be off. Please try again in sometime", false);
            }
            
            var error = "Oops! Something seems to be off. Please try again in sometime";
            // ServerFull is the only code with its own message; every other code keeps the generic
            // text.
            if (codeAndExpiry.Item1 == (int)LoadingErrorCode.ServerFull)
            {
                error = "No seats available. Please chose another stake or try again in sometime";    
            }
            return new LoginError(codeAndExpiry.Item1, error, codeAndExpiry.Item2);
        }

        private static Tuple<int, bool>? GetErrorCodeAndSessionExpiry(BaseEvent evt)
        {
            evt.Params.TryGetValue("errorCode", out var errorCode);
            if (errorCode == null)
                return null;
            
            // Convert.ToInt32 accepts a boxed numeric value or a numeric string, so the code
            // compares the same regardless of how the server typed it.
            var sfsCode = Convert.ToInt32(errorCode);
            var expired = sfsCode is (int)LoadingErrorCode.LoginWrongPassword or (int)LoadingErrorCode.LoginSessionExpired; // 3 = invalid session, 21 = different room session
            return new Tuple<int, bool>(sfsCode, expired);
        }
    }
}
