/*
 * Shows the winner popup after a hand. ShowWinnerModal reads the table config, skips tournaments
 * and tables with popups turned off, and chooses between a big pot with a single winner and a
 * strong hand for the local player. Either case starts the ShowModal coroutine, which waits, fills
 * the text, trophy and stats tab, then activates the popup. ShowMegaSplashWinnerPopup fills the
 * splash layout through the same trophy and tab helpers. The chosen winnerPopupType is sent with
 * the close-button analytics event.
 */
using System.Collections;
using System.Collections.Generic;
using static _PROJECT_NEW.Prefabs.Components.TableEventHandler.UI.Winner;
using _PROJECT_NEW.Scripts;
using _PROJECT_NEW.Scripts.LobbyUtils;
using _PROJECT_NEW.Scripts.LobbyUtils.Models;
using _PROJECT_NEW.Scripts.State;
using CoroutineUtil;
using NorneVel.TableEvents;
using NorneVel.TableEvents.Model;
using SyteNia;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using VGExtension;

public class WinnerModalComponent : MonoBehaviour
{
    [SerializeField] private TMP_Text handStrengthText;

    [Header("Game Stats")]
    [SerializeField] private TMP_Text gameTypeText;
    [SerializeField] private TMP_Text blindText;
    [SerializeField] private TMP_Text potText;

    [Header("Splash Stats")]
    [SerializeField] private TMP_Text gameTypeSplashText;
    [SerializeField] private TMP_Text potValueText;
    [SerializeField] private TMP_Text splashText;

    [SerializeField] private Image trophyImage;
    [SerializeField] private GameObject winnerNormal;
    [SerializeField] private GameObject winnerSplashThePot;
    [SerializeField] private GameObject winnerBig;

    [SerializeField] private GameObject gameStatsContainer;
    [SerializeField] private GameObject splashStatsContainer;

    [SerializeField] private TextMeshProUGUI congratulationText;
    [SerializeField] private TextMeshProUGUI userNameText;
    [SerializeField] private TextMeshProUGUI bottomMsgText;
    [SerializeField] private GameObject shareButtonHolder;
    [SerializeField] private Button backgroundButton;
    [SerializeField] private GameObject popupContents;

    /// <summary>
    /// One shared instance is reused by every yield, since it only carries a duration.
    /// </summary>
    private WaitForSeconds popupDelay = new WaitForSeconds(1.5f);
    /// <summary>
    /// Holds the last chosen case. The splash popup does not set it, so closing that popup reports
    /// the previous value, initially NONE.
    /// </summary>
    private WinnerPopupType winnerPopupType;

    private enum WinnerPopupType
    {
        NONE,
        BIG_POT,
        BIG_HAND_STRENGTH
    }

    public void ShowWinnerModal(WinnerInfoBean winnerInfo, SelfWinnerData selfWinnerData)
    {
        AppStaticConfig.GameTableConfig gameTableConfig = TableDataManager.AppStaticConfig?.GameTableConfig;

        if (gameTableConfig == null)
            return;

        if (!gameTableConfig.ShowWinnerPopups || TableDataManager.IsTourney)
            return;
        // A non-numeric game id leaves gameId at 0, which is still used as the lookup key.
        int.TryParse(TableDataManager.GameId, out var gameId);
        // When the game id has no entry, the defaults are 150 big blinds and hand rank 4.
        int minWinInBBByGameId = gameTableConfig.MinimumWinningsInBB.TryGetValue(gameId, out var minSize) ? minSize : 150;
        int maxHandRank = gameTableConfig.WinningBestHandRank.TryGetValue(gameId, out var rank) ? rank : 4;

        // For example, a pot of 30000 with a big blind of 100 gives 300 BB, which meets the
        // default 150 threshold.
        float potSizeInBb = (float)winnerInfo.cumulativePotAmount / TableDataManager.GameBigBlind;

        // The big-pot case is checked first and needs exactly one winner; a threshold of 0 or less
        // turns it off. It does not check that the local player is that winner.
        if (winnerInfo.winnersData.Count == 1 && minWinInBBByGameId > 0 && potSizeInBb >= minWinInBBByGameId) // Big POT WIN
        {
            winnerPopupType = WinnerPopupType.BIG_POT;
            CoroutineHandler.RunCoroutine(ShowModal(selfWinnerData != null ? selfWinnerData.displayableHandStrength : 0, 
                AppStringKey.PopupConstant_WinnerBigPot, 
                winnerInfo.cumulativePotAmount,
                minWinInBBByGameId,
                winnerPopupType));
        }
        else if (selfWinnerData != null)
        {

            if (!string.IsNullOrEmpty(selfWinnerData.formattedHandStrength))
            {
                var isShortDeck = TableDataManager.IsShortDeck();
                // Only ranks at or below maxHandRank qualify, so with the default of 4 a rank-5
                // hand shows no popup.
                if (gameTableConfig.TryGetHandDetails(selfWinnerData.formattedHandStrength, isShortDeck, out var handDetails) && handDetails.Rank <= maxHandRank)
                {
                    winnerPopupType = WinnerPopupType.BIG_HAND_STRENGTH;

                    CoroutineHandler.RunCoroutine(ShowModal(selfWinnerData.displayableHandStrength, 
                        AppStringKey.PopupConstant_WinnerBigHandStrength, 
                        winnerInfo.cumulativePotAmount, 
                        minWinInBBByGameId,
                        winnerPopupType));
                }
            }
        }

    }

    private IEnumerator ShowModal(AppStringKey handStrengthKey, AppStringKey message, decimal potAmount, float minWinInBBByGameId, WinnerPopupType winnerPopupType)
    {
        backgroundButton.interactable = true;
        yield return popupDelay;
        // Short-deck and IsKPoker tables show only the big blind. Other tables show small/big, for
        // example 50/100.
        if (TableDataManager.IsShortDeck() || TableDataManager.IsKPoker)
        {
            blindText.text = TableDataManager.GameBigBlind.Taxonomy(Utils.Conversions.CURRENCY.INTERNATIONAL_SHORT, false);
        }
        else
        {
            blindText.text = TableDataManager.GameSmallBlind.Taxonomy(Utils.Conversions.CURRENCY.INTERNATIONAL_SHORT, false) + "/" + TableDataManager.GameBigBlind.Taxonomy(Utils.Conversions.CURRENCY.INTERNATIONAL_SHORT, false);
        }
        // The message argument depends on the case: the pot amount for a big pot, or the
        // translated hand name for a strong hand.
        if (winnerPopupType == WinnerPopupType.BIG_POT)
        {
            LanguageModule.Translate(bottomMsgText, message, FontStyleKey.NONE, false, new object[] { potAmount });
        }
        else if (winnerPopupType == WinnerPopupType.BIG_HAND_STRENGTH)
        {
            string winningHand = LanguageModule.GetTranslatedValue(handStrengthKey);
            LanguageModule.Translate(bottomMsgText, message, FontStyleKey.NONE, false, new object[] { winningHand });
        }
        else
        {
            LanguageModule.Translate(bottomMsgText, message, FontStyleKey.NONE, false, new object[] { string.Empty});
        }
        bottomMsgText.gameObject.SetActive(true);
        potText.text = ((double)potAmount).Taxonomy();

        // Removes both texts from the language map before they are retranslated or overwritten
        // below.
        LanguageModule.ClearFromLanguageMap(congratulationText);
        LanguageModule.ClearFromLanguageMap(handStrengthText);

        LanguageModule.Translate(congratulationText, AppStringKey.Common_ModalWinnerText, FontStyleKey.NONE);
        // The hand label is shown only for the strong-hand case with a real key. Otherwise the
        // threshold is shown with the big trophy; for example, 150 becomes "150BB".
        if (handStrengthKey != AppStringKey.EmptyHolder && message != AppStringKey.PopupConstant_WinnerBigPot)
        {
            LanguageModule.Translate(handStrengthText, handStrengthKey);
            SetTrophyImage(winnerNormal);
        }
        else
        {
            handStrengthText.text = minWinInBBByGameId.ToString() + "BB";
            SetTrophyImage(winnerBig);
        }
        gameTypeText.SetText(TableDataManager.GameName);
        EnableStatsTab(gameStatsContainer);

        userNameText.text = TableDataManager.UserName;

        gameObject.SetActive(true);
        popupContents.SetActive(true);
        yield return popupDelay;
        backgroundButton.interactable = true;
    }

    public void ShowMegaSplashWinnerPopup(double potValue, double splashValue, List<string> splashWinners)
    {
        CoroutineHandler.RunCoroutine(ShowMegaSplashWinnerPopupCoroutine(potValue, splashValue, splashWinners));
    }

    private IEnumerator ShowMegaSplashWinnerPopupCoroutine(double potValue, double splashValue, List<string> splashWinners)
    {
        backgroundButton.interactable = false;
        yield return popupDelay;
        LanguageModule.Translate(congratulationText, AppStringKey.AppStaticConfig_SplashThePotConfig_MegaSplashWinnerPopUp_ModalWinnerText, FontStyleKey.NONE);
        SetTrophyImage(winnerSplashThePot);
        gameTypeSplashText.SetText(TableDataManager.GameName);
        potValueText.text = potValue.Taxonomy();
        splashText.text = splashValue.Taxonomy();
        // The headline shows pot plus splash, so 1000 and 500 display as the formatted 1500.
        handStrengthText.text = (potValue + splashValue).Taxonomy();
        bottomMsgText.gameObject.SetActive(false);

        // Joins names with commas and no spaces, so [A, B, C] becomes "A,B,C". A null or empty
        // list leaves the name text blank.
        string winners = string.Empty;
        if (splashWinners != null && splashWinners.Count > 0)
            winners = splashWinners[0];
        for (var i = 1; splashWinners != null && i < splashWinners.Count; i++)
        {
            winners += "," + splashWinners[i];
        }
        userNameText.text = winners;
        EnableStatsTab(splashStatsContainer);
        // The share button appears only when the local user's name is among the winners.
        if (splashWinners != null && splashWinners.Contains(TableDataManager.UserName))
        {
            shareButtonHolder.SetActive(true);
        }
        else
        {
            shareButtonHolder.SetActive(false);
        }

        gameObject.SetActive(true);
        popupContents.SetActive(true);
        yield return popupDelay;
        backgroundButton.interactable = true;
    }

    private void SetTrophyImage(GameObject type)
    {
        // Activates only the trophy object passed in and hides the other two. EnableStatsTab below
        // does the same for the two stats containers.
        winnerBig.SetActive(winnerBig == type);
        winnerNormal.SetActive(winnerNormal == type);
        winnerSplashThePot.SetActive(winnerSplashThePot == type);
    }

    private void EnableStatsTab(GameObject type)
    {
        gameStatsContainer.SetActive(gameStatsContainer == type);
        splashStatsContainer.SetActive(splashStatsContainer == type);
    }

    public void HideWinnerModal()
    {
        gameObject.SetActive(false);
        popupContents.SetActive(false);
    }

    private void SendGAEventOnCloseButtonClick()
    {
        LobbyTrackEventManager.WinnerModalCloseClicked(new WinnerModalCloseClickedGAParams(winnerPopupType.ToString()));
    }

    #region UI Actions

    public void OnClickCloseButton()
    {
        // The event is sent before hiding, so it reports the type of the popup being closed.
        SendGAEventOnCloseButtonClick();
        HideWinnerModal();
    }

    public void OnClickSaveButton()
    {
        GameUtils.CaptureAndSaveScreenshot();
    }

    #endregion
}
