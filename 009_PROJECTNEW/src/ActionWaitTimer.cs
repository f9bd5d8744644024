/*
 * Runs a countdown display that drains a radial fill image over a given number of seconds, then
 * hides it and invokes a callback. ShowTimer cancels any running countdown and starts the
 * coroutine, which recomputes the fill from the remaining time each frame. At 40% remaining the
 * sprites swap from blue to red through a fade-out and fade-in tween. At 20% the outline rotation
 * replays once. The edge image pulses in a looping scale tween from the start until the countdown
 * ends, when the tween is killed and the scale is reset.
 */
using _PROJECT_NEW.Scripts.UnityUtils;
using DG.Tweening;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class ActionWaitTimer : MonoBehaviour
{
	[Header("Timer")]
	[SerializeField]
	private Image timerBackImage;

	[SerializeField]
	private Sprite blueTimerFillSprite;

	[SerializeField]
	private Sprite redTimerFillSprite;

	[SerializeField]
	private Sprite blueTimerEdgeSprite;

	[SerializeField]
	private Sprite redTimerEdgeSprite;

	[SerializeField]
	private Sprite redLinearGradient;

	[SerializeField]
	private Sprite blueLinearGradient;

	[SerializeField]
	private Image timerFillEdgeImage;

	[SerializeField]
	private Image timerOutlineImage;

	[SerializeField]
	private Image timerFrontImage;

	/// <summary>
	/// Target rotation for the outline tween: a half turn about z, taken in full because of
	/// RotateMode.FastBeyond360.
	/// </summary>
	private Vector3 timerOutlineRotAnim = new Vector3(0f, 0f, -180f);

	/// <summary>
	/// Handle of the running countdown, kept so ShowTimer and HideTimer can stop it; cleared when
	/// the countdown finishes on its own.
	/// </summary>
	private Coroutine showTimerCoroutine;

	/// <summary>
	/// Fill fraction at or below which the red sprites take over; with 10 seconds that is the last
	/// 4 seconds.
	/// </summary>
	private const float timerEndWarningLimit = 0.4f;

	/// <summary>
	/// Fill fraction at which the outline effect replays; with 10 seconds that is the last 2
	/// seconds.
	/// </summary>
	private const float timerOutlineReverseLimit = 0.2f;

	private const float timerFillEdgeZoomSize = 0.19f;

	private const float timerFillEdgeDefaultSize = 0.15f;

	private const float timerOutlineEffectEaseSpeed = 10f;

	public void ShowTimer(float seconds, Action onComplete)
	{
		// A stopped countdown skips its cleanup and its callback, so the earlier onComplete never
		// runs.
		if (showTimerCoroutine != null)
		{
			StopCoroutine(showTimerCoroutine);
		}
		showTimerCoroutine = StartCoroutine(ShowTimerCoroutine(seconds, onComplete));
	}

	private IEnumerator ShowTimerCoroutine(float seconds, Action onFinish)
	{
		timerBackImage.gameObject.SetActive(value: true);
		timerFrontImage.gameObject.SetActive(value: true);
		timerFillEdgeImage.sprite = blueTimerEdgeSprite;
		timerOutlineImage.sprite = blueLinearGradient;
		// Old edge tweens are killed before the new looping one starts, so scale tweens don't
		// stack across restarts.
		timerFillEdgeImage.transform.DOKill();
		timerOutlineImage.transform.localRotation = Quaternion.identity;
		timerFillEdgeImage.transform.DOScale(new Vector3(timerFillEdgeZoomSize, timerFillEdgeZoomSize, timerFillEdgeZoomSize), AnimConstants.easeInSpeed + 0.5f).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo);
		PlayTimerOutlineEffect();
		timerFrontImage.sprite = blueTimerFillSprite;
		bool isTimerOutlineReversed = false;
		float fill = 0f;
		float sec;
		// Time is counted down by frame time, so the last frame's fill is near 0 but seldom
		// exactly 0.
		for (sec = seconds; sec >= 0f; sec -= Time.deltaTime)
		{
			fill = sec / seconds;
			timerFrontImage.fillAmount = fill;
			if (fill <= timerEndWarningLimit)
			{
				// Called on every frame below the limit; the method's own guard keeps the swap to
				// a single run.
				ChangeToRedTimerFillSprite();
			}
			if (fill <= timerOutlineReverseLimit && !isTimerOutlineReversed)
			{
				isTimerOutlineReversed = true;
				PlayTimerOutlineEffect();
			}
			yield return null;
		}
		timerBackImage.gameObject.SetActive(value: false);
		timerFrontImage.gameObject.SetActive(value: false);
		timerFillEdgeImage.transform.DOKill();
		timerFillEdgeImage.transform.localScale = new Vector3(timerFillEdgeDefaultSize, timerFillEdgeDefaultSize, timerFillEdgeDefaultSize);
		showTimerCoroutine = null;
		PlayerTurnTimerClockUI.playerTurnTimerClockUI.ToggleClockState(false);
		// The callback runs after the images are hidden and the clock is turned off, so a countdown
		// it starts is not hidden by this one.
		onFinish?.Invoke();
	}

	private void PlayTimerOutlineEffect()
	{
		timerOutlineImage.transform.DOKill();
		timerOutlineImage.transform.DOLocalRotate(timerOutlineRotAnim, timerOutlineEffectEaseSpeed, RotateMode.FastBeyond360).SetEase(Ease.OutSine);
	}

	private void ChangeToRedTimerFillSprite()
	{
		// While the fade on this image is running, or once the sprite is already red, nothing new
		// starts.
		if (!DOTween.IsTweening(timerFrontImage) && !(timerFrontImage.sprite == redTimerFillSprite))
		{
			// The sprites change only when the image is half faded, so the swap is hidden
			// mid-fade.
			timerFrontImage.DOFade(0.5f, AnimConstants.easeInSpeed + 0.25f).SetEase(Ease.Linear).OnComplete(delegate
			{
				timerFillEdgeImage.sprite = redTimerEdgeSprite;
				timerOutlineImage.sprite = redLinearGradient;
				timerFrontImage.sprite = redTimerFillSprite;
				timerFrontImage.DOFade(1f, AnimConstants.easeInSpeed + 0.25f).SetEase(Ease.Linear);
			});
		}
	}

	/// <summary>
	/// Hides the images at once without running the callback or resetting the edge and outline
	/// tweens.
	/// </summary>
	public void HideTimer()
	{
		if (showTimerCoroutine != null)
		{
			StopCoroutine(showTimerCoroutine);
		}
		timerBackImage.gameObject.SetActive(value: false);
		timerFrontImage.gameObject.SetActive(value: false);
	}
}
