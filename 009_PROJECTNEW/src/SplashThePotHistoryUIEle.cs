/*
 * One row of splash-the-pot history, showing the formatted amount, the drop count and a mega
 * marker. The amount is kept so the text can be reformatted whenever AppLevelEvents.OnStackChange
 * fires.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using VGExtension;

public class SplashThePotHistoryUIEle : MonoBehaviour
{
    [SerializeField]
    private TextMeshProUGUI splashAmountText;

    [SerializeField]
    private TextMeshProUGUI splashDropCountText;

    [SerializeField]
    private GameObject isMegaSplashObject;

    /// <summary>
    /// Stored so that later OnStackChange refreshes reuse the value given to Setup.
    /// </summary>
    private decimal _splashAmount;

    private void Start()
    {
        AppLevelEvents.OnStackChange += SetSplashAmountText;
    }

    private void OnDestroy()
    {
        AppLevelEvents.OnStackChange -= SetSplashAmountText;
        // Kills any DOTween tweens that target this transform.
        transform.DOKill();
    }

    public void Setup(decimal splashAmount, string splashDropCount, bool isMegaSplash)
    {
        _splashAmount = splashAmount;
        SetSplashAmountText();

        splashDropCountText.text = splashDropCount;
        isMegaSplashObject.SetActive(isMegaSplash);
    }

    private void SetSplashAmountText()
    {
        // The decimal is cast to double before formatting with the international currency setting.
        splashAmountText.text = Extension.Taxonomy((double)_splashAmount, Utils.Conversions.CURRENCY.INTERNATIONAL, true, false);
    }
}
