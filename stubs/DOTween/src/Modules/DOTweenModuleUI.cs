// Stand-in for DOTween's UI module: shortcut tweens on RectTransform, UI graphics, CanvasGroup,
// ScrollRect and LayoutElement.
using DG.Tweening.Core;
using DG.Tweening.Plugins;
using DG.Tweening.Plugins.Options;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class DOTweenModuleUI
    {
        public static Tweener DOVerticalNormalizedPos(this ScrollRect target, float endValue, float duration, bool snapping = false) =>
            DOTween.Create(() => target.verticalNormalizedPosition, v => target.verticalNormalizedPosition = v, endValue, duration,
                PluginSet.Float, new FloatOptions { snapping = snapping }, target);

        public static TweenerCore<Color, Color, ColorOptions> DOColor(this Image target, Color endValue, float duration) =>
            DOTween.Create(() => target.color, v => target.color = v, endValue, duration, PluginSet.Color, default(ColorOptions), target);

        public static TweenerCore<Color, Color, ColorOptions> DOFade(this Graphic target, float endValue, float duration) =>
            Fade(target, endValue, duration);

        public static TweenerCore<Color, Color, ColorOptions> DOFade(this Image target, float endValue, float duration) =>
            Fade(target, endValue, duration);

        public static TweenerCore<Vector2, Vector2, VectorOptions> DOAnchorPos(this RectTransform target, Vector2 endValue, float duration, bool snapping = false) =>
            AnchorPos(target, endValue, duration, 0, snapping);

        public static TweenerCore<Vector2, Vector2, VectorOptions> DOAnchorPosX(this RectTransform target, float endValue, float duration, bool snapping = false) =>
            AnchorPos(target, new Vector2(endValue, 0), duration, 1, snapping);

        public static TweenerCore<Vector2, Vector2, VectorOptions> DOAnchorPosY(this RectTransform target, float endValue, float duration, bool snapping = false) =>
            AnchorPos(target, new Vector2(0, endValue), duration, 2, snapping);

        /// <summary>Tweens the preferred width (x); the stand-in LayoutElement keeps no preferred height.</summary>
        public static TweenerCore<Vector2, Vector2, VectorOptions> DOPreferredSize(this LayoutElement target, Vector2 endValue, float duration, bool snapping = false) =>
            DOTween.Create(() => new Vector2(target.preferredWidth, 0), v => target.preferredWidth = v.x, endValue, duration,
                PluginSet.Vector2, new VectorOptions { axis = 1, snapping = snapping }, target);

        public static TweenerCore<Vector2, Vector2, VectorOptions> DOSizeDelta(this RectTransform target, Vector2 endValue, float duration, bool snapping = false) =>
            DOTween.Create(() => target.sizeDelta, v => target.sizeDelta = v, endValue, duration, PluginSet.Vector2, new VectorOptions { snapping = snapping }, target);

        public static TweenerCore<float, float, FloatOptions> DOFade(this CanvasGroup target, float endValue, float duration) =>
            DOTween.Create(() => target.alpha, v => target.alpha = v, endValue, duration, PluginSet.Float, default(FloatOptions), target);

        private static TweenerCore<Color, Color, ColorOptions> Fade(Graphic target, float endValue, float duration) =>
            DOTween.Create(() => target.color, v => target.color = v, new Color(0, 0, 0, endValue), duration, PluginSet.Color,
                new ColorOptions { alphaOnly = true }, target);

        private static TweenerCore<Vector2, Vector2, VectorOptions> AnchorPos(RectTransform target, Vector2 endValue, float duration, int axis, bool snapping) =>
            DOTween.Create(() => target.anchoredPosition, v => target.anchoredPosition = v, endValue, duration, PluginSet.Vector2,
                new VectorOptions { axis = axis, snapping = snapping }, target);
    }
}
