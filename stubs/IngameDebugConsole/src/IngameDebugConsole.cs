// Stand-in for the In-game Debug Console package: the console's manager, its log list and entries,
// and the attribute that names a console command.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace IngameDebugConsole
{
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public sealed class ConsoleMethodAttribute : Attribute
    {
        public ConsoleMethodAttribute(string command, string description, params string[] parameterNames)
        {
            Command = command;
            Description = description;
            ParameterNames = parameterNames;
        }

        public string Command { get; }

        public string Description { get; }

        public string[] ParameterNames { get; }
    }

    public class DebugLogEntry
    {
        public string logString;
        public string stackTrace;

        /// <summary>The icon of the log type; its name is the type followed by "Icon".</summary>
        public Sprite logTypeSpriteRepresentation;
    }

    /// <summary>The console's list of log entries.</summary>
    public class DebugLogRecycledListView : MonoBehaviour
    {
        public List<DebugLogEntry> Entries { get; set; } = new List<DebugLogEntry>();
    }

    public class DebugLogManager : MonoBehaviour
    {
        [SerializeField] private RectTransform logsContainer;

        public static DebugLogManager Instance { get; private set; }

        /// <summary>The object that holds the log list.</summary>
        public RectTransform LogsContainerTransform => logsContainer;

        private void Awake()
        {
            if (Instance == null) Instance = this;
        }

        private void OnDestroy()
        {
            if (Instance == this) Instance = null;
        }
    }
}
