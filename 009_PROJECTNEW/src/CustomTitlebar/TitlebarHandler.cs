/*
 * Routes commands from a native custom title bar into the game and manages the game window's
 * z-order. Initialize subscribes OnMessageReceived to CustomTitlebarPlugin.OnMessageToUnity when
 * the runtime loads, and Cleanup removes that subscription before cleaning up the plugin. Each
 * incoming string is matched in one switch and sent to quitting, lobby focus, cashier and settings
 * redirections, table menus or layout controllers; unknown strings are only logged. SetTitle and
 * the button helpers go the other way, forwarding to CustomTitlebarCore, while
 * MoveUnityWindowOneLevelDownAsync uses SetWindowPos directly to drop the game's main windows out
 * of the topmost band.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Linq;
using System.Threading.Tasks;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using _PROJECT_NEW.Components.NetworkLatency;
using _PROJECT_NEW.Managers;
using _PROJECT_NEW.Scripts.Composition;
using _PROJECT_NEW.Scripts.LobbyUtils;
using _PROJECT_NEW.Scripts.LobbyUtils.Models;
using _PROJECT_NEW.Scripts.UnityUtils;
using _PROJECT_NEW.Prefabs.Components.TableEventHandler.UI;
using SyteDor;
using VGExtension;

namespace CustomTitlebar
{
    public static class TitlebarHandler
    {
        /// <summary>
        /// Holds the value returned by RemoveRichText, which is also the exact string handed to
        /// CustomTitlebarCore, so readers see what the title bar shows.
        /// </summary>
        public static string CurrentTitle { get; private set; }

        private static string _applicationName;

        [DllImport("user32.dll", EntryPoint = "SetWindowPos", SetLastError = true)]
        private static extern bool SetWindowPos(IntPtr hWnd, IntPtr hWndInsertAfter, int X, int Y, int cx, int cy,
            uint uFlags);

        // Window constants
        private const int SW_MINIMIZE = 6;
        /// <summary>
        /// These flags are OR-ed together in MoveUnityWindowOneLevelDownAsync so that SetWindowPos
        /// only changes z-order: size and position arguments are ignored and the window is not
        /// activated.
        /// </summary>
        private const uint SWP_NOSIZE = 0x0001;
        private const uint SWP_NOMOVE = 0x0002;
        private const uint SWP_NOACTIVATE = 0x0010;
        /// <summary>
        /// -2 cast to uint, the HWND_NOTOPMOST handle value used by SetWindowPos.
        /// </summary>
        private const uint HWND_NOTOPMOST = unchecked((uint)-2);
        
        /// <summary>
        /// With no load-type argument Unity calls this once after the first scene loads; calling it
        /// again would add a second subscription and every message would then be handled twice.
        /// </summary>
        [RuntimeInitializeOnLoadMethod]
        public static void Initialize()
        {
            CustomTitlebarPlugin.OnMessageToUnity += OnMessageReceived;
        }

        /// <summary>
        /// Unsubscribes first and then lets the plugin clean up; after this no title-bar message
        /// reaches OnMessageReceived until Initialize runs again.
        /// </summary>
        public static void Cleanup()
        {
            CustomTitlebarPlugin.OnMessageToUnity -= OnMessageReceived;
            CustomTitlebarPlugin.Cleanup();
        }

        public static void OnMaximizeButtonClick()
        {
            CustomTitlebarCore.Maximize();
        }

        // Call this from your toggle button
        public static void OnToggleButton(TitlebarButton button, bool enabled)
        {
            CustomTitlebarCore.ToggleTitlebarButtons(button, enabled);
        }

        /// <summary>
        /// Every message is logged before matching, and matching is an exact, case-sensitive string
        /// compare; "minimize" and "maximize" only log here and do nothing else.
        /// </summary>
        private static void OnMessageReceived(string message)
        {
            UnityLogger.Instance.Log($"TitlebarHandler:{message}");
            switch (message)
            {
                case "close":
                    UnityLogger.Instance.Log("TitlebarHandler: close", true);

                    QuitManager.Quit(false, true, true);
                    break;
                case "minimize":
                    UnityLogger.Instance.Log("TitlebarHandler: minimize", true);
                    break;
                case "maximize":
                    UnityLogger.Instance.Log("TitlebarHandler: maximize", true);
                    break;
                case "home":
                    BringElectronWindowToFront();
                    LobbyActionManager.FocusLobby();
                    break;
                case "network":
                    // Ignored when there are no current table settings, so the latency modal is
                    // only shown while a table's settings exist.
                    if (TableSettingsComponent.CurrentTableSettings == null)
                        return;

                    TableScope.Require<NetworkLatencyModal>().Show();
                    break;
                case "handhistory":
                    LobbyRedirectionManager.RedirectOnHandHistory(TableDataManager.GetHandHistoryParams());
                    break;
                case "addcash":
                    // Dropped entirely when the cashier config disables add-cash; otherwise the
                    // lobby redirect runs and the table menu is reset with MenuType.None.
                    if (!TableDataManager.GetCashierConfig().isAddCashEnabled)
                        return;
                    
                    UnityLogger.Instance.Log("RedirectOnAddCash", false);
                    BringElectronWindowToFront();
                    
                    LobbyRedirectionManager.RedirectOnAddCash();
                    Scoped.Get<GameModal>().ShowTableMenu(GameModal.MenuType.None);
                    break;
                case "topup":
                    TableScope.Require<OffloadChipsComponent>().OnOffloadChipsClick();
                    break;
                case "tablesettings":
                    // "tablesettings" and "tablethemes" share this redirect and differ only in
                    // which TableSettingsTabs value selects the opening tab.
                    LobbyRedirectionManager.RedirectOnTableSettings(
                        TableDataManager.GetTableSettingParams(TableSettingsTabs.GameSettings));
                    break;
                case "layout":
                    Scoped.Get<GameModal>().ShowTableMenu(GameModal.MenuType.Layout);
                    break;
                case "settings":
                    LobbyTrackEventManager.MenuSettingsClicked();
                    Scoped.Get<GameModal>().ShowTableMenu(GameModal.MenuType.Settings);
                    break;
                case "tablethemes":
                    LobbyRedirectionManager.RedirectOnTableSettings(
                        TableDataManager.GetTableSettingParams(TableSettingsTabs.Themes));
                    break;
                case "leaveseat":
                    TableSettingsController.OnLeaveSeatBtnClick();
                    break;
                case "cascade":
                    TableLayoutsController.OnCascadeTablesBtnClick();
                    break;
                case "tile":
                    TableLayoutsController.OnTileTablesBtnClick();
                    break;
                case "standard":
                    TableLayoutsController.OnStandardBtnClick();
                    break;
                case "fullsize":
                    TableLayoutsController.OnFullSizeBtnClick();
                    break;
                case "lobby":
                    BringElectronWindowToFront();
                    Scoped.Get<GameModal>().ShowTableMenu(GameModal.MenuType.Lobby);
                    break;
                default:
                    UnityLogger.Instance.Log($"TitlebarHandler: default->{message}");
                    break;
            }
        }


        // Updates the title text
        public static void SetTitle(string title)
        {
            CurrentTitle = title.RemoveRichText();
            CustomTitlebarCore.SetTitle(CurrentTitle);
        }

        public static void BringElectronWindowToFront()
        {
        }

        public static async Task MoveUnityWindowOneLevelDownAsync()
        {
            // Waits half a second (500 ms) before looking up processes, then matches processes by
            // the name returned from CliArgs.GetBuildName().
            await Task.Delay(500);

            Process[] processes = Process.GetProcessesByName(CliArgs.GetBuildName());

            foreach (var process in processes)
            {
                // Processes without a main window report IntPtr.Zero and are skipped.
                if (process.MainWindowHandle != IntPtr.Zero)
                {
                    // The stored uint is cast back unchecked to int, giving -2, and wrapped as an
                    // IntPtr; the zero position and size values are ignored because of SWP_NOSIZE
                    // and SWP_NOMOVE.
                    SetWindowPos(process.MainWindowHandle, new IntPtr(unchecked((int)HWND_NOTOPMOST)), 0, 0, 0, 0,
                        SWP_NOSIZE | SWP_NOMOVE | SWP_NOACTIVATE);
                }
            }
        }
    }
}
