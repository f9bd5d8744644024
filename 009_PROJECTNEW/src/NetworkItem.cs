/*
 * One row of a latency quality table. UpdateNetworkItem parses four style colors from a quality
 * config entry, translates its label, shows min and max in milliseconds, stores the numeric range,
 * and finally calls Init to apply the colors. Toggle switches the row between its active and
 * normal colors. Before UpdateNetworkItem runs, every color field holds default(Color), which is
 * fully transparent.
 */
using SyteNia;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class NetworkItem : MonoBehaviour
{
    [SerializeField] private TMP_Text minText, maxText;
    /// <summary>
    /// Latency bounds in ms from the config. A missing max becomes Int32.MaxValue, so the range has
    /// no upper limit.
    /// </summary>
    public int minLatency, maxLatency;

    public void Toggle(bool isOn) 
    {
        if (isOn)
        {
            border.color = activeBorderColor;
            bg.color = activeBackgroundColor;
        }
        else
        {
            border.color = borderColor;
            bg.color = Color.clear;
        }
    }

    #region Inspector_Vars
    private Color categoryColor;
    private Color borderColor;
    private Color activeBorderColor;
    private Color activeBackgroundColor;
    private Color textColor;
    [SerializeField] private TMP_Text categoryText;
    [SerializeField] private Image bg, border;
    #endregion

    [SerializeField]
    private AppStringKey statusStringKey;

    /// <summary>
    /// Returns the displayed label, already translated, in upper case.
    /// </summary>
    public string GetCategoryText()
    {
        return categoryText.text.ToUpper();
    }

    public void UpdateNetworkItem(_PROJECT_NEW.Scripts.State.AppStaticConfig.QualityConfig networkStatus)
    {
        SetCategoryColor(networkStatus.BenchmarkRowStyle.CategoryColor);

        SetBorderColor(networkStatus.BenchmarkRowStyle.BorderColor);

        SetActiveBorderColor(networkStatus.BenchmarkRowStyle.ActiveBorderColor);

        SetActiveBackgroundColor(networkStatus.BenchmarkRowStyle.ActiveBackgroundColor);

        SetQuality(networkStatus.Label);

        SetMinMax(networkStatus.Min, networkStatus.Max);

        minLatency = networkStatus.Min;
        maxLatency = networkStatus.Max != null ? (int)networkStatus.Max : Int32.MaxValue;

        // Init runs last so that it applies the colors parsed above. It also translates the label
        // again with whatever key SetQuality left in statusStringKey.
        Init();
    }

    void Init()
    {
        categoryText.color = categoryColor;
        LanguageModule.Translate(categoryText, statusStringKey, FontStyleKey.CommonT);
        border.color = borderColor;
    }

    public void SetQuality(string quality)
    {
        AppStringKey stringKey;
        // An unrecognised quality label keeps the previous or inspector-set key and leaves the
        // text untouched.
        if (!LanguageModule.TryGetAppStringKey(Utils.StringUtility.GetAppStaticKey(quality), out stringKey))
        {
            return;
        }
        statusStringKey = stringKey;
        LanguageModule.Translate(categoryText, statusStringKey, FontStyleKey.CommonT);
    }

    /// <summary>
    /// Example: min 50 with max null shows "50ms" and "Above", while max 100 shows "100ms".
    /// </summary>
    public void SetMinMax(int min, int? max)
    {
        minText.SetText("{0}ms", min);
        if (max != null)
        {
            maxText.SetText("{0}ms", (int)max);
        }
        else
        {
            maxText.text = "Above";
        }
    }

    public void SetCategoryColor(string colorString)
    {
        Color color;

        // Strings that ColorUtility cannot parse fall back to white. The other three color setters
        // follow the same rule.
        categoryColor = ColorUtility.TryParseHtmlString(colorString, out color) ? color : Color.white;
    }

    public void SetBorderColor(string colorString)
    {
        Color color;

        borderColor = ColorUtility.TryParseHtmlString(colorString, out color) ? color : Color.white;
    }

    public void SetActiveBorderColor(string colorString)
    {
        Color color;

        activeBorderColor = ColorUtility.TryParseHtmlString(colorString, out color) ? color : Color.white;
    }

    public void SetActiveBackgroundColor(string colorString)
    {
        Color color;

        activeBackgroundColor = ColorUtility.TryParseHtmlString(colorString, out color) ? color : Color.white;
    }

}
