/*
 * Base for a flippable skill-score card with a front and a back face. SetData stores the data
 * source and card interface, subscribes to OnCardStateChanged, runs the four abstract fill steps
 * in order, shows the front face, and only then marks the card initialized, so flip requests
 * raised earlier are ignored. A flip request rotates cardRoot to its edge, swaps the active face
 * at the midpoint, then rotates on to 0 or 180 degrees. Subclasses read player records through
 * GetSkillScoreData, get the local id through GetYourUserId, and format values through
 * GetValueOrNA.
 */
namespace _PROJECT_NEW.Scripts.SkillScoreStats
{
    using DG.Tweening;
    using UnityEngine;
    using VGExtension;

    public abstract class SkillScoreStatsBase : MonoBehaviour
    {
        [SerializeField] private float flipDuration = 0.5f;

        [Header("Card Faces")]
        [SerializeField] protected GameObject FrontCard;
        [SerializeField] protected GameObject BackCard;
        
        [Header("Flip Animation")]
        [SerializeField] private RectTransform cardRoot;

        protected ISkillScoreCard SkillScoreCardInterface;

        /// <summary>
        /// Card type captured in SetData; later flip requests are honored only while the interface
        /// still reports this same type.
        /// </summary>
        private SkillScoreCardType _cardType;
        private ISkillScoreDataPojo _skillScoreDataInterface;
        private string _yourUserId;
        private bool _isInitialized;
        private bool _isFlipping;
        private Tween _flipTween;

        public abstract void SetScoreAndRank();
        public abstract void SetNameAndLocation();
        public abstract void SetItemContainersData();
        public abstract void SetProgressContainersData();

        public void SetData(ISkillScoreDataPojo skillScoreDataPojo, ISkillScoreCard skillScoreCard)
        {
            _skillScoreDataInterface = skillScoreDataPojo;
            SkillScoreCardInterface = skillScoreCard;
            _cardType = SkillScoreCardInterface.CardType;

            // Removing before adding keeps a single subscription when SetData runs again on the
            // same card.
            SkillScoreCardInterface.OnCardStateChanged -= OnExternalFlipRequest;
            SkillScoreCardInterface.OnCardStateChanged += OnExternalFlipRequest;

            SetScoreAndRank();
            SetNameAndLocation();
            SetItemContainersData();
            SetProgressContainersData();

            ForceState(SkillScoreCardState.Front);
            _isInitialized = true;
        }

        private void OnEnable()
        {
            // Skips the subscription before the first SetData; after that, re-enabling restores
            // the subscription removed in OnDisable.
            if (SkillScoreCardInterface == null) return;
            SkillScoreCardInterface.OnCardStateChanged -= OnExternalFlipRequest;
            SkillScoreCardInterface.OnCardStateChanged += OnExternalFlipRequest;
        }

        private void OnDisable()
        {
            if (SkillScoreCardInterface != null)
                SkillScoreCardInterface.OnCardStateChanged -= OnExternalFlipRequest;
        }

        private void OnExternalFlipRequest(SkillScoreCardState state)
        {
            if (!_isInitialized || SkillScoreCardInterface.CardType != _cardType)
                return;

            AnimateFlip(state);
        }

        private void AnimateFlip(SkillScoreCardState targetState)
        {
            // Requests that arrive mid-flip are dropped rather than queued, so the card ends in
            // the state of the flip already running.
            if (_isFlipping) return;
            _isFlipping = true;
            _flipTween?.Kill(true);

            // With the default 0.5 seconds, each half takes 0.25: the first half turns to the
            // current angle plus 90 with a 4 degree tilt on X, and the second turns to 180 for
            // Back or 0 for Front with the tilt removed.
            float halfDuration = flipDuration * 0.5f;
            float currentY = cardRoot.localEulerAngles.y;
            float targetY = (targetState == SkillScoreCardState.Back) ? 180f : 0f;

            // Faces are swapped in a callback between the two halves, while the card is edge-on.
            _flipTween = DOTween.Sequence()
                .Append(cardRoot.DOLocalRotate(new Vector3(4f, currentY + 90f, 0f), halfDuration)
                    .SetEase(Ease.Linear))
                .AppendCallback(() => { ForceState(targetState); })
                .Append(cardRoot.DOLocalRotate(new Vector3(0f, targetY, 0f), halfDuration)
                    .SetEase(Ease.Linear))
                .OnComplete(() => { _isFlipping = false; });
        }

        private void ForceState(SkillScoreCardState state)
        {
            FrontCard.SetActive(state == SkillScoreCardState.Front);
            BackCard.SetActive(state == SkillScoreCardState.Back);
        }

        protected SkillScoreDataPojo.Root GetSkillScoreData()
        {
            return _skillScoreDataInterface.SkillScoreDataPojo;
        }

        protected string GetYourUserId()
        {
            // Caches TableDataManager.UserId on first use; a null or empty id is read again on the
            // next call.
            if (string.IsNullOrEmpty(_yourUserId))
                _yourUserId = TableDataManager.UserId;

            return _yourUserId;
        }

        /// <summary>
        /// Returns "-" only when rank is 0 and value is 0 or below: rank 0 with value 5 gives "5",
        /// and rank 12 with value 0 gives "0". Otherwise it returns the plain number, or the
        /// Taxonomy extension's text when useTaxonomy is set.
        /// </summary>
        protected string GetValueOrNA(float rank, int value, bool useTaxonomy = false, bool shouldConvertInBB = false,
            bool showSpaceBeforeBB = false)
        {
            if (rank == 0 && value <= 0)
                return "-";

            if (!useTaxonomy)
                return value.ToString();

            return value.Taxonomy(shouldConvertInBB: shouldConvertInBB, showSpaceBeforeBB: showSpaceBeforeBB);
        }

        /// <summary>
        /// Float overload with the same rules, used for values such as BiggestScore.
        /// </summary>
        protected string GetValueOrNA(float rank, float value, bool useTaxonomy = false, bool shouldConvertInBB = false,
            bool showSpaceBeforeBB = false)
        {
            if (rank == 0 && value <= 0)
                return "-";

            if (!useTaxonomy)
                return value.ToString();

            return value.Taxonomy(shouldConvertInBB: shouldConvertInBB, showSpaceBeforeBB: showSpaceBeforeBB);
        }
    }
}
