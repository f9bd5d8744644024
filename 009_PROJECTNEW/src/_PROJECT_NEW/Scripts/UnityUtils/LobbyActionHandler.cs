/*
 * Dispatches unsolicited lobby actions from the pipe by their action name. It can quit the
 * application, report the window's current position back to the lobby, or move and resize the
 * window. Unknown action names are only logged.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using PBClient;
using NorneVel.Utils;
using _PROJECT_NEW.Scripts.LobbyUtils.Models;

namespace _PROJECT_NEW.Scripts.UnityUtils
{
    // These are action events received from lobby
    // i.e. events received from pipe unrelated to any request from table
    public static class LobbyActionHandler
    {
        /// <summary>
        /// Only reposition_table reads data; the other cases ignore it.
        /// </summary>
        public static void Handle(string action, Dictionary<string, object> data)
        {
            switch (action)
            {
                case "close_table":
                    // The pipe client is stopped and the quitting flag is set before
                    // Application.Quit is requested.
                    UnityPipeManager.Instance.StopUnityPipeClient();
                    WindowCloseConfirmation.isQuitting = true;
                    Application.Quit();
                    break;

                case "table_layout":
                    TablePositionLobby positionLobby = WindowController.Instance.GetTablePositionLobby();
                    // The reply goes out as an action envelope tagged table_position_response. It
                    // is routed through the pipe's send_to_lobby channel, with the window position
                    // as its data.
                    Dictionary<string, object> tableLayout = new Dictionary<string, object>
                    {
                        { "event_type", "action" },
                        { "action", "table_layout" },
                        { "layout_request_type", "table_position_response" },
                        { "data", positionLobby.ToDictionary() }
                    };
                    UnityPipeManager.Instance.SendMessageToPipe("send_to_lobby", tableLayout);
                    break;

                case "reposition_table":
                    try
                    {
                        // A missing key leaves its raw value null, and Convert.ToSingle turns null
                        // into 0. A non-numeric value throws, the catch below logs it, and the
                        // window is left as it was.
                        data.TryGetValue("height", out var rawHeight);
                        data.TryGetValue("width", out var rawWidth);
                        data.TryGetValue("x", out var rawX);
                        data.TryGetValue("y", out var rawY);
                        float x = Convert.ToSingle(rawX);
                        float y = Convert.ToSingle(rawY);
                        float height = Convert.ToSingle(rawHeight);
                        float width = Convert.ToSingle(rawWidth);
                        Vector2 position = new Vector2(x, y);
                        // Size is built as (width, height), even though height is read out of data
                        // first.
                        Vector2 size = new Vector2(width, height);
                        // The window is focused before its size and position are applied.
                        WindowController.Instance.Focus();
                        WindowController.Instance.SetSizeAndPosition(size, position);
                    }
                    catch (Exception e)
                    {
                        UnityLogger.Instance.Error(e);
                    }
                
                    break;
                
                default:
                    UnityLogger.Instance.Log($"Action - {action} not handled");
                    break;
            }
        }
    }
}
