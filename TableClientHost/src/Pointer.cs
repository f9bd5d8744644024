using System;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;

namespace TableClientHost
{
    /// <summary>
    /// The player's pointer: each line "click &lt;object path&gt;" typed on standard input clicks that
    /// button or toggle on the next frame, as the event system would.
    /// </summary>
    internal static class Pointer
    {
        public static void ListenOnStandardInput()
        {
            new Thread(() =>
            {
                string line;
                while ((line = Console.ReadLine()) != null)
                {
                    string[] parts = line.Trim().Split(' ', 2);
                    if (parts.Length == 2 && parts[0] == "click") EngineLoop.Post(() => Click(parts[1]));
                }
            }) { IsBackground = true, Name = "Pointer" }.Start();
        }

        private static void Click(string path)
        {
            GameObject target = GameObject.Find(path);
            if (target != null && target.GetComponent<Toggle>() is Toggle toggle) toggle.isOn = !toggle.isOn;
            else if (target != null && target.GetComponent<Button>() is Button button) button.onClick.Invoke();
            else Debug.LogWarning("Nothing to click at " + path);
        }
    }
}
