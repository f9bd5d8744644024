/*
 * Converts a horizontal pixel distance in a canvas rect's local space into the matching
 * world-space x distance.
 */
using UnityEngine;

namespace CardSqueeze
{
    public static class CardSqueezeExtension
    {
        public static float PixelToWorld(this float pixels, RectTransform canvasRect)
        {
            Vector3 a = canvasRect.TransformPoint(Vector3.zero);
            Vector3 b = canvasRect.TransformPoint(new Vector3(pixels, 0f, 0f));
            return b.x - a.x;
        }
    }
}
