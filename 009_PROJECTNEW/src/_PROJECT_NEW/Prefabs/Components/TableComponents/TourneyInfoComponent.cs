/*
 * Copies a leaderboard's promotion name, date and prize pool into three text fields.
 * SetTourneyInfo reads info directly, so the caller must pass a non-null object.
 */
using TMPro;
using UnityEngine;
using _PROJECT_NEW.Scripts.UnityUtils.LobbyEventResponseModels;

namespace _PROJECT_NEW.Prefabs.Components.TableComponents
{
    public class TourneyInfoComponent : MonoBehaviour
    {
        [SerializeField] private TextMeshProUGUI tourneyName;
        [SerializeField] private TextMeshProUGUI tourneyDate;
        [SerializeField] private TextMeshProUGUI tourneyPrize;

        public void SetTourneyInfo(LeaderboardInfo info)
        {
            tourneyName.text = info.PromotionName;
            tourneyDate.text = info.LeaderboardDate;
            tourneyPrize.text = info.PrizePool.ToString();
        }
    }
}
