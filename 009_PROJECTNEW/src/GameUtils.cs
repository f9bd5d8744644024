/*
 * Shared static and extension helpers: counting indices on a circular range, converting UI
 * positions to world space through Camera.main, formatting timestamps and durations, Sentry
 * reporting wrappers, an animation-speed switch tied to settings, saving screenshots to the
 * desktop, and seat-index checks.
 */
using System;
using System.IO;
using Sentry;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class GameUtils
{
    /// <summary>
    /// Gets the number of elements between a startIndex and an endIndex
    /// </summary>
    /// <param name="startIndex"></param>
    /// <param name="endIndex"></param>
    /// <returns></returns>
    public static int CountElementsInRange(this int startIndex, int endIndex, int length)
    {
        int count;
        // Direct count if endIndex is greater than startIndex
        if (endIndex >= startIndex)
        {
             // For example, start 2 and end 5 give 4, counting both ends.
             count = (endIndex - startIndex) + 1;
        }
        else
        {
            // For example, length 8, start 6 and end 1 give (8-6)+1+1 = 4, covering 6, 7, 0 and 1.
            count = (length - startIndex) + endIndex + 1; // Wrap around
        }
        return count;
    }

    /// <summary>
    /// Converts the Ui element current position to a world space position for animation to use.
    /// </summary>
    /// <param name="uiElement"></param>
    /// <returns></returns>
    public static Vector3 ConvertToWorldPoint(this RectTransform uiElement)
    {
        // Round-trips through screen space with Camera.main so the result lies on the element's
        // own plane.
        Vector2 targetScreenPosition = RectTransformUtility.WorldToScreenPoint(Camera.main, uiElement.position);
        RectTransformUtility.ScreenPointToWorldPointInRectangle(uiElement, targetScreenPosition, Camera.main, out Vector3 worldPosition);
        return worldPosition;
    }

    /// <summary>
    /// Converts a timestamp string in milliseconds to local time.
    /// </summary>
    /// <param name="timestampString"></param>
    /// <returns></returns>
    public static string ConvertTimestampToLocalTime(this string timestampString, bool includeDate = false)
    {
        if (long.TryParse(timestampString, out long milliseconds))
        {
            // The input is read as Unix epoch milliseconds in UTC and then shifted to the
            // machine's local zone; non-numeric input returns an empty string instead of throwing.
            DateTime utcTime = DateTimeOffset.FromUnixTimeMilliseconds(milliseconds).UtcDateTime;
            DateTime localTime = utcTime.ToLocalTime();

            if (includeDate)
            {
                return localTime.ToString("dd MMMM yyyy, HH:mm");
            }

            // hh with tt gives 12-hour time, and both formats use the current culture's names.
            return localTime.ToString("hh:mm tt");
        }

        return string.Empty;
    }

    public static string ConvertSecondsToMinutes(int totalSeconds, float msFontSize)
    {
        // For example, 125 gives 02:05, or "02<size=20>M</size> 05<size=20>S</size>" with
        // msFontSize 20; D2 is a minimum width, so 6000 s gives 100 minutes.
        int minutes = totalSeconds / 60;
        int seconds = totalSeconds % 60;

        // A font size of 0 selects the plain colon format without rich-text size tags.
        if (msFontSize == 0)
        {
            return string.Format($"{minutes:D2}:{seconds:D2}");
        }

        return $"{minutes:D2}<size={msFontSize}>M</size> {seconds:D2}<size={msFontSize}>S</size>";
    }

    public static string ToFriendlyDateTimeString(this DateTime dateTime)
    {
        // Example: "14th May at 4:30 PM"
        return $"{GetDayWithSuffix(dateTime.Day)} {dateTime:MMMM}" +
               $" at {dateTime:h:mm tt}";
    }

    private static string GetDayWithSuffix(int day)
    {
        // Values outside 1 to 31 come back without a suffix.
        if (day < 1 || day > 31) return day.ToString();

        // 11 to 13 take "th" even though they end in 1 to 3, so 12 gives "12th" while 22 gives
        // "22nd".
        if (day >= 11 && day <= 13) return day + "th";

        switch (day % 10)
        {
            case 1:  return day + "st";
            case 2:  return day + "nd";
            case 3:  return day + "rd";
            default: return day + "th";
        }
    }
    
    public static void SendException(Exception exception)
    {
        SentrySdk.CaptureException(exception);
    }
    
    public static void SendCaptureMessage(string message, SentryLevel level = SentryLevel.Error)
    {
        SentrySdk.CaptureMessage(message, level);
    }

    public static float GetEaseSpeedInPerformanceMode(float speed)
    {
        // Returns 0 to make tweens instant when animations are off; when table settings exist,
        // performanceMode being on also forces 0.
        var settings = TableSettingsComponent.CurrentTableSettings?.game;
        
        if (settings == null)
            return Data.Instance.enableAnimations ? speed : 0;

        return !settings.performanceMode && Data.Instance.enableAnimations ? speed : 0;
    }
    
    public static void CaptureAndSaveScreenshot()
    {
        string tableName = TableDataManager.GameName;
        // The second-level timestamp keeps successive captures from overwriting each other unless
        // they fall in the same second.
        string date = DateTime.Now.ToString("yyyyMMdd_HHmmss");
        string fileName = tableName + "_" + date + ".png";

        string path = Path.Combine(GetDesktopPath(), fileName);
        
        // Unity writes the file at the end of the frame, not during this call.
        ScreenCapture.CaptureScreenshot(path);
    }

    private static string GetDesktopPath()
    {
        // The Desktop folder is resolved by the platform.
        return Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
    }
    
    public static int GetTopPlayerIndex(int playerCount)
    {
        // For example, 6 players give seat 3, opposite seat 0; 5 players give 2 through integer
        // division.
        return playerCount / 2;
    }
    
    public static bool IsLocalOrTopPlayer(int seatIndex, int playerCount)
    {
        return seatIndex == 0 || seatIndex == GetTopPlayerIndex(playerCount);
    }
}
