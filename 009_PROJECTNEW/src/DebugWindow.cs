/*
 * Draws an IMGUI log console over the game. AddLog appends lines to one growing string, and each
 * OnGUI pass splits that string, filters it by the search text and the Errors toggle, and redraws
 * it inside a draggable window. A Hide button above the window toggles it. The window rectangle is
 * kept between frames, so drags and the max, min and Refresh buttons persist.
 */
using System;
using UnityEngine;

public class DebugWindow : MonoBehaviour
{
    private string logText = "";
    private string searchText = "";
    private Vector2 scrollPosition;
    private bool showLogs = true;
    private bool showDebugWindow = true;
    private int fontSize = 14;
    private string[] fontSizeOptions = new string[] { "12", "14", "18", "20", "28", "32" };
    private bool showErrorsOnly = false;

    // Window Position and Size
    private Rect windowRect;
    private bool isResizing = false;
    private Vector2 resizeStart;

    private void Start()
    {
        // Starts docked along the bottom quarter of the screen; for example, a 1080 px tall screen
        // gives a 270 px window at y 810.
        float windowHeight = (Screen.height / 4f);  // Set initial height dynamically
        var width = Screen.width;  
        float x = 0f;
        float y = Screen.height - windowHeight;
        windowRect = new Rect(x, y, width, windowHeight);
    }

    private void OnGUI()
    {
        if (!showLogs) return;

        if (GUILayout.Button("Hide", GUILayout.Width(50)))
        {
            showDebugWindow = !showDebugWindow;
        }

        if (!showDebugWindow) return;

        // Debug Window
        if (GUILayout.Button("Refresh", GUILayout.Width(50)))
        {
            // Refresh and min both reset the window to a 200 px strip across the bottom edge.
            windowRect = new Rect(0, Screen.height - 200, Screen.width, 200);
        }

        if (!showLogs) return;
        // A half-transparent black sits behind the window, and the color is restored to white
        // afterwards so IMGUI drawn later is not tinted.
        GUI.backgroundColor =  new Color(0,0, .0f, 0.5f);
        // GUI.Window returns the dragged rectangle, which is stored back so the position carries
        // over to the next frame.
        windowRect = GUI.Window(0, windowRect, DebugWindowFunction, "Debug Window");
        GUI.backgroundColor = Color.white;
    }

    private void DebugWindowFunction(int windowID)
    {
        // Custom GUI Style for the text
        GUIStyle textAreaStyle = new GUIStyle(GUI.skin.textArea)
        {
            fontSize = fontSize
        };

        // Toggle Font Size
        GUILayout.BeginHorizontal();
        GUILayout.Label("Font:");
        // The grid is seeded with the index of the current size in the options, so fontSize must
        // stay one of those values; 14 starts at index 1.
        int selectedFontSize = GUILayout.SelectionGrid(Array.IndexOf(fontSizeOptions, fontSize.ToString()), fontSizeOptions, fontSizeOptions.Length);
        fontSize = int.Parse(fontSizeOptions[selectedFontSize]);

        // Search Input
        GUILayout.Label("Q:");
        searchText = GUILayout.TextField(searchText, GUILayout.Width(150));
        
        // bool showErrorsOnly filter button
        GUILayout.Space(10);
        GUILayout.Label("Errors");
        showErrorsOnly = GUILayout.Toggle(showErrorsOnly, "");
        
        // Clear Button
        if (GUILayout.Button("Clear"))
        {
            logText = "";
        }
        if (GUILayout.Button("UNITY"))
        {
            // Each quick button replaces the search text with a tag, which the filter matches
            // case-insensitively anywhere in a line.
            searchText = "[UNITY]";
        }
        if (GUILayout.Button("SFS"))
        {
            searchText = "[SFS]";
        }
        if (GUILayout.Button("PIP"))
        {
            searchText = "[PIP]";
        }

        if (GUILayout.Button("max", GUILayout.Width(50)))
        {
            windowRect = new Rect(0, 0, Screen.width, Screen.height);
        }

        if (GUILayout.Button("min", GUILayout.Width(50)))
        {
            windowRect = new Rect(0, Screen.height - 200, Screen.width, 200);
        }

        GUILayout.EndHorizontal();

        // Log Area with Scroll View
        scrollPosition = GUILayout.BeginScrollView(scrollPosition, GUILayout.Width(windowRect.width - 20), GUILayout.Height(windowRect.height - 100));
        GUI.contentColor = Color.white;
        // Filter logs based on search query
        string[] lines = logText.Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
        string filteredLogs = "";
        foreach (string line in lines)
        {
            if (string.IsNullOrEmpty(searchText) || line.Contains(searchText, StringComparison.OrdinalIgnoreCase))
            {
                // Error and exception lines always appear, in red;
                // other lines appear only while the Errors toggle is off.
                if (line.Contains("ERROR", StringComparison.OrdinalIgnoreCase) || line.Contains("EXCEPTION", StringComparison.OrdinalIgnoreCase))
                {
                    filteredLogs += $"<color=red>{line}</color>\n";
                }
                else if (!showErrorsOnly)
                {
                    filteredLogs += $"{line}\n";
                }
            }
        }

        // Log Text Area
        GUILayout.TextArea(filteredLogs + "", textAreaStyle);
        GUILayout.EndScrollView();
        
        // Drag handle
        GUI.DragWindow(new Rect(0, 0, windowRect.width - 20, 20));
    }

    public void AddLog(string log, bool isError = false)
    {
        if (isError)
        {
            // The [ERROR] prefix matches the filter's ERROR check, so these lines render red and
            // stay visible when the Errors toggle is on.
            logText += $"[ERROR] {log}\n";
        }
        else
        {
            logText += $"{log}\n";
        }
    }
}
