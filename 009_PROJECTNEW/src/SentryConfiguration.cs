/*
 * Adapts the Sentry SDK's global scope to the ISentryConfiguration contract. Each method runs one
 * ConfigureScope callback that sets a context entry, sets the user, or changes the attachment
 * list. AttachPlayerLogs adds Player.log from the user's Library/Logs folder only when the file
 * exists, and it logs rather than throws when the file is missing or an error occurs.
 */
using System;
using System.IO;
using ElveFen.Contracts;
using Sentry;
using _PROJECT_NEW.Scripts.UnityUtils;

/// <summary>
/// Implementation of ISentryConfiguration for Unity Sentry SDK
/// Provides methods to configure Sentry events with user info and custom data
/// </summary>
public class SentryConfiguration : ISentryConfiguration
{
    public void AddCustomData(string keyName, object data)
    {
        SentrySdk.ConfigureScope(scope =>
        {
            // Reusing a key replaces the earlier context entry.
            scope.Contexts[keyName] = data;
        });
    }

    public void AttachPlayerLogs()
    {
        try
        {
            string logFilePath = GetLogFilePath();
            if (File.Exists(logFilePath))
            {
                SentrySdk.ConfigureScope(scope =>
                {
                    scope.AddAttachment(logFilePath);
                });
            }
            else
            {

                UnityLogger.Instance.Log($"Log file not found at: {logFilePath}");
            }
        }
        catch (Exception ex)
        {

            UnityLogger.Instance.Log($"Failed to read log file: {ex.Message}");
        }
    }

    public void ClearPlayerLogsAttachment()
    {
        SentrySdk.ConfigureScope(scope =>
        {
            // Removes every scope attachment, not only the player log.
            scope.ClearAttachments();
        });
    }

    public void ConfigureUserDetails(string userName, string mailId = null)
    {
        SentrySdk.ConfigureScope(scope =>
        {
            // Replaces the whole user object, so a null mail clears any earlier email.
            scope.User = new SentryUser
            {
                Username = userName,
                Email = mailId
            };
        });
    }

    /// <summary>
    /// Gets the log file path inside the user's personal folder
    /// </summary>
    private string GetLogFilePath()
    {
        // The path is only built here; AttachPlayerLogs checks that it exists.
        string appDataPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal);

        // Path to Library/Logs/<Company>/<Product>/Player.log
        return Path.Combine(appDataPath, "Library", "Logs", AppConstants.CompanyName, AppConstants.ProductName, "Player.log");
    }
}
