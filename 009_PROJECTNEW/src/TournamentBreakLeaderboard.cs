/*
 * Runs a tournament break popup with two tabs: a chip leaderboard of the top-ranked players and a
 * leaderboard of the players seated at this table. ShowSummaryBreakPopup subscribes to rank, prize
 * and skill-score events, requests the rank and prize lists if none are loaded, and calls SetData.
 * SetData maps ranks to prizes into the static TourneyBreakDataObject and collects the user ids to
 * look up. With the old UI disabled, SetData renders the chip list at once through ShowNewUI;
 * otherwise it requests bulk skill scores, and OnSkillScoreBulkCallback renders both lists when
 * they arrive. A sticky copy of the local player's row moves between hidden, bottom and top of the
 * list viewport as the list scrolls, following where the player's real row lies. _isDataRendered
 * blocks re-rendering until OnClickButtonClose clears it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using _PROJECT_NEW.Prefabs.Components.TableEventHandler;
using _PROJECT_NEW.Prefabs.Components.TableEventHandler.UI;
using _PROJECT_NEW.Scripts.BridgeUtils;
using _PROJECT_NEW.Scripts.Composition;
using _PROJECT_NEW.Scripts.LobbyUtils;
using _PROJECT_NEW.Scripts.LobbyUtils.Models;
using _PROJECT_NEW.Scripts.UnityUtils;
using NorneVel.TableEvents.Model;
using static NorneVel.TourneyLobbyEvents.Model.TourneyRankListBean;
using SkiaSharp;
using UnityEngine;
using UnityEngine.UI;
using VGExtension;
using Utils;

public class TournamentBreakLeaderboard : MonoBehaviour
{
    [SerializeField] private ToggleGroup statsToggleGroup;
    [SerializeField] private GameObject Bg;
    [SerializeField] private GameObject mainContent;
    [SerializeField] private Transform chipLeaderboardContainer;
    [SerializeField] private Transform chipLeaderboardContent;
    [SerializeField] private GameObject chipLeaderActiveState;
    [SerializeField] private GameObject chipLeaderInActiveState;
    [SerializeField] private Transform currentTableContainer;
    [SerializeField] private Transform currentTableContent;
    [SerializeField] private GameObject payoutColomn;
    [SerializeField] private GameObject currentTableActiveState;
    [SerializeField] private GameObject currentTableInactiveState;
    /// <summary>
    /// Row for the local player that is shown over or under the chip list viewport; its anchored
    /// position in the scene is captured once as the bottom pose.
    /// </summary>
    [SerializeField] private BreakTimeLeaderboardItem stickyUser;
    [SerializeField] private BreakTimeLeaderboardItem breakTimeLeaderboardItem;
    [SerializeField] private CurrentTableLeaderboardItem currentTableLeaderboardItem;
    [SerializeField] private VerticalLayoutGroup chipLeaderboardVerticalLayoutGroup;
    [SerializeField] private BreakTimerLeaderboard breakTimerLeaderboard;
    [SerializeField] private ScrollRect chipLeaderboardScrollRect;
    [SerializeField] private ScrollRect currentLeaderboardLeaderboardScrollRect;
    [SerializeField] private LoaderManager loader;
    [SerializeField] private GameObject currentLeaderboardPanel;
    [SerializeField] private GameObject chipLeaderboardPoyPointColumn;
    [SerializeField] private GameObject chipLeaderboardPayoutColumn;
    [SerializeField] private TMPro.TMP_Text stackColumnText;
    [SerializeField] private HorizontalLayoutGroup horizontalLayoutGroup;

    /// <summary>
    /// Static, so rank-to-prize data and current-table leaders are shared by every instance and
    /// survive closing the popup.
    /// </summary>
    public static TournamentBreakData TourneyBreakDataObject = new TournamentBreakData();
    /// <summary>
    /// Bottom padding, in layout units, added to the chip list when the sticky row overlays it, so
    /// the last rows can scroll out from under the overlay.
    /// </summary>
    private const int StickyOverlayPadding = 50;
    /// <summary>
    /// The three inset fields are read once, on the first SetStickyPlacement call, from the scroll
    /// rect's bottom offset.
    /// </summary>
    private bool _hasStickyListInset;
    private float _stickyListInset;
    private bool _stickyOverlaysList;
    
    Dictionary<int, int> currentTableUserIdRankDic = new Dictionary<int, int>();

    private bool _isLoadingStats;
    private int _lastUserIdSelected;
    private Action<int> _onUserCallback;

    /// <summary>
    /// Row cap for the chip list and for how many top-ranked ids are sent in the skill-score
    /// request.
    /// </summary>
    private int _maxCount = 8;

    private bool _isEnable;
    /// <summary>
    /// -1 means no prize coin type has been seen yet; the first prize found in a render is cached
    /// here and never reset.
    /// </summary>
    private int _coinTypeId = -1;
    /// <summary>
    /// Ids for the bulk skill-score request: the first _maxCount ranked players, the seated
    /// players, and the local player if missing from both.
    /// </summary>
    private List<string> _userIds = new List<string>();
    private bool _startFetchingSkillScore;
    private bool _isDataAvailable;
    private bool _yourUserExists;
    private int _yourUserId;
    /// <summary>
    /// Once true, SetData does nothing until OnClickButtonClose sets it back to false.
    /// </summary>
    private bool _isDataRendered;

    // Sticky own row - screen-space overlay over the list viewport
    private RectTransform _yourListRow;
    /// <summary>
    /// Reused buffers for GetWorldCorners, which fills bottom-left, top-left, top-right and
    /// bottom-right in that order, so index 0 holds a bottom edge and index 1 a top edge.
    /// </summary>
    private readonly Vector3[] _rowCorners = new Vector3[4];
    private readonly Vector3[] _viewCorners = new Vector3[4];
    private readonly Vector3[] _stickyCorners = new Vector3[4];
    /// <summary>
    /// Gap in local units kept between the viewport top and the sticky row at Top; also the
    /// threshold below which the list's bottom offset counts as overlaid.
    /// </summary>
    private const float StickyTopGap = 1f;

    private enum StickyPlacement { Hidden, Bottom, Top }

    private StickyPlacement _stickyPlacement = StickyPlacement.Hidden;
    /// <summary>
    /// Set once the sticky row's original anchored position (the bottom pose) and the list mask's
    /// original padding are stored.
    /// </summary>
    private bool _hasStickyBottomPos;
    private Vector2 _stickyBottomPos;
    /// <summary>
    /// Viewport top, in world y, at the moment the sticky row was last placed at Top; used to
    /// detect that the viewport has moved since.
    /// </summary>
    private float _stickyTopPlacedAt;
    private RectMask2D _chipListMask;
    private Vector4 _chipListMaskPadding;

    /// <summary>
    /// The static events are subscribed with += only, while the scroll listener is removed first,
    /// so reopening the popup does not register OnChipLeaderboardScrolled twice.
    /// </summary>
    private void AddListeners()
    {
        AppLevelEvents.SkillScoreBulkDataLoadedCallback += OnSkillScoreBulkCallback;
        TournamentEvents.OnPrizeUpdate += SetData;
        TournamentEvents.OnRankUpdate += SetData;
        _onUserCallback += ShowUserStats;

        chipLeaderboardScrollRect.onValueChanged.RemoveListener(OnChipLeaderboardScrolled);
        chipLeaderboardScrollRect.onValueChanged.AddListener(OnChipLeaderboardScrolled);
    }

    public void SetData()
    {
        try
        {
            // Runs only while the popup is open and before a render has finished; rank and prize
            // updates that arrive after that are ignored until the popup is closed.
            if (!_isEnable || _isDataRendered)
            {
                return;
            }

            var tourneyEvent = Scoped.Get<TournamentEvents>();
            var isOldUIEnable = tourneyEvent?.IsTourneyBreakOldUIEnable() ?? false;
            if (currentLeaderboardPanel != null)
            {
                currentLeaderboardPanel.SetActive(isOldUIEnable);
            }
            else
            {
                UnityLogger.Instance.Log("CurrentLeaderboardPanel is null");
            }
            
            if (chipLeaderboardPoyPointColumn != null)
            {
                chipLeaderboardPoyPointColumn.SetActive(false);
            }
            else
            {
                UnityLogger.Instance.Log("chipLeaderboardPoyPointColumn is null");
            }
            
            var isMultiDay = TableDataManager.IsMultiDayQualifierTable();
           
            if (payoutColomn != null)
            {
               payoutColomn.SetActive(isMultiDay);
            }
            else
            {
                UnityLogger.Instance.Log("payoutColomn is null");
            }

            // Clears the collected ids and the own-user flag so each call rebuilds the request
            // list from scratch.
            ResetData();

            if (payoutColomn != null)
            {
                payoutColomn.SetActive(!isMultiDay);
            }
            
            // Both lists are needed; when only one has arrived, this returns, and the other list's
            // update event calls SetData again.
            if (TableDataManager.TourneyRankList?.rankList == null || TableDataManager.TourneyPrizeList?.prizeList == null)
            {
                return;
            }

            var rankDictionary = PrizeRankMapper.GetRankDictionary(
                  TableDataManager.TourneyRankList.rankList,          
                  TableDataManager.TourneyPrizeList.prizeList );

            if (rankDictionary == null)
            {
                return;
            }

            TourneyBreakDataObject.RankInfos = rankDictionary;

            // When parsing fails, _yourUserId becomes 0, and that value is what gets matched and
            // appended below.
            if (!int.TryParse(TableDataManager.UserId, out _yourUserId))
            {
                UnityLogger.Instance.Log("Not able to parse UserId");
            }

            if (_userIds == null)
            {
                _userIds = new List<string>();
            }

            var count = 0;

            // count rises for every non-null entry, but only the first _maxCount of them add ids;
            // for example, with 20 entries only ranks 1 to 8 are requested here.
            foreach (var rankEntry in TableDataManager.TourneyRankList.rankList)
            {
                if (rankEntry == null)
                {
                    continue;
                }

                count++;

                if (count > _maxCount)
                {
                    continue;
                }

                _userIds.Add($"{rankEntry.userId}");

                if (rankEntry.userId == _yourUserId)
                {
                    _yourUserExists = true;
                }
            }
        
            // Adds the seated players' ids and may set _yourUserExists, so it has to run before
            // the check below appends the local id.
            SetCurrentTableLeaderboard();
        
            if (!_yourUserExists)
            {
                _userIds.Add($"{_yourUserId}");

            }

            // New UI renders immediately without skill scores; the old UI waits for
            // OnSkillScoreBulkCallback.
            if (!isOldUIEnable)
            {
                ShowNewUI();
                return;
            }

            // The skill-score callback ignores results until this is set, so results from other
            // requests made before opening do not render the list.
            _startFetchingSkillScore = true;
            if (_userIds == null)
            {
                UnityLogger.Instance.Log("UserIds list is null or empty before calling FetchSkillScoreBulk.");
            }

            LobbyApiRequestManager.FetchSkillScoreBulk(new SkillScoreApiParams(_userIds.ToArray(), isTourney: TableDataManager.IsTourney));
        }
        catch (Exception e)
        {
            UnityLogger.Instance.Log($"Exception Catched : {e}");
        }
       
    }

    private void ResetData()
    {
        _yourUserExists = false;
        _userIds.Clear();
    }

    /// <summary>
    /// Builds chip rows straight from the rank list up to the row cap, tracks the local player's
    /// row for the sticky logic, and marks the data as rendered.
    /// </summary>
    private void ShowNewUI()
    {
        if (TourneyBreakDataObject.RankInfos == null)
        {
            _isDataRendered = true;
            return;
        } 

        var count = 0;
        _isDataAvailable = true;

        // After the first render _isDataAvailable stays true, so later openings of the popup skip
        // the loader.
        if (loader)
        {
            loader.IsShowLoader(false);
        }

        ClearChipLeaderboard();
        // Hides the sticky row; on the first render this call also initialises
        // _stickyOverlaysList, which is read a few lines below.
        ShowStickyUser(false);

        if(TableDataManager.TourneyRankList == null)
        {
            return;
        }

        // Every entry counts as a row here, so with 20 entries and the local player at 12 the cap
        // is 7, leaving room for the sticky row; at position 3 the cap is 8.
        var rowCap = GetListRowCap(_ => true);
        // Scans the whole list and returns the local player's 1-based position, or 0 when the
        // player is absent.
        var yourListPosition = GetYourListPosition(TableDataManager.TourneyRankList.rankList.Count);
        // Only a player whose real row gets built is tracked as _yourListRow; otherwise the sticky
        // row stays at Bottom.
        var rowHighlighted = yourListPosition > 0 && yourListPosition <= rowCap;
        _yourListRow = null;

        if (_stickyOverlaysList)
        {
            // Padding is reserved only when the local player is ranked, because only then can the
            // sticky row appear.
            chipLeaderboardVerticalLayoutGroup.padding.bottom = yourListPosition > 0 ? StickyOverlayPadding : 0;
        }

        foreach (var rankEntry in TableDataManager.TourneyRankList.rankList)
        {
            var userIdKey = rankEntry.userId.ToString();
            count++;

            var prizes = TourneyBreakDataObject.RankInfos.ContainsKey(rankEntry.rank) ? TourneyBreakDataObject.RankInfos[rankEntry.rank] : null;
            var leaderData = new ChipLeaderData
            {
                Rank = rankEntry.rank,
                UserName = rankEntry.playerName,
                Location = rankEntry.location,
            };

            if (prizes != null)
            {
                if (prizes.Amount != null)
                {
                    leaderData.Payout = (double)prizes.Amount;
                }
            }
            
            leaderData.Stack = FormatStack(rankEntry.chips);
            if (rankEntry.userId != null)
            {
                leaderData.UserId = (int)rankEntry.userId;
            }

            // Entries without a prize fall back to the cached coin type, which is filled from the
            // first prize met in list order.
            leaderData.CoinTypeId = prizes?.CoinTypeId ?? _coinTypeId;
            if (_coinTypeId == -1)
            {
                _coinTypeId = prizes?.CoinTypeId ?? _coinTypeId;
            }
            
            // PrizeByRank is checked against the list position here, while the sticky methods
            // check it against the entry's rank.
            var showPrizeLayout = TourneyBreakDataObject.PrizeByRank.ContainsKey(count);

            // Builds exactly the current list; containers clip the extra row.
            if (count <= rowCap)
            {
                var breakTimeLeaderboardItemObject = Instantiate(breakTimeLeaderboardItem, chipLeaderboardContent);
                breakTimeLeaderboardItemObject.SetData(leaderData, showPrizeLayout, _onUserCallback);

                if (rowHighlighted && count == yourListPosition)
                {
                    _yourListRow = breakTimeLeaderboardItemObject.transform.AsRectTransform();
                }
            }

            // At the cap, the sticky row is filled and shown at Bottom, then placed again from the
            // real row's on-screen position if that row was built.
            if (count == rowCap)
            {
                SetYourUserToStickyNewUI();
                RefreshStickyForListRow();
                break;
            }
        }
        _isDataRendered = true;
    }

    /// <summary>
    /// Builds the chip list from only those ranked players that have a skill score in the result,
    /// fills the sticky row, then rebuilds the current-table list with scores and ranks.
    /// </summary>
    private void OnSkillScoreBulkCallback(ISkillScoreBulkDataPojo skillScoreBulkDataPojo)
    {

        if (!_isEnable || !_startFetchingSkillScore || !Scoped.Get<TournamentEvents>().IsTourneyBreakOldUIEnable())
        {
            return;
        }

        // No rebuild happens while the HudStatsView is enabled.
        if (TableScope.Require<HudStatsView>().isEnabled)
        {
            return;
        }

        // Marks the data as rendered even without data, so SetData will not request again until
        // the popup is closed and reopened.
        if (skillScoreBulkDataPojo == null || TourneyBreakDataObject.RankInfos == null)
        {
            _isDataRendered = true;
            return;
        }

        var count = 0;
        _isDataAvailable = true;

        if (loader)
        {
            loader.IsShowLoader(false);
        }

        ClearChipLeaderboard();
        // Called before _stickyOverlaysList is read below, which ensures the overlay mode has been
        // initialised.
        ShowStickyUser(false);
        _yourListRow = null;

        var yourUser = false;

        if(TableDataManager.TourneyRankList == null)
        {
            return;
        }

        if (_stickyOverlaysList)
        {
            chipLeaderboardVerticalLayoutGroup.padding.bottom =
                skillScoreBulkDataPojo.SkillScoreBulkDataPojo.ContainsKey(TableDataManager.UserId ?? string.Empty)
                    ? StickyOverlayPadding
                    : 0;
        }

        // The same predicate as the loop below, so positions counted by the cap match the rows
        // actually built.
        var rowCap = GetListRowCap(entry =>
            skillScoreBulkDataPojo.SkillScoreBulkDataPojo.ContainsKey(entry.userId.ToString()));

        foreach (var rankEntry in TableDataManager.TourneyRankList.rankList)
        {
            var userIdKey = rankEntry.userId.ToString();
            // Players without a score are skipped and do not advance count, so row numbers are
            // positions among scored players, not ranks.
            if (!skillScoreBulkDataPojo.SkillScoreBulkDataPojo.TryGetValue(userIdKey, out var scoreData))
            {
                continue;
            }

            count++;
            var prizes = TourneyBreakDataObject.RankInfos.ContainsKey(rankEntry.rank) ? TourneyBreakDataObject.RankInfos[rankEntry.rank] : null;
            var leaderData = new ChipLeaderData
            {
                Rank = rankEntry.rank,
                UserName = rankEntry.playerName,
                Location = rankEntry.location,
            };

            if (prizes != null)
            {
                if (prizes.Amount != null)
                {
                    leaderData.Payout = (double)prizes.Amount;
                }
            }
            
            leaderData.Stack = FormatStack(rankEntry.chips);
            if (rankEntry.userId != null)
            {
                leaderData.UserId = (int)rankEntry.userId;
            }

            leaderData.PoyPoint = scoreData.SkillScore;
            leaderData.CoinTypeId = prizes?.CoinTypeId ?? _coinTypeId;
            if (_coinTypeId == -1)
            {
                _coinTypeId = prizes?.CoinTypeId ?? _coinTypeId;
            }
            
            var showPrizeLayout = TourneyBreakDataObject.PrizeByRank.ContainsKey(count);

            // Builds exactly the current list; containers clip the extra row.
            if (count <= rowCap)
            {
                var breakTimeLeaderboardItemObject = Instantiate(breakTimeLeaderboardItem, chipLeaderboardContent);
                breakTimeLeaderboardItemObject.SetData(leaderData, showPrizeLayout, _onUserCallback);

                if (TableDataManager.UserId == userIdKey)
                {
                    _yourListRow = breakTimeLeaderboardItemObject.transform.AsRectTransform();
                }
            }

            // The sticky row copies the local player's data as soon as the player is met within
            // the cap, whether or not this row was built.
            if (!yourUser && TableDataManager.UserId == userIdKey)
            {
                stickyUser.SetData(leaderData, showPrizeLayout, _onUserCallback);
                yourUser = true;
            }

            if (count == rowCap)
            {
                break;
            }
        }

        // If the local player was met, the sticky row is placed according to scrolling; otherwise
        // it is filled from the rank list and shown at Bottom.
        if (yourUser)
        {
            RefreshStickyForListRow();
        }
        else
        {
            SetYourUserToSticky(skillScoreBulkDataPojo);
        }


        ClearCurrentTableLeaderboard();

        // Replaces the 0 placeholders with real ranks for seated players found in the rank list.
        FilterRankForCurrentTableLeaderboard();

        // Seated players without a skill score get no row; those missing from the rank list keep
        // rank 0.
        foreach (var item in TourneyBreakDataObject.CurrentTableLeaders)
        {
            var userId = TourneyBreakDataObject.CurrentTableLeaders[item.Key].UserId;
            var userIdKey = userId.ToString();
            
            if (skillScoreBulkDataPojo.SkillScoreBulkDataPojo.TryGetValue(userIdKey, out var scoreData))
            {
                TourneyBreakDataObject.CurrentTableLeaders[item.Key].Location = TourneyBreakDataObject.CurrentTableLeaders[item.Key].Location;
                TourneyBreakDataObject.CurrentTableLeaders[item.Key].PoyPoint = scoreData.SkillScore;
                if (currentTableUserIdRankDic.ContainsKey(userId))
                {
                    TourneyBreakDataObject.CurrentTableLeaders[item.Key].Rank = currentTableUserIdRankDic[userId];
                }
                TourneyBreakDataObject.CurrentTableLeaders[item.Key].TotalWinning = scoreData.TotalWinnings;
                Instantiate(currentTableLeaderboardItem, currentTableContent).SetData(TourneyBreakDataObject.CurrentTableLeaders[item.Key], _onUserCallback);        
            }
        }
        _isDataRendered = true;
    }

    /// <summary>
    /// Fills the sticky row for a local player who is beyond the list cap; it stays hidden when the
    /// id does not parse, the player is unranked, or the result has no score for the player.
    /// </summary>
    private void SetYourUserToSticky(ISkillScoreBulkDataPojo skillScoreBulkDataPojo)
    {

        if(!int.TryParse(TableDataManager.UserId, out int userId))
        {
            ShowStickyUser(false);
            return;
        }

        var userRankedEntry = GetRankEntryByUserId(TableDataManager.TourneyRankList.rankList, userId);

        if (userRankedEntry is null)
        {
            ShowStickyUser(false);
            return;
        }
        
        if (skillScoreBulkDataPojo.SkillScoreBulkDataPojo.TryGetValue(TableDataManager.UserId, out var scoreData))
        {
            var leaderData = new ChipLeaderData
            {
                Rank = userRankedEntry.rank,
                UserName = userRankedEntry.playerName,
                Location = userRankedEntry.location,
                Stack = FormatStack(userRankedEntry.chips),
            };
            if (userRankedEntry.userId != null)
            {
                leaderData.UserId = (int)userRankedEntry.userId;
            }

            leaderData.PoyPoint = scoreData.SkillScore;
            // Uses the cached coin type, which is still -1 if no prize was seen during the render.
            leaderData.CoinTypeId = _coinTypeId;
            if (TourneyBreakDataObject.RankInfos.TryGetValue(userRankedEntry.rank, out var prizes))
            {
                if (prizes.Amount != null)
                {
                    leaderData.Payout = (double)prizes.Amount;
                }
            }
            
            var showPrizeLayout = TourneyBreakDataObject.PrizeByRank.ContainsKey(userRankedEntry.rank);
            stickyUser.SetData(leaderData, showPrizeLayout, _onUserCallback);
            ShowStickyUser(true);
        }
    }
    
    /// <summary>
    /// Same as SetYourUserToSticky but without skill points; it shows the sticky row at Bottom
    /// whenever the local player is ranked.
    /// </summary>
    private void SetYourUserToStickyNewUI()
    {
        if(!int.TryParse(TableDataManager.UserId, out int userId))
        {
            ShowStickyUser(false);
            return;
        }

        var userRankedEntry = GetRankEntryByUserId(TableDataManager.TourneyRankList.rankList, userId);

        if (userRankedEntry is null)
        {
            ShowStickyUser(false);
            return;
        }
        
        var leaderData = new ChipLeaderData
        {
            Rank = userRankedEntry.rank,
            UserName = userRankedEntry.playerName,
            Location = userRankedEntry.location,
            Stack = FormatStack(userRankedEntry.chips),
        };
        if (userRankedEntry.userId != null)
        {
            leaderData.UserId = (int)userRankedEntry.userId;
        }

        leaderData.CoinTypeId = _coinTypeId;
        if (TourneyBreakDataObject.RankInfos.TryGetValue(userRankedEntry.rank, out var prizes))
        {
            if (prizes.Amount != null)
            {
                leaderData.Payout = (double)prizes.Amount;
            }
        }
            
        var showPrizeLayout = TourneyBreakDataObject.PrizeByRank.ContainsKey(userRankedEntry.rank);
        stickyUser.SetData(leaderData, showPrizeLayout, _onUserCallback);
        ShowStickyUser(true);
    }

    /// <summary>
    /// Renders the chip count twice with different Taxonomy options, as "first (second)".
    /// </summary>
    private static string FormatStack(decimal chips)
    {
        return $"{((double)chips).Taxonomy(Conversions.CURRENCY.INTERNATIONAL)} ({((double)chips).Taxonomy(Conversions.CURRENCY.INTERNATIONAL, false, false, "DEFAULT", false, false)})";
    }

    /// <summary>
    /// Returns how many rows to build: rows matching isRow are counted up to _maxCount, and
    /// scanning continues past that only to find the local player. If that player is a row beyond
    /// the cap, one slot is given up (cap 7) so the sticky row stands in for the player; with no
    /// player found it returns the count reached, e.g. 5 for a five-row list.
    /// </summary>
    private int GetListRowCap(System.Func<RankEntry, bool> isRow)
    {
        var hasUserId = long.TryParse(TableDataManager.UserId, System.Globalization.NumberStyles.None,
            System.Globalization.CultureInfo.InvariantCulture, out var userId);
        var rowCount = 0;
        var userIsRow = false;
        foreach (var entry in TableDataManager.TourneyRankList.rankList)
        {
            if (entry is null)
            {
                continue;
            }

            var isYourUser = hasUserId && entry.userId == userId;
            // At the cap, entries other than the local player are only skipped; the method returns
            // on reaching the player, or runs off the end and returns _maxCount.
            if (rowCount == _maxCount)
            {
                if (!isYourUser)
                {
                    continue;
                }

                return isRow(entry) ? _maxCount - 1 : _maxCount;
            }

            if (!isRow(entry))
            {
                continue;
            }

            rowCount++;
            if (isYourUser)
            {
                userIsRow = true;
            }

            // The player already sits inside the first _maxCount rows, so the full cap is kept.
            if (rowCount == _maxCount && userIsRow)
            {
                break;
            }
        }

        return rowCount;
    }

    /// <summary>
    /// The position counts null entries too, since i advances over them.
    /// </summary>
    private int GetYourListPosition(int rowCount)
    {
        var rankList = TableDataManager.TourneyRankList.rankList;
        for (var i = 0; i < rowCount && i < rankList.Count; i++)
        {
            if (rankList[i] is null)
            {
                continue;
            }

            if (rankList[i].userId.ToString() == TableDataManager.UserId)
            {
                return i + 1;
            }
        }

        return 0;
    }

    /// <summary>
    /// Layout is rebuilt and canvases are forced so the row's world corners already reflect the new
    /// list before the placement is computed.
    /// </summary>
    private void RefreshStickyForListRow()
    {
        if (_yourListRow is null)
        {
            return;
        }

        ShowStickyUser(false);
        chipLeaderboardContent.AsRectTransform().Rebuild();
        Canvas.ForceUpdateCanvases();
        UpdateStickyForScroll();
    }

    /// <summary>
    /// Picks the sticky placement from the real row's world position: Top when the row's midpoint
    /// is above the viewport top, Bottom when its bottom edge is below the lower limit, Hidden
    /// while it is visible. For example, with a lower limit of 100, a scale of 1 and a row bottom
    /// at 95, 95 &lt; 99.5 gives Bottom.
    /// </summary>
    private void UpdateStickyForScroll()
    {
        if (_yourListRow is null)
        {
            return;
        }

        var viewport = ChipListViewport();
        _yourListRow.GetWorldCorners(_rowCorners);
        viewport.GetWorldCorners(_viewCorners);
        // Index 0 is the viewport's bottom edge; in overlay mode the limit is raised to the top of
        // the sticky row's bottom pose, where the overlay starts covering rows.
        var viewportTop = _viewCorners[0].y;
        if (_stickyOverlaysList)
        {
            viewportTop = Mathf.Max(viewportTop, StickyBottomPoseTopEdge());
        }

        // Half a local unit converted into world space, used as the tolerance for both crossings.
        var overlap = 0.5f * _yourListRow.lossyScale.y;

        // Even a bare half-crossing decides where the overlay sits. Exact-pixel crossing
        // comparisons lag a frame behind the screen; hysteresis on the decided state does not.
        var above = _rowCorners[0].y < viewportTop - overlap;
        var placement = (_rowCorners[0].y + _rowCorners[1].y) * 0.5f > _viewCorners[1].y + overlap
            ? StickyPlacement.Top
            : above ? StickyPlacement.Bottom : StickyPlacement.Hidden;

        // Re-places a Top sticky row when the viewport top has shifted more than the tolerance,
        // for example after a layout change, and otherwise leaves the placement alone while
        // scrolling.
        var topMoved = placement == StickyPlacement.Top
                       && Mathf.Abs(_viewCorners[1].y - _stickyTopPlacedAt) > overlap;
        if (placement != _stickyPlacement || topMoved)
        {
            SetStickyPlacement(placement);
        }
    }

    private void OnChipLeaderboardScrolled(Vector2 _)
    {
        UpdateStickyForScroll();
    }

    /// <summary>
    /// Falls back to the scroll rect's own rect when no viewport is assigned.
    /// </summary>
    private RectTransform ChipListViewport()
    {
        return chipLeaderboardScrollRect.viewport != null
            ? chipLeaderboardScrollRect.viewport
            : chipLeaderboardScrollRect.transform.AsRectTransform();
    }

    // Where the BottomPose overlay visually ends after its pose/overlay offset. Live world corners
    // of the overlay read as its old spot for a frame after a row change rebuilt the layout.
    private float StickyBottomPoseTopEdge()
    {
        var stickyRect = stickyUser.transform.AsRectTransform();
        // Outside Top the sticky row sits at its bottom pose, so its live top edge is the answer.
        if (_stickyPlacement != StickyPlacement.Top || !_hasStickyBottomPos)
        {
            stickyRect.GetWorldCorners(_stickyCorners);
            return _stickyCorners[1].y;
        }

        var poseParent = stickyRect.parent.AsRectTransform();
        var poseRect = poseParent.rect;
        // Rebuilds the top edge at the stored bottom pose: the anchor reference point (anchors
        // blended by pivot) plus the anchored position, plus the pivot-to-top distance, all in
        // parent space before conversion to world.
        var poseY = Mathf.Lerp(poseRect.yMin, poseRect.yMax,
                Mathf.Lerp(stickyRect.anchorMin.y, stickyRect.anchorMax.y, stickyRect.pivot.y))
            + _stickyBottomPos.y
            + (1f - stickyRect.pivot.y) * stickyRect.rect.height * stickyRect.localScale.y;
        return poseParent.TransformPoint(new Vector3(0f, poseY, 0f)).y;
    }

    /// <summary>
    /// Showing always means the bottom pose; Top is reached only through UpdateStickyForScroll.
    /// </summary>
    private void ShowStickyUser(bool show)
    {
        SetStickyPlacement(show ? StickyPlacement.Bottom : StickyPlacement.Hidden);
    }

    /// <summary>
    /// Applies a placement: resets the sticky row to its bottom pose, adjusts the list's bottom
    /// inset when the row does not overlay the list, and at Top moves the row under the viewport
    /// top and grows the mask's top padding.
    /// </summary>
    private void SetStickyPlacement(StickyPlacement placement)
    {
        var stickyRect = stickyUser.transform.AsRectTransform();
        // The first call captures the bottom pose and the mask's original padding, which later
        // calls restore.
        if (!_hasStickyBottomPos)
        {
            _stickyBottomPos = stickyRect.anchoredPosition;
            _chipListMask = ChipListViewport().GetComponent<RectMask2D>();
            if (_chipListMask != null)
            {
                _chipListMaskPadding = _chipListMask.padding;
            }

            _hasStickyBottomPos = true;
        }

        var listRect = chipLeaderboardScrollRect.transform.AsRectTransform();
        if (!_hasStickyListInset)
        {
            // An inset of less than a pixel means the sticky overlay sits over the list.
            _stickyListInset = listRect.offsetMin.y;
            // For example, an offset of 60 means the list ends above the sticky row; an offset of
            // 0 means the row is drawn over the list.
            _stickyOverlaysList = _stickyListInset < StickyTopGap;
            _hasStickyListInset = true;
        }

        _stickyPlacement = placement;
        stickyUser.gameObject.SetActive(placement != StickyPlacement.Hidden);

        // Each placement starts from the bottom pose, so the Top position is computed from a known
        // state.
        stickyRect.anchoredPosition = _stickyBottomPos;
        if (!_stickyOverlaysList)
        {
            chipLeaderboardVerticalLayoutGroup.padding.bottom = 0;
            // Without overlay, the list gives up its bottom inset to the sticky row only at Bottom
            // and extends into that space otherwise.
            listRect.offsetMin = new Vector2(listRect.offsetMin.x,
                placement == StickyPlacement.Bottom ? _stickyListInset : 0f);
        }

        // At the top the list mask is extended so rows under the overlay are clipped.
        var padding = _chipListMaskPadding;
        if (placement == StickyPlacement.Top)
        {
            var viewport = ChipListViewport();
            viewport.GetWorldCorners(_viewCorners);
            var lossyScaleY = stickyRect.lossyScale.y;
            var worldPos = stickyRect.position;
            // Puts the pivot so the row's top edge sits StickyTopGap local units below the
            // viewport top, in world units.
            worldPos.y = _viewCorners[1].y - (StickyTopGap + (1f - stickyRect.pivot.y) * stickyRect.rect.height) * lossyScaleY;
            stickyRect.position = worldPos;
            _stickyTopPlacedAt = _viewCorners[1].y;

            stickyRect.GetWorldCorners(_stickyCorners);
            // Vector4 w is the mask's top padding; for example, a viewport top at 500, a sticky
            // bottom at 440 and a scale of 1 add 60.
            padding.w = _chipListMaskPadding.w + (_viewCorners[1].y - _stickyCorners[0].y) / viewport.lossyScale.y;
        }

        // Outside Top, the original padding is restored; it is assigned only on a change.
        if (_chipListMask != null && _chipListMask.padding != padding)
        {
            _chipListMask.padding = padding;
        }
    }

    /// <summary>
    /// Lists seated players by seat number, seeding each with rank 0, adds their ids to the
    /// skill-score request, and marks the local player as present when seated.
    /// </summary>
    private void SetCurrentTableLeaderboard()
    {
        currentTableUserIdRankDic = null;
        currentTableUserIdRankDic = new Dictionary<int, int>();
        TourneyBreakDataObject.CurrentTableLeaders.Clear();
        foreach (var user in GameState.GetPlayerList())
        {
            var data = new CurrentTableLeaderData
            {
                UserId = user.userId,
                UserName = user.userName,
                SeatNumber = user.seatId,
                Location = user.location
            };
            if (!currentTableUserIdRankDic.ContainsKey(data.UserId))
            {
                currentTableUserIdRankDic.Add(data.UserId, 0);
            }

            // Only the first player per seat is kept and requested.
            if (!TourneyBreakDataObject.CurrentTableLeaders.ContainsKey(user.seatId))
            {
                TourneyBreakDataObject.CurrentTableLeaders.Add(user.seatId, data); 
                _userIds.Add(user.userId.ToString());
            }

            if (data.UserId == _yourUserId)
            {
                _yourUserExists = true;
            }
        }
    }

    /// <summary>
    /// Children are deactivated before Destroy because Destroy completes later in the frame, and
    /// inactive children are left out of the layout rebuild that RefreshStickyForListRow forces
    /// straight after.
    /// </summary>
    private void ClearChipLeaderboard()
    {
        if (chipLeaderboardContent.childCount == 0)
        {
            return;
        }

        foreach (Transform t in chipLeaderboardContent.transform)
        {
            if (t == null) continue;
            t.gameObject.SetActive(false);
            Destroy(t.gameObject);
        }
    }

    private void ClearCurrentTableLeaderboard()
    {
        if (currentTableContent.childCount == 0)
        {
            return;
        }

        foreach (Transform t in currentTableContent.transform)
        {
            if (t != null)
            {
                Destroy(t.gameObject);
            }
        }
    }

    /// <summary>
    /// Acts only when the toggle turns on.
    /// </summary>
    public void OnClickChipLeaderboard(Toggle toggle)
    {
        if (toggle.isOn)
        {
            ActiveChipLeaderboard();
        }
    }

    /// <summary>
    /// The toggle's active and inactive visuals follow it both ways.
    /// </summary>
    public void OnClickCurrentTableLeaderboard(Toggle toggle)
    {
        ToggleCurrentTableLeaderboard(toggle.isOn);

        if (toggle.isOn)
        {
            ActiveCurrentTableLeaderboard();
        }
    }

    /// <summary>
    /// useToggle is false when the popup opens, so the toggle group is left as it is.
    /// </summary>
    private void ActiveChipLeaderboard(bool useToggle = true)
    {
        if (useToggle)
        {
            statsToggleGroup.SetAllTogglesOff();
        }
        
        ToggleChipLeaderboard(true);
        ToggleCurrentTableLeaderboard(false);

        chipLeaderboardContainer.gameObject.SetActive(true);
        currentTableContainer.gameObject.SetActive(false);
        // Switching tabs changes row positions, so the sticky row is placed again.
        RefreshStickyForListRow();
    }

    private void ToggleChipLeaderboard(bool isOn)
    {
        chipLeaderActiveState.SetActive(isOn);
        chipLeaderInActiveState.SetActive(!isOn);
    }

    private void ActiveCurrentTableLeaderboard()
    {
        statsToggleGroup.SetAllTogglesOff();
        
        ToggleChipLeaderboard(false);
        ToggleCurrentTableLeaderboard(true);
        
        chipLeaderboardContainer.gameObject.SetActive(false);
        currentTableContainer.gameObject.SetActive(true);
    }

    private void ToggleCurrentTableLeaderboard(bool isOn)
    {
        currentTableActiveState.SetActive(isOn);
        currentTableInactiveState.SetActive(!isOn);
    }

    private void RemoveListeners()
    {
        TournamentEvents.OnPrizeUpdate -= SetData;
        TournamentEvents.OnRankUpdate -= SetData;
        AppLevelEvents.SkillScoreBulkDataLoadedCallback -= OnSkillScoreBulkCallback;
        _onUserCallback -= ShowUserStats;

        if (chipLeaderboardScrollRect != null)
        {
            chipLeaderboardScrollRect.onValueChanged.RemoveListener(OnChipLeaderboardScrolled);
        }

        // Setting the static events to null removes every subscriber, including ones this
        // component did not add.
        TournamentEvents.OnPrizeUpdate = null;
        TournamentEvents.OnRankUpdate = null;
        AppLevelEvents.SkillScoreBulkDataLoadedCallback = null;
    }
    
    /// <summary>
    /// Opens the skill score popup for the clicked row's user.
    /// </summary>
    private void ShowUserStats(int userId)
    {
        TableScope.Require<HudStatsView>().ShowSkillScorePopup($"{userId}");
    }

    private void FilterRankForCurrentTableLeaderboard()
    {     
        if (TableDataManager.TourneyRankList == null)
        {
            return;
        }

        // Each ranked entry's userId is cast to int for lookup among seated players; entries not
        // seated are ignored.
        for (int i = 0; i < TableDataManager.TourneyRankList.rankList.Count; i++)
        {
            int userId = (int)TableDataManager.TourneyRankList.rankList[i].userId;

            if (currentTableUserIdRankDic.ContainsKey(userId))
            {
                currentTableUserIdRankDic[userId] = TableDataManager.TourneyRankList.rankList[i].rank;
            }
        }
    }

    /// <summary>
    /// Clearing _isDataRendered and _startFetchingSkillScore lets the next opening render again and
    /// ignores late skill-score results.
    /// </summary>
    public void OnClickButtonClose()
    {
        _isDataRendered = false;
        _isEnable = false;
        _startFetchingSkillScore = false;
        Bg.SetActive(_isEnable);
        mainContent.SetActive(_isEnable);
        RemoveListeners();
    }

    /// <summary>
    /// Opens the popup; listeners are added before any request so the responses are not missed.
    /// </summary>
    public void ShowSummaryBreakPopup()
    {
        if (loader)
        {
            loader.IsShowLoader(!_isDataAvailable);
        }

        AddListeners();

        // Rank and prize lists that arrive later reach SetData through the OnRankUpdate and
        // OnPrizeUpdate events.
        if (TableDataManager.TourneyRankList?.rankList == null || TableDataManager.TourneyRankList.rankList.Count == 0)
        {
            BridgeEventManager.SendPrizeListRequest();
            BridgeEventManager.SendRankListRequest();
        }

        // Must be set before SetData, which returns while the popup is disabled.
        _isEnable = true;
        Bg.SetActive(_isEnable);
        mainContent.SetActive(_isEnable);
        ActiveChipLeaderboard(false);
        // Both lists start scrolled to the top.
        chipLeaderboardScrollRect.verticalNormalizedPosition = 1f;
        currentLeaderboardLeaderboardScrollRect.verticalNormalizedPosition = 1f;
        SetData();
    }

    /// <summary>
    /// Timer UI calls go to breakTimerLeaderboard only when the summary break is enabled.
    /// </summary>
    public void ShowTimerBreakUI()
    {
        if(Scoped.Get<TournamentEvents>().IsSummaryBreakEnable())
        {
            breakTimerLeaderboard.ShowTimeBreakUI();   
        }
    }

    public void UpdateTimerUI(string time)
    {
        if(Scoped.Get<TournamentEvents>().IsSummaryBreakEnable())
        {
            breakTimerLeaderboard.UpdateTimer(time);
        }
    }

    /// <summary>
    /// Returns the first entry with this user id, or null when none matches.
    /// </summary>
    public RankEntry GetRankEntryByUserId(List<RankEntry> rankList, long userId)
    {
        return rankList.FirstOrDefault(entry => entry.userId == userId);
    }

    /// <summary>
    /// Unsubscribes so the static events do not keep calling a destroyed component.
    /// </summary>
    void OnDestroy()
    {
        RemoveListeners();
    }
}
