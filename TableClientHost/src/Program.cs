using UnityEngine;

namespace TableClientHost
{
    /// <summary>
    /// The table client's start program. It does the engine's part of a start: it loads the table
    /// scene and runs the frame loop until the table quits. The process's own key=value
    /// command-line arguments are the table's arguments (CliArgs reads them).
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            TableScene.Load();
            Pointer.ListenOnStandardInput();
            EngineLoop.RunUntilQuit();
        }
    }
}
