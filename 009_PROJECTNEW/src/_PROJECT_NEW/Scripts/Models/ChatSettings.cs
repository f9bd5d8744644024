/*
 * Per-player chat and reaction mute or hide flags, serialisable and compared by value.
 */
using System;

namespace _PROJECT_NEW.Scripts.Models
{
    [Serializable]
    public struct ChatSettings
    {
        public bool muteSpectator;
        public bool hideSpectatorChat;
        public bool hideChatBubbles;
        public bool muteAllChats;
        public bool muteThrowables;
        public bool muteEmojis;

        /// <summary>
        /// Value equality over the listed flags, matching the fields used by GetHashCode.
        /// </summary>
        public override bool Equals(object obj)
        {
            return obj is ChatSettings settings &&
                   muteSpectator == settings.muteSpectator &&
                   hideChatBubbles == settings.hideChatBubbles &&
                   muteAllChats == settings.muteAllChats &&
                   muteThrowables == settings.muteThrowables &&
                   muteEmojis == settings.muteEmojis;
        }

        /// <summary>
        /// Built from the same fields Equals compares, so equal values hash the same.
        /// </summary>
        public override int GetHashCode()
        {
            return (muteSpectator, hideChatBubbles, muteAllChats, muteThrowables, muteEmojis).GetHashCode();
        }
    }
}
