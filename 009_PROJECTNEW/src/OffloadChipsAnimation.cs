/*
 * Plays a two-phase chips-offload effect. Three coins and two text labels are snapped to small,
 * rotated, faded start states, tweened open, held, then tweened away. Afterwards their positions
 * are restored and the owning OffloadChipsComponent hides the panel. The opening coroutine chains
 * into CloseOffloadAnimation through the amount text's tween callback, and the last right-coin
 * tween's callback calls OnFinishOffloadAnimation. The reset relies on the resting positions that
 * Start records.
 */
using System.Collections;
using _PROJECT_NEW.Components.Player_Component;
using DG.Tweening;
using TMPro;
using UnityEngine;

public class OffloadChipsAnimation : MonoBehaviour
{
    [SerializeField] private OffloadChipsComponent offloadChipsCompoent;
    [SerializeField] private GameObject offloadAnimationPanel;
    [SerializeField] private RectTransform leftSideCoin;
    [SerializeField] private RectTransform rightSideCoin;
    [SerializeField] private RectTransform middleCoin;
    [SerializeField] private RectTransform amountTextField;
    [SerializeField] private RectTransform infoTextField;
    /// <summary>
    /// Duration of the text rise, scale and fade; the amount text's rise also decides when the
    /// closing phase is scheduled.
    /// </summary>
    float timeToWaitForText = 0.5f;

    /// <summary>
    /// Shared duration for each coin's opening move, scale and rotation; all three coins fan out
    /// from the same start point (2, -70) to their left, middle and right spots.
    /// </summary>
    float timeToWaitForCoin = 0.45f;
    Vector2 leftCoinOpeningInitPosition = new Vector2(2, -70);
    Vector2 leftCoinOpeningFinalPosition = new Vector2(-28.2f, -13.9f);
    Vector2 leftCoinClosingDownPosition = new Vector2(-3, -40);
    float leftCoinInitRotation = -75;
    float leftCoinClosingFinalRotation = 40;

    Vector2 middleCoinOpeningInitPosition = new Vector2(2, -70);
    Vector2 middleCoinOpeningFinalPosition = new Vector2(-0.4f, 0.7f);
    float middleCoinInitRotation = 90;

    Vector2 rightCoinOpeningInitPosition = new Vector2(2, -70);
    Vector2 rightCoinOpeningFinalPosition = new Vector2(31.5f, -11.1f);
    Vector2 rightCoinClosingUpPosition = new Vector2(-1.2f, 30.8f);
    /// <summary>
    /// All three coins end the closing phase here, 70 units below their shared opening start point.
    /// </summary>
    Vector2 coinsClosingFinalPosition = new Vector2(2, -140);
    float rightCoinInitRotation = 75;

    /// <summary>
    /// Resting anchored positions captured in Start and written back by OnFinishOffloadAnimation;
    /// only positions are recorded here.
    /// </summary>
    Vector2 leftCoinInitialPosition;
    Vector2 rightCoinInitialPosition;
    Vector2 middleCoinInitialPosition;
    Vector2 amountTextInitialPosition;
    Vector2 infoTextInitialPosition;

    private void Start()
    {
        leftCoinInitialPosition = leftSideCoin.anchoredPosition;
        rightCoinInitialPosition = rightSideCoin.anchoredPosition;
        middleCoinInitialPosition = middleCoin.anchoredPosition;
        amountTextInitialPosition = amountTextField.anchoredPosition;
        infoTextInitialPosition = infoTextField.anchoredPosition;
    }

    public void StartChipsOffloadAnimation()
    {
        StartCoroutine(PlayChipsOffloadAnimation());
    }


    IEnumerator PlayChipsOffloadAnimation()
    {
        // Waits one frame before touching the transforms, so the start states are applied a frame
        // after StartChipsOffloadAnimation is called.
        yield return null;

        //Setting coin's initial position
        leftSideCoin.anchoredPosition = leftCoinOpeningInitPosition;
        leftSideCoin.localScale = new Vector3(0.1f, 0.1f, 0.1f);
        leftSideCoin.rotation = Quaternion.Euler(0, 0, leftCoinInitRotation);

        rightSideCoin.anchoredPosition = rightCoinOpeningInitPosition;
        rightSideCoin.localScale = new Vector3(0.1f, 0.1f, 0.1f);
        rightSideCoin.rotation = Quaternion.Euler(0, 0, rightCoinInitRotation);

        middleCoin.anchoredPosition = middleCoinOpeningInitPosition;
        middleCoin.localScale = new Vector3(0.1f, 0.1f, 0.1f);
        middleCoin.rotation = Quaternion.Euler(0, 0, middleCoinInitRotation);

        //Setting text's initial position
        var amountInitialPos = amountTextField.anchoredPosition;
        var infoInitialPos = infoTextField.anchoredPosition;
        var amountTextColor = amountTextField.GetComponent<TextMeshProUGUI>().color;
        var infoLabelColor = infoTextField.GetComponent<TextMeshProUGUI>().color;
        // The texts start 80 units below where they currently sit, at 0.4 scale and 0.2 alpha with
        // their RGB kept; the tweens below bring them back to the read position, full scale and
        // full alpha.
        amountTextField.anchoredPosition = new Vector2(amountInitialPos.x, amountInitialPos.y - 80);
        amountTextField.localScale = new Vector3(0.4f, 0.4f, 0.4f);
        amountTextField.GetComponent<TextMeshProUGUI>().color = new Color(amountTextColor.r, amountTextColor.g,
            amountTextColor.b, 0.2f);

        infoTextField.anchoredPosition = new Vector2(infoInitialPos.x, infoInitialPos.y - 80);
        infoTextField.localScale = new Vector3(0.4f, 0.4f, 0.4f);
        infoTextField.GetComponent<TextMeshProUGUI>().color = new Color(infoLabelColor.r, infoLabelColor.g,
            infoLabelColor.b, 0.2f);

        // The panel is shown only after every start state is set, so its first visible frame
        // already shows the small, faded elements.
        offloadAnimationPanel.SetActive(true);

        //Animating texts
        amountTextField.DOAnchorPosY(amountInitialPos.y, timeToWaitForText).OnComplete(() =>
        {
            StartCoroutine(CloseOffloadAnimation());
        });

        amountTextField.DOScale(Vector3.one, timeToWaitForText);
        amountTextField.GetComponent<TextMeshProUGUI>().DOFade(1f, timeToWaitForText);

        infoTextField.DOAnchorPosY(infoInitialPos.y, timeToWaitForText).SetEase(Ease.InSine);
        infoTextField.DOScale(Vector3.one, timeToWaitForText);
        infoTextField.GetComponent<TextMeshProUGUI>().DOFade(1f, timeToWaitForText);

        //Animating coins
        leftSideCoin.DOAnchorPos(leftCoinOpeningFinalPosition, timeToWaitForCoin);
        leftSideCoin.DOScale(1f, timeToWaitForCoin);
        leftSideCoin.DORotate(Vector3.zero, timeToWaitForCoin);

        middleCoin.DOAnchorPos(middleCoinOpeningFinalPosition, timeToWaitForCoin);
        middleCoin.DOScale(1f, timeToWaitForCoin);
        middleCoin.DORotate(Vector3.zero, timeToWaitForCoin);

        rightSideCoin.DOAnchorPos(rightCoinOpeningFinalPosition, timeToWaitForCoin);
        rightSideCoin.DOScale(1f, timeToWaitForCoin);
        rightSideCoin.DORotate(Vector3.zero, timeToWaitForCoin);
    }

    /// <summary>
    /// Timeline from its start: after a 0.8 s hold the left coin moves, the middle coin follows
    /// 0.02 s later and the right coin 0.05 s after that. The right coin's 0.3 s rise plus its 0.25
    /// s drop ends at about 1.42 s, and that end triggers the reset.
    /// </summary>
    IEnumerator CloseOffloadAnimation()
    {
        yield return new WaitForSeconds(0.8f);

        PlayerComponent localPlayerComponent = ScriptReferenceManager.Instance.playersComponent
            .GetCurrentPlayerComponent();
        if (localPlayerComponent != null)
            localPlayerComponent.OffloadChipAnimationRippleEffect();

        //Animating texts
        var amountInitialPos = amountTextField.anchoredPosition;
        var infoInitialPos = infoTextField.anchoredPosition;
        amountTextField.DOAnchorPosY(amountInitialPos.y - 5, timeToWaitForText);
        amountTextField.GetComponent<TextMeshProUGUI>().DOFade(0f, timeToWaitForText);

        infoTextField.DOAnchorPosY(infoInitialPos.y - 5, timeToWaitForText);
        infoTextField.GetComponent<TextMeshProUGUI>().DOFade(0f, timeToWaitForText);

        //Animating coins
        leftSideCoin.DOAnchorPos(leftCoinClosingDownPosition, 0.2f).SetEase(Ease.InOutSine).OnComplete(() =>
        {
            leftSideCoin.DOAnchorPos(coinsClosingFinalPosition, 0.4f).SetEase(Ease.InOutSine);
        });
        leftSideCoin.DORotate(new Vector3(0, 0, leftCoinClosingFinalRotation), 0.2f);

        yield return new WaitForSeconds(0.02f);

        // The middle coin first nudges 5 units up from its open spot for 0.2 s, then falls to the
        // closing point over 0.5 s while turning back to 90 degrees over 0.7 s.
        middleCoin.DOAnchorPos(new Vector2(middleCoinOpeningFinalPosition.x, middleCoinOpeningFinalPosition.y + 5),
            0.2f).OnComplete(() =>
        {
            middleCoin.DOAnchorPos(coinsClosingFinalPosition, 0.5f).SetEase(Ease.InOutSine);
        });
        middleCoin.DORotate(new Vector3(0, 0, middleCoinInitRotation), timeToWaitForText + 0.2f);

        yield return new WaitForSeconds(0.05f);

        rightSideCoin.DOAnchorPos(rightCoinClosingUpPosition, 0.3f).SetEase(Ease.InOutSine).OnComplete(() =>
        {
            rightSideCoin.DOAnchorPos(coinsClosingFinalPosition, 0.25f).SetEase(Ease.InOutSine).OnComplete(() =>
            {
                OnFinishOffloadAnimation();
            });
        });
        rightSideCoin.DORotate(new Vector3(0, 0, rightCoinInitRotation), 0.3f);
    }

    /// <summary>
    /// Snaps the coins and texts back to the positions Start recorded, then hands control back to
    /// the owner to hide and reparent the panel.
    /// </summary>
    private void OnFinishOffloadAnimation()
    {
        leftSideCoin.anchoredPosition = leftCoinInitialPosition;
        rightSideCoin.anchoredPosition = rightCoinInitialPosition;
        middleCoin.anchoredPosition = middleCoinInitialPosition;
        amountTextField.anchoredPosition = amountTextInitialPosition;
        infoTextField.anchoredPosition = infoTextInitialPosition;
        offloadChipsCompoent.HideOffloadedPanel();
    }
}
