/*
 * Shows a player's winning chance as a percentage on a background whose sprite marks ahead or
 * behind, and passes win and tie counts to an optional CardsOuts display. A flag records whether
 * equity has arrived, so EnableWinEquityOnRevealCardsComplete shows the badge again only if
 * ShowPercentage ran after the last HidePercentage.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using NorneVel.TableEvents.Model;
using VGExtension;

public class WinningEquity : MonoBehaviour
{
    [SerializeField] private Image winningPercentageBackground;
    [SerializeField] private TextMeshProUGUI winningPercentageText;
    [SerializeField] private CardsOuts cardsOutsStatus;

    [SerializeField] private Sprite winningPercentageBackgroundLoose;
    [SerializeField] private Sprite winningPercentageBackgroundWin;

    bool isEquityReceivedFromServer;
    public void ShowPercentage(UserWinData userWinData)
    {
        isEquityReceivedFromServer = true;

        // Appends a "%" wrapped in a size tag taken from UIConstants.percentageDisplaySizeFactor,
        // so the sign renders at its own size next to the number.
        winningPercentageText.text = userWinData.winChance.Normalize() + string.Format("<size={0}>%",UIConstants.percentageDisplaySizeFactor);
        
        if (cardsOutsStatus != null)
        {
            cardsOutsStatus.ShowOutsStatus(userWinData.winCount, userWinData.tieCount);
        }
        ToggleVisiblity(true);
    }

    public void HidePercentage()
    {
        isEquityReceivedFromServer = false;
        // Resets the scale to one before hiding, so a scale set through ChangeScale does not carry
        // over to the next show.
        ChangeScale(Vector3.one);
        transform.localScale = Vector3.one;
        ToggleVisiblity(false);
        if (cardsOutsStatus != null)
        {
            cardsOutsStatus.ClearCardsOutsStatusInUI();
        }
    }

    public void ChangeScale(Vector3 scaleValue)
    {
        transform.localScale = scaleValue;
    }

    public void ToggleVisiblity(bool isActive)
    {
        winningPercentageBackground.gameObject.SetActive(isActive);
    }

    public void ChangeWinEquityBGColor(bool isAhead)
    {
        if (isAhead)
            winningPercentageBackground.sprite = winningPercentageBackgroundWin;
        else
            winningPercentageBackground.sprite = winningPercentageBackgroundLoose;
    }

    public void EnableWinEquityOnRevealCardsComplete()
    {
        if(isEquityReceivedFromServer)
        ToggleVisiblity(true);
    }
}
