/*
 * Plays a one-shot, two-row banner animation with DOTween, then destroys its own GameObject. On
 * enable, a coroutine waits for layout to size the first row and then freezes the layout so the
 * word tweens can move freely. It runs the bring-in (background fade, cascading word rise,
 * second-row slide, then a character-spacing squeeze), holds, runs the bring-out, and destroys the
 * object. A single Sequence field holds whichever timeline is running. Each phase kills the
 * previous timeline, and OnDestroy kills it and stops the coroutine so no tween touches destroyed
 * objects.
 */
using System.Collections;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace _PROJECT_NEW.ElveFen.Features.FastTrack.Scripts
{
    public class FastTrackedMessageView : MonoBehaviour
    {
        /// <summary>
        /// Number of frames to wait so the layout group and size fitter can place the first-row
        /// words before they are frozen.
        /// </summary>
        private const int LayoutSettleFrames = 2;

        /// <summary>
        /// Gap between successive word starts, as a fraction of one word's duration. Because it is
        /// below 1, the words overlap. For example, 4 words in a 0.5s row give a wordTime of 0.125
        /// and starts at 0, 0.1, 0.2 and 0.3.
        /// </summary>
        private const float RowCascadeFraction = 0.8f;
        /// <summary>
        /// Character-spacing targets for the squeeze: it goes from 0 to -4, then to +4, then back
        /// to 0.
        /// </summary>
        private const float SqueezeSpacingIn = -4f;
        private const float SqueezeSpacingOut = 4f;

        /// <summary>
        /// The rows fade over the first 80% of bringOutTime, and the background fades over the
        /// remainder. With bringOutTime 1, the rows run from 0 to 0.8 and the background from 0.8
        /// to about 1.0, which ends about when the coroutine destroys the object.
        /// </summary>
        private const float BringOutRowFraction  = 0.8f;
        private const float BringOutBgFraction   = 0.19999999f;

        /// <summary>
        /// Pause between the end of the squeeze and the start of the bring-out.
        /// </summary>
        [SerializeField] private float holdSeconds = 1f;
        [SerializeField] private float bringInTime = 1f;
        [SerializeField] private float textSqueezeTime = 0.4f;
        [SerializeField] private float bringOutTime = 1f;

        /// <summary>
        /// Words start this far below local Y 0 and rise to it. The second row enters from X -250
        /// to 0 and exits from 0 to X +250.
        /// </summary>
        [SerializeField, Header("Offsets")] private float rowRiseOffsetY = -40f;
        [SerializeField] private float secondRowEnterOffsetX = -250f;
        [SerializeField] private float secondRowExitOffsetX = 250f;

        [SerializeField] private CanvasGroup bgCg;
        [SerializeField] private LayoutGroup firstRowLg;
        [SerializeField] private ContentSizeFitter firstRowCsf;
        [SerializeField] private CanvasGroup firstRowCg;
        [SerializeField] private CanvasGroup[] firstRowWords;
        [SerializeField] private CanvasGroup secondRowCg;
        [SerializeField] private TMP_Text fastTrackedTxt;

        /// <summary>
        /// These are derived once in Awake, so changing bringInTime afterwards does not update
        /// them. Row 1 gets half of bringInTime and row 2 the rest: a bringInTime of 1 gives 0.5
        /// and 0.5.
        /// </summary>
        private float bringInTimeRow1;
        private float bringInTimeRow2;

        Sequence _sequence;

        private void Awake()
        {
            bringInTimeRow1 = bringInTime * 0.5f;
            bringInTimeRow2 = bringInTime - bringInTimeRow1;

            // Awake runs before OnEnable, so hiding everything here stops the banner from flashing
            // fully visible during the layout-settle frames.
            HideUntilFirstFrame();

            if (bgCg != null)
            {
                // The background is visual only, so taps pass through to the UI beneath it.
                bgCg.blocksRaycasts = false;
                bgCg.interactable = false;
            }
        }

        private void HideUntilFirstFrame()
        {
            if (bgCg != null)
            {
                bgCg.alpha = 0f;
            }

            if (secondRowCg != null)
            {
                secondRowCg.alpha = 0f;
            }

            if (firstRowWords == null)
            {
                return;
            }

            foreach (var word in firstRowWords)
            {
                if (word != null)
                {
                    word.alpha = 0f;
                }
            }
        }

        private bool HasWords => firstRowWords != null && firstRowWords.Length > 0;

        /// <summary>
        /// Each enable starts the whole play-then-destroy flow.
        /// </summary>
        private void OnEnable()
        {
            StartCoroutine(PlayAndDestroy());
        }

        /// <summary>
        /// Covers early destruction, for example when the router replaces this view, so neither the
        /// coroutine nor the sequence keeps running on destroyed components.
        /// </summary>
        private void OnDestroy()
        {
            StopAllCoroutines();
            KillSequence();
        }

        private IEnumerator PlayAndDestroy()
        {
            for (var frame = 0; frame < LayoutSettleFrames; frame++)
            {
                yield return null;
            }

            // The layout must be off, or it would overwrite the word positions the tweens animate.
            // The OnComplete callback of the bring-in sequence turns it back on.
            SetFirstRowLayoutEnabled(false);

            BringInAnim();
            // The bring-in sequence lasts at most bringInTime + textSqueezeTime. A non-negative
            // hold therefore lets it complete, re-enabling the layout, before BringOutAnim kills
            // it.
            yield return new WaitForSeconds(bringInTime + textSqueezeTime + holdSeconds);

            BringOutAnim();
            yield return new WaitForSeconds(bringOutTime);

            Destroy(gameObject);
        }

        private void SetFirstRowLayoutEnabled(bool isEnabled)
        {
            if (firstRowCsf != null)
            {
                firstRowCsf.enabled = isEnabled;
            }

            if (firstRowLg != null)
            {
                firstRowLg.enabled = isEnabled;
            }
        }

        private void BringInAnim()
        {
            KillSequence();
            SetBringInStartValues();

            _sequence = DOTween.Sequence();

            if (bgCg != null)
            {
                _sequence.Insert(0f, bgCg.DOFade(1, bringInTimeRow1).SetEase(Ease.Linear));
            }

            if (HasWords)
            {
                // Row 1's time is shared out over all slots, including null ones, which still
                // reserve their slot. The last word ends at (n-1)·0.8·wordTime + wordTime, which
                // is never later than bringInTimeRow1.
                var wordTime = bringInTimeRow1 / firstRowWords.Length;

                for (var i = 0; i < firstRowWords.Length; i++)
                {
                    var word = firstRowWords[i];

                    if (word == null)
                    {
                        continue;
                    }

                    var at = i * wordTime * RowCascadeFraction;

                    _sequence.Insert(at, word.DOFade(1, wordTime).SetEase(Ease.Linear));
                    // Each word fades in while rising from rowRiseOffsetY to 0. The OutCubic ease
                    // makes the rise slow down as it lands.
                    _sequence.Insert(at, word.transform.DOLocalMoveY(0f, wordTime).SetEase(Ease.OutCubic));
                }
            }

            if (secondRowCg != null)
            {
                // The second row starts when row 1's half ends and uses the other half, so it
                // lands exactly at bringInTime.
                _sequence.Insert(bringInTimeRow1, secondRowCg.DOFade(1, bringInTimeRow2).SetEase(Ease.Linear));
                _sequence.Insert(bringInTimeRow1, secondRowCg.transform.DOLocalMoveX(0f, bringInTimeRow2).SetEase(Ease.OutCubic));
            }

            var squeeze = BuildSqueeze();

            if (squeeze != null)
            {
                // The squeeze is inserted at bringInTime so it plays only after both rows are in
                // place.
                _sequence.Insert(bringInTime, squeeze);
            }

            // Restores the layout once the full bring-in, including the squeeze, has finished.
            _sequence.OnComplete(() => SetFirstRowLayoutEnabled(true));
        }

        private Sequence BuildSqueeze()
        {
            if (fastTrackedTxt == null)
            {
                return null;
            }

            // Three equal legs. With 0.4s each leg lasts about 0.133s, going 0 → -4, -4 → +4, then
            // +4 → 0.
            var stepTime = textSqueezeTime / 3f;

            var squeeze = DOTween.Sequence();
            squeeze.Append(SpacingTo(SqueezeSpacingIn, stepTime));
            squeeze.Append(SpacingTo(SqueezeSpacingOut, stepTime));
            squeeze.Append(SpacingTo(0f, stepTime));

            return squeeze;
        }

        /// <summary>
        /// The getter and setter closures read fastTrackedTxt on every update. BuildSqueeze calls
        /// this only after confirming fastTrackedTxt is not null.
        /// </summary>
        private Tween SpacingTo(float spacing, float duration)
        {
            return DOTween.To(
                    () => fastTrackedTxt.characterSpacing,
                    value => fastTrackedTxt.characterSpacing = value,
                    spacing,
                    duration)
                .SetEase(Ease.Linear);
        }

        /// <summary>
        /// Resets every animated property to its bring-in start so the sequence always begins from
        /// a known pose.
        /// </summary>
        private void SetBringInStartValues()
        {
            if (bgCg != null)
            {
                bgCg.alpha = 0f;
            }

            if (HasWords)
            {
                foreach (var word in firstRowWords)
                {
                    if (word == null)
                    {
                        continue;
                    }

                    word.alpha = 0f;
                    var localPosition = word.transform.localPosition;
                    // Only Y is offset. X and Z keep the values the layout assigned.
                    word.transform.localPosition = new Vector3(localPosition.x, rowRiseOffsetY, localPosition.z);
                }
            }

            if (firstRowCg != null)
            {
                // The first row's group stays fully opaque, so the alpha of each word alone
                // controls bring-in visibility, and the bring-out can fade the whole row at once.
                firstRowCg.alpha = 1f;
            }

            if (secondRowCg != null)
            {
                secondRowCg.alpha = 0f;
                SetSecondRowLocalX(secondRowEnterOffsetX);
            }

            if (fastTrackedTxt != null)
            {
                fastTrackedTxt.characterSpacing = 0f;
            }
        }

        private void BringOutAnim()
        {
            KillSequence();

            var rowTime = bringOutTime * BringOutRowFraction;
            var bgTime  = bringOutTime * BringOutBgFraction;

            _sequence = DOTween.Sequence();

            if (firstRowCg != null)
            {
                _sequence.Insert(0f, firstRowCg.DOFade(0f, rowTime).SetEase(Ease.Linear));
            }

            if (secondRowCg != null)
            {
                _sequence.Insert(0f, secondRowCg.DOFade(0f, rowTime).SetEase(Ease.Linear));
                // The InCubic ease makes the second row speed up as it leaves toward
                // secondRowExitOffsetX while it fades.
                _sequence.Insert(0f, secondRowCg.transform.DOLocalMoveX(secondRowExitOffsetX, rowTime).SetEase(Ease.InCubic));
            }

            if (bgCg != null)
            {
                // The background starts fading only after both rows have finished fading.
                _sequence.Insert(rowTime, bgCg.DOFade(0f, bgTime).SetEase(Ease.Linear));
            }
        }

        private void SetSecondRowLocalX(float x)
        {
            if (secondRowCg == null)
            {
                return;
            }

            var localPosition = secondRowCg.transform.localPosition;
            secondRowCg.transform.localPosition = new Vector3(x, localPosition.y, localPosition.z);
        }

        /// <summary>
        /// Setting the field to null after killing it makes repeated calls harmless, for example
        /// from BringOutAnim and then OnDestroy.
        /// </summary>
        private void KillSequence()
        {
            if (_sequence == null)
            {
                return;
            }

            _sequence.Kill();
            _sequence = null;
        }
    }
}
