/*
 * Plays a winner's splash over a player avatar using two Lottie animations rendered by
 * SkottiePlayerV2. First comes a winner-text animation over a background that fades in, then 0.37
 * s later an avatar animation together with a background animation component. Initialize positions
 * both transforms and loads the two Lottie files through ResourceLoader callbacks.
 * PlaySplashWinTextLottie starts playback, and HidePlayerSplashWin stops everything and destroys
 * the transforms and this object one second later.
 */
using System.Collections;
using DG.Tweening;
using SkiaSharp.Unity;
using UnityEngine;
using UnityEngine.UI;

public class PlayerSplashAnimation : MonoBehaviour
{
    private Vector2 splashWin = new Vector2(0.7f, 12);
    private Vector2 splashWinText = new Vector2(-0.5f, -0.40f);
    /// <summary>
    /// Cached once and reused on every play so the coroutine does not allocate a new wait object.
    /// </summary>
    private WaitForSeconds delayForAvatarSplashWinToStart = new WaitForSeconds(0.37f);

    [SerializeField] private Transform playerSplashWinTextTransform;
    [SerializeField] private Transform playerSplashWinTransform;
    [SerializeField] private RawImage backgroundImage;
    [SerializeField] private SplashAvatarBGAnimation splashAvatarBGAnimation;
    [SerializeField] private SkottiePlayerV2 avatarSplashWinSkottie;
    [SerializeField] private SkottiePlayerV2 splashWinTextSkottie;

    public Transform PlayerSplashWinTextTransform => playerSplashWinTextTransform;
    public Transform PlayerSplashWinTransform => playerSplashWinTransform;

    const string winnerSplashLottiePath = "Lottie/SplashThePot/SplashWinAnimation";
    const string winnerSplashTextLottiePath = "Lottie/SplashThePot/SplashWinnerText";

    private void SetupLottieInUI()
    {
        ResourceLoader.LoadText(winnerSplashLottiePath, (lottieText) =>
        {
            // If a file fails to load, that player is left unconfigured and the rest of the setup
            // is skipped.
            if (lottieText == null)
                return;

            avatarSplashWinSkottie.SetLottieFile(lottieText);
            avatarSplashWinSkottie.LoadAnimation(lottieText.text);
            avatarSplashWinSkottie.resetAfterFinished = true;
        });

        ResourceLoader.LoadText(winnerSplashTextLottiePath, (lottieText) =>
        {
            if (lottieText == null)
                return;

            splashWinTextSkottie.SetLottieFile(lottieText);
            splashWinTextSkottie.LoadAnimation(lottieText.text);
            splashWinTextSkottie.resetAfterFinished = true;

            // The handler unsubscribes itself, so the background is hidden only on the first
            // finish after setup.
            splashWinTextSkottie.OnAnimationFinished += OnFinishSplashWinTextLottie;
        });
    }

    public void Initialize()
    {
        playerSplashWinTransform.GetComponent<RectTransform>().anchoredPosition = splashWin;
        playerSplashWinTextTransform.GetComponent<RectTransform>().anchoredPosition = splashWinText;

        SetupLottieInUI();
    }

    public void PlaySplashWinTextLottie()
    {
        // Set to transparent white before activation, so the 0.2 s fade always starts from zero
        // alpha.
        backgroundImage.color = ColorConstants.ZeroAlphaWhiteColor;
        backgroundImage.gameObject.SetActive(true);

        backgroundImage.DOFade(1f, 0.2f);

        splashWinTextSkottie.gameObject.SetActive(true);
        splashWinTextSkottie.PlayAnimation(true);

        // The avatar animation starts after the cached 0.37 s delay, while the text is already
        // playing.
        StartCoroutine(PlayAvatarSplashWinLottie());
    }

    IEnumerator PlayAvatarSplashWinLottie()
    {
        yield return delayForAvatarSplashWinToStart;

        splashAvatarBGAnimation.StartBGSplashWinAnimation();

        avatarSplashWinSkottie.gameObject.SetActive(true);
        avatarSplashWinSkottie.PlayAnimation(true);
    }

    private void OnPlayerSplashAnimComplete()
    {
        // The one-second delay gives the hidden visuals time before the objects are removed.
        Destroy(playerSplashWinTextTransform.gameObject, 1);
        Destroy(playerSplashWinTransform.gameObject, 1);
        Destroy(this.gameObject, 1);
    }

    public void HidePlayerSplashWin()
    {
        splashAvatarBGAnimation.StopBGSplashWinAnimation();
        avatarSplashWinSkottie.gameObject.SetActive(false);
        splashWinTextSkottie.gameObject.SetActive(false);
        backgroundImage.gameObject.SetActive(false);
        OnPlayerSplashAnimComplete();
    }

    private void OnFinishSplashWinTextLottie(string arg0)
    {
        // Only the background is hidden when the text finishes; the avatar animation keeps
        // playing.
        backgroundImage.gameObject.SetActive(false);
        splashWinTextSkottie.OnAnimationFinished -= OnFinishSplashWinTextLottie;
    }
}
