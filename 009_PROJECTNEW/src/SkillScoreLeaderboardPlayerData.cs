using _PROJECT_NEW.Scripts.UnityUtils.LobbyEventResponseModels;
using TMPro;
using UnityEngine;

/// <summary>
/// Header card of the yearly leaderboard for the rank 1 player.
/// </summary>
public class SkillScoreLeaderboardPlayerData : MonoBehaviour
{
    [SerializeField] private TMP_Text nameText;
    [SerializeField] private TMP_Text locationText;
    [SerializeField] private TMP_Text scoreText;
    [SerializeField] private TMP_Text prizeText;

    /// <summary>
    /// Like the list rows, an empty prize clears the text.
    /// </summary>
    public void SetData(PoyUser user)
    {
        nameText.text = user.Username;
        locationText.text = user.Location;
        scoreText.text = $"{user.Points}";
        if (!string.IsNullOrEmpty(user.Prize))
        {
            prizeText.text = user.Prize;
        }
        else
        {
            prizeText.text = string.Empty;
        }
    }
}
