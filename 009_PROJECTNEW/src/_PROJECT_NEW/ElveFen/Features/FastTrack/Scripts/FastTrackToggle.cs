/*
 * Drives a fast-track toggle for the waiting list and animates its selected state. A click sends a
 * WaitListJoinRequest with SetToggleState as its callback, so the selected visuals follow only
 * what that callback reports. Deselecting snaps at once. A new selection plays a DOTween sequence
 * of three steps: the old text fades and shrinks while the outline fades in, then the arrow slides
 * out, then it re-enters from the left while the tick fades in and the text grows back. Font
 * auto-sizing is switched off for the animation and restored when it ends, and seating the user
 * hides the object.
 */
using DG.Tweening;
using NorneVel.TableEvents.Model;
using _PROJECT_NEW.Prefabs.Components.TableEventHandler.UI;
using _PROJECT_NEW.Scripts;
using _PROJECT_NEW.Scripts.TableEventHandlers;
using _PROJECT_NEW.Scripts.UnityUtils;
using TMPro;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace _PROJECT_NEW.ElveFen.Features.FastTrack.Scripts
{
    public class FastTrackToggle : MonoBehaviour
    {
        /// <summary>
        /// Both StartFraction values are fractions of stepDuration measured from textAppearAt. With
        /// stepDuration 0.24, the tick fades in from 0.576s and the text grows back from 0.696s,
        /// finishing at 0.936s.
        /// </summary>
        private const float TickStartFraction = 0.4f;
        private const float TextStartFraction = 0.9f;
        /// <summary>
        /// At tickAppearAt the text font is set to 60% of the base size, and it is later tweened
        /// back up to 100%.
        /// </summary>
        private const float TextStartFontScale = 0.6f;

        [Header("Select Animation")]
        [SerializeField] private float arrowStartXOffset = -120f;
        [SerializeField] private float arrowExitXOffset = 420f;
        /// <summary>
        /// Values serialized under the name parkDuration still load into stepDuration.
        /// </summary>
        [FormerlySerializedAs("parkDuration")]
        [SerializeField] private float stepDuration = 0.24f;
        [SerializeField] private float textExitScale = 0.24f;
        [SerializeField] private Ease parkEase = Ease.OutCubic;
        [SerializeField] private Ease textScaleEase = Ease.OutBack;

        [SerializeField] private Toggle fastTrackToggle;
        [SerializeField] private CanvasGroup selectedOutlineCg;
        [SerializeField] private Transform arrowTransform;
        [SerializeField] private CanvasGroup toggleTickCg;
        [SerializeField] private CanvasGroup toggleTextCg;
        [SerializeField] private TMP_Text toggleText;

        private Sequence _selectSequence;
        /// <summary>
        /// A value of -1 means the base font size has not been captured yet; it is captured on the
        /// first animation.
        /// </summary>
        private float _baseFontSize = -1f;
        /// <summary>
        /// This is nullable so the first call always counts as a state change.
        /// </summary>
        private bool? _visualSelected;
        private bool _fontAutoSizing;

        private void Awake()
        {
            if (fastTrackToggle != null)
            {
                fastTrackToggle.onValueChanged.AddListener(OnToggleValueChanged);
            }
            else
            {
                UnityLogger.Instance.Log("[FastTrack] fastTrackToggle is unassigned on FastTrackToggle; the button cannot be operated.", true);
            }

            // The seat event is subscribed in Awake and removed in OnDestroy, so it still fires
            // while the object is inactive.
            SeatInfo.onUserSeated += OnUserSeated;

            // If no text reference is set, it falls back to a TMP_Text on the same object as the
            // text canvas group.
            if (toggleText == null && toggleTextCg != null)
            {
                toggleText = toggleTextCg.GetComponent<TMP_Text>();
            }
        }

        private void OnDestroy()
        {
            if (fastTrackToggle != null)
            {
                fastTrackToggle.onValueChanged.RemoveListener(OnToggleValueChanged);
            }

            SeatInfo.onUserSeated -= OnUserSeated;
            KillSelectAnimation();
        }

        private void OnUserSeated(bool isUserSeated)
        {
            if (isUserSeated)
            {
                Hide();
            }
        }

        public void Show(bool isJoinedWaitingList)
        {
            gameObject.SetActive(true);
            SetToggleState(isJoinedWaitingList);
        }

        public void Hide()
        {
            // The sequence is killed before deactivation so no tween keeps running on a hidden
            // object.
            KillSelectAnimation();
            gameObject.SetActive(false);
        }

        private void OnToggleValueChanged(bool isOn)
        {
            var request = new WaitListJoinRequest(SetToggleState);
            // Only the Toggle component has flipped at this point; ApplySelectedVisuals runs only
            // when the request invokes SetToggleState.
            request.Send(isOn);
        }

        private void SetToggleState(bool isSelected)
        {
            if (fastTrackToggle != null)
            {
                // Setting the value without notifying avoids re-entering OnToggleValueChanged and
                // sending a second request.
                fastTrackToggle.SetIsOnWithoutNotify(isSelected);
            }

            ApplySelectedVisuals(isSelected);
        }

        private void ApplySelectedVisuals(bool isSelected)
        {
            // Deselection always snaps. A change to selected animates. A repeated selected state
            // snaps only when no sequence is running, so a running animation is left alone.
            bool stateChanged = _visualSelected != isSelected;
            _visualSelected = isSelected;

            if (!isSelected)
            {
                ApplyInstant(false);
                return;
            }

            if (stateChanged)
            {
                PlaySelectAnimation();
                return;
            }

            if (_selectSequence == null || !_selectSequence.IsActive())
            {
                ApplyInstant(true);
            }
        }

        private void PlaySelectAnimation()
        {
            // This kills any running sequence and resets to the unselected look with the text
            // fully visible, which is the starting frame for the tweens below.
            ApplyVisualState(false);
            float baseFontSize = BeginFontSizeAnimation();

            float tickAppearAt = stepDuration;
            float textAppearAt = tickAppearAt + stepDuration;
            float textScaleUpAt = textAppearAt + stepDuration * TextStartFraction;

            _selectSequence = DOTween.Sequence();

            if (toggleTextCg != null)
            {
                _selectSequence.Insert(0f, toggleTextCg.DOFade(0f, stepDuration).SetEase(Ease.Linear));
            }
            if (selectedOutlineCg != null)
            {
                _selectSequence.Insert(0f, selectedOutlineCg.DOFade(1f, stepDuration).SetEase(Ease.Linear));
            }
            if (toggleText != null)
            {
                // The text shrinks while it fades out. Its scale is reset to 1 on completion,
                // while it is invisible, and the reduced font size then gives the grow-back.
                _selectSequence
                    .Insert(0f, toggleText.transform.DOScale(Vector3.one * textExitScale, stepDuration).SetEase(Ease.InBack)
                        .OnComplete(ResetTextScale));
                _selectSequence.InsertCallback(tickAppearAt, () => toggleText.fontSize = baseFontSize * TextStartFontScale);
            }
            if (arrowTransform != null)
            {
                // The arrow leaves to arrowExitXOffset during the second step. During the third
                // step it jumps to arrowStartXOffset and moves back to 0.
                _selectSequence.Insert(tickAppearAt,
                    arrowTransform.DOLocalMoveX(arrowExitXOffset, stepDuration).SetEase(parkEase));
                _selectSequence.Insert(textAppearAt,
                    arrowTransform.DOLocalMoveX(0f, stepDuration).SetEase(parkEase).From(arrowStartXOffset, false, false));
            }
            if (toggleTickCg != null)
            {
                _selectSequence.Insert(textAppearAt + stepDuration * TickStartFraction, toggleTickCg.DOFade(1f, stepDuration).SetEase(Ease.Linear));
            }
            if (toggleText != null)
            {
                _selectSequence
                    .Insert(textScaleUpAt,
                        DOTween.To(() => toggleText.fontSize, size => toggleText.fontSize = size, baseFontSize, stepDuration)
                            .SetEase(textScaleEase));
            }
            if (toggleTextCg != null)
            {
                _selectSequence.Insert(textScaleUpAt, toggleTextCg.DOFade(1f, stepDuration).SetEase(Ease.Linear));
            }

            // Clearing the reference lets later repeated selected states snap instead of waiting.
            _selectSequence.OnComplete(() =>
            {
                RestoreFontAutoSizing();
                _selectSequence = null;
            });
        }

        private void ApplyInstant(bool isSelected)
        {
            ApplyVisualState(isSelected);
            RestoreFontAutoSizing();
        }

        private void ApplyVisualState(bool isSelected)
        {
            // Killing first stops a running tween from overwriting the values set below.
            KillSelectAnimation();
            SetArrowLocalX(0f);

            if (toggleTickCg != null)
            {
                toggleTickCg.alpha = isSelected ? 1f : 0f;
            }

            if (toggleTextCg != null)
            {
                toggleTextCg.alpha = 1f;
            }

            if (selectedOutlineCg != null)
            {
                selectedOutlineCg.alpha = isSelected ? 1f : 0f;
            }

            // This does nothing until the base size has been captured.
            SetFontSizeToBase();
            ResetTextScale();
        }

        private void ResetTextScale()
        {
            if (toggleText != null)
            {
                toggleText.transform.localScale = Vector3.one;
            }
        }

        private float BeginFontSizeAnimation()
        {
            if (toggleText == null)
            {
                // This returns 0 when there is no text; the tweens that would use it are skipped
                // by the same null check.
                return 0f;
            }

            // The base is captured only once, so a size left reduced by a killed sequence is never
            // taken as the base.
            if (_baseFontSize < 0f)
            {
                _baseFontSize = toggleText.fontSize;
                _fontAutoSizing = toggleText.enableAutoSizing;
            }

            toggleText.enableAutoSizing = false;
            return _baseFontSize;
        }

        private void RestoreFontAutoSizing()
        {
            if (toggleText != null)
            {
                toggleText.enableAutoSizing = _fontAutoSizing;
            }
        }

        private void SetFontSizeToBase()
        {
            if (toggleText == null || _baseFontSize < 0f)
            {
                return;
            }

            toggleText.fontSize = _baseFontSize;
        }

        private void SetArrowLocalX(float x)
        {
            if (arrowTransform == null)
            {
                return;
            }

            var position = arrowTransform.localPosition;
            arrowTransform.localPosition = new Vector3(x, position.y, position.z);
        }

        private void KillSelectAnimation()
        {
            if (_selectSequence == null)
            {
                return;
            }

            // Kill leaves tweened properties where they stopped; callers reset them afterwards
            // through ApplyVisualState.
            _selectSequence.Kill();
            _selectSequence = null;
        }
    }
}
