/*
 * Plays an RIT banner made of a Lottie animation and a text pair: a label and a number badge
 * reading "X2" or "+1". ShowRIT and ShowRITPlusOne each pick the badge text, the Lottie asset and
 * the anchored position, then ShowLogic hides the text, activates the object, loads the Lottie and
 * starts a one-frame coroutine that launches the Lottie and a DOTween sequence together. The
 * sequence grows the label from its left edge, pops the number in, holds, then slides the number
 * out and collapses the label toward its right edge before calling HideRIT. The layout group and
 * size fitter on the text parent are turned off while tweening and turned back on by HideRIT or
 * OnDisable.
 */
using System.Collections;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using VGExtension;

public class RITComponent : MonoBehaviour
{
    [SerializeField] private UnityEngine.Sprite PlusOneSprite;
    [SerializeField] private UnityEngine.Sprite TwiceSprite;
    [SerializeField] private TextMeshProUGUI runningText;
    [SerializeField] private TextMeshProUGUI numberOfRitRunning;
    [SerializeField] private SkiaSharp.Unity.SkottiePlayerV2 ritLottieObj;
    [SerializeField] private TextAsset RIT_X2_Lottie;
    [SerializeField] private TextAsset RIT_Plus1_Lottie;
    [SerializeField] private Vector3 positionForX2Lottie = new Vector3(0, -22f, 0);
    [SerializeField] private Vector3 positionForPlus1Lottie = new Vector3(0, -41f, 0);
    /// <summary>
    /// Fixed time, in seconds from the start of the text sequence, at which HideRIT runs; it does
    /// not follow the inspector timings, so lengthening those past this point cuts the animation
    /// short.
    /// </summary>
    private const float LottieDuration = 2.2f;
    
    [Header("RIT Text Animation")]
    [SerializeField] private float RunningTextInDelay = 0.4f;
    [SerializeField] private float RunningTextInDuration = 0.3f;
    [SerializeField] private float NumberInDuration = 0.2f;
    [SerializeField] private float NumberInFromScale = 2f;
    [SerializeField] private float HoldDuration = 0.45f;
    [SerializeField] private float NumberOutDuration = 0.25f;
    [SerializeField] private float NumberOutMoveX = 40f;
    [SerializeField] private float RunningTextOutDuration = 0.3f;
    private static readonly Vector2 LeftPivot = new Vector2(0, 0.5f);
    private static readonly Vector2 RightPivot = new Vector2(1, 0.5f);

    /// <summary>
    /// Set by ShowRIT or ShowRITPlusOne just before ShowLogic, which passes it to LoadRITLottie.
    /// </summary>
    private TextAsset pendingLottie;
    private Sequence textSequence;
    private RectTransform textContainer;
    private HorizontalLayoutGroup textLayoutGroup;
    private ContentSizeFitter textSizeFitter;
    private Vector2 runningTextDefaultPivot;
    private Coroutine playRoutine;

    public void ShowRIT()
    {
        numberOfRitRunning.SetText("X2");
        pendingLottie = RIT_X2_Lottie;
        GetComponent<RectTransform>().anchoredPosition = positionForX2Lottie;
        ShowLogic();
    }

    public void ShowRITPlusOne()
    {
        numberOfRitRunning.SetText("+1");
        pendingLottie = RIT_Plus1_Lottie;
        GetComponent<RectTransform>().anchoredPosition = positionForPlus1Lottie;
        ShowLogic();
    }

    public void HideRIT()
    {
        // Tears down in the same order as OnDisable; the SetActive(false) below also triggers
        // OnDisable, so that teardown runs a second time.
        StopPlayRoutine();
        textSequence?.Kill();
        RestoreTextLayout();
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Covers deactivation that does not go through HideRIT, so the layout group and fitter are
    /// never left disabled.
    /// </summary>
    private void OnDisable()
    {
        StopPlayRoutine();
        textSequence?.Kill();
        RestoreTextLayout();
    }

    private void ShowLogic()
    {
        StopPlayRoutine();
        textSequence?.Kill();
        // Hides both texts before activation so nothing shows during the frame before
        // PlayNextFrame starts the tweens.
        runningText.alpha = 0;
        numberOfRitRunning.alpha = 0;
        runningText.rectTransform.localScale = new Vector3(0, 1, 1);
        numberOfRitRunning.rectTransform.localScale = Vector3.zero;

        // Activation must come before StartCoroutine, because Unity cannot start a coroutine on an
        // inactive GameObject.
        gameObject.SetActive(true);
        LoadRITLottie(pendingLottie);
        playRoutine = StartCoroutine(PlayNextFrame());
    }

    private IEnumerator PlayNextFrame()
    {
        yield return null;
        // Cleared first so StopPlayRoutine does nothing for a coroutine that has already finished.
        playRoutine = null;
        if (ritLottieObj != null) ritLottieObj.PlayAnimation();
        PlayTextAnim();
    }

    private void StopPlayRoutine()
    {
        if (playRoutine == null) return;
        StopCoroutine(playRoutine);
        playRoutine = null;
    }

    private void PlayTextAnim()
    {
        textSequence?.Kill();
        // Drops any HideRIT queued through Invoke, so only the sequence callback below hides the
        // banner.
        CancelInvoke(nameof(HideRIT));

        var runningRect = runningText.rectTransform;
        var numberRect = numberOfRitRunning.rectTransform;
        // Resets to the default pivot and re-enables layout, then forces the mesh and layout to
        // rebuild so the number's anchored position is final before the layout is switched off and
        // that position is recorded.
        CacheTextLayout();
        RestoreTextLayout();
        textContainer.localScale = Vector3.one;
        runningRect.localScale = Vector3.one;
        numberRect.localScale = Vector3.one;
        numberOfRitRunning.ForceMeshUpdate();
        LayoutRebuilder.ForceRebuildLayoutImmediate(textContainer);
        // With the layout off, the group no longer overwrites the scale and position tweens below.
        SetTextLayoutEnabled(false);

        var numberRestPosition = numberRect.anchoredPosition;
        // A left pivot makes the X scale grow from the left edge.
        SetPivotKeepingPosition(runningRect, LeftPivot);
        runningRect.localScale = new Vector3(0, 1, 1);

        runningText.alpha = 0f;
        numberOfRitRunning.alpha = 0f;
        numberRect.localScale = Vector3.one * NumberInFromScale;

        textSequence = DOTween.Sequence();

        // Insert uses absolute times. With the defaults: the label grows from 0.4 to 0.7 s and
        // fades in by 0.55 s; the number scales from 2 to 1 between 0.7 and 0.9 s; it holds until
        // 1.35 s; the number moves 40 units right and fades out by 1.6 s; the label shrinks by
        // 1.65 s and fades over its last 0.15 s; HideRIT runs at 2.2 s.
        float t = RunningTextInDelay;
        textSequence.Insert(t, runningRect.DOScaleX(1f, RunningTextInDuration).SetEase(Ease.OutCubic));
        textSequence.Insert(t, FadeText(runningText, 1f, RunningTextInDuration * 0.5f));
        t += RunningTextInDuration;

        textSequence.Insert(t, numberRect.DOScale(Vector3.one, NumberInDuration).SetEase(Ease.OutBack));
        textSequence.Insert(t, FadeText(numberOfRitRunning, 1f, NumberInDuration * 0.5f));
        t += NumberInDuration;
        t += HoldDuration;

        textSequence.Insert(t, numberRect.DOAnchorPos(numberRestPosition + new Vector2(NumberOutMoveX, 0f), NumberOutDuration).SetEase(Ease.InCubic));
        textSequence.Insert(t, FadeText(numberOfRitRunning, 0f, NumberOutDuration));
        // Switching to the right pivot at the start of the exit makes the label collapse toward
        // its right edge.
        textSequence.InsertCallback(t, () => SetPivotKeepingPosition(runningRect, RightPivot));
        textSequence.Insert(t, runningRect.DOScaleX(0f, RunningTextOutDuration).SetEase(Ease.InCubic));
        textSequence.Insert(t + RunningTextOutDuration * 0.5f, FadeText(runningText, 0f, RunningTextOutDuration * 0.5f));
        textSequence.InsertCallback(LottieDuration, HideRIT);
    }

    private static Tween FadeText(TMP_Text text, float alpha, float duration)
    {
        // Tweens TMP alpha through a getter and setter pair, because TMP_Text has no built-in
        // DOTween fade shortcut.
        return DOTween.To(() => text.alpha, a => text.alpha = a, alpha, duration);
    }

    private void CacheTextLayout()
    {
        // Runs its body only once, so the default pivot is read on the first PlayTextAnim, before
        // any pivot change. The cast throws InvalidCastException if the label's parent is not a
        // RectTransform.
        if (textContainer != null) return;
        textContainer = (RectTransform)runningText.transform.parent;
        textLayoutGroup = textContainer.GetComponent<HorizontalLayoutGroup>();
        textSizeFitter = textContainer.GetComponent<ContentSizeFitter>();
        runningTextDefaultPivot = runningText.rectTransform.pivot;
    }

    private void RestoreTextLayout()
    {
        // Does nothing until CacheTextLayout has run, so OnDisable before the first animation
        // leaves everything as it is.
        if (textContainer == null) return;

        var runningRect = runningText.rectTransform;
        // The scale is reset before the pivot is restored because SetPivotKeepingPosition
        // multiplies its offset by the current scale.
        runningRect.localScale = Vector3.one;
        SetPivotKeepingPosition(runningRect, runningTextDefaultPivot);
        numberOfRitRunning.rectTransform.localScale = Vector3.one;
        textContainer.localScale = Vector3.one;
        SetTextLayoutEnabled(true);
    }

    /// <summary>
    /// Changes the pivot without moving the rect on screen by shifting anchoredPosition by
    /// pivotDelta × size × scale. Example: width 100, scale 1, pivot x from 0.5 to 0 gives a delta
    /// of -0.5, so anchoredPosition.x drops by 50, which is where the left edge already was.
    /// </summary>
    private static void SetPivotKeepingPosition(RectTransform rect, Vector2 pivot)
    {
        var size = rect.rect.size;
        var scale = rect.localScale;
        var pivotDelta = pivot - rect.pivot;
        rect.pivot = pivot;
        rect.anchoredPosition += new Vector2(pivotDelta.x * size.x * scale.x, pivotDelta.y * size.y * scale.y);
    }

    private void SetTextLayoutEnabled(bool isEnabled)
    {
        if (textLayoutGroup != null) textLayoutGroup.enabled = isEnabled;
        if (textSizeFitter != null) textSizeFitter.enabled = isEnabled;
    }

    private void LoadRITLottie(TextAsset lottie)
    {
        // With no player or no asset the Lottie is skipped, while the text animation still runs.
        if (ritLottieObj == null || lottie == null) return;
        // The reset comes before the new file and JSON text are loaded.
        ritLottieObj.ResetAnimation();
        ritLottieObj.SetLottieFile(lottie);
        ritLottieObj.LoadAnimation(lottie.text);
        ritLottieObj.gameObject.SetActive(true);
    }
}
