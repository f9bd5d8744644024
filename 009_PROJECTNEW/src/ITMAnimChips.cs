/*
 * Plays one pooled chip's flight. The chip is placed at a local start point, then shrinks and
 * tweens to a world-space target. It hides itself and returns to the shared pool when the flight
 * ends, so each chip must come from that pool.
 */
using System.Collections;
using _PROJECT_NEW.Scripts.UnityUtils;
using DG.Tweening;
using UnityEngine;

public class ITMAnimChips : MonoBehaviour
{
    private float animDuration = 0.4f;
    /// <summary>
    /// Built once in Awake from animDuration, so every flight reuses the same 0.4 s wait.
    /// </summary>
    private WaitForSeconds waitForSecondsDelay;

    private void Awake()
    {
        waitForSecondsDelay = new WaitForSeconds(animDuration);
    }

    /// <summary>
    /// Moves the chip to the target position using tween and scale animation
    /// </summary>
    public void AnimateITMChip(Vector3 initialPosition, Vector3 targetPosition)
    {
        UnityLogger.Instance.Log($"target position for In The Money Animation is {targetPosition}");
        gameObject.SetActive(true);
        transform.localPosition = initialPosition;
        StartCoroutine(AnimateITMChipCoroutine(targetPosition));
    }

    #region Animation Co-routine
    IEnumerator AnimateITMChipCoroutine(Vector3 position)
    {
        // The scale tween runs for half the flight (0.2 s), while the move runs for the full 0.4
        // s.
        transform.DOScale(0.6f, animDuration / 2);
        transform.DOMove(position, animDuration, false);
        // Waiting the full duration lets the move tween finish before the chip is hidden and
        // pooled.
        yield return waitForSecondsDelay;
        gameObject.SetActive(false);

        TournamentComponents.ITMAnimChipsPool.Instance.ReturnChipToPool(this);
    }
    #endregion
}
