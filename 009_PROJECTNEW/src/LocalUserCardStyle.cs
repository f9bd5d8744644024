/*
 * A serializable style that turns a leaderboard row into the local user's card. The background
 * gradient runs from tintColor to cardColor, the outline is recoloured, and both rects are inset.
 * Either target may be null and is then skipped.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using VGExtension;

[Serializable]
public class LocalUserCardStyle
{
    public Color cardColor = new Color32(27,27,30,255);
    public Color tintColor = new Color32(44,37,29,255);
    public Color outlineColor = new Color32(239,212,136,255);
    /// <summary>
    /// Applied as offsetMin = (12, 1) and offsetMax = (-12, -1), which pulls the rect in by 12 on
    /// the left and right and by 1 on the top and bottom.
    /// </summary>
    public Vector2 inset = new Vector2(12f,1f);

    public void Apply(UIGradient bgGradient, Image outlineImage)
    {
        if (bgGradient != null)
        {
            var backgroundImage = bgGradient.GetComponent<Image>();
            // The background Image is enabled because the card style needs it visible.
            if (backgroundImage != null) backgroundImage.enabled = true;
            bgGradient.m_color1 = tintColor;
            bgGradient.m_color2 = cardColor;
            Inset(bgGradient.transform.AsRectTransform());
        }
        if (outlineImage != null)
        {
            outlineImage.enabled = true;
            outlineImage.color = outlineColor;
            Inset(outlineImage.rectTransform);
        }
    }

    void Inset(RectTransform rect)
    {
        rect.offsetMin = inset;
        rect.offsetMax = -inset;
    }
}
