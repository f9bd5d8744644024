/*
 * Serializable text style of a font size plus optional word and line spacing, where NaN marks a
 * spacing as unset.
 */
using System;

[Serializable]
public struct LocaleTextStyle {
    public const float NoValue = float.NaN;
    public float fontSize;
    public float wordSpacing;
    public float lineSpacing;
    public bool HasWordSpacing => !float.IsNaN(wordSpacing);
    public bool HasLineSpacing => !float.IsNaN(lineSpacing);
    /// <summary>
    /// Spacings left out default to NaN, so both Has checks read false.
    /// </summary>
    public LocaleTextStyle(float fontSize, float wordSpacing = NoValue, float lineSpacing = NoValue) {
        this.fontSize = fontSize;
        this.wordSpacing = wordSpacing;
        this.lineSpacing = lineSpacing;
    }
}
