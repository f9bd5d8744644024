/*
 * Fills one row of the current-table leaderboard from a CurrentTableLeaderData. SetData caches the
 * user id, local-user flag and click callback, then fills the seat, rank, name, location, points
 * and winnings. Colouring is two-tone: the local user's texts are gold and everyone else's use the
 * normal colour. goldWinningsForAll can force the winnings text to gold for every row. The local
 * row also gets the LocalUserCardStyle card, and OnClickStats hands the row's user id to the
 * callback.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static Utils.Conversions;
using VGExtension;

public class CurrentTableLeaderboardItem : MonoBehaviour
{
    [SerializeField] private TMP_Text seatText;
    [SerializeField] private TMP_Text rankText;
    [SerializeField] private TMP_Text userNameText;
    [SerializeField] private TMP_Text locationText;
    [SerializeField] private TMP_Text PoyPointText;
    [SerializeField] private TMP_Text totalWinningText;
    [SerializeField] private GameObject cashIcon;
    [SerializeField] private Color normalFontColor;
    [SerializeField] private Color goldFontColor;
    /// <summary>
    /// When set, the winnings text is gold on every row, not only on the local user's.
    /// </summary>
    [SerializeField] private bool goldWinningsForAll;
    [SerializeField] private UIGradient bgGradient;
    [SerializeField] private Image outlineImage;
    [SerializeField] private LocalUserCardStyle localUserCard = new LocalUserCardStyle();

    private int _seatNumber;
    private int _userId;
    private bool _isLocalUser;
    private Action<int> _onUserCallback;

    public void SetData(CurrentTableLeaderData currentTableLeaderData, Action<int> onUserCallback)
    {
        if (currentTableLeaderData == null)
        {
            return;
        }

        _seatNumber = currentTableLeaderData.SeatNumber;
        _userId = currentTableLeaderData.UserId;
        // The id is compared as text, so 42 matches "42".
        _isLocalUser = string.Equals(TableDataManager.UserId, _userId.ToString());
        _onUserCallback = onUserCallback;

        SetSeatNumber(currentTableLeaderData.SeatNumber);
        SetRank(currentTableLeaderData.Rank);
        SetUserName(currentTableLeaderData.UserName);
        SetLocation(currentTableLeaderData.Location);
        SetPoyPoint(currentTableLeaderData.PoyPoint);
        SetTotalWinning(currentTableLeaderData.TotalWinning);
        if (IsLocalUser())
        {
            localUserCard.Apply(bgGradient, outlineImage);
        }
    }

    private bool IsLocalUser() => _isLocalUser;

    private void SetSeatNumber(int seatNumber)
    {
        // The seat is shown with a "#" prefix, so seat 3 reads "#3".
        seatText.SetText("#" + seatNumber);
        seatText.color = GetFontColor();
    }

    private void SetRank(int rank)
    {
        rankText.text = rank.ToString();
        rankText.color = GetFontColor();
    }

    private void SetUserName(string userName)
    {
        userNameText.text = userName;
        userNameText.color = GetFontColor();
    }

    private void SetLocation(string location)
    {
        locationText.text = location;
        // A null or empty location hides the text object.
        locationText.gameObject.SetActive(!string.IsNullOrEmpty(location));
        if (IsLocalUser())
        {
            locationText.color = goldFontColor;
        }
    }

    /// <summary>
    /// Positive winnings are formatted as currency. Zero or negative values hide the cash icon and
    /// leave the text unchanged.
    /// </summary>
    private void SetTotalWinning(double totalWinning)
    {
        if (totalWinning > 0)
        {
            totalWinningText.text = totalWinning.Taxonomy(CURRENCY.INTERNATIONAL);
        }
        else
        {
            cashIcon.SetActive(false);
        }

        totalWinningText.color = goldWinningsForAll ? goldFontColor : GetFontColor();
    }

    private void SetPoyPoint(int poyPoint)
    {
        // Zero or negative points leave the previous text; the colour is always applied.
        if (poyPoint > 0)
        {
            PoyPointText.text = poyPoint.ToString();
        }

        PoyPointText.color = GetFontColor();
    }

    private Color GetFontColor()
    {
        return !IsLocalUser() ? normalFontColor : goldFontColor;
    }
    
    public void OnClickStats()
    {
        _onUserCallback?.Invoke(_userId);
    }
}
