/*
 * Drops control characters typed into the TMP_InputField on this GameObject by hooking its
 * per-character validation.
 */
using UnityEngine;
using TMPro;

public class TMPInputBlockEsc : MonoBehaviour
{
    private TMP_InputField input;

    private void Start()
    {
        input = GetComponent<TMP_InputField>();
        input.onValidateInput += ValidateChar;
    }

    /// <summary>
    /// char.IsControl is also true for tab, line feed and carriage return, so those characters are
    /// discarded too.
    /// </summary>
    char ValidateChar(string text, int charIndex, char addedChar)
    {
        // Esc = control character (27). Block it
        if (char.IsControl(addedChar))
            return '\0'; // discard the char

        return addedChar;
    }

    void OnDestroy()
    {
        input.onValidateInput -= ValidateChar;
    }
}
