/*
 * Per-seat display data: an action status label, a seat state, avatar and note sprites, name,
 * stake, border colour, hand strength and bounty chip, each held in a public field or
 * auto-property.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace _PROJECT_NEW.Scripts
{
    public class Player
    {
        /// <summary>
        /// Holds one `StatusLabel` value; `None` is the default for a new instance.
        /// </summary>
        public Player.StatusLabel statusLabel;

        /// <summary>
        /// Labels for a seat's latest action or condition, such as blinds, betting actions, waiting
        /// states and time-bank states.
        /// </summary>
        public enum StatusLabel
        {
            None,
            SB,
            BB,
            Call,
            Fold,
            Straddle,
            AllIn,
            Check,
            Raise,
            Muck,
            WaitingForBlinds,
            WaitingForReBuy,
            ExtraTime,
            DisconnectedTime
        }

        /// <summary>
        /// Defaults to `Empty`, the first enum member, until it is set.
        /// </summary>
        public SeatState State { get; set; }
        /// <summary>
        /// `Empty` is a free seat, `Reserved` is held but not yet taken, and `Occupied` is seated.
        /// </summary>
        public enum SeatState
        {
            Empty,
            Reserved,
            Occupied
        }

        public Sprite Avatar { get; set; }

        public string UserName { get; set; }

        /// <summary>
        /// Whole numbers only.
        /// </summary>
        public int UserStake { get; set; }

        public Sprite NoteIcon { get; set; }

        public Color ColouredBorder { get; set; }
        
        public int HandStrength { get; set; }
        
        public int BountyChip { get; set; }

        public void ShowPlayer()
        {
        }

        public void HidePlayer()
        {
        }

        public void SetAvatar(int avatarId)
        {
        }

        public void SetBalance(float balance)
        {
        }

        public void SetUserName(string username)
        {
        }

        public void SetNoteIcon()
        {
        }

        public void RemoveNoteIcon()
        {
        }

        public void SetBorderColor(Color color)
        {
        }

        public void SetStatus(StatusLabel statusLabel)
        {
        }

        public void ShowBlackOut()
        {
        }

        public void HideBlackOut()
        {
        }

        public void SetVpipStats()
        {
        }

        public void SetStatusBadge()
        {
        }

        public void FlipAvatar()
        {
        }
        
        public void ShowHandStrength()
        {
        }
        
        public void HideHandStrength()
        {
        }

        public void ShowBountyAmount()
        {
        }

        public void UpdateBountyAmount()
        {
        }

        public void HideBountyAmount()
        {
        }
    }
}
