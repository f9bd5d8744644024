// Stand-in for DOTween: the ease equations (the standard easing formulas) for the eases used.
using System;

namespace DG.Tweening
{
    internal static class Easing
    {
        /// <summary>
        /// The Back eases always use this fixed overshoot. DOTween's SetEase also accepts an
        /// overshoot argument for each tween.
        /// </summary>
        private const float C1 = 1.70158f;
        private const float C2 = C1 * 1.525f;
        private const float C3 = C1 + 1f;

        public static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.InSine: return 1f - (float)Math.Cos(t * Math.PI / 2);
                case Ease.OutSine: return (float)Math.Sin(t * Math.PI / 2);
                case Ease.InOutSine: return -((float)Math.Cos(Math.PI * t) - 1f) / 2f;
                case Ease.InQuad: return t * t;
                case Ease.InCubic: return t * t * t;
                case Ease.OutCubic: return 1f - (1f - t) * (1f - t) * (1f - t);
                case Ease.InQuart: return t * t * t * t;
                case Ease.InBack: return C3 * t * t * t - C1 * t * t;
                case Ease.OutBack: return 1f + C3 * (t - 1f) * (t - 1f) * (t - 1f) + C1 * (t - 1f) * (t - 1f);
                case Ease.InOutBack:
                    return t < 0.5f
                        ? (2f * t) * (2f * t) * ((C2 + 1f) * 2f * t - C2) / 2f
                        : ((2f * t - 2f) * (2f * t - 2f) * ((C2 + 1f) * (2f * t - 2f) + C2) + 2f) / 2f;
                case Ease.OutCirc: return (float)Math.Sqrt(1f - (t - 1f) * (t - 1f));
                case Ease.InOutCirc:
                    return t < 0.5f
                        ? (1f - (float)Math.Sqrt(1f - 4f * t * t)) / 2f
                        : ((float)Math.Sqrt(1f - (2f - 2f * t) * (2f - 2f * t)) + 1f) / 2f;
                case Ease.OutBounce: return OutBounce(t);
                // Eases not listed above, such as InOutQuad or InExpo, land here and play as
                // OutQuad in this stub. DOTween evaluates each of its eases by its own formula.
                default: return 1f - (1f - t) * (1f - t); // OutQuad, the default
            }
        }

        private static float OutBounce(float t)
        {
            const float n1 = 7.5625f;
            const float d1 = 2.75f;
            if (t < 1f / d1) return n1 * t * t;
            if (t < 2f / d1) return n1 * (t -= 1.5f / d1) * t + 0.75f;
            if (t < 2.5f / d1) return n1 * (t -= 2.25f / d1) * t + 0.9375f;
            return n1 * (t -= 2.625f / d1) * t + 0.984375f;
        }
    }
}
