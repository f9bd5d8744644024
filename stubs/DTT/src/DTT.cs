// Stand-in for the DTT utility and procedural-UI packages: component, colour and layout extensions
// and the rounded image component.
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace DTT.Utils.Extensions
{
    public static class ComponentExtensions
    {
        public static RectTransform GetRectTransform(this Component component) => component.GetComponent<RectTransform>();
    }

    public static class ColorExtensions
    {
        /// <summary>"#RRGGBBAA", as rich-text colour tags take it.</summary>
        public static string ToHexString(this Color color)
        {
            Color32 c = color;
            return $"#{c.r:X2}{c.g:X2}{c.b:X2}{c.a:X2}";
        }
    }

    public static class RectTransformExtensions
    {
        /// <summary>Coroutine: waits the given frames, then rebuilds the layout under the rect.</summary>
        public static IEnumerator ForceRefreshLayout(this RectTransform rectTransform, int frames = 1)
        {
            for (int i = 0; i < frames; i++)
            {
                yield return null;
            }

            if (rectTransform != null)
            {
                LayoutRebuilder.ForceRebuildLayoutImmediate(rectTransform);
            }
        }
    }
}

namespace DTT.UI.ProceduralUI
{
    /// <summary>An image drawn with rounded corners; no renderer here, so it is a plain image.</summary>
    public class RoundedImage : Image
    {
    }
}
