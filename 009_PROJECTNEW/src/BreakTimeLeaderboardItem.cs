/*
 * Fills one row of the break-time chip leaderboard from a ChipLeaderData. SetData first caches the
 * rank, local-user flag, coin type, reward flag and click callback. It then runs the setters,
 * which read those cached fields, so the caching must come first. Colours follow rank, with gold,
 * silver and bronze for ranks 1 to 3. The local user and the sticky (pinned) variant override
 * them, and a non-sticky local row also gets the LocalUserCardStyle card. On multi-day qualifier
 * tables, payout is hidden and a spacer takes its place.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using _PROJECT_NEW.Prefabs.Components.TableEventHandler.UI;
using _PROJECT_NEW.Scripts.Composition;
using static Utils.Conversions;
using VGExtension;
using System;

public class BreakTimeLeaderboardItem : MonoBehaviour
{
    [SerializeField] private GameObject normalRankGameObject;
    [SerializeField] private TMP_Text userNameText;
    [SerializeField] private TMP_Text locationText;
    [SerializeField] private TMP_Text stackText;
    [SerializeField] private TMP_Text PoyPointText;
    [SerializeField] private GameObject cashIconGameObject;
    [SerializeField] private GameObject ticketIconGameObject;
    [SerializeField] private TMP_Text PayoutText;
    [SerializeField] private TMP_Text normalRankText;
    [SerializeField] private Image topRankImage;
    [SerializeField] private Image outlineImage;
    [SerializeField] private UIGradient bgGradient;
    [SerializeField] private Sprite goldRank;
    [SerializeField] private Sprite silverRank;
    [SerializeField] private Sprite bronzeRank;
    [SerializeField] private GameObject poyPointGameObject;
    [SerializeField] private GameObject payoutIconGameObject;
    [SerializeField] private RectTransform stackPanelRectTransform;
    [SerializeField] private RectTransform dummyGameObject;
    
    [SerializeField] private Color normalRankOutlineColor;
    [SerializeField] private Color goldRankOutlineColor;
    [SerializeField] private Color silverRankOutlineColor;
    [SerializeField] private Color bronzeRankOutlineColor;

    [SerializeField] private Color normalRankBGColor;
    [SerializeField] private Color goldRankBGColor;
    [SerializeField] private Color silverRankBGColor;
    [SerializeField] private Color bronzeRankBGColor;

    [SerializeField] private Color normalFontColor;
    [SerializeField] private Color goldFontColor;
    [SerializeField] private Color silverFontColor;
    [SerializeField] private Color bronzeFontColor;
    /// <summary>
    /// Matches the default outline colour of LocalUserCardStyle. It is used for the local user's
    /// rank and location text and as its font colour.
    /// </summary>
    [SerializeField] private Color localUserFontColor = new Color32(239, 212, 136, 255);
    [SerializeField] private LocalUserCardStyle localUserCard = new LocalUserCardStyle();
    /// <summary>
    /// Marks the pinned variant. Its background and every colour from GetFontColor are gold, its
    /// outline, name and stack colours are left as set in the editor, and the local-user card is
    /// not applied.
    /// </summary>
    [SerializeField] private bool _isStickyItem;

    /// <summary>
    /// The stack panel width used when the old break UI is off; the height is set to 48.
    /// </summary>
    private readonly float _stackPanelWidthNewUI = 70f;
    private int _rank;
    private int _userId;
    private bool _isLocalUser;
    private int _coinTypeId;
    private bool _isRewardedUser;
    private Action<int> _onUserCallback;

    /// <summary>
    /// A null row returns at once, leaving whatever the item showed before.
    /// </summary>
    public void SetData(ChipLeaderData chipLeaderData, bool isRewardedUser, Action<int> onUserCallback)
    {
        if (chipLeaderData == null)
        {
            return;
        }

        _rank = chipLeaderData.Rank;
        _userId = chipLeaderData.UserId;
        // Local detection compares the id as text, so id 42 matches a TableDataManager.UserId of
        // "42".
        _isLocalUser = string.Equals(TableDataManager.UserId, _userId.ToString());
        _coinTypeId = chipLeaderData.CoinTypeId;
        _isRewardedUser = isRewardedUser;
        _onUserCallback = onUserCallback;

        SetRank(_rank);
        SetUserName(chipLeaderData.UserName);
        SetLocation(chipLeaderData.Location);
        SetStack(chipLeaderData.Stack);
        SetPoyPoint(chipLeaderData.PoyPoint);
        SetPayout(chipLeaderData.Payout);
        SetOutlineColor();
        SetBgColor();
        // Runs after SetOutlineColor and SetBgColor, so for a local non-sticky row the card style
        // overwrites the rank colours just set.
        if (!_isStickyItem && IsLocalUser())
        {
            localUserCard.Apply(bgGradient, outlineImage);
        }

        if (poyPointGameObject)
        {
            // PoyPoint text is filled by SetPoyPoint, but this container is always hidden in this
            // row.
            poyPointGameObject.SetActive(false);
        }

        // payout is not needed for multiday qualifier event in break table,
        // so hiding won prize text and cash icon.
        if (payoutIconGameObject)
        {
            payoutIconGameObject.SetActive(!TableDataManager.IsMultiDayQualifierTable());
        }

        // rest hiding payout icon for multiday qualifier event, so dummy gameobject will be visible instead of payout game obj,
        // this's again required for extending grey panel towards right side.
        if (TableDataManager.IsMultiDayQualifierTable() && dummyGameObject)
        {
            // On these tables the payout icon was just deactivated above, so the spacer is turned
            // on to stretch the grey panel to the right.
            dummyGameObject.gameObject.SetActive(!payoutIconGameObject.activeSelf);
        }

        if (Scoped.Get<TournamentEvents>().IsTourneyBreakOldUIEnable() == false)
        {
            // With the new UI the stack panel becomes 70 x 48; with the old UI its size is left as
            // is.
            stackPanelRectTransform.sizeDelta = new Vector2(_stackPanelWidthNewUI, 48);
        }
    }

    private void SetRank(int rank)
    {
        _rank = rank;
        SetTopRankIcon(rank);
        normalRankText.text = rank.ToString();
        if (IsLocalUser())
        {
            normalRankText.color = localUserFontColor;
        }
    }

    private void SetTopRankIcon(int rank)
    {
        // Only ranks 1 to 3 show a medal sprite. Any other rank, including 0 or a negative one,
        // shows the numeric text instead, so the switch's default arm never runs.
        bool shouldShowIcon = rank >= 1 && rank <= 3;
        topRankImage.gameObject.SetActive(shouldShowIcon);
        normalRankGameObject.gameObject.SetActive(!shouldShowIcon);
        if (shouldShowIcon)
        {
            topRankImage.sprite = rank switch
            {
                1 => goldRank,
                2 => silverRank,
                3 => bronzeRank,
                _ => topRankImage.sprite
            };
        }
    }

    private void SetOutlineColor()
    {
        if (!_isStickyItem)
        {
            outlineImage.color = GetOutlineColor();
        }
    }

    private void SetBgColor()
    {
        // The gradient runs from the opaque rank colour to the same colour with alpha 0, fading
        // the row out toward its second end.
        Color bgColor = GetBgColor();
        bgGradient.m_color1 = bgColor;
        bgColor.a = 0f;
        bgGradient.m_color2 = bgColor;
    }

    private void SetUserName(string userName)
    {
        userNameText.text = userName;
        if (!_isStickyItem)
        {
            userNameText.color = GetFontColor();
        }
    }

    private void SetLocation(string location)
    {
        locationText.text = location;
        // A null or empty location hides the text object.
        locationText.gameObject.SetActive(!string.IsNullOrEmpty(location));
        if (IsLocalUser())
        {
            locationText.color = localUserFontColor;
        }
    }

    private void SetStack(string stack)
    {
        stackText.text = stack;
        if (!_isStickyItem)
        {
            stackText.color = GetFontColor();
        }
    }

    private void SetPoyPoint(int poyPoint)
    {
        // Zero or negative points leave the text as it was. The colour is applied only for
        // rewarded users.
        if (poyPoint > 0)
        {
            PoyPointText.text = poyPoint.ToString();
        }

        if (_isRewardedUser)
        {
            PoyPointText.color = GetFontColor();
        }
    }

    /// <summary>
    /// Multi-day qualifier tables hide every payout element. A sticky row with a payout of 0 shows
    /// "-" with no icon. Otherwise, a rewarded ticket winner gets the ticket icon and empty text, a
    /// rewarded cash winner gets the formatted amount, and a non-rewarded row shows "-". For
    /// example, rewarded, coin type Ticket, payout 50 gives ticket icon on, cash icon off, text "".
    /// </summary>
    private void SetPayout(double payout)
    {
        if (TableDataManager.IsMultiDayQualifierTable())
        {
            ticketIconGameObject.SetActive(false);
            cashIconGameObject.SetActive(false);
            PayoutText.gameObject.SetActive(false);
            return;
        }

        if (_isStickyItem && payout == 0)
        {
            ticketIconGameObject.SetActive(false);
            cashIconGameObject.SetActive(false);
            PayoutText.text = "-";
            PayoutText.color = GetFontColor();
            return;
        }

        bool isTicket = _coinTypeId == (int)CoinType.Ticket;
        // The non-short-circuit & gives the same result as && for these two bools.
        ticketIconGameObject.SetActive(_isRewardedUser & isTicket);
        // The cash icon depends on the payout amount, not on the reward flag, so an unrewarded row
        // with payout > 0 still shows it next to "-".
        cashIconGameObject.SetActive(payout > 0 && !isTicket);

        if (_isRewardedUser)
        {
            PayoutText.text = isTicket ? "" : payout.Taxonomy(CURRENCY.INTERNATIONAL);
        }
        else
        {
            PayoutText.text = "-";
        }

        PayoutText.color = GetFontColor();
    }

    private Color GetOutlineColor()
    {
        return _rank switch
        {
            1 => goldRankOutlineColor,
            2 => silverRankOutlineColor,
            3 => bronzeRankOutlineColor,
            _ => normalRankOutlineColor
        };
    }

    private Color GetBgColor()
    {
        // The sticky row is always gold, whatever its rank.
        if (_isStickyItem)
        {
            return goldRankBGColor;
        }

        return _rank switch
        {
            1 => goldRankBGColor,
            2 => silverRankBGColor,
            3 => bronzeRankBGColor,
            _ => normalRankBGColor
        };
    }

    private bool IsLocalUser() => _isLocalUser;

    /// <summary>
    /// Precedence is sticky first, then local user, then rank.
    /// </summary>
    private Color GetFontColor()
    {
        if (_isStickyItem)
        {
            return goldFontColor;
        }

        if (IsLocalUser())
        {
            return localUserFontColor;
        }

        return _rank switch
        {
            1 => goldFontColor,
            2 => silverFontColor,
            3 => bronzeFontColor,
            _ => normalFontColor
        };
    }

    /// <summary>
    /// Reports this row's user id to the callback given in SetData; nothing happens if there is
    /// none.
    /// </summary>
    public void OnClickStats()
    {
        _onUserCallback?.Invoke(_userId);
    }
}
