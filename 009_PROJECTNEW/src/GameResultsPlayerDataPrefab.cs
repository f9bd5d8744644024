/*
 * Renders one row of the game results: player name, buy-in, profit and an optional note about
 * offloaded chips and splash winnings. SetData caches the buy-in and profit amounts and builds
 * colour-tagged, font-weighted texts, with the logged-in user highlighted in yellow. While the row
 * is enabled, a stack-change event makes ConvertStacks reformat the two amounts from the cached
 * values.
 */
using _PROJECT_NEW.Scripts;
using SyteNia;
using TMPro;
using UnityEngine;
using Utils;
using VGExtension;

public class GameResultsPlayerDataPrefab : MonoBehaviour
{
    [SerializeField]
    TMP_Text userNameText;
    [SerializeField]
    TMP_Text buyInText;
    [SerializeField]
    TMP_Text winningsText;
    [SerializeField]
    TMP_Text offloadedChipsText;
    [SerializeField] GameObject underLine;
    [SerializeField]
    bool showSplashAmount = true;
    [SerializeField] private TMP_FontAsset Font600;
    [SerializeField] private TMP_FontAsset Font500;

    string yellow = ColorConstants.yellow;
    string red = ColorConstants.red;
    string green = ColorConstants.green;
    string white = ColorConstants.white;

    /// <summary>
    /// Cached by SetData so ConvertStacks can reformat them without the original data.
    /// </summary>
    double _buyInAmount;
    double _winningAmount;

    private void OnEnable()
    {
        AppLevelEvents.OnStackChange += ConvertStacks;
    }

    private void OnDisable()
    {
        AppLevelEvents.OnStackChange -= ConvertStacks;
    }

    private void ConvertStacks()
    {
        buyInText.text = _buyInAmount.Taxonomy(Conversions.CURRENCY.INTERNATIONAL, true);

        // Negative amounts are shown as formatted; zero and positive amounts get a leading "+".
        if (_winningAmount < 0)
        {
            winningsText.text = _winningAmount.Taxonomy(Conversions.CURRENCY.INTERNATIONAL, true);
        }
        else
        {
            winningsText.text = $"+{_winningAmount.Taxonomy(Conversions.CURRENCY.INTERNATIONAL, true)}";
        }
    }

    public void SetData(string userName, double buyIn, double winnings, double chipsOffloaded, double splashWinAmount = 0)
    {
        _buyInAmount = buyIn;
        _winningAmount = winnings;

        userNameText.text = userName;
        buyInText.text = _buyInAmount.Taxonomy(Conversions.CURRENCY.INTERNATIONAL, true);
        // Hidden first, so a reused pooled row does not keep a note from earlier data.
        offloadedChipsText.gameObject.SetActive(false);
        if (!showSplashAmount)
        {
            splashWinAmount = 0;
        }
        // A missing config or flag counts as off, so offloaded chips are shown only when the flag
        // is explicitly true.
        if (TableDataManager.AppStaticConfig?.ChipsOffloadConfig?.ShowOffloadedChipsInGameResults != true)
        {
            chipsOffloaded = 0;
        }
        // Example: 30 offloaded and 12 splash give "(30 <Offloaded> + 12 <splash name>)"; with one
        // amount only that part appears; with neither, the note stays hidden.
        if (splashWinAmount > 0 && chipsOffloaded > 0)
        {
            offloadedChipsText.gameObject.SetActive(true);
            offloadedChipsText.SetText($"({chipsOffloaded.Taxonomy(Conversions.CURRENCY.INTERNATIONAL, true)} {LanguageModule.GetTranslatedValue(AppStringKey.GameResultDrawer_GameResultTab_Offloaded) } + {splashWinAmount.Taxonomy(Conversions.CURRENCY.INTERNATIONAL, true)} {LanguageModule.GetTranslatedValue(AppStringKey.AppStaticConfig_SplashThePotConfig_TableSpecInfo_FeatureName)})");
            LanguageModule.SetTMP_FontAssetForLanguage(offloadedChipsText);
        }
        else if (chipsOffloaded > 0)
        {
            offloadedChipsText.gameObject.SetActive(true);
            offloadedChipsText.SetText($"({chipsOffloaded.Taxonomy(Conversions.CURRENCY.INTERNATIONAL, true)} {LanguageModule.GetTranslatedValue(AppStringKey.GameResultDrawer_GameResultTab_Offloaded)})");
            LanguageModule.SetTMP_FontAssetForLanguage(offloadedChipsText);
        }
        else if (splashWinAmount > 0)
        {
            offloadedChipsText.gameObject.SetActive(true);
            offloadedChipsText.SetText($"({splashWinAmount.Taxonomy(Conversions.CURRENCY.INTERNATIONAL, true)} {LanguageModule.GetTranslatedValue(AppStringKey.AppStaticConfig_SplashThePotConfig_TableSpecInfo_FeatureName)})");
            LanguageModule.SetTMP_FontAssetForLanguage(offloadedChipsText);
        }

        var isLoggedUser = userName == TableDataManager.UserName;
        if (isLoggedUser)
        {
            buyInText.font = Font600;
            userNameText.font = Font600;
        }
        else
        {
            buyInText.font = Font500;
            userNameText.font = Font500;
        }

        // Zero profit is shown without "+", and for other players in red, like a loss. For
        // example, 120 becomes "+120" in green for another player, and in yellow for the logged-in
        // user.
        if (winnings <= 0)
        {
            winningsText.text = _winningAmount.Taxonomy(Conversions.CURRENCY.INTERNATIONAL, true);

            winningsText.text = isLoggedUser ? $"<color={yellow}>{winningsText.text}</color>" : $"<color={red}>{winningsText.text}</color>";
        }
        else
        {
            winningsText.text = $"+{_winningAmount.Taxonomy(Conversions.CURRENCY.INTERNATIONAL, true)}";

            winningsText.text = isLoggedUser ? $"<color={yellow}>{winningsText.text}</color>" : $"<color={green}>{winningsText.text}</color>";
        }

        // The name and buy-in texts are wrapped in colour tags after formatting, so the tags
        // enclose the finished strings.
        if (isLoggedUser)
        {
            userNameText.text = $"<color={yellow}>{userName}</color>";
            buyInText.text = $"<color={yellow}>{buyInText.text}</color>";
        }
        else
        {
            userNameText.text = $"<color={white}>{userName}</color>";
            buyInText.text = $"<color={white}>{buyInText.text}</color>";
        }
    }

    public void ToggleUnderline(bool toggle)
    {
        underLine.SetActive(toggle);
    }

    string FormatDecimal(decimal value)
    {
        string s = value.ToString("0.##");
        if (s.EndsWith(".00"))
        {
            s = s.Substring(0, s.Length - 3);
        }

        return s;
    }
}
