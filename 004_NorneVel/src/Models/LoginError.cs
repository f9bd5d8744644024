/*
 * A login failure that cannot change after construction: a numeric code, its message and a
 * separate session-expired flag.
 */
namespace NorneVel.Models
{
    public class LoginError
    {
        public readonly int ErrorCode;
        public readonly string ErrorMessage;
        public readonly bool IsSessionExpired;

        public LoginError(int errorCode, string errorMessage, bool isSessionExpired)
        {
            ErrorCode = errorCode;
            ErrorMessage = errorMessage;
            IsSessionExpired = isSessionExpired;
        }
    }
}
