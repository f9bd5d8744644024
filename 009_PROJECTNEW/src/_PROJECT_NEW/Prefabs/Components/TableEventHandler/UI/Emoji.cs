/*
 * Shows emoji and throwable animations for table seats. It works through overlay components that
 * are looked up in TableScope on each access. Remote emoji and throwables from the local player's
 * own seat are dropped. Each display runs through OverlayAccess.Use with an overlay name, a getter
 * for the component and the action to apply. Throwables are also suppressed by a table setting or
 * the user's own chat setting.
 */
using _PROJECT_NEW.Components.Player_Component;
using _PROJECT_NEW.Scripts;
using _PROJECT_NEW.Scripts.Composition;
using ElveFen.Overlays;
using NorneVel.TableEvents.Model;
using UnityEngine;

namespace _PROJECT_NEW.Prefabs.Components.TableEventHandler.UI
{
    public class Emoji : GenericMonoSingleton<Emoji>
    {
        [SerializeField] private PlayersComponent playersComponent = null;

        internal EmojiPanelComponent EmojiPanel => TableScope.Require<EmojiPanelComponent>();

        internal ThrowablePopupComponent ThrowablePopup => TableScope.Require<ThrowablePopupComponent>();
        
        #region Public Methods

        public void ShowEmoji(EmojiBean emojiBean)
        {
            // Negative seat ids are ignored before the 1-based id is converted to an index.
            if (emojiBean.seatId < 0) return;

            var seatId = emojiBean.seatId - 1;
            // Remote echoes of the local player's own emoji are skipped. ShowLocalEmoji shows them
            // at the current player's component.
            if (playersComponent.currentPlayerSeatNumber == seatId)
            {
                return;
            }
            
            var playerComponent = playersComponent.GetPlayerComponent(seatId);
            if (playerComponent == null) return;
            
            OverlayAccess.Use(UIOverlayName.EmojiPicker, () => EmojiPanel,
                                                  panel => panel.ShowEmojiAtPosition(playerComponent, emojiBean.smilyId));
        }
        
        public void ShowLocalEmoji(int smilyId)
        {
            var playerComponent = playersComponent.GetCurrentPlayerComponent();
            if (playerComponent == null) return;
            
            OverlayAccess.Use(UIOverlayName.EmojiPicker, () => EmojiPanel,
                                                  panel => panel.ShowEmojiAtPosition(playerComponent, smilyId));
        }

        public void ShowThrowable(ThrowableBean throwableBean)
        {
            // For example, fromSeatId 3 becomes index 2. If the local player sits at index 2,
            // nothing is shown.
            if (throwableBean.fromSeatId - 1 == playersComponent.currentPlayerSeatNumber)
            {
                return;
            }
            
            var fromPlayer = playersComponent.GetPlayerComponent(throwableBean.fromSeatId - 1);
            var toPlayer = playersComponent.GetPlayerComponent(throwableBean.toSeatId - 1);
            
            if (fromPlayer == null || toPlayer == null) return;
            
            // The settings are checked only after both seats resolve. Either the table-wide
            // disable flag or this user's muteThrowables setting suppresses the animation.
            var isThrowableDisabledOnTheGame = TableSettingsComponent.CurrentTableSettings.game.disableThrowables;
            var isMuteUserThrowables = UserPrefs.GetChatSettings(TableDataManager.UserName).muteThrowables;
            var areThrowablesMuted = isThrowableDisabledOnTheGame || isMuteUserThrowables;

            if (areThrowablesMuted) return;
            
            OverlayAccess.Use(UIOverlayName.ThrowablePicker, () => ThrowablePopup,
                                                  popup => popup.ShowThrowableLocal(toPlayer, fromPlayer, throwableBean.objectId));
        }

        /// <summary>
        /// The same membership flag is forwarded to both the throwable picker and the emoji picker.
        /// </summary>
        public void UnlockAICContent(bool isAICMember)
        {
            OverlayAccess.Use(UIOverlayName.ThrowablePicker, () => ThrowablePopup, popup => popup.UnlockAICContent(isAICMember));
            OverlayAccess.Use(UIOverlayName.EmojiPicker, () => EmojiPanel, panel => panel.UnlockAICContent(isAICMember));
        }

        #endregion Public Methods
    }
}
