/*
 * Drives one horizontal progress bar: it writes the value as text and animates the width of
 * fillContainer with DOTween while keeping the container's current height. It is a serializable
 * plain class, so each instance is configured inline on the component that holds it, such as
 * SkillScoreCompareProgressContainer.
 */
namespace _PROJECT_NEW.Scripts.SkillScoreStats
{
    using System;
    using DG.Tweening;
    using TMPro;
    using UnityEngine;

    [Serializable]
    public class SkillScoreSetPlayerProgress
    {
        [SerializeField] private float maxProgressWidth = 158f;
        [SerializeField] private TMP_Text dataText;
        [SerializeField] private RectTransform fillContainer;

        private float _fixedHeight;

        public void SetData(float value, float rank)
        {
            // The height is read again on every call, so the bar keeps whatever height the layout
            // gave it.
            _fixedHeight = fillContainer.rect.height;
            // Rank 0 shows "-" even when the value is non-zero, while the bar still reflects the
            // value.
            dataText.text = rank == 0 ? "-" : value.ToString();

            if (value == 0)
            {
                fillContainer.sizeDelta = new Vector2(0, _fixedHeight);
                return;
            }

            SetProgress(value);
        }

        private void SetProgress(float progress)
        {
            float durationToAnimate = 0.2f;
            // Values scale linearly, with 1000 reaching full width: 250 gives 0.25 × 158 = 39.5,
            // and 2000 gives 316, which is capped at 158.
            float convertedValue = (progress / 1000) * maxProgressWidth;

            if (convertedValue > maxProgressWidth)
                convertedValue = maxProgressWidth;
            
            // The animation always starts from zero width and runs for 0.2 seconds.
            fillContainer.DOSizeDelta(new Vector2(convertedValue,
                    _fixedHeight), durationToAnimate)
                .From(new Vector2(0, _fixedHeight));
        }
    }
}
