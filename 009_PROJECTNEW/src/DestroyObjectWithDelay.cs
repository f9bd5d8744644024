/*
 * Destroys its own GameObject after a delay, either through Unity's timed Destroy or through a
 * coroutine that waits first.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;

public class DestroyObjectWithDelay : MonoBehaviour
{
    public void Destroy(float delay)
    {
        Destroy(this.gameObject, delay);
    }

    public void DestroyWithScaleEffect(float delay)
    {
        StartCoroutine(DestroyAfterDelay(delay));
    }

    private IEnumerator DestroyAfterDelay(float delay)
    {
        yield return new WaitForSeconds(delay);
        // The int 0 binds to this class's Destroy(float), so the object goes with no further
        // delay.
        Destroy(0);
    }
}
