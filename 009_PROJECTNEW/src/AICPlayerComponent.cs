using System;
using System.Diagnostics;
using _PROJECT_NEW.AllInClub;
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using DG.Tweening;
using _PROJECT_NEW.Components.Player_Component;
using _PROJECT_NEW.Scripts.Composition;
using _PROJECT_NEW.Scripts.State;
using Debug = UnityEngine.Debug;
using LottiePlayer_Animation;
using LottiePlayer_Animation.Bridge;

public class AICPlayerComponent : MonoBehaviour
{
    #region Inspector fields

    [SerializeField] private Texture2D defaultBG;
    [SerializeField] private RawImage bg;
    [SerializeField] private Texture2D defaultAvatarCircle;
    [SerializeField] private Texture2D aicAvatarCircle;
    [SerializeField] private RawImage avatarCircle;
    [SerializeField] private Image powerUpActiveIcon;
    [SerializeField] private GameObject actionMultiplierBadge;

    [Header("Animations")]
    [SerializeField] private Image playerComponentGlow;
    [SerializeField] private GameObject opponentPowerUpLottieGO;
    [SerializeField] private GameObject PowerUpParticleLottiesGO;
    [SerializeField] private RawImage PowerUpParticle_RawImage_Left;
    [SerializeField] private RawImage PowerUpParticle_RawImage_Right;
    [SerializeField] private LottiePlayerBridge Lottie_PowerUpParticle_Left;
    [SerializeField] private LottiePlayerBridge Lottie_PowerUpParticle_Right;
    [SerializeField] private LottiePlayerBridge Lottie_SelfPowerUp;
    [SerializeField] private LottiePlayerBridge Lottie_OpponentPowerUp;
    [SerializeField] private TMP_Text powerUpActiveOpponentText;
    [SerializeField] private TMP_Text powerUpActiveSelfText;
    [SerializeField] private ParticleSystem rippleParticleSystem;
    [SerializeField] private GameObject _backDropLayer;
    [SerializeField] private Image _backdropImage;
    [SerializeField] private float powerUpTextWaitDuration = 0f;

    // Track active animation sequence for cleanup
    private Sequence _activeSequence;
    private bool isAnimating = false;

    // What the last toggle actually applied — used by RefreshAicStatusOnLocalExpiry to decide
    // whether the visual state still matches the desired state.
    private bool _appliedAicActiveMember;
    private bool _appliedPowerActive;

    // True once TableDataManager has called SetAicMemberData for this seat. Stays true across
    // table resets — only ResetAicMemberData and OnDisable clear it.
    private bool _hasReceivedAicData;

    // The self-activate sequence reparents the avatar to the backdrop layer so the fullscreen
    // dim Image can cover the rest of the table. These fields let us put the avatar back in
    // place on completion / cancel.
    private Transform _reparentedForSelfAnimation;
    private Transform _parentBeforeSelfAnimation;

    // Last requested visibility of the power-up icon, re-applied by ReapplyPowerUpIconVisibility.
    private bool _isPowerUpIconRequested;

    // Cached so we can distinguish self/opponent seats when showing the power-up icon.
    private _PROJECT_NEW.Components.Player_Component.PlayerComponent _ownerPlayer;

    private Image _actionMultiplierIcon;
    private bool _isActionMultiplierRequested;
    private bool _isActionMultiplierHeldBySpecialTag;
    #endregion

    #region Properties

    /// <summary>
    /// Every IsTimestampStillAhead check reads this object's string fields, so an empty instance
    /// reports not-member and no power-up.
    /// </summary>
    public AicMemberData playerAicMemberData = new AicMemberData();

    // True once this seat has received at least one AIC membership payload.
    public bool HasReceivedAicData => _hasReceivedAicData;

    #endregion

    #region Unity Lifecycle Methods

    void OnEnable()
    {
        if (_ownerPlayer == null)
            _ownerPlayer = GetComponentInParent<_PROJECT_NEW.Components.Player_Component.PlayerComponent>(true);

        AppLevelEvents.OnTableReset += RefreshAicStatusOnLocalExpiry;
        TableDataManager.OnAicMemberDataLoaded += ReapplyAicStatusOnSelfDataLoaded;
    }

    void OnDisable()
    {
        AppLevelEvents.OnTableReset -= RefreshAicStatusOnLocalExpiry;
        TableDataManager.OnAicMemberDataLoaded -= ReapplyAicStatusOnSelfDataLoaded;
        // Cleared here so a re-enabled seat is treated as having no data until a new payload
        // arrives. isAnimating is cleared too, or ToggleAICStatus would ignore every call after a
        // disable in mid-animation.
        _hasReceivedAicData = false;
        isAnimating = false;
    }

    // Fired by TableDataManager once the AIC payload has been stored. Re-applies the status
    // with the loaded values for seats that already received their data.
    private void ReapplyAicStatusOnSelfDataLoaded()
    {
        if (!TableDataManager.IsAICEnabled()) return;
        if (!_hasReceivedAicData || playerAicMemberData == null) return;
        ToggleAICStatus(playerAicMemberData.aicActiveMember, playerAicMemberData.isPowerActive);
    }
    #endregion

    #region Public Methods

    // Called by TableDataManager.SetAicMemberData for every seat that has AIC data. Marks the
    // seat as "authoritative-known" so seat-strip renderers can confidently choose between
    // "AIC Member" and "AIC Not Member" without flashing the wrong state during render.
    public void SetAicMemberData(AicMemberData data)
    {
        playerAicMemberData = data;
        _hasReceivedAicData = true;
        ValidateAicMembershipAndPowerUpExpiry();
    }

    public void RefreshAicStatusOnLocalExpiry()
    {
        if (!TableDataManager.IsAICEnabled()) return;

        // Skip seats that have no AIC data yet.
        if (!_hasReceivedAicData) return;

        // Anonymous games are left untouched.
        if (TableDataManager.IsAnonymousGame())
        {
            return;
        }

        ValidateAicMembershipAndPowerUpExpiry();

        // No visual change needed if state is already aligned.
        if (playerAicMemberData.aicActiveMember == _appliedAicActiveMember &&
            playerAicMemberData.isPowerActive == _appliedPowerActive)
            return;

        ToggleAICStatus(playerAicMemberData.aicActiveMember, playerAicMemberData.isPowerActive);

        // Push refreshed AIC member/power-up state into HudStatsView so Electron HUD clients
        // reflect the same (stripped) state the seat avatar just got.
        HudStatsView hudStatsView = TableScope.GetOrNull<HudStatsView>();
        if (hudStatsView != null)
        {
            hudStatsView.SetHudStatsAICData();

            var ownerPlayer = GetComponentInParent<_PROJECT_NEW.Components.Player_Component.PlayerComponent>();
            if (ownerPlayer != null)
            {
                hudStatsView.NotifyElectronHudAicExpiry(
                    ownerPlayer.userId,
                    playerAicMemberData.aicActiveMember,
                    playerAicMemberData.isPowerActive);
            }
        }
    }

    public void ValidateAicMembershipAndPowerUpExpiry()
    {
        // Only ever clears the flags, never sets them: once a timestamp has passed, only a new
        // payload through SetAicMemberData can turn the flag back on.
        if (!IsTimestampStillAhead(playerAicMemberData.membershipExpiryDate))
        {
            playerAicMemberData.aicActiveMember = false;
        }

        if (!IsTimestampStillAhead(playerAicMemberData.powerUpEndTime))
        {
            playerAicMemberData.isPowerActive = false;
        }
    }
    
    /// <summary>
    /// Cancels any running animation first, so the reverted visuals match the fresh, empty data.
    /// </summary>
    public void ResetAicMemberData()
    {
        CancelActivationAnimation();
        playerAicMemberData = new AicMemberData();
        _hasReceivedAicData = false;
    }

    // Stops any in-flight activation animation on this avatar (so a new one never has to wait
    // out the old one) and reverts every visual element the animation may have changed:
    // parent restored, backdrop layer off, ripple off, particles off, backdrop invisible,
    // power-up icon hidden.
    private void CancelActivationAnimation()
    {
        // Hide the action multiplier badge on every cancel.
        IsActionMultiplierBadgeActive(false);

        // An idle avatar returns here without touching any visual, so a cancel before a new
        // animation does not hide an icon that a plain toggle showed. The action multiplier badge
        // above is hidden in both cases.
        if (!(isAnimating || (_activeSequence != null && _activeSequence.IsActive())))
        {
            isAnimating = false;
            return; // idle avatar — nothing to revert, leave visuals untouched
        }

        if (_activeSequence != null)
        {
            _activeSequence.Kill();
            _activeSequence = null;
        }

        // Killing only the sequence would leave the fire-and-forget fades started inside its
        // callbacks running, and those would later write alpha over the reverted baseline.
        DOTween.Kill(gameObject);
        KillTweensOn(playerComponentGlow, powerUpActiveIcon, _backdropImage,
                     PowerUpParticle_RawImage_Left, PowerUpParticle_RawImage_Right,
                     powerUpActiveSelfText, powerUpActiveOpponentText);
        // Covers the text's move and scale tweens.
        if (powerUpActiveSelfText != null)
            DOTween.Kill(powerUpActiveSelfText.transform);

        isAnimating = false;

        // --- Revert visuals to the "no animation" baseline ---
        RestoreParentAfterSelfAnimation();

        if (powerUpActiveSelfText != null)
        {
            powerUpActiveSelfText.gameObject.SetActive(false);
            SetAlpha(powerUpActiveSelfText, 0f);
            powerUpActiveSelfText.transform.localPosition = initialPosition;
            powerUpActiveSelfText.transform.localScale = initialScale;
        }

        if (powerUpActiveOpponentText != null)
        {
            powerUpActiveOpponentText.gameObject.SetActive(false);
            powerUpActiveOpponentText.color = transparent;
        }

        if (playerComponentGlow != null)
            SetAlpha(playerComponentGlow, 0f);

        if (rippleParticleSystem != null)
        {
            rippleParticleSystem.Stop();
            rippleParticleSystem.gameObject.SetActive(false);
        }

        if (opponentPowerUpLottieGO != null)
            opponentPowerUpLottieGO.SetActive(false);

        // Deactivate the particle container, stop both lottie controllers and clear the raw images.
        if (PowerUpParticleLottiesGO != null)
        {
            LottieAnimationController lottie = Scoped.Get<LottieAnimationController>();
            if (lottie != null)
            {
                lottie.Stop(Lottie_PowerUpParticle_Left);
                lottie.Stop(Lottie_PowerUpParticle_Right);
            }
            if (PowerUpParticle_RawImage_Left != null)
                PowerUpParticle_RawImage_Left.color = transparent;
            if (PowerUpParticle_RawImage_Right != null)
                PowerUpParticle_RawImage_Right.color = transparent;
            PowerUpParticleLottiesGO.SetActive(false);
        }

        if (_backdropImage != null)
            SetAlpha(_backdropImage, 0f);

        if (_backDropLayer != null)
            _backDropLayer.SetActive(false);

        // Restore the icon's opaque color the canceled animation faded out, then hide the icon.
        if (powerUpActiveIcon != null)
            powerUpActiveIcon.color = opaque;
        Is3BetPowerUpIconActive(false);

        // Next RefreshAicStatusOnLocalExpiry must treat the current (stripped) state as model-desync.
        _appliedPowerActive = false;
    }

    private static void SetAlpha(Graphic graphic, float alpha)
    {
        Color c = graphic.color;
        graphic.color = new Color(c.r, c.g, c.b, alpha);
    }

    private static void KillTweensOn(params Component[] targets)
    {
        foreach (var c in targets)
        {
            if (c != null) DOTween.Kill(c);
        }
    }

    private void RestoreParentAfterSelfAnimation()
    {
        // If either field is missing, the saved state is just cleared. Nothing is reparented, so a
        // cancel on an avatar that was never moved is a no-op.
        if (_reparentedForSelfAnimation == null || _parentBeforeSelfAnimation == null)
        {
            _reparentedForSelfAnimation = null;
            _parentBeforeSelfAnimation = null;
            return;
        }

        _reparentedForSelfAnimation.SetParent(_parentBeforeSelfAnimation, true);
        _reparentedForSelfAnimation = null;
        _parentBeforeSelfAnimation = null;
    }

    #endregion

    #region Private Methods

    public bool IsAicMemberActiveNow()
    {
        return playerAicMemberData.aicActiveMember && IsTimestampStillAhead(playerAicMemberData.membershipExpiryDate);
    }

    public bool IsPowerUpActiveNow()
    {
        return playerAicMemberData.isPowerActive && IsTimestampStillAhead(playerAicMemberData.powerUpEndTime);
    }

    private static bool IsTimestampStillAhead(string timestamp)
    {
        // Null, empty or any other format fails the parse and counts as expired, so a missing
        // expiry strips membership or power-up instead of keeping it.
        if (!DateTime.TryParseExact(
                timestamp,
                "yyyy-MM-dd HH:mm:ss",
                System.Globalization.CultureInfo.InvariantCulture,
                System.Globalization.DateTimeStyles.None,
                out DateTime parsedTime))
        {
            return false;
        }

        // Both sides are UTC only if the payload writes UTC; the string is parsed with
        // DateTimeStyles.None, so its Kind is Unspecified and it is compared as-is against UtcNow.
        // Example: "2024-05-01 12:00:00" stays ahead until the UTC clock passes 12:00 that day.
        return parsedTime > DateTime.UtcNow;
    }

    public void ToggleAICStatus(bool isAICMember = false, bool isPowerUpActive = false, bool isSelfPlayer = false, bool isTriggeredAfterAnimation = false)
    {
        // While an activation animation runs, status changes are dropped and not queued. The
        // _applied fields keep their old values, so a later refresh can detect the gap.
        if (isAnimating)
        {
            return;
        }

        // Record what this call actually applied, so RefreshAicStatusOnLocalExpiry never reads
        // a stale snapshot and skips a needed update.
        _appliedAicActiveMember = isAICMember;
        _appliedPowerActive = isPowerUpActive;

        if (isAICMember)
        {
            avatarCircle.texture = aicAvatarCircle;

            // After an animation the sequence has already shown the icon itself, so it is not set
            // again here.
            if (!isTriggeredAfterAnimation)
            {
                // The icon needs both the player's power-up flag and the table-level switch. The
                // non-member branch below uses the flag alone.
                bool showInlinePowerUpIcon = isPowerUpActive && TableDataManager.IsEnabledPowerActive();
                SetPowerUpIconVisibility(showInlinePowerUpIcon);
            }
        }
        else
        {
            avatarCircle.texture = defaultAvatarCircle;
            bg.texture = defaultBG;
            PowerUpParticleLottiesGO.SetActive(false);
            SetPowerUpIconVisibility(isPowerUpActive);
        }
    }

    public Image PowerUpIcon => powerUpActiveIcon;

    public bool IsPowerUpIconActive => powerUpActiveIcon != null && powerUpActiveIcon.gameObject.activeSelf;

    // Fires whenever the inline AIC power-up icon changes visibility.
    public event Action<bool> OnPowerUpIconVisibilityChanged;

    private void SetPowerUpIconVisibility(bool isActive)
    {
        if (powerUpActiveIcon == null) return;

        _isPowerUpIconRequested = isActive;

        // AICController decides whether the badge may be shown on this avatar.
        bool shouldShow = isActive && AICController.IsPowerUpBadgeShownOnAvatar(IsSelfSeat);
        bool wasActive = IsPowerUpIconActive;
        powerUpActiveIcon.gameObject.SetActive(shouldShow);
        // Fires only on a real change of activeSelf, so repeated calls with the same value do not
        // notify listeners.
        if (wasActive != shouldShow)
        {
            OnPowerUpIconVisibilityChanged?.Invoke(shouldShow);
        }
    }

    public void ReapplyPowerUpIconVisibility()
    {
        SetPowerUpIconVisibility(_isPowerUpIconRequested);
    }

    private bool IsSelfSeat
    {
        get
        {
            if (_ownerPlayer == null)
                _ownerPlayer = GetComponentInParent<_PROJECT_NEW.Components.Player_Component.PlayerComponent>(true);
            if (_ownerPlayer == null) return false;
            // A userId of 0 or less never matches by id, so such a seat counts as self only
            // through IsLocalPlayer.
            return (_ownerPlayer.userId > 0 && string.Equals(_ownerPlayer.userId.ToString(), TableDataManager.UserId))
                   || _ownerPlayer.IsLocalPlayer;
        }
    }

    private void Is3BetPowerUpIconActive(bool isActive)
    {
        SetPowerUpIconVisibility(isActive);
    }

    // Image of the action multiplier badge on the seat avatar.
    public Image ActionMultiplierIcon
    {
        get
        {
            if (_actionMultiplierIcon == null && actionMultiplierBadge != null)
                _actionMultiplierIcon = actionMultiplierBadge.GetComponent<Image>();
            return _actionMultiplierIcon;
        }
    }

    public bool IsActionMultiplierIconActive => actionMultiplierBadge != null && actionMultiplierBadge.activeSelf;

    public event Action<bool> OnActionMultiplierBadgeVisibilityChanged;

    public void IsActionMultiplierBadgeActive(bool isActive)
    {
        _isActionMultiplierRequested = isActive;
        ApplyActionMultiplierBadgeVisibility();
    }

    public void SetActionMultiplierHeldBySpecialTag(bool isHeld)
    {
        // Skips duplicate calls, so no redundant apply or event follows.
        if (_isActionMultiplierHeldBySpecialTag == isHeld)
            return;

        _isActionMultiplierHeldBySpecialTag = isHeld;
        ApplyActionMultiplierBadgeVisibility();
    }

    private void ApplyActionMultiplierBadgeVisibility()
    {
        if (actionMultiplierBadge == null) return;
        // The special-tag hold wins over a request. Releasing the hold brings the badge back only
        // if it is still requested.
        bool shouldShow = _isActionMultiplierRequested && !_isActionMultiplierHeldBySpecialTag;
        bool wasActive = IsActionMultiplierIconActive;
        actionMultiplierBadge.SetActive(shouldShow);
        if (wasActive != shouldShow)
        {
            OnActionMultiplierBadgeVisibilityChanged?.Invoke(shouldShow);
        }
    }
    public void PlaySelfPlayerActivateAnimation(Action onComplete = null)
    {
        CancelActivationAnimation();

        isAnimating = true;
        gameObject.SetActive(true);

            PowerUpParticleLottiesGO.SetActive(false);
            powerUpActiveSelfText.gameObject.SetActive(true);
            powerUpActiveSelfText.transform.localPosition = initialPosition;
            powerUpActiveIcon.color = transparent;
            
            
            PowerUpParticle_RawImage_Left.color = transparent;
            PowerUpParticle_RawImage_Right.color = transparent;
            
            Is3BetPowerUpIconActive(false);
            // The fullscreen dim Image lives on _backDropLayer. Reparent the avatar's wrapper to
            // _backDropLayer for the duration of the animation so the dim Image fully covers
            // everything else, then restore on completion.
            _reparentedForSelfAnimation = transform.parent.parent;
            _parentBeforeSelfAnimation = _reparentedForSelfAnimation.parent;
            _backDropLayer.gameObject.SetActive(true);
            // worldPositionStays is true, so the avatar keeps its on-screen position while it
            // moves under the backdrop layer.
            transform.parent.parent.SetParent(_backDropLayer.transform, true);

            _backdropImage.color = new Color(_backdropImage.color.r, _backdropImage.color.g, _backdropImage.color.b, 0f);
        
            Scoped.Get<SoundComponent>().PlayAudioClip(SoundType.AICSelfPowerUpSound);
            avatarCircle.texture = aicAvatarCircle;
        
            // Create the animation sequence
            _activeSequence = DOTween.Sequence();
            _activeSequence
                .AppendInterval(lottieDuration)
                .Join(playerComponentGlow.DOFade(1f, 0.5f))
                .Join(powerUpActiveSelfText.DOFade(1f, 1f))
                .Join(_backdropImage.DOFade(0.75f, 0.5f))
                .Join(powerUpActiveSelfText.transform.DOLocalMove(finalPosition, bounceDuration).SetEase(ease))
                .Join(powerUpActiveSelfText.transform.DOScale(finalScale, bounceDuration))
                .InsertCallback(dropTextWinDuration, () =>
                {
                    rippleParticleSystem.gameObject.SetActive(true);
                    rippleParticleSystem.Play();
                })
                .AppendCallback(() =>
                {
                    PowerUpParticleLottiesGO.SetActive(true);
                    LottieAnimationController controller = Scoped.Get<LottieAnimationController>();
                    controller.Play(Lottie_PowerUpParticle_Left);
                    controller.Play(Lottie_PowerUpParticle_Right);
                    PowerUpParticle_RawImage_Left.DOFade(1, 1f);
                    PowerUpParticle_RawImage_Right.DOFade(1, 1f);
                    Is3BetPowerUpIconActive(true);
                    powerUpActiveIcon.DOFade(1f, 1f);
                })
                .Append(powerUpActiveSelfText.DOFade(0, fadeDuration) )  // Text fade-out
                .AppendCallback(() => {
                    powerUpActiveSelfText.gameObject.SetActive(false);
                    powerUpActiveSelfText.transform.localPosition = initialPosition;
                    powerUpActiveSelfText.transform.localScale = initialScale;
                })

                .Join(playerComponentGlow.DOFade(0, 0.5f)) // Glow fade
                .AppendCallback(() => 
                    {
                        // Started outside the sequence, so the 0.5 interval that follows is what
                        // gives this fade time to finish before the layer is turned off.
                        _backdropImage.DOFade(0, 0.5f);
                    })
                .AppendInterval(0.5f)
                .AppendCallback(()=>
                {
                    // Put the avatar back where it was before the animation reparented it to the
                    // backdrop layer — must happen before _backDropLayer flips inactive, otherwise
                    // the avatar would render as a child of an invisible Canvas and vanish.
                    RestoreParentAfterSelfAnimation();
                    _backDropLayer.gameObject.SetActive(false);
                    rippleParticleSystem.gameObject.SetActive(false);
                    PowerUpParticle_RawImage_Left.DOFade(0, fadeDuration);
                    PowerUpParticle_RawImage_Right.DOFade(0, fadeDuration).onComplete += () =>
                    {
                        LottieAnimationController controller = Scoped.Get<LottieAnimationController>();
                        controller.Stop(Lottie_PowerUpParticle_Left);
                        controller.Stop(Lottie_PowerUpParticle_Right);
                    };
                    // Cleared before the particle fade-out finishes. The Lottie stop still runs
                    // later from that fade's onComplete.
                    isAnimating = false;
                    onComplete?.Invoke();
                });
    }
    public void PlayOpponentPlayerActivateAnimation(Action onComplete = null)
    {
        CancelActivationAnimation();

        isAnimating = true;

        powerUpActiveIcon.color = transparent;
        powerUpActiveOpponentText.color = transparent;
        powerUpActiveOpponentText.gameObject.SetActive(false);
        LottieAnimationController controller = Scoped.Get<LottieAnimationController>();
        // The particle Lotties start right away but stay invisible, with their raw images
        // transparent and the container off, until the reveal callback.
        controller.Play(Lottie_PowerUpParticle_Left);
        controller.Play(Lottie_PowerUpParticle_Right);
        PowerUpParticle_RawImage_Left.color = transparent;
        PowerUpParticle_RawImage_Right.color = transparent;

        _backDropLayer.gameObject.SetActive(true);
        _backdropImage.color = new Color(_backdropImage.color.r, _backdropImage.color.g, _backdropImage.color.b, 0f);
        // Started outside the sequence, so it is not killed by _activeSequence.Kill, only by the
        // tween kill in CancelActivationAnimation.
        playerComponentGlow.DOFade(1, 1f);
        _activeSequence = DOTween.Sequence();

        Scoped.Get<SoundComponent>().PlayAudioClip(SoundType.AICOpponentPowerUpSound);

        _activeSequence
                .AppendInterval(powerUpActiveWait)
                .Join(_backdropImage.DOFade(1f, _backdropImageFadeTime))
                .AppendCallback(() =>
                {
                    opponentPowerUpLottieGO.SetActive(true);
                    Scoped.Get<LottieAnimationController>().Play(Lottie_OpponentPowerUp);
                })
                .AppendInterval(powerUpTextWaitDuration)
                .AppendCallback(() =>
                {
                    powerUpActiveOpponentText.gameObject.SetActive(true);
                    powerUpActiveOpponentText.DOFade(1, fadeDuration);
                })
                .AppendInterval(lottieDurationOpponent)
                .AppendCallback(() =>
                {
                    Is3BetPowerUpIconActive(true);
                    powerUpActiveIcon.DOFade(1f, fadeDuration);
                    PowerUpParticleLottiesGO.SetActive(true);
                    PowerUpParticle_RawImage_Left.DOFade(1, fadeDuration);
                    PowerUpParticle_RawImage_Right.DOFade(1, fadeDuration);
                })
                .AppendInterval(appendTime)
                .AppendCallback(() =>
                {
                    // The fade and its deactivation run detached, so the sequence does not wait
                    // for them. The steps that follow start at once.
                    powerUpActiveOpponentText.DOFade(0, powerUpActiveOpponentTextFadeDuration).onComplete += () =>
                    {
                        powerUpActiveOpponentText.gameObject.SetActive(false);
                        powerUpActiveOpponentText.color = transparent;
                    };
                })
                .AppendCallback(() =>
                {
                    _backdropImage.DOFade(0, 0.1f);
                })
                .Join(playerComponentGlow.DOFade(0, 0.5f)) // Glow fade
                .AppendCallback(()=>
                {
                    PowerUpParticle_RawImage_Left.DOFade(0, fadeDuration);
                    PowerUpParticle_RawImage_Right.DOFade(0, fadeDuration).onComplete += () =>
                    {
                        LottieAnimationController controller = Scoped.Get<LottieAnimationController>();
                        controller.Stop(Lottie_PowerUpParticle_Left);
                        controller.Stop(Lottie_PowerUpParticle_Right);
                        // The opponent path turns the backdrop layer off only after the particle
                        // fade (fadeDuration) has finished, while isAnimating is already false by
                        // then.
                        _backDropLayer.gameObject.SetActive(false);
                    };
                    // Completion is reported here, before the detached fades end, so the caller
                    // may start the next toggle while the particles are still fading out.
                    isAnimating = false;
                    onComplete?.Invoke();
                });
    }

    #endregion

    #region Cleanup

    private void OnDestroy()
    {
        // Kill active animation sequence to prevent orphaned tweens
        if (_activeSequence != null)
        {
            _activeSequence.Kill();
            _activeSequence = null;
        }

        // Also kill any tween targeting this gameObject or components on it
        DOTween.Kill(gameObject);

        // Kill tweens on all graphic/transform components that used DOTween
        KillTweensOn(playerComponentGlow, powerUpActiveIcon, _backdropImage,
                     PowerUpParticle_RawImage_Left, PowerUpParticle_RawImage_Right,
                     powerUpActiveSelfText, powerUpActiveOpponentText);
        if (powerUpActiveSelfText != null)
            DOTween.Kill(powerUpActiveSelfText.transform);
    }

    #endregion

    /// <summary>
    /// Start offset of the self text above its final spot. With bounceDuration 0.5 it drops 295
    /// units to 0 while shrinking to 0.4 scale.
    /// </summary>
    public Vector3 initialPosition = new Vector3(0f, 295f, 0f);
    public Vector3 finalPosition = new Vector3(0f, 00f, 0f);
    private Vector3 initialScale = Vector3.one;
    private Vector3 finalScale = Vector3.one * 0.4f;

    public float fadeDuration = 0.5f;
    public float powerUpActiveTextFadeDuration = 0.5f;
    public float lottieDuration = 2f;
    public float bounceDuration = 0.5f;
    public float dropTextWinDuration = 2.3f;
    public Ease ease = Ease.OutSine;

    private Color transparent = ColorConstants.ZeroAlphaWhiteColor;
    private Color opaque = new Color(1,1,1,1);
    private Color blackedColor = new Color(0.5f, 0.5f, 0.5f, 1f);

    /// <summary>
    /// The backdrop Image must sit on this same GameObject; if it does not, _backdropImage is null
    /// and both activation animations will throw.
    /// </summary>
    public void SetReferenceForBackdrop(GameObject playersComponentAicPowerUpBackdrop)
    {
        _backDropLayer = playersComponentAicPowerUpBackdrop;
        _backdropImage = playersComponentAicPowerUpBackdrop.GetComponent<Image>();
    }

    [Header("Opponent")]
    [SerializeField]
    private float fadeDurationOpponent = 0.5f;
    [SerializeField]
    private float powerUpActiveWait = 0.5f;
    [SerializeField]
    private float powerUpActiveTextFadeDurationOpponent = 0.5f;
    [SerializeField]
    private float lottieDurationOpponent = 3f;
    [SerializeField]
    private float powerUpTextDuration = 1f;
    [SerializeField]
    private float _backdropImageFadeTime = 0.1f;
    [SerializeField]
    private float appendTime = 0.1f;
    [SerializeField]
    private float powerUpActiveOpponentTextFadeDuration = 0.3f;
}
