/*
 * Fills the title and description texts of one top-part slot. A SpecsDescription goes either to
 * the key overload, which translates with format arguments, or to the plain string overload.
 */
using SyteNia;
using UnityEngine;

public class SpecificationItemTopPart : MonoBehaviour
{
    [SerializeField] private TMPro.TMP_Text titleText;
    [SerializeField] private TMPro.TMP_Text descriptionText;

    public void SetDescription(SpecsDescription description)
    {
        if (description.IsKey)
        {
            // Args is null when the description came from the implicit AppStringKey conversion.
            SetDescription(description.Key, description.Args);
            return;
        }

        SetDescription(description.Text);
    }

    public void SetDescription(AppStringKey description, params object[] args)
    {
        LanguageModule.ClearFromLanguageMap(descriptionText);
        LanguageModule.Translate(descriptionText, description, FontStyleKey.Regular, false, args);
    }

    public void SetDescription(string description)
    {
        descriptionText.SetText(description);
    }

    public void SetTitleText(AppStringKey title)
    {
        LanguageModule.Translate(titleText, title);
    }
}
