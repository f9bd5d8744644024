// Stand-in for DOTween's TextMeshPro shortcuts.
using DG.Tweening.Core;
using DG.Tweening.Plugins;
using DG.Tweening.Plugins.Options;
using TMPro;
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensionsTMPText
    {
        public static TweenerCore<Color, Color, ColorOptions> DOFade(this TMP_Text target, float endValue, float duration) =>
            DOTween.Create(() => target.color, v => target.color = v, new Color(0, 0, 0, endValue), duration, PluginSet.Color,
                new ColorOptions { alphaOnly = true }, target);
    }
}
