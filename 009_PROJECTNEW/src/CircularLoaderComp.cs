/*
 * Spins this RectTransform without end while enabled, one -360° Z turn every half second, and
 * kills the tween on disable.
 */
using UnityEngine;
using DG.Tweening;
using VGExtension;

public class CircularLoaderComp : MonoBehaviour
{
    private RectTransform myRect;

    private Vector3 circularRotVector3 = new Vector3(0, 0, -360);
    const float easeSpeed = 0.5f;

    void Awake()
    {
        myRect = this.transform.AsRectTransform();
    }

    void OnEnable()
    {
        CircularRoatateEffect();
    }

    void OnDisable()
    {
        myRect.DOKill();
    }

    void CircularRoatateEffect()
    {
        // SetLoops(-1) repeats forever, and FastBeyond360 keeps the full turn instead of taking
        // the shortest path.
        myRect.DORotate(circularRotVector3, easeSpeed, RotateMode.FastBeyond360).SetLoops(-1).SetEase(Ease.Linear);
    }
}
