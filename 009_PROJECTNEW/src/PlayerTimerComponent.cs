/*
 * Runs a player's turn timer. ShowTimer positions the sibling PlayerTimerEntity and starts a
 * coroutine that drains a fill image over the given seconds while pulsing the edge image and
 * rotating the outline. Once 40% or less of the time is left, the sprites switch to red, and a
 * local player on a normal timer also gets whole remaining seconds pushed to the shared side
 * clock. When time runs out or HideTimer is called, the timer visuals and particle effect are
 * switched off and the side clock is disabled. Only one countdown runs at a time, since starting
 * one stops the previous coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Serialization;

public class PlayerTimerComponent : MonoBehaviour
{
    /// <summary>
    /// This limit and the next are fractions of the remaining time, not seconds.
    /// </summary>
    private const float timerEndWarningLimit = 0.4f;
    private const float timerOutlineReverseLimit = 0.2f;
    /// <summary>
    /// The edge image pulses between the default scale of 0.15 and this size.
    /// </summary>
    private const float timerFillEdgeZoomSize = 0.19f;
    private const float timerFillEdgeDefaultSize = 0.15F;
    private const float timerOutlineEffectEaseSpeed = 10f;


    [Header("Timer")]
    private PlayerTimerEntity playerTimerEntity = null;

    [SerializeField] private GameObject turnParticleEffectObject;

    [SerializeField] Image timerBackImage = null;

    [SerializeField] private Sprite blueTimerFillSprite = null;
    [SerializeField] private Sprite redTimerFillSprite = null;
    [SerializeField] private Sprite blueTimerEdgeSprite = null;
    [SerializeField] private Sprite redTimerEdgeSprite = null;

    [SerializeField] private Sprite redLinearGradient = null;
    [SerializeField] private Sprite blueLinearGradient = null;

    [SerializeField] private Image timerFillEdgeImage = null;
    [SerializeField] private Image timerOutlineImage = null;

    [SerializeField] Image timerFrontImage = null;


    Vector3 timerOutlineRotAnim = new Vector3(0, 0, -180);

    Coroutine showTimerCoroutine;
    CanvasGroup turnParticleCanvasGroup;
    #region Unity calls

    void Awake()
    {
        playerTimerEntity = GetComponent<PlayerTimerEntity>();
        // Taken from the particle object's children and used to dim the effect for other players.
        turnParticleCanvasGroup = turnParticleEffectObject.GetComponentInChildren<CanvasGroup>();
    }

    #endregion

    /// <summary>
    /// This function is called when any player takes their turn in the game to display the timer bar above the player's AD.
    /// The duration is passed as the "seconds" parameter to the function.
    /// </summary>
    //Put the timer on the player.
    public RectTransform ShowTimer(float seconds, bool isExtraTimer, bool IsLocalPlayer, RectTransform referenceElement)
    {
        //stop anything if running.
        if (showTimerCoroutine != null)
            StopCoroutine(showTimerCoroutine);

        // The entity is placed even when this object is inactive.
        var elem = playerTimerEntity.Show(playerTimerEntity.GetPosition(), referenceElement);

        // StartCoroutine cannot run on an inactive object, so the element is then returned without
        // a countdown.
        if (gameObject.activeInHierarchy)
            showTimerCoroutine = StartCoroutine(ShowTimerCoroutine(seconds, isExtraTimer, IsLocalPlayer));

        return elem;
    }

    //Coroutine to manage the filling of the timer.
    IEnumerator ShowTimerCoroutine(float seconds, bool isExtraTimer, bool IsLocalPlayer)
    {
        turnParticleEffectObject.SetActive(true);
        // Other players' particle effect is drawn at 65% opacity.
        turnParticleCanvasGroup.alpha = IsLocalPlayer ? 1f : 0.65f;

        //Enable all concerned elements except particleObject.
        timerBackImage.gameObject.SetActive(true);
        timerFrontImage.gameObject.SetActive(true);
        timerFillEdgeImage.sprite = blueTimerEdgeSprite;
        timerOutlineImage.sprite = blueLinearGradient;

        //Reset Tweens.
        timerFillEdgeImage.transform.DOKill();
        // The outline rotation is reset so each turn's spin starts from zero.
        timerOutlineImage.transform.localRotation = Quaternion.identity;

        //Run Tweens.
        timerFillEdgeImage.transform.DOScale(new Vector3(timerFillEdgeZoomSize, timerFillEdgeZoomSize, timerFillEdgeZoomSize), AnimConstants.easeInSpeed + 0.5f)
            .SetLoops(-1, LoopType.Yoyo).SetEase(Ease.Linear);

        PlayTimerOutlineEffect();

        //Reset Timer fill. Set full sprite.
        timerFrontImage.sprite = blueTimerFillSprite;

        bool isTimerOutlineReversed = false;
        int lastDisplayedSecond = -1;
        float fillUpdateInterval = 1f / 30f;
        float fillUpdateAccum = 0f;

        // The deadline uses real time since startup, so the countdown follows wall-clock time
        // regardless of Time.timeScale, while fill updates are throttled to about 30 per second by
        // the deltaTime accumulator.
        double deadline = Time.realtimeSinceStartupAsDouble + seconds;
        float remaining = seconds;
        // The loop ends once remaining drops below zero; for a 10-second timer the red switch
        // comes at 4 seconds left and the outline replay at 2.
        while (remaining >= 0f)
        {
            float fill01 = remaining / seconds;
            fillUpdateAccum += Time.deltaTime;
            if (fillUpdateAccum >= fillUpdateInterval)
            {
                fillUpdateAccum = 0f;
                timerFrontImage.fillAmount = fill01;
            }

            if (fill01 <= timerEndWarningLimit)
            {
                // Called every frame below the limit; the method returns early while fading or
                // once the red sprite is set.
                ChangeToRedTimerFillSprite();
                if (IsLocalPlayer && isExtraTimer == false)
                {
                    // Rounds up to the displayed second: 3.2 remaining shows 4 and 0.5 shows 1,
                    // and the text is sent only when that number changes.
                    int currentSecond = (int)remaining + 1;
                    if (currentSecond != lastDisplayedSecond)
                    {
                        lastDisplayedSecond = currentSecond;
                        PlayerTurnTimerClockUI.playerTurnTimerClockUI.UpdateSideTimerText($"{currentSecond}");
                    }
                }
            }
            // The flag makes the outline effect replay only once per turn.
            if (fill01 <= timerOutlineReverseLimit && isTimerOutlineReversed == false)
            {
                isTimerOutlineReversed = true;
                PlayTimerOutlineEffect();
            }
            yield return null;
            // Remaining time is recomputed after each frame yield.
            remaining = (float)(deadline - Time.realtimeSinceStartupAsDouble);
        }

        //After seconds.
        turnParticleEffectObject.SetActive(false);
        timerBackImage.gameObject.SetActive(false);
        timerFrontImage.gameObject.SetActive(false);

        //Reset the filledge to default scale.
        timerFillEdgeImage.transform.DOKill();
        timerFillEdgeImage.transform.localScale = new Vector3(timerFillEdgeDefaultSize, timerFillEdgeDefaultSize, timerFillEdgeDefaultSize);

        // Cleared so a later ShowTimer or HideTimer doesn't try to stop a finished coroutine.
        showTimerCoroutine = null;

        PlayerTurnTimerClockUI.playerTurnTimerClockUI.ToggleClockState(false);
    }

    //Changes the timer outline image reverse rotation.
    void PlayTimerOutlineEffect()
    {
        // Killing first replaces any running rotation, so each call restarts the 10-second ease
        // toward -180 degrees.
        timerOutlineImage.transform.DOKill();
        timerOutlineImage.transform.DOLocalRotate(timerOutlineRotAnim, timerOutlineEffectEaseSpeed, RotateMode.FastBeyond360).SetEase(Ease.InOutSine);
    }

    void ChangeToRedTimerFillSprite()
    {
        // The tween check stops the fade restarting every frame, and the sprite check makes the
        // swap happen once per turn until ShowTimer sets blue again.
        if (timerFrontImage.IsTweening() || timerFrontImage.sprite == redTimerFillSprite) return;

        // Fades to half, swaps the edge, outline and fill sprites to red, then fades back in.
        timerFrontImage.DOFade(0.5f, AnimConstants.easeInSpeed + 0.25f).SetEase(Ease.Linear).OnComplete(() =>
        {
            timerFillEdgeImage.sprite = redTimerEdgeSprite;
            timerOutlineImage.sprite = redLinearGradient;
            timerFrontImage.sprite = redTimerFillSprite;
            timerFrontImage.DOFade(1f, AnimConstants.easeInSpeed + 0.25f).SetEase(Ease.Linear);
        });
    }

    //hides the timer from player.
    public void HideTimer()
    {
        if (showTimerCoroutine != null)
            StopCoroutine(showTimerCoroutine);

        // Because the countdown was stopped, its end-of-turn cleanup doesn't run, so this method
        // hides the visuals and the clock itself.
        playerTimerEntity.Hide();
        PlayerTurnTimerClockUI.playerTurnTimerClockUI.ToggleClockState(false);
        turnParticleEffectObject.SetActive(false);
        timerBackImage.gameObject.SetActive(false);
        timerFrontImage.gameObject.SetActive(false);
        playerTimerEntity.UnparentEntity();
    }
}
