/*
 * Holds the text keys, format arguments, popup type and per-button colors that describe one popup;
 * each color starts at a preset RGBA value that a caller can overwrite.
 */
using UnityEngine;

public class PopupData
{
    public AppStringKey Title;
    public AppStringKey Description;
    public AppStringKey PrimaryButton;
    public AppStringKey SecondaryButton;
    public AppStringKey DangerButton;
    public AppStringKey DangerButton2;
    public PopupType PopupType;
    public object[] DescriptionParams;
    public object[] TitleParams;

    public Color PrimaryButtonColor = new Color(0.03921569f, 0.3764706f, 0.3294118f, 1f);
    public Color SecondaryButtonColor = new Color(1f, 1f, 1f, 0.05f);
    public Color DangerButtonColor = new Color(0.7176471f, 0.08235294f, 0.07843137f, 1f);
    public Color DangerButton2Color = new Color(0.7176471f, 0.08235294f, 0.07843137f, 1f);
}
