using DG.Tweening;
using UnityEngine;

/// <summary>
/// Background behind the winner's avatar during a splash win: it fades in and spins until the win
/// is hidden.
/// </summary>
public class SplashAvatarBGAnimation : MonoBehaviour
{
    [SerializeField] private Transform rotatingBackground;
    [SerializeField] private CanvasGroup canvasGroup;
    [SerializeField] private float secondsPerTurn = 4f;
    [SerializeField] private float fadeInDuration = 0.2f;

    public void StartBGSplashWinAnimation()
    {
        StopBGSplashWinAnimation();
        gameObject.SetActive(true);

        canvasGroup.alpha = 0f;
        canvasGroup.DOFade(1f, fadeInDuration);
        rotatingBackground.DORotate(new Vector3(0f, 0f, -360f), secondsPerTurn, RotateMode.FastBeyond360)
            .SetEase(Ease.Linear)
            .SetLoops(-1, LoopType.Restart);
    }

    public void StopBGSplashWinAnimation()
    {
        rotatingBackground.DOKill();
        canvasGroup.DOKill();
        rotatingBackground.localRotation = Quaternion.identity;
        gameObject.SetActive(false);
    }
}
