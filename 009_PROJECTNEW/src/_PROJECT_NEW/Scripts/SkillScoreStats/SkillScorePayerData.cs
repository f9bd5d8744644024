/*
 * Shows one player's avatar, score and rank on the comparison card, plus an optional crown and
 * gold avatar border. The rank value and title texts are sized to their preferred size and their
 * horizontal layout is rebuilt at Start, after every rank update, and whenever
 * SyteNia.LanguageModule raises OnLanguageUpdated. That subscription lasts from Awake to
 * OnDestroy, so it also fires while the object is inactive.
 */
namespace _PROJECT_NEW.Scripts.SkillScoreStats
{
    using TMPro;
    using UnityEngine;
    using UnityEngine.UI;

    public class SkillScorePayerData : MonoBehaviour
    {
        [Header("Rank")]
        [SerializeField] private TMP_Text rankTitleText;
        [SerializeField] private TMP_Text rankText;
        [SerializeField] private RectTransform rankhorizontalLayoutGroupRect;

        [Space]
        [SerializeField] private Image avatarImage;
        [SerializeField] private TMP_Text scoreText;
        [SerializeField] private GameObject info;
        [SerializeField] private Image avatarBorder;
        [SerializeField] private Image crownImage; // Assign your crown image object here
        [SerializeField] private Sprite goldBorder; // Assign your gold border sprite here
        private void Awake()
        {
            SyteNia.LanguageModule.OnLanguageUpdated += RefreshRankLayout;
        }
        private void Start()
        {
            RefreshRankLayout();
        }

        private void OnDestroy()
        {
            SyteNia.LanguageModule.OnLanguageUpdated -= RefreshRankLayout;
        }

        /// <summary>
        /// Sizing both texts before ForceRebuildLayoutImmediate lets the layout group place them
        /// with the new widths in the same frame.
        /// </summary>
        private void RefreshRankLayout()
        {
            Vector2 valuePreferredSize = rankText.GetPreferredValues();
            Vector2 titlePreferredSize = rankTitleText.GetPreferredValues();
            
            rankText.rectTransform.sizeDelta = valuePreferredSize;
            rankTitleText.rectTransform.sizeDelta = titlePreferredSize;
            LayoutRebuilder.ForceRebuildLayoutImmediate(rankhorizontalLayoutGroupRect);
        }
        public void SetupData(int avatarId, float score, float rank, bool canShowCrown = false)
        {
            // The sprite arrives through a callback; a null result keeps whatever avatar was
            // already showing.
            PlayerAvatarStore.GetAvatar(avatarId, (sprite) => {
                if (!sprite) return;
                avatarImage.sprite = sprite;
            });
            
            SetCrownAndBorder(canShowCrown);
            UpdateScoreValue(score);
            UpdateRankValue(rank);
        }

        /// <summary>
        /// Only switches the border to gold; when show is false, the border sprite is left as it is
        /// and only the crown is hidden.
        /// </summary>
        private void SetCrownAndBorder(bool show)
        {
            if (show)
            {
                avatarBorder.sprite = goldBorder;
            }

            crownImage.gameObject.SetActive(show);
        }
        private void UpdateScoreValue(float score)
        {
            // A score of 0 leaves scoreText and the info object untouched; any other score,
            // negatives included, is written out and info is hidden.
            if (score == 0)
                return;

            scoreText.text = score.ToString();
            info.SetActive(false);
        }

        private void UpdateRankValue(float rank)
        {
            // Ranks of 0 or below read "NA"; for example 0 gives "NA" and 15 gives "15".
            rankText.text = rank > 0 ? rank.ToString() : "NA";
            RefreshRankLayout();
        }
    }
}
