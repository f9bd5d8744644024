/*
 * Registers the make-report console command, which copies each entry in the in-game debug
 * console's list into a text file on the desktop, one delimited block per entry. The file name
 * joins a prefix, the room name without spaces and today's date as dd_MM_yyyy, so reports for the
 * same room on the same day go to one file.
 */
using System;
using System.IO;
using UnityEngine;
using IngameDebugConsole;

public static class DebugReportHandler
{
    [ConsoleMethod("make-report", "Create a current log report on your desktop", new string[] { })]
    public static void MakeReport()
    {
        var debugLogEntries = DebugLogManager.Instance.LogsContainerTransform.GetComponent<DebugLogRecycledListView>().Entries;
        for (int i = 0; i < debugLogEntries.Count; i++)
        {
            var item = debugLogEntries[i];
            var logString = item.logString;
            // The type comes from the entry's icon sprite name with Icon removed. Only entries
            // whose type reads error, in any letter case, get their stack trace appended.
            var type = item.logTypeSpriteRepresentation.name.Replace("Icon", "");
            var stackTrace = item.stackTrace;
            var isError = type.ToLower().Equals("error");

            var newLine = AppConstants.debugLogBlockLine + "\n"
                        + type + "\n"
                        + logString + (isError ? "\n" + stackTrace : string.Empty) + "\n"
                        + AppConstants.debugLogBlockLine;

            Write(newLine);
        }
    }

    private static void Write(string line)
    {
        string desktopPath = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
        var fileName = (AppConstants.debugReportFileName + "-" + TableDataManager.RoomName.Replace(" ", "") + "-" + DateTime.Now.Date.ToString("dd/MM/yyyy") + ".txt").Replace("/", "_");
        var fullPath = Path.Combine(desktopPath, fileName);

        if (File.Exists(fullPath))
        {
            StreamWriter writer = new StreamWriter(fullPath, true);
            writer.WriteLine(line);
            writer.Close();
        }
        else
        {
            File.WriteAllText(fullPath, line);
        }
    }
}
