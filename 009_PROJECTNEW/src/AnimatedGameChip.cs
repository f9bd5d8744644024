/*
 * Flies one pooled chip image from a start point to a target with a tween. After a fixed delay it
 * deactivates the chip and hands it back to GameChipsPool. Awake must run before the first
 * AnimateWinningChip call so the cached delay exists.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class AnimatedGameChip : MonoBehaviour
{
    public Image gameChip;
    /// <summary>
    /// Created once in Awake and reused on every run, so each animation avoids allocating a new
    /// 0.55 second wait.
    /// </summary>
    private WaitForSeconds waitForSecondsDelay;

    private void Awake()
    {
        waitForSecondsDelay = new WaitForSeconds(0.55f);
    }
    
    public void AnimateWinningChip(Sprite chipSprite, Vector3 initialPosition,Vector3 desiredPosition)
    {
        gameChip.sprite = chipSprite;
        gameObject.SetActive(true);
        transform.position = initialPosition;

        // Activation leaves the chip inactive when a parent is inactive, and a coroutine cannot
        // start then, so the chip goes straight back to the pool.
        if (!gameObject.activeInHierarchy)
        {
            ReturnToPool();
            return;
        }
        
        StartCoroutine(AnimateWinningChipCoroutine(desiredPosition));
    }

    private IEnumerator AnimateWinningChipCoroutine(Vector3 position)
    {
        transform.DOMove(position, AnimConstants.AnimateChipsSeconds);
        yield return waitForSecondsDelay;

        ReturnToPool();
    }

    private void ReturnToPool()
    {
        gameObject.SetActive(false);
        GameChipsPool.Instance.ReturnChipToPool(this);
    }
}
