using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace _PROJECT_NEW.Scripts.SpecialPlayerTag
{
    // The tag badge shown on a special player's seat. Without a power-up it is a flat badge face.
    // With an active power-up the power-up icon is shown instead, and FlipNow turns the two faces
    // over each other, with a highlight sweeping across the face that has just been flipped in.
    //
    // Hide() resets the badge and deactivates this object.
    public class SpecialPlayerTagBadge : MonoBehaviour
    {
        [Header("Flip")]
        [Tooltip("Seconds one flip takes, both halves of the turn together. Reference recording: ~0.3s.")]
        [SerializeField] private float flipDuration = 0.3f;

        [Header("Reveal")]
        [Tooltip("Scale the badge grows from when the join reveal hands it to the seat.")]
        [SerializeField] private float revealStartScale = 0.65f;
        [Tooltip("Seconds the badge takes to reach full size.")]
        [SerializeField] private float revealScaleDuration = 0.3f;

        [Header("Shimmer")]
        [Tooltip("Seconds after a flip lands before the shine sweeps. Reference recording: ~0.5s.")]
        [SerializeField] private float shimmerDelay = 0.5f;
        [Tooltip("Seconds the shine takes to sweep across the badge. Reference recording: ~0.3s.")]
        [SerializeField] private float shimmerDuration = 0.3f;

        [Tooltip("Leave empty to use the Image on this same object.")]
        [SerializeField] private Image badgeImage;

        // ---- runtime state -------------------------------------------------
        private Image _powerUpFace;               // the power-up's icon Image, the other face of the flip
        private bool _isPowerUpActive;            // power-up is on and a power-up face is assigned
        private bool _isBadgeFaceUp;              // which face is currently showing - see SetFace
        private Sequence _flipCycle;              // the running flip-and-shimmer sequence, null when none
        private RectTransform _badgeShimmer;      // highlight over the badge face, null if none was given
        private RectTransform _powerUpShimmer;    // highlight over the power-up face, null if none was given
        private GameObject _liveRing;             // the live ring shown around the badge face, null if none
        private bool _isLive;
        private Vector2? _badgeShimmerStart;      // resting position of _badgeShimmer, captured once
        private Vector2? _powerUpShimmerStart;    // resting position of _powerUpShimmer, captured once

        private Image BadgeImage =>
            badgeImage != null ? badgeImage : badgeImage = GetComponent<Image>();

        public bool CanFlip =>
            _isPowerUpActive && _powerUpFace != null && gameObject.activeSelf;

        // ---- API for SpecialPlayerTagManager -------------------------------

        // badgeSprite = this player's shop badge icon. powerUpIcon is the other face of the flip; it is
        // only flipped to when isPowerUpActive is true.
        public void Show(Sprite badgeSprite, Image powerUpIcon, bool isPowerUpActive,
            GameObject badgeShimmer = null, GameObject powerUpShimmer = null)
        {
            if (badgeSprite == null || BadgeImage == null)
            {
                Hide();
                return;
            }

            BindShimmer(ref _badgeShimmer, ref _badgeShimmerStart, badgeShimmer);
            BindShimmer(ref _powerUpShimmer, ref _powerUpShimmerStart, powerUpShimmer);

            // If we're already showing this player's badge with the same power-up state, leave the
            // faces as they are - resetting them here would kill a flip that is mid-turn.
            bool sameAssignment = gameObject.activeSelf &&
                                  BadgeImage.sprite == badgeSprite &&
                                  _powerUpFace == powerUpIcon;

            BadgeImage.sprite = badgeSprite;
            if (_powerUpFace != powerUpIcon)
            {
                // The outgoing power-up face is left upright and enabled, so it is not left
                // hidden or tilted.
                RestoreFace(_powerUpFace, true);
            }
            _powerUpFace = powerUpIcon;
            gameObject.SetActive(true);
            // An unchanged player and power-up state returns early so a flip that is mid-turn
            // keeps running. The sprite and face are still written first, which is harmless when
            // they match.
            if (sameAssignment && _isPowerUpActive == (isPowerUpActive && powerUpIcon != null))
            {
                return;
            }

            ApplyPowerUpPairing(isPowerUpActive);
        }

        public void UpdatePowerUpState(bool isPowerUpActive)
        {
            // Compares against the effective state: asking for an active power-up with no power-up
            // face counts as inactive, so no reset happens for it.
            if (_isPowerUpActive == (isPowerUpActive && _powerUpFace != null))
            {
                return;
            }
            ApplyPowerUpPairing(isPowerUpActive);
        }

        public void SetLiveRing(GameObject liveRing, bool isLive)
        {
            // The old ring is switched off only when a different one replaces it; passing the same
            // ring again just updates the live flag.
            if (_liveRing != liveRing && _liveRing != null)
            {
                _liveRing.SetActive(false);
            }
            _liveRing = liveRing;
            _isLive = isLive;
            ApplyLiveRing();
        }

        private void ApplyLiveRing()
        {
            if (_liveRing == null)
            {
                return;
            }
            // The ring shows only while the badge face is up, so it follows every SetFace call,
            // including the swap in the middle of a flip.
            _liveRing.SetActive(_isLive && _isBadgeFaceUp && gameObject.activeSelf);
        }

        // Companion badges share this badge, so switching companions replaces the power-up face
        // without assuming one player always owns that face afterwards.
        public void UpdateCompanionFace(Image companionIcon, bool isActive, GameObject companionShimmer)
        {
            // The face is compared by reference, so two icon Images that show the same sprite
            // still count as different faces.
            bool sameFace = _powerUpFace == companionIcon;
            if (sameFace && _isPowerUpActive == (isActive && companionIcon != null))
            {
                return;
            }

            if (!sameFace)
            {
                // The outgoing companion face is left upright and enabled, so it is not left
                // hidden or tilted.
                RestoreFace(_powerUpFace, true);
                _powerUpFace = companionIcon;
                // A different companion can bring its own shine, so the power-up shine is rebound
                // and its resting position captured again.
                BindShimmer(ref _powerUpShimmer, ref _powerUpShimmerStart, companionShimmer);
            }

            ApplyPowerUpPairing(isActive);
        }

        // ---- flip cycle ----------------------------------------------------

        private void ApplyPowerUpPairing(bool isPowerUpActive)
        {
            // Any running flip is cut short, and its faces are put upright, before the new pairing
            // is applied.
            KillFlipCycle();
            HideShimmers();
            _isPowerUpActive = isPowerUpActive && _powerUpFace != null;

            // With no power-up there is nothing to flip to: the badge stays face up. With one, the
            // power-up face shows and FlipNow turns the badge in and back out again.
            SetFace(!_isPowerUpActive);
        }

        public void FlipNow()
        {
            if (!CanFlip)
            {
                return;
            }
            // One flip only while a turn is still animating -- a rapid second swap must not chain.
            if (_flipCycle != null && _flipCycle.IsActive())
            {
                return;
            }

            Transform badge = transform;
            Transform powerUp = PowerUpTransform;
            HideShimmers();
            // Targeting this lets DOTween.Kill(this) in OnDisable and OnDestroy stop the cycle as
            // well.
            _flipCycle = DOTween.Sequence().SetTarget(this);
            // A full cycle turns the badge face in, sweeps its shine, then turns back to the
            // power-up face and sweeps that shine. With the defaults this is 0.3 + 0.5 + 0.3 + 0.3
            // + 0.5 + 0.3 = 2.2s.
            AppendFlip(_flipCycle, powerUp, badge, true);
            AppendShimmer(_flipCycle, _badgeShimmer, _badgeShimmerStart);
            AppendFlip(_flipCycle, badge, powerUp, false);
            AppendShimmer(_flipCycle, _powerUpShimmer, _powerUpShimmerStart);
        }

        // One flip turn: rotate the `outgoing` face edge-on, hand over at the edge, then unfold
        // `incoming` from the other side. Both halves together take flipDuration.
        private void AppendFlip(Sequence cycle, Transform outgoing, Transform incoming, bool toBadgeFace)
        {
            if (outgoing == null || incoming == null)
            {
                return;
            }

            // The floor keeps each half above zero even when flipDuration is zero or negative. For
            // example, 0.3s gives two halves of 0.15s.
            float half = Mathf.Max(0.01f, flipDuration) * 0.5f;
            cycle.Append(outgoing.DOLocalRotate(new Vector3(0f, 90f, 0f), half).SetEase(Ease.Linear))
                .AppendCallback(() =>
                {
                    // Back where it started before the faces are swapped.
                    outgoing.localEulerAngles = Vector3.zero;
                    SetFace(toBadgeFace);
                    // The incoming face starts at -90 so it unfolds from the opposite edge and
                    // lands at zero instead of spinning the same way past the edge.
                    incoming.localEulerAngles = new Vector3(0f, -90f, 0f);
                })
                .Append(incoming.DOLocalRotate(Vector3.zero, half).SetEase(Ease.Linear));
        }

        // The badge animates itself in after a join - a quick scale up followed by one shine sweep,
        // then it settles on the face that matches the power-up state.
        public void PlayRevealEntrance(System.Action onSettled = null)
        {
            if (BadgeImage == null)
            {
                onSettled?.Invoke();
                return;
            }

            // The badge face is forced up for the entrance even when a power-up is active.
            // SettleAfterReveal switches to the right face afterwards.
            SetFace(true);
            // The floor keeps the start scale above zero. For example, 0.65 grows to 1 over 0.3s,
            // and OutBack overshoots slightly before it settles.
            transform.localScale = Vector3.one * Mathf.Max(0.01f, revealStartScale);
            transform.DOScale(Vector3.one, Mathf.Max(0.01f, revealScaleDuration))
                .SetEase(Ease.OutBack)
                .SetTarget(this)
                .OnComplete(() =>
                {
                    Sequence shimmer = PlayBadgeShimmerOnce();
                    // With no badge shine bound there is nothing to wait for, so the badge settles
                    // as soon as the scale-up ends.
                    if (shimmer == null)
                    {
                        SettleAfterReveal(onSettled);
                        return;
                    }
                    shimmer.OnComplete(() => SettleAfterReveal(onSettled));
                });
        }

        private void SettleAfterReveal(System.Action onSettled)
        {
            SetFace(!_isPowerUpActive);
            onSettled?.Invoke();
        }

        public Sequence PlayBadgeShimmerOnce(float delay = 0f)
        {
            // Returns null when there is no badge shine, and callers must handle that. The
            // sequence is otherwise built with no delay by default, unlike the sweeps in a flip.
            if (_badgeShimmer == null || _badgeShimmerStart == null)
            {
                return null;
            }
            Sequence shimmer = DOTween.Sequence().SetTarget(this);
            AppendShimmer(shimmer, _badgeShimmer, _badgeShimmerStart, delay);
            return shimmer;
        }

        private void AppendShimmer(Sequence cycle, RectTransform shimmer, Vector2? restingPosition)
        {
            AppendShimmer(cycle, shimmer, restingPosition, shimmerDelay);
        }

        private void AppendShimmer(Sequence cycle, RectTransform shimmer, Vector2? restingPosition, float delay)
        {
            if (shimmer == null || restingPosition == null)
            {
                return;
            }
            // Sweeps from the resting position to the mirrored x on the other side of the badge.
            Vector2 start = restingPosition.Value;
            // The shine sweeps to the mirrored x. For example, resting at x = -80 it sweeps to x =
            // 80. A shine resting at x = 0 does not move.
            cycle.AppendInterval(Mathf.Max(0f, delay))
                .AppendCallback(() =>
                {
                    shimmer.anchoredPosition = start;
                    shimmer.gameObject.SetActive(true);
                })
                .Append(shimmer.DOAnchorPosX(-start.x, Mathf.Max(0.01f, shimmerDuration), false)
                    .SetEase(Ease.Linear))
                .AppendCallback(() => HideShimmer(shimmer, start));
        }

        public void Hide()
        {
            KillFlipCycle();
            HideShimmers();
            // The power-up face belongs to the caller, so it is left enabled and upright before it
            // is released.
            RestoreFace(_powerUpFace, true);
            _powerUpFace = null;
            _isPowerUpActive = false;
            _isBadgeFaceUp = false;
            if (_liveRing != null)
            {
                _liveRing.SetActive(false);
            }
            _isLive = false;
            if (BadgeImage != null)
            {
                BadgeImage.sprite = null;
                // The badge Image is re-enabled even though the object is being deactivated, so a
                // later Show does not start with the badge invisible.
                BadgeImage.enabled = true;
            }
            transform.localEulerAngles = Vector3.zero;
            transform.localScale = Vector3.one;
            gameObject.SetActive(false);
        }

        private void KillFlipCycle()
        {
            if (_flipCycle == null)
            {
                return;
            }
            _flipCycle.Kill();
            _flipCycle = null;
            // Kill() freezes the faces wherever the flip had got to, which can be mid-turn.
            transform.localEulerAngles = Vector3.zero;
            if (_powerUpFace != null)
            {
                _powerUpFace.transform.localEulerAngles = Vector3.zero;
            }
        }

        private Transform PowerUpTransform => _powerUpFace == null ? null : _powerUpFace.transform;

        // ---- faces ---------------------------------------------------------

        // Turns one face on and the other off. An Image that is off draws nothing but still keeps its
        // sprite, so the same component can show its badge this beat and the power-up the next.
        private void SetFace(bool isBadgeFaceUp)
        {
            _isBadgeFaceUp = isBadgeFaceUp;
            if (BadgeImage != null)
            {
                BadgeImage.enabled = isBadgeFaceUp;
            }
            // The power-up face is shown only when the power-up is active and the badge face is
            // down. With no active power-up it is left enabled, because it is not this badge's to
            // hide.
            RestoreFace(_powerUpFace, !_isPowerUpActive || !isBadgeFaceUp);
            ApplyLiveRing();
        }

        private static void RestoreFace(Image face, bool isVisible)
        {
            if (face == null)
            {
                return;
            }
            face.transform.localEulerAngles = Vector3.zero;
            face.enabled = isVisible;
        }

        private static void HideShimmer(RectTransform shimmer, Vector2 restingPosition)
        {
            if (shimmer == null)
            {
                return;
            }
            shimmer.gameObject.SetActive(false);
            shimmer.anchoredPosition = restingPosition;
        }

        private void HideShimmers()
        {
            if (_badgeShimmerStart != null)
            {
                HideShimmer(_badgeShimmer, _badgeShimmerStart.Value);
            }
            if (_powerUpShimmerStart != null)
            {
                HideShimmer(_powerUpShimmer, _powerUpShimmerStart.Value);
            }
        }

        private static void BindShimmer(ref RectTransform field, ref Vector2? restingPosition, GameObject shimmer)
        {
            RectTransform next = shimmer == null ? null : shimmer.transform as RectTransform;
            // Rebinding the same object is ignored. This keeps the first captured resting
            // position, which could otherwise be captured while the shine is mid-sweep.
            if (next == field)
            {
                return;
            }
            field = next;
            // Captured while the shine is at rest; every sweep starts from this position and
            // returns to it.
            restingPosition = next == null ? (Vector2?)null : next.anchoredPosition;
            if (next != null)
            {
                next.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Deactivation puts the faces back upright and hides the shines, because SetActive(false)
        /// would otherwise leave them wherever the tweens had got to.
        /// </summary>
        private void OnDisable()
        {
            KillFlipCycle();
            HideShimmers();
            DOTween.Kill(this);
            transform.localEulerAngles = Vector3.zero;
            RestoreFace(_powerUpFace, true);
        }

        private void OnDestroy()
        {
            KillFlipCycle();
            DOTween.Kill(this);
        }
    }
}
