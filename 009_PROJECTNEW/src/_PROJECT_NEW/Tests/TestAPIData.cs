/*
 * Builds leaderboard test data: a single active one-hour leaderboard with fixed paid places and
 * prize pool, plus a generated user list. Points and prizes are randomized on each call, while
 * user ids and names stay the same between calls.
 */
using _PROJECT_NEW.Scripts.UnityUtils.LobbyEventResponseModels;
using System.Collections.Generic;
using UnityEngine;

namespace _PROJECT_NEW.Tests
{
    public static class TestAPIData
    {
        public static LeaderboardApiResponse LeaderboardApiResponse()
        {
            return new LeaderboardApiResponse
            {
                LeaderboardInfo = new LeaderboardInfo
                {
                    LeaderboardId = 114815,
                    GroupId = 2664,
                    PromotionName = "Winter Cash Carnival",
                    StakesGroup = "nano",
                    PaidPlaces = 80,
                    PrizePool = 800,
                    StartDate = "2024-11-20 13:00:00",
                    EndDate = "2024-11-20 14:00:00",
                    StartTime = "13:00:00",
                    EndTime = "14:00:00",
                    Intervals = "13:00:00-14:00:00",
                    IntervalInMins = 60,
                    LeaderboardDate = "2024-11-20 13:00:00",
                    UserRank = 0,
                    UserCoins = 0,
                    UserWinnings = 0,
                    IsActive = true,
                    StartingIn = "Active Now",
                    LeaderBoardFinished = false,
                    IsAfterStartTime = true
                },
                LeaderboardUserInfo = LeaderboardUserInfo(700)
            };
        }

        /// <summary>
        /// A maxUsers of zero or less produces an empty list.
        /// </summary>
        public static LeaderboardUserInfo LeaderboardUserInfo(int maxUsers = 700)
        {
            LeaderboardUserInfo info = new()
            { UserList = new List<User>() };

            for (int i = 0; i < maxUsers; i++)
            {
                // Ids and names start at 1, so i = 0 gives UserId 1 and "User1". Integer
                // Random.Range excludes its upper end, so Points fall in 50–199 and Prize is a
                // string multiple of ten from 10 to 90.
                User u = new()
                {
                    UserId = (i + 1),
                    Points = Random.Range(50, 200),
                    Username = "User" + (i + 1),
                    Prize = (Random.Range(1, 10) * 10).ToString()
                };
                info.UserList.Add(u);
            }
            return info;
        }
    }
}
