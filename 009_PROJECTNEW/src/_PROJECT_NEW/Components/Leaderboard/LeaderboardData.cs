/*
 * Holds the state of one leaderboard (header values, leaderboard ids and the parsed user rows) and
 * pushes those rows into a ListingManager. Requests go out through
 * LobbyApiRequestManager.FetchLeaderboards, and results come back through UpdateResponse.
 * UpdateResponse stores the response, copies the header fields and clears the rows when the
 * leaderboard id changes or when LeaderboardInfo is absent. It can then trigger the previous-board
 * fetch, and finally rebuilds the list. The panel uses two instances, one for the current board
 * and one for the previous board, and reads the internal header fields directly.
 */
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using Utils;
using VGExtension;
using _PROJECT_NEW.Scripts.LobbyUtils;
using _PROJECT_NEW.Scripts.UnityUtils.LobbyEventResponseModels;
namespace _PROJECT_NEW.Components.Leaderboard
{
    public class LeaderboardData : MonoBehaviour
    {
        /// <summary>
        /// Mirrors the rows last sent to listingManager. HasUsers and InitializeDynamicScrollRect
        /// depend on its count.
        /// </summary>
        private List<User> users = new List<User>();
        [SerializeField] private ListingManager listingManager;
        public LeaderboardApiResponse response;
        internal string promotionName, stakesGroup;
        internal int prizePool, paid;
        internal string startDate, endDate;
        /// <summary>
        /// Set only by UpdatePreviousLeaderboard. The panel treats null, empty or "0" as meaning
        /// there is no previous board.
        /// </summary>
        public string previousLeaderboardId { get; private set; }
        public string currentLeaderboardId { get; private set; }
        internal bool HasUsers => users.Count > 0;

        public void GetLeaderboardInfo()
        {
            // An empty id asks for the current leaderboard rather than a specific one.
            LobbyApiRequestManager.FetchLeaderboards(TableDataManager.GetLeaderboardApiParams(""));
        }

        public void GetPreviousLeaderboardInfo()
        {
            LobbyApiRequestManager.FetchLeaderboards(TableDataManager.GetLeaderboardApiParams(previousLeaderboardId));
        }

        private void SetHeaderData()
        {
            // LeaderboardInfo takes priority when present. The user-info branch has no end date,
            // so endDate becomes null, and the panel's UpdateTimer then skips the timer.
            if (response.LeaderboardInfo != null)
            {
                promotionName = response.LeaderboardInfo.PromotionName;
                stakesGroup = response.LeaderboardInfo.StakesGroup;
                prizePool = response.LeaderboardInfo.PrizePool;
                paid = response.LeaderboardInfo.PaidPlaces;
                startDate = response.LeaderboardInfo.StartDate;
                endDate = response.LeaderboardInfo.EndDate;
            }
            else if (response.LeaderboardUserInfo != null)
            {
                promotionName = response.LeaderboardUserInfo.PromotionName;
                stakesGroup = response.LeaderboardUserInfo.StakesGroup;
                prizePool = response.LeaderboardUserInfo.PrizePool;
                paid = response.LeaderboardUserInfo.PaidPlaces;
                startDate = response.LeaderboardUserInfo.StartDate;
                endDate = null;
            }
        }

        private void UpdatePreviousLeaderboard()
        {
            if (response?.LeaderboardUserInfo == null) return;

            // Whichever branch is taken, previousLeaderboardId ends up equal to the response's
            // value, null included.
            if (this.response.LeaderboardUserInfo.PreviousLeaderboardId == null ||
                this.response.LeaderboardUserInfo.PreviousLeaderboardId != this.previousLeaderboardId)
            {
                this.previousLeaderboardId = response.LeaderboardUserInfo.PreviousLeaderboardId;
            }

            // The request is sent on every call, whether or not the id changed.
            GetPreviousLeaderboardInfo();
        }

        private void SetUsersList()
        {
            if (response?.LeaderboardUserInfo == null) return;

            LeaderboardUserInfo leaderboardUserInfo = response.LeaderboardUserInfo;
            // The list is cleared before parsing, so a response with a null UserList still pushes
            // an empty list to listingManager.
            this.users.Clear();

            if (leaderboardUserInfo.UserList != null)
            {
                foreach (Scripts.UnityUtils.LobbyEventResponseModels.User leaderboardUser in leaderboardUserInfo.UserList)
                {
                    // Entries missing points, rank or user id are dropped. Username and prize may
                    // still be null.
                    if (leaderboardUser is {
                            Points: not null,
                            Rank: not null,
                            UserId: not null
                        })
                    {
                        // The prize is parsed with the invariant culture, allowing a decimal point
                        // and signs but not thousands separators. For example, "1250.50" is
                        // formatted with Taxonomy, while "1,250.50" fails to parse and shows "0".
                        User user = new User()
                        {
                            userId = leaderboardUser.UserId.Value,
                            rank = leaderboardUser.Rank.Value,
                            userName = leaderboardUser.Username,
                            coins = (float)leaderboardUser.Points.Value,
                            prize = !string.IsNullOrEmpty(leaderboardUser.Prize) &&
                                    double.TryParse(leaderboardUser.Prize,
                                        NumberStyles.AllowDecimalPoint | NumberStyles.AllowLeadingWhite |
                                        NumberStyles.AllowTrailingWhite | NumberStyles.AllowLeadingSign |
                                        NumberStyles.AllowTrailingSign,
                                        CultureInfo.InvariantCulture, out double prize)
                                ? prize.Taxonomy(
                                    Conversions.CURRENCY.INTERNATIONAL, false, false,
                                    "DEFAULT")
                                : "0"
                        };

                        this.users.Add(user);
                    }
                }
            }

            // The local player's row is passed separately from the list.
            User currentUser = GetCurrentUserData();
            listingManager.UpdateUserList(this.users, currentUser);
        }

        private User GetCurrentUserData()
        {
            Scripts.UnityUtils.LobbyEventResponseModels.User userData = response?.LeaderboardUserInfo?.CurrentUserData;
            if (userData == null)
            {
                // Without CurrentUserData, rank -1 makes the row display "N/R".
                return new User()
                {
                    rank = -1,
                    userName = string.Empty,
                    coins = 0,
                    prize = "0"
                };
            }

            // A missing rank becomes -1 and missing points become 0, and userId keeps its default.
            return new User()
            {
                rank = userData.Rank ?? -1,
                userName = userData.Username,
                coins = (float)userData.Points.GetValueOrDefault(),
                prize = !string.IsNullOrEmpty(userData.Prize) && double.TryParse(userData.Prize,
                    NumberStyles.AllowDecimalPoint | NumberStyles.AllowLeadingWhite |
                    NumberStyles.AllowTrailingWhite | NumberStyles.AllowLeadingSign | NumberStyles.AllowTrailingSign,
                    CultureInfo.InvariantCulture, out double prize)
                    ? prize.Taxonomy(Conversions.CURRENCY.INTERNATIONAL, false, false, "DEFAULT")
                    : "0"
            };
        }

        public bool InitializeDynamicScrollRect()
        {
            // With no rows, the scroll rect is left untouched. The panel's callers ignore the
            // returned value.
            if (users.Count == 0)
            {
                return false;
            }

            listingManager.InitializeDynamicScrollRect();
            return true;
        }

        public void ChangeList()
        {
            listingManager.ChangeList();
        }

        private void EmptyUsersList()
        {
            users.Clear();
            listingManager.EmptyUserList();
        }

        public void UpdateResponse(LeaderboardApiResponse pResponse, bool fetchPrevious = false)
        {
            response = pResponse;

            if (pResponse.LeaderboardInfo != null)
            {
                SetHeaderData();

                // A new id clears the old rows first. For example, going from id 12 to 13 empties
                // the list, while a repeat response for 12 keeps the rows until SetUsersList
                // rebuilds them.
                if (string.IsNullOrEmpty(currentLeaderboardId) ||
                    currentLeaderboardId != pResponse.LeaderboardInfo.LeaderboardId.ToString())
                {
                    currentLeaderboardId = pResponse.LeaderboardInfo.LeaderboardId.ToString();
                    EmptyUsersList();
                }
            }
            else
            {
                SetHeaderData();
            }

            // Only the current-board path passes true, so a previous-board response never chains
            // another fetch.
            if (fetchPrevious)
            {
                UpdatePreviousLeaderboard();
            }

            //CHECKING IF DATA WE GOT IS EMPTY
            if (response.LeaderboardInfo == null)
            {
                // A response without LeaderboardInfo, such as the previous-board result, always
                // starts from an empty list.
                EmptyUsersList();
            }

            // SetUsersList returns early when there is no user info, leaving the rows as cleared
            // or kept above.
            SetUsersList();
        }
    }
}
