/*
 * Decides whether a table-server event should make the lobby refresh the player's balance. Seat,
 * top-up and buyout commands always count; "game.message" counts only when its bean's messageID is
 * HAND_RESULT or GAME_PAUSED.
 */
using Newtonsoft.Json.Linq;
using PelleMex.EventService;
using NorneVel.TableEvents.Enums;
using NorneVel.TableEvents.Model;
using NorneVel.Utils;
using Sfs2X.Core;
using System.Collections.Generic;

namespace PBBridge
{
    public static class LobbyBalanceUpdater
    {
        private static readonly Dictionary<string,bool> BalanceUpdateRequiredEvent = new ()
        {
            {"game.take_Seat", true},
            {"game.reserve_Seat", true},
            {"afgame.hand_end_buyout", true},
            {"game.topup", true},
            {"game.leave_Seat", true},
            {"game.message", true},
        };
        
        public static bool IsBalanceUpdateRequired(BaseEvent evt)
        {
            // A missing or non-string cmd gives false, as does an unknown command such as
            // "game.chat".
            if (!evt.Params.TryGetValue("cmd", out var cmd) || cmd is not string commandString) { return false; }
            if (commandString != "game.message")
            {
                // Only the dictionary's keys matter; its bool values are never read.
                return BalanceUpdateRequiredEvent.ContainsKey(commandString);
            }
            
            var cmdBean = ServerEventTransformer.TransformToBean(evt);
            if (cmdBean == null || cmdBean.BeanData == null) { return false; }
            
            var messageBean = BaseUtils.ConvertToClassType<MessageBean>(cmdBean.BeanData);
            return messageBean is { messageID: GameMessages.HAND_RESULT or GameMessages.GAME_PAUSED };
        }
    }
}
