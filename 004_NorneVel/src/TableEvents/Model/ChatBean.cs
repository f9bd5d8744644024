/*
 * Carries one chat message with sender name, avatar details, an optional reply target and optional
 * error and location codes.
 */
using System;

namespace NorneVel.TableEvents.Model
{
    public class ChatBean:BaseBean
    {
        public string userName { get; set; }
        public string message { get; set; }
        public Boolean chatBubble { get; set; }
        public int avatarNumber { get; set; }
        public string activeAvatar { get; set; }
        public string chatMessageId { get; set; }
        public string replyToUsername { get; set; }
        public string replyToMessage { get; set; }
        /// <summary>
        /// messageId, errorCode, locId, seatId and isSpectator are nullable, so an unset value
        /// stays null instead of becoming 0 or false; avatarNumber has no null state.
        /// </summary>
        public int? messageId { get; set; }
        public int? errorCode { get; set; }
        public int? locId { get; set; }
        public int? seatId { get; set; }
        public Boolean? isSpectator { get; set; }
    }
}
