/*
 * Maps keyboard shortcuts to table layout and settings actions, using Command on macOS and Control
 * on Windows, checked every frame in Update. Each modifier-plus-key pair fires only on the frame
 * the key goes down. The return after each action means at most one action runs per frame, in the
 * order T, C, F, S, comma, K. Other platforms get no shortcuts.
 */
using UnityEngine;

public class TableMenuShortcuts : MonoBehaviour
{
    /// <summary>
    /// Looked up through TableScope on every access rather than cached, so each shortcut resolves
    /// the controller at the moment it fires.
    /// </summary>
    private TableSettingsController Settings => _PROJECT_NEW.Scripts.Composition.TableScope.Require<TableSettingsController>();
    private RuntimePlatform platform;
    private void Start()
    {
        // Read once at Start. Update compares against this cached value instead of querying
        // Application.platform every frame.
        platform = Application.platform;
    }
    private void Update()
    {
        // Early exit: when no key or mouse button is held this frame, none of the shortcut checks
        // below can match.
        if (!Input.anyKey) return;

        if(platform.Equals(RuntimePlatform.OSXEditor) || platform.Equals(RuntimePlatform.OSXPlayer))
        {
            // Either Command key counts as the modifier. Each block below repeats this test for
            // its own letter and returns after acting.
            if (Input.GetKey(KeyCode.LeftCommand) || Input.GetKey(KeyCode.RightCommand))
            {
                if (Input.GetKeyDown(KeyCode.T))
                {
                    TableLayoutsController.OnTileTablesBtnClick();
                    return;
                }
            }

            if (Input.GetKey(KeyCode.LeftCommand) || Input.GetKey(KeyCode.RightCommand))
            {
                if (Input.GetKeyDown(KeyCode.C))
                {
                    TableLayoutsController.OnCascadeTablesBtnClick();
                    return;
                }
            }

            if (Input.GetKey(KeyCode.LeftCommand) || Input.GetKey(KeyCode.RightCommand))
            {
                if (Input.GetKeyDown(KeyCode.F))
                {
                    TableLayoutsController.OnFullSizeBtnClick();
                    return;
                }
            }

            if (Input.GetKey(KeyCode.LeftCommand) || Input.GetKey(KeyCode.RightCommand))
            {
                if (Input.GetKeyDown(KeyCode.S))
                {
                    TableLayoutsController.OnStandardBtnClick();
                    return;
                }
            }

            if (Input.GetKey(KeyCode.LeftCommand) || Input.GetKey(KeyCode.RightCommand))
            {
                if (Input.GetKeyDown(KeyCode.Comma))
                {
                    Settings.OnTableSettingsBtnClick();
                    return;
                }
            }

            // Same modifier test folded into one condition; it behaves like the nested blocks
            // above.
            if ((Input.GetKey(KeyCode.LeftCommand) || Input.GetKey(KeyCode.RightCommand)) && Input.GetKeyDown(KeyCode.K))
            {
                Settings.OnTableThemeBtnClick();
                return;
            }
        }
        else if (platform.Equals(RuntimePlatform.WindowsEditor) || platform.Equals(RuntimePlatform.WindowsPlayer))
        {
            // Windows editor and player use the same mapping, with Control in place of Command.
            if (Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl))
            {
                if (Input.GetKeyDown(KeyCode.T))
                {
                    TableLayoutsController.OnTileTablesBtnClick();
                    return;
                }
            }

            if (Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl))
            {
                if (Input.GetKeyDown(KeyCode.C))
                {
                    TableLayoutsController.OnCascadeTablesBtnClick();
                    return;
                }
            }

            if (Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl))
            {
                if (Input.GetKeyDown(KeyCode.F))
                {
                    TableLayoutsController.OnFullSizeBtnClick();
                    return;
                }
            }

            if (Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl))
            {
                if (Input.GetKeyDown(KeyCode.S))
                {
                    TableLayoutsController.OnStandardBtnClick();
                    return;
                }
            }

            if (Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl))
            {
                if (Input.GetKeyDown(KeyCode.Comma))
                {
                    Settings.OnTableSettingsBtnClick();
                    return;
                }
            }

            if (Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl))
            {
                if (Input.GetKeyDown(KeyCode.K))
                {
                    // There is no return here, but as the last check it changes nothing about what
                    // runs this frame.
                    Settings.OnTableThemeBtnClick();
                }
            }
        }
    }
}
