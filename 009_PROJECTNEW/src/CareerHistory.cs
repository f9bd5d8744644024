using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using TopScore = _PROJECT_NEW.Scripts.SkillScoreStats.SkillScoreDataPojo.TopScore;

namespace _PROJECT_NEW.Prefabs.UI_New.History_Multitable_CS.History_Multitable_Components
{
    /// <summary>
    /// One career list of the HUD stats view (top scores or recent scores). The view hands each
    /// response to OnReceivedData; the rows bound in the prefab are filled in order and the rest
    /// hidden.
    /// </summary>
    public class CareerHistory : MonoBehaviour
    {
        [Serializable]
        public class ScoreRow
        {
            public GameObject root;
            public TMP_Text rankText;
            public TMP_Text tournamentNameText;
            public TMP_Text prizeText;
            public TMP_Text dateText;
        }

        [SerializeField] private List<ScoreRow> rows = new List<ScoreRow>();
        [SerializeField] private GameObject emptyState;

        public Action<List<TopScore>> OnReceivedData;

        /// <summary>
        /// Adds the handler each time it runs, so it is called once per view.
        /// </summary>
        public void SetListeners()
        {
            OnReceivedData += ShowScores;
        }

        private void ShowScores(List<TopScore> scores)
        {
            int count = scores == null ? 0 : Mathf.Min(scores.Count, rows.Count);
            for (int i = 0; i < rows.Count; i++)
            {
                var row = rows[i];
                row.root.SetActive(i < count);
                if (i >= count) continue;

                var score = scores[i];
                row.rankText.text = score.Rank > 0 ? $"#{score.Rank}" : "-";
                // Either key may carry the tournament name.
                row.tournamentNameText.text = string.IsNullOrEmpty(score.TournamentName) ? score.TournamentNameAlt : score.TournamentName;
                row.prizeText.text = score.Prize.HasValue ? Utils.StringUtility.GetFormattedPrizeAmount(score.Prize) : "-";
                row.dateText.text = score.Date;
            }

            if (emptyState != null)
                emptyState.SetActive(count == 0);
        }
    }
}
