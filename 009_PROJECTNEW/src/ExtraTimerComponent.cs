/*
 * Shows an extra-time clock through the shared PlayerTurnTimerClockUI instance, doing nothing
 * unless TableDataManager.ExtraTimerAllowed returns true. Show and Hide switch the clock object on
 * or off and set its text. StartTicker runs a coroutine that counts whole seconds down against a
 * real-time deadline and rewrites the clock text only when the shown number changes. It also plays
 * a warning sound once within the last five seconds. StopTicker cancels the count and can set a
 * final value, and separate handles let showing and ticking be cancelled independently.
 */
using System;
using System.Collections;
using _PROJECT_NEW.Scripts.Composition;
using _PROJECT_NEW.Scripts.UnityUtils;
using DG.Tweening;
using Sirenix.OdinInspector;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ExtraTimerComponent : SerializedMonoBehaviour
{
	public TextMeshProUGUI timerText;

	[SerializeField]
	private Vector3 bgIconScaleAnim = new Vector3(1.2f, 1.2f, 1.2f);

	[SerializeField]
	private Vector3 bgIconRotateAnim = new Vector3(0f, 0f, 20f);

	private const float toggleTimerSeconds = 0.5f;

	private const float tickAnimationSeconds = 0.5f;

	/// <summary>
	/// Cached so each Show reuses one wait object instead of allocating a new one.
	/// </summary>
	private readonly WaitForSeconds toggleTimerDelay = new WaitForSeconds(toggleTimerSeconds);

	// Last N seconds of extra time in which the warning sound plays.
	private const int EXTRA_TIMER_SOUND_INDICATION_TIME = 5;

	// Per-ticker guard so the audio fires exactly once per extra-timer window.
	private bool extraTimerOverWarned;

	private Coroutine showCoroutine;

	private Coroutine tickCoroutine;

	private void Start()
	{
	}

	public void Show(string time)
	{
		if (!TableDataManager.ExtraTimerAllowed())
		{
			return;
		}
		ToggleClock(true, time);
		StopShowCoroutine();
		// Unity will not start a coroutine on an inactive object, so in that case the text is set
		// directly.
		if (!base.isActiveAndEnabled)
		{
			if (timerText != null)
			{
				timerText.text = time;
			}
		}
		else
		{
			showCoroutine = StartCoroutine(ShowCoroutine(time));
		}
	}

	private IEnumerator ShowCoroutine(string time)
	{
		if (timerText != null)
		{
			timerText.text = time;
		}
		else
		{
			UnityLogger.Instance.Log("timerText is null");
		}
		// The handle stays set for half a second, during which another Show or a Hide stops this
		// coroutine.
		yield return toggleTimerDelay;
		showCoroutine = null;
	}

	public void Hide()
	{
		ToggleClock(toggleValue: false);
		StopShowCoroutine();
	}

	private void StopShowCoroutine()
	{
		if (showCoroutine != null)
		{
			StopCoroutine(showCoroutine);
			showCoroutine = null;
		}
	}

	/// <param name="time">Duration in whole seconds from now.</param>
	public void StartTicker(int time, bool forMyPlayer = false)
	{
		if (!TableDataManager.ExtraTimerAllowed())
		{
			return;
		}
		StopTickCoroutine();
		// The flag is reset before the active check, so the next window can warn even when no
		// ticker starts here.
		extraTimerOverWarned = false;
		if (!base.isActiveAndEnabled)
		{
			return;
		}
		tickCoroutine = StartCoroutine(TickCoroutine(time, forMyPlayer));
	}

	/// <param name="time">Final clock text, or -1 to leave it unchanged.</param>
	public void StopTicker(int time = -1)
	{
		if (!TableDataManager.ExtraTimerAllowed())
		{
			return;
		}
		PlayerTurnTimerClockUI.playerTurnTimerClockUI.ToggleClockActiveSprite(false);
		StopTickCoroutine();
		TickerScaleOut();
		if (time != -1)
		{
			timerText.text = time.ToString();
		}
	}

	private void StopTickCoroutine()
	{
		if (tickCoroutine != null)
		{
			StopCoroutine(tickCoroutine);
			tickCoroutine = null;
		}
	}

	private void ToggleClock(bool toggleValue = true, string clockText = "")
	{
		if (PlayerTurnTimerClockUI.playerTurnTimerClockUI != null)
		{
			PlayerTurnTimerClockUI.playerTurnTimerClockUI.ToggleClockObject(toggleValue, clockText);
		}
		else
		{
			UnityLogger.Instance.Log("playerTurnTimerClockUI is null");
		}
	}

	private IEnumerator TickCoroutine(int time, bool forMyPlayer = false)
    {
	    PlayerTurnTimerClockUI.playerTurnTimerClockUI.ToggleClockActiveSprite(true);

		// The deadline is taken from real time, so the count is unaffected by Time.timeScale and
		// doesn't drift with frame times.
		var deadline = Time.realtimeSinceStartupAsDouble + time;
		int lastShown = -1;

		while (true)
        {
	        int remaining = SecondsLeftToShow(deadline, Time.realtimeSinceStartupAsDouble);
			// With time 10 the clock shows 10 at once, still 10 after 0.3 seconds, and 9 once just
			// over a second has passed.
			if (remaining != lastShown)
			{
				lastShown = remaining;

			    PlayerTurnTimerClockUI.playerTurnTimerClockUI.UpdateClockTimerText($"{remaining}");

			    // Checked on each change from 5 down to 1; the flag makes only the first one play.
			    if (remaining > 0 && remaining <= EXTRA_TIMER_SOUND_INDICATION_TIME)
				    HandleExtraTimerOverWarning();
		    }

		    // The loop ends only after 0 has been written, so the clock finishes on 0.
		    if (remaining <= 0) break;

			yield return null;
        }

		// This cleanup runs only on a natural finish; StopTicker clears the handle itself.
		PlayerTurnTimerClockUI.playerTurnTimerClockUI.ToggleClockActiveSprite(false);
		extraTimerOverWarned = false;
		tickCoroutine = null;
    }

	/// <summary>Whole seconds to display, matching StartTicker/UpdateClockTimerText.</summary>
	public static int SecondsLeftToShow(double deadline, double now)
	{
		// Rounds up so a partial second counts as whole, e.g. 4.2 seconds left shows 5; past the
		// deadline it clamps to 0.
		return Math.Max(0, (int)Math.Ceiling(deadline - now));
	}

	/// <summary>
	/// Plays the extra-time warning sound when the extra-timer clock ticks into its
	/// final N seconds. Warns once per extra-timer window (reset when a ticker
	/// starts or finishes), so the clip can't retrigger on every per-second tick.
	/// </summary>
	private void HandleExtraTimerOverWarning()
	{
		if (extraTimerOverWarned)
		{
			return;
		}
		extraTimerOverWarned = true;
		Scoped.Get<SoundComponent>().PlayAudioClip(SoundType.PlayerTurnExtraTimeSound, true);
	}

	private void TickerScaleIn()
	{
	}

	private void TickerScaleOut()
	{
	}
}
