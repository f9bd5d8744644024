/*
 * Shuts the game down from one entry point. Quit clears the title bar, sends at most one analytics
 * event about the table's connection state, and sets WindowCloseConfirmation.isQuitting. It then
 * notifies the table handler, the bridge event manager and the application, each only if its flag
 * is set. The event depends on GameState timestamps: an unassigned DateTime field holds
 * DateTime.MinValue, which this code treats as "never happened".
 */
using System;
using _PROJECT_NEW.Prefabs.Components;
using _PROJECT_NEW.Prefabs.Components.TableEventHandler;
using _PROJECT_NEW.Scripts.BridgeUtils;
using _PROJECT_NEW.Scripts.LobbyUtils;
using _PROJECT_NEW.Scripts.LobbyUtils.Models;
using _PROJECT_NEW.Scripts.TableEventHandlers;
using _PROJECT_NEW.Scripts.UnityUtils;
using CustomTitlebar;
using UnityEngine;
namespace _PROJECT_NEW.Managers
{
    public abstract class QuitManager
    {
        public static void Quit(
            bool fireQuitEvent = false,
            bool closeBridgeEventManager = true,
            bool closeApplication = true
        )
        {
            Cleanup();
            SendTableConnectionGAEvent();
            // This flag is set before any of the optional quit calls below run.
            WindowCloseConfirmation.isQuitting = true;

            if (fireQuitEvent)
                TableQuitHandler.QuitTable();
            if (closeBridgeEventManager)
                BridgeEventManager.QuitTable();
            if (closeApplication)
                Application.Quit();
        }

        private static void Cleanup()
        {
            TitlebarHandler.Cleanup();
        }

        private static void SendTableConnectionGAEvent()
        {
            try
            {
                // If the initial-load stamp was never set, the table never finished loading, so
                // the event reports the seconds since the table woke.
                if (
                    GameState._tableInitialLoadedTimeStamp.Equals(DateTime.MinValue)
                )
                {
                    var timeElapsed = DateTime.Now - GameState._tableAwakeTimeStamp;

                    LobbyTrackEventManager.TableStuckOnLoading(
                        new TableStuckOnLoadingGAParams(timeElapsed.TotalSeconds));
                }
                else if (
                     !GameState._tableDisconnectedTimeStamp.Equals(DateTime.MinValue) &&
                     !GameState.TableInitialised
                 )
                {
                    // The table lost its connection and has not initialised again, so the event
                    // reports when it dropped and for how long. For example, a drop 12.5 s before
                    // quitting sends 12.5.
                    var timeDisconnected = DateTime.Now - GameState._tableDisconnectedTimeStamp;

                    LobbyTrackEventManager.TableNotReconnected(
                        new TableNotReconnectedGAParams(
                            GameState._tableDisconnectedTimeStamp,
                            timeDisconnected.TotalSeconds
                        )
                    );
                }
            }
            catch (Exception ex)
            {
                // Tracking errors are logged and swallowed, so Quit still reaches the flag and the
                // close calls.
                UnityLogger.Instance.ErrorWithFunctionName(ex, false, nameof(SendTableConnectionGAEvent));
            }
        }
    }
}
