namespace TournamentComponents
{
    using System.Collections;
    using System.Collections.Generic;
    using DG.Tweening;
    using TMPro;
    using UnityEngine;
    using UnityEngine.UI;

    /// <summary>
    /// Manages animations for notification icons in the tournament leaderboard.
    /// </summary>
    public class NotificationIconAnimations : MonoBehaviour
    {
        /// <summary>
        /// The text that shows the number of places left.
        /// </summary>
        [SerializeField] private TextMeshProUGUI itmPlacesLeftText;

        /// <summary>
        /// The star icon for the notification.
        /// </summary>
        [SerializeField] private RectTransform starIcon;

        /// <summary>
        /// The base icon for the leaderboard.
        /// </summary>
        [SerializeField] private RectTransform leaderboardBaseIcon;

        /// <summary>
        /// The parent transform for the ITM places text.
        /// </summary>
        [SerializeField] private RectTransform itmPlacesTextParent;

        /// <summary>
        /// The background image for the leaderboard rank up.
        /// </summary>
        [SerializeField] private Image leaderboardRankUpBG;

        /// <summary>
        /// The glow icon for the rank up animation.
        /// </summary>
        [SerializeField] private RectTransform rankUpGlowIcon;

        /// <summary>
        /// List of icons used in the rank up animation.
        /// </summary>
        [SerializeField] private List<RectTransform> rankUpIconsList;

        /// <summary>
        /// The background image for the leaderboard rank down.
        /// </summary>
        [SerializeField] private Image leaderboardRankDownBG;

        /// <summary>
        /// The glow icon for the rank down animation.
        /// </summary>
        [SerializeField] private RectTransform rankDownGlowIcon;

        /// <summary>
        /// List of icons used in the rank down animation.
        /// </summary>
        [SerializeField] private List<RectTransform> rankDownIconsList;

        /// <summary>
        /// The initial position for the rank up icons.
        /// </summary>
        private readonly Vector2 rankUpIconsInitialPosition = new Vector2(0f, -87f);

        /// <summary>
        /// The initial position for the rank down icons.
        /// </summary>
        private readonly Vector2 rankDownIconsInitialPosition = new Vector2(0f, 77.4f);

        /// <summary>
        /// The offset for star movement.
        /// </summary>
        private float starMovementOffset = 48f;

        /// <summary>
        /// The Y position for the star icon.
        /// </summary>
        private const float starIconYPos = 66.6f;

        /// <summary>
        /// The Y position for the leaderboard base icon.
        /// </summary>
        private const float leaderboardBaseIconYPos = -61.8f;

        /// <summary>
        /// The initial Y position for the arrow.
        /// </summary>
        private const float arrowInitialYPos = 82.2f;

        /// <summary>
        /// The offset for the arrow up movement.
        /// </summary>
        private float arroeUpMovementOffset = 90f;

        /// <summary>
        /// The offset for the arrow down movement.
        /// </summary>
        private float arrowDownMovementOffset = -80.4f;

        /// <summary>
        /// The reset position for the arrow.
        /// </summary>
        private const float arrowResetPos = 164.4f;

        #region Setup Animations

        /// <summary>
        /// Sets up the initial positions of the leaderboard icons.
        /// </summary>
        public void SetupLeaderBoardIconsInitialPosition()
        {
            // Puts the icons back at their start heights, so MoveLeaderboardIconsIn always starts
            // from the same place. Call this before the move-in.
            SetInitialPosition(starIcon, starIconYPos);
            SetInitialPosition(leaderboardBaseIcon, leaderboardBaseIconYPos);
            // The label stays hidden until ShowITMPlacesLeftTextAnimation scales it in.
            itmPlacesTextParent.gameObject.SetActive(false);
            starIcon.gameObject.SetActive(true);
            leaderboardBaseIcon.gameObject.SetActive(true);

            // Clears any offsets left by earlier arrow animations. The glow shares the icons'
            // start position.
            ResetIcons(rankUpIconsList, rankUpGlowIcon, rankUpIconsInitialPosition);
            ResetIcons(rankDownIconsList, rankDownGlowIcon, rankDownIconsInitialPosition);
        }

        /// <summary>
        /// Updates the text displaying the number of places left in the ITM.
        /// </summary>
        /// <param name="placesLeft">The number of ITM places left.</param>
        public void SetITMPlacesLeftText(string placesLeft)
        {
            itmPlacesLeftText.SetText(placesLeft);
        }

        /// <summary>
        /// Animates the leaderboard icons to move in.
        /// </summary>
        public void MoveLeaderboardIconsIn()
        {
            // The star drops from 66.6 to 18.6 over 0.4 s, then eases back up 3 to 21.6.
            AnimateIconMovement(starIcon, starIconYPos - starMovementOffset, 0.4f, 3f);
            // The base rises from -61.8 to 13.8 below zero (-13.8), then on to -10.8. Both icons
            // move 48 toward each other.
            AnimateIconMovement(leaderboardBaseIcon, leaderboardBaseIconYPos + starMovementOffset, 0.4f, 3f);
        }

        /// <summary>
        /// Displays the ITM places left text with an animation.
        /// </summary>
        public void ShowITMPlacesLeftTextAnimation()
        {
            // Scales to zero before activating, so the label is never drawn at full size for a
            // frame before the pop-in.
            itmPlacesTextParent.localScale = Vector3.zero;
            itmPlacesTextParent.gameObject.SetActive(true);
            // The 0.3 s delay lets the icons slide in before the label grows.
            itmPlacesTextParent.DOScale(1f, 0.4f).SetEase(Ease.OutCubic).SetDelay(0.3f);
        }

        #endregion

        #region Animation Methods

        /// <summary>
        /// Starts the arrow up animation.
        /// </summary>
        public void StartArrowUpAnimation()
        {
            // Makes the background fully opaque. The tweens here never fade it back, so it stays
            // visible until changed elsewhere.
            leaderboardRankUpBG.color = new Color(1, 1, 1, 1f);
            // The coroutine starts only after this 0.4 s glow move completes, so the arrow steps
            // play in order.
            rankUpGlowIcon.DOAnchorPosY(rankUpGlowIcon.anchoredPosition.y + arrowInitialYPos, 0.4f).OnComplete(() => 
                StartArrowAnimationCoroutine(rankUpIconsList, rankUpGlowIcon, rankUpIconsInitialPosition, 1));
        }

        /// <summary>
        /// Starts the arrow down animation.
        /// </summary>
        public void StartArrowDownAnimation()
        {
            leaderboardRankDownBG.color = new Color(1, 1, 1, 1f);
            // Mirrors the up animation. Subtracting 82.2 sends the glow downward, and direction -1
            // flips every later move.
            rankDownGlowIcon.DOAnchorPosY(rankDownGlowIcon.anchoredPosition.y - arrowInitialYPos, 0.4f).OnComplete(() =>
                StartArrowAnimationCoroutine(rankDownIconsList, rankDownGlowIcon, rankDownIconsInitialPosition, -1));
        }

        /// <summary>
        /// Starts the arrow animation coroutine.
        /// </summary>
        /// <param name="iconList">The list of icons to animate.</param>
        /// <param name="glowIcon">The glow icon to animate.</param>
        /// <param name="initialPos">The position the icons are reset to.</param>
        /// <param name="direction">The direction of the animation (1 for up, -1 for down).</param>
        private void StartArrowAnimationCoroutine(List<RectTransform> iconList, RectTransform glowIcon, Vector2 initialPos, int direction)
        {
            // StartCoroutine on an inactive object fails in Unity. The tween can finish after the
            // panel is hidden, so the sequence is skipped then.
            if (gameObject.activeInHierarchy)
            {
                StartCoroutine(ArrowAnimationCoroutine(iconList, glowIcon, initialPos, direction));
            }
        }

        /// <summary>
        /// Coroutine for the arrow animation.
        /// </summary>
        /// <param name="iconList">The list of icons to animate.</param>
        /// <param name="glowIcon">The glow icon to animate.</param>
        /// <param name="initialPos">The position the icons are reset to.</param>
        /// <param name="direction">The direction of the animation (1 for up, -1 for down).</param>
        /// <returns>An IEnumerator for the coroutine.</returns>
        private IEnumerator ArrowAnimationCoroutine(List<RectTransform> iconList, RectTransform glowIcon, Vector2 initialPos, int direction)
        {
            // Gives the first glow move time to settle before the second starts.
            yield return new WaitForSeconds(0.4f);

            // This second glow move adds another 82.2 in the same direction. Together with the
            // first move, the glow travels 164.4, the same as arrowResetPos.
            glowIcon.DOAnchorPosY(glowIcon.anchoredPosition.y + direction * arrowInitialYPos, 0.2f);

            yield return new WaitForSeconds(0.25f);
            int iconIndex = 0;
            // Steps time by 0.1 up to 0.3, sending icons out one every 0.1 s. The number of passes
            // comes from adding 0.1f to a float against 0.3f, not from the list size.
            for (float time = 0; time < 0.3f; time += 0.1f)
            {
                // Copies the index so each OnComplete snaps back the icon it moved, not the one
                // the loop has moved on to.
                int index = iconIndex;
                // Slides the icon 164.4 in the direction and then snaps it to initialPos. It is
                // hidden by the exit, ready to be used again.
                iconList[iconIndex].DOAnchorPosY(iconList[iconIndex].anchoredPosition.y + direction * arrowResetPos, 0.2f)
                    .OnComplete(() => iconList[index].anchoredPosition = initialPos);
                // Wraps round, so a list shorter than the number of passes reuses icons. An empty
                // list throws when it is first indexed.
                iconIndex = (iconIndex + 1) % iconList.Count;
                yield return new WaitForSeconds(0.1f);
            }

            float move = direction == 1 ? arroeUpMovementOffset : arrowDownMovementOffset;
            // After the loop, iconIndex points at the icon after the last one slid out. That icon
            // moves by the direction's offset (90 up, -80.4 down), then settles back 3 units
            // against the direction. The lambda reads iconIndex after the loop, when it no longer
            // changes.
            iconList[iconIndex].DOAnchorPosY(iconList[iconIndex].anchoredPosition.y + move, 0.4f).SetEase(Ease.OutCubic)
                .OnComplete(() => iconList[iconIndex].DOAnchorPosY(iconList[iconIndex].anchoredPosition.y - direction * 3f, 0.25f).SetEase(Ease.OutCubic));
        }

        #endregion

        #region Helper Methods

        /// <summary>
        /// Sets the initial position of an icon.
        /// </summary>
        /// <param name="icon">The icon to set the position for.</param>
        /// <param name="yPos">The Y position to set.</param>
        private void SetInitialPosition(RectTransform icon, float yPos)
        {
            // Keeps x and only sets y.
            icon.anchoredPosition = new Vector2(icon.anchoredPosition.x, yPos);
        }

        /// <summary>
        /// Animates the movement of an icon.
        /// </summary>
        /// <param name="icon">The icon to animate.</param>
        /// <param name="targetY">The target Y position.</param>
        /// <param name="duration">The duration of the animation.</param>
        /// <param name="endMovement">The additional movement at the end of the animation.</param>
        private void AnimateIconMovement(RectTransform icon, float targetY, float duration, float endMovement)
        {
            // The short second tween only starts once the first finishes, giving a small overshoot
            // at the end.
            icon.DOAnchorPosY(targetY, duration).SetEase(Ease.OutCirc).OnComplete(() =>
                icon.DOAnchorPosY(targetY + endMovement, 0.1f).SetEase(Ease.OutCirc));
        }

        /// <summary>
        /// Resets the icons to their initial positions.
        /// </summary>
        /// <param name="iconList">The list of icons to reset.</param>
        /// <param name="glowIcon">The glow icon to reset.</param>
        /// <param name="initialPosition">The initial position to reset to.</param>
        private void ResetIcons(List<RectTransform> iconList, RectTransform glowIcon, Vector2 initialPosition)
        {
            foreach (var icon in iconList)
            {
                icon.anchoredPosition = initialPosition;
                // Restores scale, since icons may have been scaled elsewhere.
                icon.localScale = Vector3.one;
            }
            glowIcon.anchoredPosition = initialPosition;
        }

        #endregion
    }
}
