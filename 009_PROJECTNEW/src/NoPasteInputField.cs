using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;

public class NoPasteInputField : TMP_InputField
{
    /// <summary>
    /// Override the Append method to prevent paste operations.
    /// This is the primary way to block paste in TMP_InputField.
    /// </summary>
    protected override void Append(string input)
    {
        // Check if the input came from clipboard (paste)
        if (input == GUIUtility.systemCopyBuffer)
        {
            return; // Block paste operation
        }
        
        base.Append(input); // Allow normal typing
    }

    /// <summary>
    /// Additional override to catch any direct paste attempts
    /// </summary>
    public override void OnUpdateSelected(BaseEventData eventData)
    {
        Event currentEvent = Event.current;
        
        // Check for Ctrl+V (Windows) or Cmd+V (Mac)
        if (currentEvent != null)
        {
            // Either Control or Command counts, so the shortcut is caught on Windows as well as
            // Mac.
            bool isPaste = (currentEvent.control || currentEvent.command) && 
                          currentEvent.type == EventType.KeyDown && 
                          currentEvent.keyCode == KeyCode.V;
            
            if (isPaste)
            {
                // Consume the event to prevent paste
                currentEvent.Use();
                return;
            }
        }
        
        base.OnUpdateSelected(eventData);
    }
}
