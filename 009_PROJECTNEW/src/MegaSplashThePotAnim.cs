/*
 * Plays the large pot-splash reveal. After a configurable delay the slot holder pulses up and
 * settles, and four reel-like slots spin. The slots then stop one at a time, right to left, on the
 * digits of the drop amount counted in big blinds. The formatted amount is then shown, and the
 * holder shrinks away so that a final-amount box can grow and then slide down out of view. Run
 * stores the bean that every later step reads, so it must be called before the chain starts. The
 * chain runs through name-based Invoke calls, DOTween completion callbacks and a coroutine.
 */
using System.Collections;
using DG.Tweening;
using NorneVel.TableEvents.Model;
using TMPro;
using UnityEngine;
using Utils;
using VGExtension;

public class MegaSplashThePotAnim : MonoBehaviour
{
    /// <summary>
    /// Scale the final-amount box snaps to just before it grows to 1.25.
    /// </summary>
    private Vector3 splashFinalAmountTransformScale = new Vector3(0.78f, 0.78f, 0.78f);
    /// <summary>
    /// Overshoot scale the holder reaches before settling back to the final scale below.
    /// </summary>
    private Vector3 splashSlotHolderTransformInitialScale = new Vector3(1.12f, 1.12f, 1.12f);
    private Vector3 splashSlotHolderTransformFinalScale = new Vector3(1.00f, 1.00f, 1.00f);
    /// <summary>
    /// Passed as the last argument to Taxonomy when the drop amount is formatted.
    /// </summary>
    private const string bbDisplayTextScale = "25%";
    private const string slotEmptySymbol = "-";

    [SerializeField] private RectTransform splashSlotHolderRectTransform;
    [SerializeField] private RectTransform splashFinalAmountRectTransform;
    [SerializeField] private TextMeshProUGUI splashAmountText;

    [Header("Slot")] [SerializeField] private GameObject slotHolder;
    [SerializeField] private RectTransform slot1RectTransform;
    [SerializeField] private RectTransform slot2RectTransform;
    [SerializeField] private RectTransform slot3RectTransform;
    [SerializeField] private RectTransform slot4RectTransform;
    [SerializeField] private TextMeshProUGUI slot1Text;
    [SerializeField] private TextMeshProUGUI slot2Text;
    [SerializeField] private TextMeshProUGUI slot3Text;
    [SerializeField] private TextMeshProUGUI slot4Text;
    [SerializeField] private GameObject slot1EmptySlotImageObject;
    [SerializeField] private GameObject slot2EmptySlotImageObject;
    [SerializeField] private GameObject slot3EmptySlotImageObject;
    [SerializeField] private GameObject slot4EmptySlotImageObject;

    /// <summary>
    /// Seconds Run waits before ShowSplashSlot starts the sequence.
    /// </summary>
    [Header("Config")] [SerializeField] private float splashSlotShowDelay;
    [SerializeField] private float splashMoveOutDelay;

    private SplashThePotBean splashThePotBean;

    /// <summary>
    /// Invoke looks the method up by name, so renaming ShowSplashSlot without changing this string
    /// stops the whole sequence.
    /// </summary>
    public void Run(ref SplashThePotBean splashThePotBean)
    {
        this.splashThePotBean = splashThePotBean;
        Invoke("ShowSplashSlot", splashSlotShowDelay);
    }

    private void OnDestroy()
    {
        // Kills tweens targeting the slot holder so their completion callbacks do not run after
        // this object is destroyed.
        splashSlotHolderRectTransform.DOKill();
    }

    private void ShowSplashSlot()
    {
        // The holder grows to 1.12 over 0.5 s, then eases back to 1.0 over 0.25 s, and only then
        // starts the reels.
        splashSlotHolderRectTransform.DOScale(splashSlotHolderTransformInitialScale, 0.5f).SetEase(Ease.OutSine)
            .OnComplete(() =>
            {
                splashSlotHolderRectTransform.DOScale(splashSlotHolderTransformFinalScale, 0.25f)
                    .SetEase(Ease.OutSine)
                    .OnComplete(() => { StartCoroutine(RunSlot()); });
            });
    }

    private void ShowSplashAmount()
    {
        string dropAmountText = splashThePotBean.dropAmount
            .Taxonomy(Conversions.CURRENCY.INTERNATIONAL, true, false, bbDisplayTextScale);

        splashAmountText.text = $"{dropAmountText}";
        // The amount text is set first, so it is already in place when the closing animation
        // starts 0.2 s later.
        DOVirtual.DelayedCall(0.2f, ShowMegaSplashFinalAmountBox);
    }

    private void ShowMegaSplashFinalAmountBox()
    {
        // The holder pulses to 1.03 over 0.6 s and then to 0.81 over 0.45 s before it is hidden by
        // setting its scale to zero.
        splashSlotHolderRectTransform.DOScale(1.03f, 0.6f).OnComplete(() =>
        {
            splashSlotHolderRectTransform.DOScale(0.81f, 0.45f).OnComplete(() =>
            {
                splashSlotHolderRectTransform.localScale = Vector3.zero;
                splashFinalAmountRectTransform.localScale = splashFinalAmountTransformScale;
                splashFinalAmountRectTransform.DOScale(1.25f, 0.55f);
                // The box finishes growing after 0.55 s, so the move-out at 0.7 s starts after the
                // growth has ended.
                Invoke("MoveOutFinalAmountSplashBox", 0.7f);
            });
        });
    }

    private void MoveOutFinalAmountSplashBox()
    {
        // Scale and downward move run together over the same 0.4 s.
        splashFinalAmountRectTransform.DOScale(Vector3.zero, 0.4f);
        splashFinalAmountRectTransform.DOAnchorPosY(-100, 0.4f);
    }

    private IEnumerator RunSlot()
    {
        // The reels start spinning before the digits are worked out, so they are moving during the
        // 1.3 s wait below.
        SlotRunLoop();

        // The int cast truncates toward zero; for example, a drop of 2500 with a big blind of 10
        // gives 250.
        int lastAmount = (int) (splashThePotBean.dropAmount / TableDataManager.GameBigBlind);
        // Keeps at most four digits by dropping trailing ones, so 123456 becomes 1234.
        while (lastAmount >= 10000)
        {
            lastAmount /= 10;
        }

        string[] amountValues = new string[4];
        // Fills the array from the right, so 250 becomes ["0","2","5","0"].
        for (int i = amountValues.Length - 1; i >= 0; i--)
        {
            amountValues[i] = (lastAmount % 10).ToString();
            lastAmount /= 10;
        }

        // Blanks leading zeros but never the last slot, so 250 becomes [null,"2","5","0"] and 0
        // becomes [null,null,null,"0"].
        for (int i = 0; i < amountValues.Length - 1; i++)
        {
            if (amountValues[i] != "0")
                break;
            amountValues[i] = null;
        }

        // The units reel (slot 4) stops first after 1.3 s, and each remaining reel stops 0.6 s
        // after the previous one.
        yield return new WaitForSeconds(1.3f);
        StopSlot(amountValues[amountValues.Length - 1], slot4Text, slot4RectTransform, slot4EmptySlotImageObject);
        yield return new WaitForSeconds(0.6f);
        StopSlot(amountValues[amountValues.Length - 2], slot3Text, slot3RectTransform, slot3EmptySlotImageObject);
        yield return new WaitForSeconds(0.6f);
        StopSlot(amountValues[amountValues.Length - 3], slot2Text, slot2RectTransform, slot2EmptySlotImageObject);
        yield return new WaitForSeconds(0.6f);
        StopSlot(amountValues[amountValues.Length - 4], slot1Text, slot1RectTransform, slot1EmptySlotImageObject);
        yield return new WaitForSeconds(0.6f);
        // The 0.6 s wait covers the 0.5 s stop animation, so the last digit is already shown when
        // the amount appears.
        ShowSplashAmount();
    }

    private void SlotRunLoop()
    {
        // Each reel tweens for 1 s linearly and restarts forever: odd reels move down, even reels
        // move up. The loops are never killed; StopSlot hides the strip instead.
        slot1RectTransform.DOAnchorPosY(-213.7f, 1).SetEase(Ease.Linear).SetLoops(-1);
        slot2RectTransform.DOAnchorPosY(212, 1).SetEase(Ease.Linear).SetLoops(-1);
        slot3RectTransform.DOAnchorPosY(-213.7f, 1).SetEase(Ease.Linear).SetLoops(-1);
        slot4RectTransform.DOAnchorPosY(212, 1).SetEase(Ease.Linear).SetLoops(-1);
    }

    private void StopSlot(string mainTextValue, TextMeshProUGUI slotMainText, RectTransform slotRecTransform,
        GameObject emptyValueSlotObject)
    {
        // The slot's parent squashes to 0.5 and back to 1 over 0.25 s each. After that the
        // spinning strip is hidden and the final face is shown.
        slotRecTransform.parent.DOScale(0.5f, 0.25f).SetEase(Ease.InOutSine).OnComplete(() =>
        {
            slotRecTransform.parent.DOScale(1, 0.25f).OnComplete(() =>
            {
                slotRecTransform.gameObject.SetActive(false);

                //HANDLE EMPTY SLOT SIMPLY BY SHOWING IMAGE SLOT MACHINE'S FINAL IDLE STATE.
                if (string.IsNullOrEmpty(mainTextValue))
                {
                    emptyValueSlotObject.SetActive(true);
                    slotMainText.gameObject.SetActive(false);
                    return;
                }

                emptyValueSlotObject.SetActive(false);
                // The text object is not re-activated here, so it must already be active for the
                // digit to show.
                slotMainText.text = mainTextValue;
            });
        });
    }
}
