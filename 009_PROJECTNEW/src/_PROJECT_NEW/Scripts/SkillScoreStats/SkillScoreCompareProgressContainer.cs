/*
 * Shows one statistic as two side-by-side progress bars, one for the local player and one for the
 * opponent, by passing each value and rank to its own SkillScoreSetPlayerProgress. While enabled
 * it listens for SyteNia.LanguageModule.OnLanguageUpdated and runs ReferseLayout on each event,
 * and it also runs it once on enable, so the title row is rebuilt after its text changes.
 */
namespace _PROJECT_NEW.Scripts.SkillScoreStats
{
    using DTT.Utils.Extensions;
    using UnityEngine;
    using Utils;

    public class SkillScoreCompareProgressContainer : MonoBehaviour
    {
        [SerializeField] private SkillScoreSetPlayerProgress yourPlayerProgress;
        [SerializeField] private SkillScoreSetPlayerProgress opponentPlayerProgress;
        [Space]
        [SerializeField] private RectTransform title_infoLayout;

        private void OnEnable()
        {
            SyteNia.LanguageModule.OnLanguageUpdated += ReferseLayout;
            ReferseLayout();
        }

        private void OnDisable()
        {
            SyteNia.LanguageModule.OnLanguageUpdated -= ReferseLayout;
        }

        public void SetProgressData(float yourData, float myRank, float opponentData, float opponentRank)
        {
            yourPlayerProgress.SetData(yourData, myRank);
            opponentPlayerProgress.SetData(opponentData, opponentRank);
        }

        private void ReferseLayout()
        {
            if (title_infoLayout != null)
            {
                StartCoroutine(title_infoLayout.ForceRefreshLayout(1));
            }
        }
    }
}
