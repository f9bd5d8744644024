/*
 * Shows the pot splash for an ordinary amount. After a configurable delay, the formatted amount
 * with a leading plus sign pops in from zero scale while rising, then settles. About 2.1 s later
 * it swells and shrinks away while dropping. Run must be called first because it stores the bean
 * that ShowSplashAmount reads, and the steps are chained by name-based Invoke calls and tween
 * callbacks.
 */
using DG.Tweening;
using NorneVel.TableEvents.Model;
using TMPro;
using UnityEngine;
using Utils;
using VGExtension;

public class NormalSplashThePotAnim : MonoBehaviour
{
    private Vector3 splashAmountTransformInitialScale = new Vector3(0.83f, 0.83f, 0.83f);
    private Vector3 splashAmountTransformFinalScale = new Vector3(1.2f, 1.2f, 1.2f);
    /// <summary>
    /// The Vector2 converts implicitly to (0, 20, 0), the position where the text starts each time.
    /// </summary>
    private Vector3 splashAmountTransformPosition = (Vector2.up * 20);
    private const string bbDisplayTextScale = "30%";

    [SerializeField] private RectTransform splashAmountRectTransform;
    [SerializeField] private RectTransform splashBoxRectTransform;
    [SerializeField] private TextMeshProUGUI splashAmountText;

    [Header("Config")] [SerializeField] private float splashAmountShowDelay;
    [SerializeField] private float splashAmountBoxShowDelay;
    [SerializeField] private float splasAmountBoxMoveOutDelay;

    [SerializeField] private float splashAmountYPos;
    [SerializeField] private float splashAmountBoxYPos;

    private SplashThePotBean splashThePotBean;

    public void Run(ref SplashThePotBean splashThePotBean)
    {
        this.splashThePotBean = splashThePotBean;
        Invoke("ShowSplashAmount", splashAmountShowDelay);
    }

    private void OnDestroy()
    {
        // Only tweens targeting the box are killed here, stopping their callbacks after
        // destruction.
        splashBoxRectTransform.DOKill();
    }

    private void ShowSplashAmount()
    {
        string dropAmountText = splashThePotBean.dropAmount
            .Taxonomy(Conversions.CURRENCY.INTERNATIONAL, true, false, bbDisplayTextScale);

        splashAmountText.text = $"+{dropAmountText}";

        // Resetting scale and position makes every run start hidden at y 20, whatever the previous
        // run left behind.
        splashAmountRectTransform.localScale = Vector3.zero;
        splashAmountRectTransform.anchoredPosition = splashAmountTransformPosition;

        // Scale to 0.83 and a rise to y 100 run together over 0.4 s. The rise's callback then
        // settles the text to scale 1 and y 90.
        splashAmountRectTransform.DOScale(splashAmountTransformInitialScale, 0.4f).SetEase(Ease.InSine);
        splashAmountRectTransform.DOAnchorPosY(100, 0.4f).SetEase(Ease.InSine).OnComplete(() =>
        {
            splashAmountRectTransform.DOScale(Vector3.one, 0.18f);
            splashAmountRectTransform.DOAnchorPosY(90, 0.22f).SetEase(Ease.InSine);
            // Called by name, 2.1 s after the settle begins, so renaming MoveOutSplashText breaks
            // the exit.
            Invoke("MoveOutSplashText", 2.1f);
        });
    }

    private void ShowSplashAmountBox()
    {
        splashAmountRectTransform.DOLocalMoveY(splashAmountBoxYPos, 0.5f).OnComplete(() =>
        {
            splashAmountText.transform.SetParent(splashBoxRectTransform);
            Invoke("MoveOutSplashBox", splasAmountBoxMoveOutDelay);
        });

        splashBoxRectTransform.DOScale(Vector3.one, AnimConstants.easeInSpeed);
    }

    private void MoveOutSplashText()
    {
        // The text swells to 1.2 over 0.19 s, then shrinks to zero over 0.3 s while sliding to y
        // -20 over 0.34 s.
        splashAmountRectTransform.DOScale(splashAmountTransformFinalScale, 0.19f).OnComplete(() =>
        {
            splashAmountRectTransform.DOScale(Vector3.zero, 0.3f);
            splashAmountRectTransform.DOAnchorPosY(-20, 0.34f);
        });
    }

    private void MoveOutSplashBox()
    {
        splashBoxRectTransform.DOScale(Vector3.zero, 0.5f);
        splashBoxRectTransform.DOLocalMoveY(-10, 0.5f);
    }
}
