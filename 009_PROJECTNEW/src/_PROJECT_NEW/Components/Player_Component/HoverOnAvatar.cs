using _PROJECT_NEW.Scripts.Composition;
using _PROJECT_NEW.Scripts.LobbyUtils;
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;

namespace _PROJECT_NEW.Components.Player_Component
{
    /// <summary>
    /// Opponent avatar: a delayed hover shows a stats prompt, a click opens the full stats dialog.
    /// Both are blocked in anonymous games and in practice games with stats disabled.
    /// </summary>
    public class HoverOnAvatar : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerClickHandler
    {
        // Reference to the stats handler for getting player data
        [SerializeField]
        private PlayerStatsHandler playerStatsHandler;

        // Tracking the hover and click state
        private bool isHovered = false;

        // Reference to the hover prompt coroutine
        private Coroutine hoverCoroutine;

        private bool isClicked = false;

        // Coroutine to show the hover prompt
        private IEnumerator ShowHoverPrompt()
        {
            isHovered = true;

            // Wait briefly before showing the prompt
            yield return new WaitForSeconds(AnimConstants.DEFAULT_AVATAR_HOVER_DURATION);

            // Show the hover stat prompt if still hovering and not clicked
            if (isHovered && !isClicked && playerStatsHandler != null && GenericMonoSingleton<ScriptReferenceManager>.Instance != null)
            {
                GenericMonoSingleton<ScriptReferenceManager>.Instance.gameStatPromptOnHover?.ShowAtPosition(playerStatsHandler.parentPosition.position, playerStatsHandler.HudStatPanelArrowPosition, playerStatsHandler.HudStatArrowOrientationValue, playerStatsHandler.stats);
            }
        }

        // Coroutine to hide the hover prompt after a delay
        private IEnumerator HideHoverPrompt()
        {
            // Short delay so moving straight back onto the avatar keeps the prompt open.
            yield return new WaitForSeconds(0.1f);

            // Hide the hover prompt if no longer hovering and not clicked
            if (!isHovered && !isClicked && GenericMonoSingleton<ScriptReferenceManager>.Instance != null)
            {
                GenericMonoSingleton<ScriptReferenceManager>.Instance.gameStatPromptOnHover?.Hide();
            }
        }

        // Called when the pointer enters the avatar area
        public void OnPointerEnter(PointerEventData eventData)
        {
            // Hover is ignored during the half-second after a click so the prompt does not reopen
            // over the dialog.
            if (isClicked) return;
            if (TableDataManager.IsPracticeGame()
                && !TableDataManager.CanOpenHudStatsForPracticeGame()) return; // bypass for practice games

            else if (TableDataManager.IsAnonymousGame()) return;

            // Stop any existing hover coroutine and start a new one
            if (hoverCoroutine != null)
            {
                StopCoroutine(hoverCoroutine);
            }
            // Coroutines cannot start on an inactive object.
            if (this.isActiveAndEnabled)
                hoverCoroutine = StartCoroutine(ShowHoverPrompt());
        }

        // Called when the pointer leaves the avatar area
        public void OnPointerExit(PointerEventData eventData)
        {
            // if the game is practice game and allow stats toggle off then return - this will be disabling the stat popup
            if (TableDataManager.IsPracticeGame()
                && !TableDataManager.CanOpenHudStatsForPracticeGame()) return;
            else if (TableDataManager.IsAnonymousGame()) return;

            isHovered = false;

            // Stop the showHoverPrompt and start hideHoverPrompt
            if (hoverCoroutine != null)
            {
                StopCoroutine(hoverCoroutine);
                hoverCoroutine = null;
            }

            // With no coroutine possible the prompt is hidden at once.
            if (!this.isActiveAndEnabled)
            {
                if (!isClicked && GenericMonoSingleton<ScriptReferenceManager>.Instance != null)
                {
                    GenericMonoSingleton<ScriptReferenceManager>.Instance.gameStatPromptOnHover.Hide();
                }
            }
            else
            {
                hoverCoroutine = StartCoroutine(HideHoverPrompt());
            }
        }

        // Called when the avatar is clicked
        public void OnPointerClick(PointerEventData eventData)
        {

            // if the game is practice game and allow stats toggle off then return - this will be disabling the stat popup
            if (TableDataManager.IsPracticeGame() &&
                !TableDataManager.CanOpenHudStatsForPracticeGame()) return;

            else if (TableDataManager.IsAnonymousGame()) return;

            // Stop any ongoing hover prompt coroutines
            if (hoverCoroutine != null)
            {
                StopCoroutine(hoverCoroutine);
            }
            // Set before showing the dialog so a pending hover coroutine cannot show the prompt.
            isClicked = true;
            // Show the HUD stats window on click
            if (GenericMonoSingleton<ScriptReferenceManager>.Instance != null && playerStatsHandler != null)
            {
                PlayButtonTapSound();
                LobbyTrackEventManager.TableAvatarClicked();
                LobbyTrackEventManager.AvatarIDDesktopClicked();
                GenericMonoSingleton<ScriptReferenceManager>.Instance.gameStatPromptOnHover?.Hide();
                TableScope.Require<HudStatsView>().ShowDialog(show: true, userId: playerStatsHandler.stats.userId);
                TableScope.Require<HudStatsView>().SetStatsFromStatsObject(playerStatsHandler.stats, resetDropdown: true);

                // The older dialog loads bad-beat data on open; the newer one does not need this
                // call.
                if (!TableDataManager.IsNewHudWindowEnabled())
                {
                    TableScope.Require<HudStatsView>().FetchBadBeatData();
                }
            }

            // Only run the coroutine to reset the click flag if the game object is active
            if (this.isActiveAndEnabled)
            {
                StartCoroutine(ResetClickFlag());
            }
            else
            {
                // If the game object is inactive, directly reset the click flag
                isClicked = false;
            }
        }
        // Coroutine to reset the click flag after a delay
        private IEnumerator ResetClickFlag()
        {
            yield return new WaitForSeconds(0.5f);  // Small delay to mimic user experience
            isClicked = false;
        }

        // Ensure cleanup when the object is disabled
        private void OnDisable()
        {
            // Disabling stops running coroutines, so flags are reset to avoid a click lock that
            // never clears.
            isHovered = false;
            isClicked = false;
            hoverCoroutine = null;
        }

        private void PlayButtonTapSound()
        {
            var soundComponent = Scripts.Composition.Scoped.Get<SoundComponent>();
            soundComponent.PlayButtonTapSound();
        }
    }
}
