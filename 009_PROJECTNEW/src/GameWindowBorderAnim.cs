/*
 * Animates a decorative frame by scrolling the UV rectangles of two line images up and down in a
 * loop. Whenever a line nears one end of its travel, the matching corner piece slides inward and
 * back out on X. Awake starts one chain per side, and each chain runs two OutSine legs whose
 * update callbacks start the corner tweens. Those corner tweens are held back by
 * DOTween.IsTweening and, on the first leg, by a flag that a short coroutine clears. The left
 * chain mirrors the right one with opposite signs, and OnDestroy kills all of these tweens.
 */
using System.Collections;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;
using UnityEngine.UI;

public class GameWindowBorderAnim : MonoBehaviour
{
    #region Animation

    /// <summary>
    /// Delay in seconds after a corner's out tween before its flag is cleared, so the same corner
    /// cannot start again at once.
    /// </summary>
    private const float resetLineBoolTime = 0.25f;
    /// <summary>
    /// Anchored X the corners return to: +150 for right corners and -150 for left ones.
    /// </summary>
    private const float curveLineOutFramePosX = 150f;
    /// <summary>
    /// Anchored X the corners slide in to: -50 for right corners and +50 for left ones.
    /// </summary>
    private const float curveLineInFramePosX = 50f;

    /// <summary>
    /// Half the vertical UV travel, so each line scrolls between y -0.5 and +0.5; the ±0.4 trigger
    /// thresholds sit just inside this range.
    /// </summary>
    private const float traceLineMovePos = 0.5f;
    /// <summary>
    /// Used as the duration in seconds of each UV leg, so one down-and-up cycle takes 5 s.
    /// </summary>
    private const float traceLineEaseSpeed = 2.5f;
    /// <summary>
    /// Durations in seconds of a corner's inward and outward tweens, 1.1 s in total.
    /// </summary>
    private const float curveLiveEaseInSpeed = 0.6f;
    private const float curveLiveEaseOutSpeed = 0.5f;

    #endregion

    [SerializeField]
    private RawImage leftLineRawImage;
    [SerializeField] 
    private RawImage rightLineRawImage;
    [SerializeField]
    private RectTransform topRightRectTransform;
    [SerializeField]
    private RectTransform bottomRightRectTransform;
    [SerializeField]
    private RectTransform topLeftRectTransform;
    [SerializeField]
    private RectTransform bottomLeftRectTransform;
    
    /// <summary>
    /// Flags that stop the first-leg update from starting a corner tween on every frame while the
    /// UV stays past the threshold; they are set on trigger and cleared through ResetBool.
    /// </summary>
    private bool isTweeningBottomLeftLine;
    private bool isTweeningTopRightLine;
    
    /// <summary>
    /// Holds only the first-leg tween of the latest cycle; the second leg is still reachable for
    /// killing because it calls SetTarget(this).
    /// </summary>
    private TweenerCore<Vector2,Vector2, VectorOptions> rightLineMoverSequence;
    private TweenerCore<Vector2,Vector2, VectorOptions> leftLineMoverSequence;

    void Awake()
    {
        this.StartAnim();
    }
    
    private void OnDestroy()
    {
        // Kills every tween whose target is this component, which covers both UV legs of each side
        // because they call SetTarget(this).
        DOTween.Kill(this);

        // DOAnchorPosX tweens target the RectTransform rather than this component, so they are
        // killed per transform.
        if (this.topRightRectTransform != null) this.topRightRectTransform.DOKill();
        if (this.topLeftRectTransform != null) this.topLeftRectTransform.DOKill();
        if (this.bottomLeftRectTransform != null) this.bottomLeftRectTransform.DOKill();
        if (this.bottomRightRectTransform != null) this.bottomRightRectTransform.DOKill();
        this.rightLineMoverSequence?.Kill();
        this.leftLineMoverSequence?.Kill();
    }

    private void StartAnim(){
        // The right line runs to -0.5 first and then +0.5; the left line runs the opposite way.
        this.RightLineMoveLogic(-traceLineMovePos, traceLineMovePos);

        this.LeftLineMoveLogic(traceLineMovePos, -traceLineMovePos);
    }
    
    private static void SetUvRectPosition(RawImage image, Vector2 position)
    {
        if (image == null) return;
        // Replaces only the offset and keeps the current size, so tiling stays the same; the null
        // check covers tween callbacks that outlive the image.
        image.uvRect = new Rect(position, image.uvRect.size);
    }

    private void RightLineMoveLogic(float start, float end, bool loop = true)
    {
        // Unity's overloaded == reports a destroyed component as null, and this method is entered
        // again from tween callbacks that can fire after destruction.
        if (this == null || this.gameObject == null) return;
        if (this.rightLineRawImage == null) return;
        // The getter reads the live position, so each leg starts where the last one stopped: the
        // first run starts from the inspector offset, then travels -0.5 to +0.5 and back. The
        // target X of 0 also pulls any horizontal offset to zero.
        this.rightLineMoverSequence = DOTween.To(() => this.rightLineRawImage.uvRect.position, x => SetUvRectPosition(this.rightLineRawImage,x), new Vector2(0,start), traceLineEaseSpeed).SetEase(Ease.OutSine).SetTarget(this)
            .SetLink(this.gameObject).OnUpdate(() =>
            {
                if (this.rightLineRawImage == null) return;
                // With OutSine from +0.5 to -0.5 over 2.5 s, y = 0.5 - sin(t·π/2) crosses -0.4 at
                // t ≈ 0.71, so the top-right corner triggers in the last ~0.72 s of the leg, and
                // the flag then holds it.
                if (this.rightLineRawImage.uvRect.position.y <= -0.4f && !this.isTweeningTopRightLine)
                {
                    this.isTweeningTopRightLine = true;
                    // Does not start a second corner tween while one is still running on that
                    // transform.
                    if (DOTween.IsTweening(this.topRightRectTransform)) return;
                    // Slides in to -50 over 0.6 s, then out to +150 over 0.5 s, and clears the
                    // flag 0.25 s later.
                    this.topRightRectTransform.DOAnchorPosX(-curveLineInFramePosX, curveLiveEaseInSpeed).SetLink(this.gameObject).OnComplete(() =>
                    {
                        this.topRightRectTransform.DOAnchorPosX(curveLineOutFramePosX, curveLiveEaseOutSpeed).SetLink(this.gameObject).OnComplete(() =>
                        {
                            StartCoroutine(this.ResetBool(() =>
                            {
                                this.isTweeningTopRightLine = false;
                            }));
                        });
                    });
                }
            }).OnComplete(() =>
            {
                if (this.rightLineRawImage == null) return;
                DOTween.To(() => this.rightLineRawImage.uvRect.position, x => SetUvRectPosition(this.rightLineRawImage,x), new Vector2(0,end), traceLineEaseSpeed).SetEase(Ease.OutSine).SetTarget(this)
                    .SetLink(this.gameObject).OnUpdate(() =>
                    {
                        if (this.rightLineRawImage == null) return;
                        // This leg has no flag, so only IsTweening stops repeats; the y >= 0.4
                        // window lasts about 0.72 s, which is shorter than the corner's 1.1 s
                        // in-and-out pass, so the corner fires once per leg.
                        if (this.rightLineRawImage.uvRect.position.y >= 0.4f)
                        {
                            if (DOTween.IsTweening(this.bottomRightRectTransform)) return;
                            this.bottomRightRectTransform.DOAnchorPosX(-curveLineInFramePosX, curveLiveEaseInSpeed)
                                .SetLink(this.gameObject).OnComplete(() =>
                                {
                                    this.bottomRightRectTransform.DOAnchorPosX(curveLineOutFramePosX, curveLiveEaseOutSpeed).SetLink(this.gameObject);
                                });
                        }
                    }).OnComplete(() =>
                    {
                        // With loop false the chain ends after one cycle; otherwise a fresh pair
                        // of tweens is built for the next cycle.
                        if (!loop) return;
                        RightLineMoveLogic(start, end, loop);
                    }); 
            });
    }

    /// <summary>
    /// Mirrors RightLineMoveLogic. The first leg runs toward +0.5 and triggers the bottom-left
    /// corner at y &gt;= 0.4; the second runs toward -0.5 and triggers the top-left corner at y
    /// &lt;= -0.4. The corner X values are reversed: in to +50, out to -150.
    /// </summary>
    private void LeftLineMoveLogic(float start, float end, bool loop = true)
    {
        if (this == null || this.gameObject == null) return;
        if (this.leftLineRawImage == null) return;
        this.leftLineMoverSequence = DOTween.To(() => this.leftLineRawImage.uvRect.position, x => SetUvRectPosition(this.leftLineRawImage,x), new Vector2(0,start), traceLineEaseSpeed).SetEase(Ease.OutSine).SetTarget(this)
            .SetLink(this.gameObject).OnUpdate(() =>
            {
                if (this.leftLineRawImage == null) return;
                if (this.leftLineRawImage.uvRect.position.y >= 0.4f && !this.isTweeningBottomLeftLine)
                {
                    this.isTweeningBottomLeftLine = true;
                    if (DOTween.IsTweening(this.bottomLeftRectTransform)) return;
                    this.bottomLeftRectTransform.DOAnchorPosX(curveLineInFramePosX, curveLiveEaseInSpeed).SetLink(this.gameObject).OnComplete(() =>
                    {
                        this.bottomLeftRectTransform.DOAnchorPosX(-curveLineOutFramePosX, curveLiveEaseOutSpeed).SetLink(this.gameObject).OnComplete(() =>
                        {
                            StartCoroutine(this.ResetBool(() =>
                            {
                                this.isTweeningBottomLeftLine = false;
                            }));
                        });
                    });
                }
            }).OnComplete(() =>
            {
                if (this.leftLineRawImage == null) return;
                DOTween.To(() => this.leftLineRawImage.uvRect.position, x => SetUvRectPosition(this.leftLineRawImage,x), new Vector2(0,end), traceLineEaseSpeed).SetEase(Ease.OutSine).SetTarget(this)
                    .SetLink(this.gameObject).OnUpdate(() =>
                    {
                        if (this.leftLineRawImage == null) return;
                        if (this.leftLineRawImage.uvRect.position.y <= -0.4f)
                        {
                            if (DOTween.IsTweening(this.topLeftRectTransform)) return;
                            this.topLeftRectTransform.DOAnchorPosX(curveLineInFramePosX, curveLiveEaseInSpeed)
                                .SetLink(this.gameObject).OnComplete(() =>
                                {
                                    this.topLeftRectTransform.DOAnchorPosX(-curveLineOutFramePosX, curveLiveEaseOutSpeed).SetLink(this.gameObject);
                                });
                        }
                    }).OnComplete(() =>
                    {
                        if (!loop) return;
                        LeftLineMoveLogic(start, end, loop);
                    }); 
            });

    }
    
    /// <summary>
    /// Waits 0.25 s of scaled time and then runs the callback, so a time scale of 0 keeps the flag
    /// set.
    /// </summary>
    IEnumerator ResetBool(System.Action callback)
    {
        yield return new WaitForSeconds(resetLineBoolTime);
        callback?.Invoke();
    }
}
