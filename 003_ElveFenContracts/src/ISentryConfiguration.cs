/*
 * Declares calls that add custom data, player-log attachments and user details to error-report
 * configuration.
 */
namespace ElveFen.Contracts
{
    public interface ISentryConfiguration
    {
        void AddCustomData(string keyName, object data);
        void AttachPlayerLogs();
        void ClearPlayerLogsAttachment();
        void ConfigureUserDetails(string userName, string mailId = null);
    }
}
