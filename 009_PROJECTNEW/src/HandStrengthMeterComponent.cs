/*
 * Shows the local player's current poker hand strength as localized text and one or two fill
 * meters, the second for a double-board hand. It also drives an optional prompt that highlights
 * the matching rank row, and at showdown shows a scaled-in list of winning hand names. Initialize
 * sets the prompt and visibility, UpdateData feeds in best hands as they arrive, and
 * ResetDataAndHighlight or HideAndReset clear state between hands. The last single- and
 * double-board string keys are kept in fields so OnLanguageUpdate can re-render the text after a
 * language change. Enable shows the text whenever hand strength is turned on, but turns the meters
 * on only in practice games.
 */
using _PROJECT_NEW.Prefabs.Components.TableEventHandler;
using _PROJECT_NEW.Scripts.UnityUtils;
using DG.Tweening;
using NorneVel.TableEvents.Model;
using SyteNia;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Utils;
using Image = UnityEngine.UI.Image;

public class HandStrengthMeterComponent : MonoBehaviour
{
    [SerializeField] private GameObject handStrengthMeterSingleBoard;
    [SerializeField] private GameObject handStrengthMeterDoubleBoard;
    [SerializeField] private Image handStrengthImageSingleBoard;
    [SerializeField] private Image handStrengthImageDoubleBoard;
    [SerializeField] private TextMeshProUGUI handStrenghtText;
    [SerializeField] private HandStrengthMeterPrompt handStrengthMeterPrompt;
    [SerializeField] private string infoHandStrength;
    [SerializeField] private Button handStrengthMeterButton;
    [SerializeField] private GameObject winnerHandStrengthParent;
    [SerializeField] private TMP_Text winnerHandStrengthText;
    [SerializeField] private Vector3 upPosition;
    [SerializeField] private Vector3 downPosition;
    /// <summary>
    /// this is used to update the padding when winner hand strength is shown
    /// </summary>
    private VerticalLayoutGroup winnerHandStrengthParentLayoutGroup;
    /// <summary>
    /// Last keys rendered, replayed by OnLanguageUpdate; the default value means nothing is shown
    /// for that board.
    /// </summary>
    private AppStringKey singleHandStrengthKey;
    private AppStringKey doubleHandStrengthKey;


    //Start.
    void Start()
    {
        if (winnerHandStrengthParent != null)
        {
            this.winnerHandStrengthParentLayoutGroup = winnerHandStrengthParent.GetComponent<VerticalLayoutGroup>();
        }

        // Static event subscription; the matching removal in OnDestroy keeps the static event from
        // holding a destroyed component.
        LanguageModule.OnLanguageUpdated += OnLanguageUpdate;
    }

    private void OnDestroy()
    {
        LanguageModule.OnLanguageUpdated -= OnLanguageUpdate;
    }

    #region PublicFunctions

    public void Initialize(HandStrengthMeterPrompt _handStrengthMeterPrompt)
    {
        InitializePrompt(_handStrengthMeterPrompt);
        // The table setting decides visibility, and the reset that follows clears any values left
        // from earlier hands.
        if (TableSettingsComponent.CurrentTableSettings.game.showHandsStrength)
        {
            Enable();
        }
        else
        {
            Disable();
        }

        ResetDataAndHighlight();
    }

    public void HideAndReset()
    {
        ResetBoardText();
        ResetSingleBoardMeterFill();
        ResetDoubleBoardMeterFill();
        ToggleSingleBoardMeter(false);
        ToggleDoubleBoardMeter(false);
        handStrengthMeterPrompt?.ResetHighlight();
        handStrengthMeterPrompt?.Hide();
    }

    /// <summary>Enable the hand strength meter, including any relevant components.</summary>
    public void Enable()
    {
        // The text is shown for every game type here, while the meters are turned on only for
        // practice games, the second one only when the hand is double-board.
        ToggleText(true);

        //Special case for practice game
        if (TableDataManager.IsPracticeGame())
        {
            ToggleSingleBoardMeter(true);
            ToggleDoubleBoardMeter(TableDataManager.IsDoubleBoardHand);
        }
    }

    /// <summary>Disable the hand strength meter, including any relevant components.</summary>
    public void Disable()
    {
        ToggleText(false);
        ToggleSingleBoardMeter(false);
        ToggleDoubleBoardMeter(false);
        if (handStrengthMeterPrompt != null)
            handStrengthMeterPrompt.Hide();
    }

    #endregion

    #region HelperFunctions
    //Toggle text.
    void ToggleText(bool value)
    {
        handStrenghtText.gameObject.SetActive(value);
    }

    void ResetSingleBoardMeterFill(bool toggle = false)
    {
        handStrengthImageSingleBoard.fillAmount = 0;
    }

    void ResetDoubleBoardMeterFill(bool toggle = false)
    {
        handStrengthImageDoubleBoard.fillAmount = 0;
    }

    void ResetBoardText()
    {
        // Keys must be cleared here because SetTextSingleBoard(default) only empties the text and
        // leaves the stored key alone; otherwise OnLanguageUpdate would bring old hand names back.
        singleHandStrengthKey = doubleHandStrengthKey = default;
        SetTextSingleBoard(default);
        SetTextDoubleBoard(default);
    }

    public void ResetDataAndHighlight()
    {
        ResetBoardText();
        ResetSingleBoardMeterFill();
        ResetDoubleBoardMeterFill();
        handStrengthMeterPrompt?.ResetHighlight();
        handStrengthMeterPrompt?.Hide();
    }

    //Will update the SingleBoard Text and Double Board text, whichever if available.
    public void UpdateData(HandStrengthBean.UserBestHand singleBoardBestHand, HandStrengthBean.UserBestHand doubleBoardBestHand)
    {
        // The text object's active state is read and passed on to the handlers; a missing text
        // field is logged and treated as inactive.
        bool enable = false;

        if (handStrenghtText != null)
        {
            enable = handStrenghtText.gameObject.activeSelf;
        }
        else
        {
            UnityLogger.Instance.Log("handStrenghtText is null", false);
        }

        // Order matters: the single board sets the text and the double board appends ", name" to
        // it.
        if (singleBoardBestHand != null)
        {
            HandleSingleBoard(singleBoardBestHand, enable);
        }

        if (doubleBoardBestHand != null)
        {
            HandleDoubleBoard(doubleBoardBestHand, enable);
        }

        // Either rank may be null and is passed to the prompt as is.
        var singleBoardHandRank = singleBoardBestHand?.handRank;
        var doubleBoardHandRank = doubleBoardBestHand?.handRank;
        if (handStrengthMeterPrompt)
        {
            handStrengthMeterPrompt.HighlightRow(singleBoardHandRank, doubleBoardHandRank);
        }
    }

    //Normal board or double board.
    void HandleSingleBoard(HandStrengthBean.UserBestHand singleBoardBestHand, bool enable)
    {
        // A null hand clears both boards' text and fill and the prompt highlight, not only the
        // single board.
        if (singleBoardBestHand == null)
        {
            ResetBoardText();
            ResetSingleBoardMeterFill();
            ResetDoubleBoardMeterFill();
            handStrengthMeterPrompt?.ResetHighlight();
            return;
        }

        // The rank is lowercased before lookup, and the meter gets 10 minus the returned ranking:
        // ranking 1 gives value 9 and a fill of 0.2, ranking 9 gives value 1 and a full meter, and
        // ranking 10 gives 0, which empties it.
        var formattedHandStrength = StringUtility.GetFormattedPokerHandStrength(singleBoardBestHand.handRank.ToLower());
        AppStringKey handRank = formattedHandStrength.formatedEnum;
        var numberFromRank = formattedHandStrength.handRanking;
        SetTextSingleBoard(handRank);
        SetSliderSingleBoard(10 - numberFromRank);
    }

    void HandleDoubleBoard(HandStrengthBean.UserBestHand doubleBoardBestHand, bool enable)
    {
        if (doubleBoardBestHand == null)
        {
            SetTextDoubleBoard(default);
            return;
        }

        // The second meter is activated here only when hand strength is enabled for the table and
        // the game is a practice game.
        if (TableSettingsComponent.CurrentTableSettings.game.showHandsStrength && TableDataManager.IsPracticeGame())
        {
            handStrengthMeterDoubleBoard.gameObject.SetActive(true);
        }

        var formattedHandStrength = StringUtility.GetFormattedPokerHandStrength(doubleBoardBestHand.handRank.ToLower());
        AppStringKey handRank = formattedHandStrength.formatedEnum;
        var numberFromRank = formattedHandStrength.handRanking;
        SetTextDoubleBoard(handRank);
        SetSliderDoubleBoard(10 - numberFromRank);
    }

    //Toggle meter.
    void ToggleSingleBoardMeter(bool enable)
    {
        handStrengthMeterSingleBoard.SetActive(enable);
    }

    void ToggleDoubleBoardMeter(bool enable)
    {
        handStrengthMeterDoubleBoard.SetActive(enable);
    }

    private void OnLanguageUpdate()
    {
        SetTextSingleBoard(singleHandStrengthKey);
        SetTextDoubleBoard(doubleHandStrengthKey);
    }

    //Set's the Single Board Hand Rank Text.
    public void SetTextSingleBoard(AppStringKey handRank)
    {
        // A default key empties the text and returns without overwriting the stored key.
        if (handRank == default)
        {
            handStrenghtText.text = "";
            return;
        }
        singleHandStrengthKey = handRank;
        // The font asset is set before the text so glyphs for the current language render.
        LanguageModule.SetTMP_FontAssetForLanguage(handStrenghtText);
        handStrenghtText.text = LanguageModule.GetTranslatedValue(handRank);
    }

    public void SetTextDoubleBoard(AppStringKey handRank)
    {
        // A default key changes nothing, so the text keeps only the single-board name.
        if (handRank == default)
        {
            return;
        }

        doubleHandStrengthKey = handRank;
        LanguageModule.SetTMP_FontAssetForLanguage(handStrenghtText);
        // Appends rather than replaces, so it relies on SetTextSingleBoard having set the text
        // first in the same update, as UpdateData and OnLanguageUpdate both do.
        handStrenghtText.text += $", {LanguageModule.GetTranslatedValue(handRank)}";
    }

    //Set's the Slider value based on input, it's handed reversed as will.
    void SetSliderSingleBoard(int value = -1)
    {
        // Values outside 1 to 10 empty the meter; otherwise fill = 1.1 - 0.1 × value, so value 1
        // gives 1.0 and value 10 gives 0.1.
        if (value <= 0 || value > 10)
        {
            handStrengthImageSingleBoard.fillAmount = 0;
            return;
        }

        float fill = -0.1f * value + 1.1f;
        handStrengthImageSingleBoard.fillAmount = fill;
    }

    //Slider for 2nd board.
    void SetSliderDoubleBoard(int value = -1)
    {
        if (value <= 0 || value > 10)
        {
            handStrengthImageDoubleBoard.fillAmount = 0;
            return;
        }
        // Same mapping as the single-board meter.
        float fill = -0.1f * value + 1.1f;
        handStrengthImageDoubleBoard.fillAmount = fill;
    }
    #endregion

    #region WinnerHandStrength
    /// <summary>
    /// method to show winner hand strength.
    /// This will be active until player press new hand.
    /// </summary>
    public void ShowWinnerHandStrength(string[] handStrengths, int playerSeatIndex, int totalPlayers)
    {
        // An empty array returns before anything is reset, so the current meter state stays.
        if (handStrengths.Length == 0)
            return;

        ResetSingleBoardMeterFill();
        ResetDoubleBoardMeterFill();
        ResetBoardText();
        // Entries are replaced in place with translated names, so the caller's array is changed
        // too.
        handStrengths = GetHandStrengthTextUpdatedArray(handStrengths);

        // With three or more names and a local or top seat, the text uses font size 30 and a top
        // padding of -4; otherwise it uses 33 and 0.
        var isLocalOrTopPlayer = handStrengths.Length >= 3 && GameUtils.IsLocalOrTopPlayer(playerSeatIndex, totalPlayers);
        this.winnerHandStrengthText.fontSize = isLocalOrTopPlayer ? 30 : 33;
        if (this.winnerHandStrengthParentLayoutGroup != null)
        {
            this.winnerHandStrengthParentLayoutGroup.padding.top = isLocalOrTopPlayer ? -4 : 0;
            // Applies the new padding right away instead of waiting for the next layout pass.
            this.winnerHandStrengthParentLayoutGroup.SetLayoutVertical();
        }
        else
        {
            UnityLogger.Instance.Log("HandStrengthMeterComponent/ShowWinnerHandStrength> winnerHandStrengthParentLayoutGroup is null", false);
        }

        LanguageModule.SetTMP_FontAssetForLanguage(winnerHandStrengthText);
        winnerHandStrengthText.text = string.Join('\n', handStrengths);
        winnerHandStrengthParent.SetActive(true);
        // Animates only if the parent is not already at scale one; HideWinnerHandStrength leaves
        // it at zero.
        winnerHandStrengthParent.transform.DOScale(Vector3.one, AnimConstants.easeInSpeed).SetEase(Ease.Linear);
    }

    /// <summary>
    /// method to hide winner hand strength.
    /// </summary>
    public void HideWinnerHandStrength()
    {
        // The parent is scaled to zero first and deactivated only once the tween completes.
        winnerHandStrengthParent.transform.DOScale(Vector3.zero, AnimConstants.easeInSpeed).SetEase(Ease.Linear).OnComplete(() =>
        {
            winnerHandStrengthParent.SetActive(false);
        });
    }

    /// <summary>
    /// method to get translated hand strength texts.
    /// </summary>
    private string[] GetHandStrengthTextUpdatedArray(string[] handStrengths)
    {
        int count = handStrengths.Length;
        for (int i = 0; i < count; i++)
        {
            // Each entry is looked up as given, without the lowercasing used in HandleSingleBoard.
            AppStringKey data = StringUtility.GetFormattedPokerHandStrength(handStrengths[i]).formatedEnum;
            handStrengths[i] = LanguageModule.GetTranslatedValue(data);
        }
        return handStrengths;
    }
    #endregion

    #region HandStrengthPromptConfigureFunctions

    /// <summary>Basic setup of the hand strength prompt based on passed reference.</summary>
    private void InitializePrompt(HandStrengthMeterPrompt prompt)
    {
        // Replaces the serialized prompt; a null argument leaves the component without one, and
        // the later prompt calls check for that.
        handStrengthMeterPrompt = prompt;
        handStrengthMeterPrompt?.ResetHighlight();
        handStrengthMeterPrompt?.Hide();
    }

    /// <summary>Show the hand strength meter prompt when the info button button is clicked.</summary>
    public void ShowPrompt()
    {
        var singleBoardMeterEnabled = handStrengthMeterSingleBoard.activeSelf;
        var doubleBoardMeterEnabled = handStrengthMeterDoubleBoard.activeSelf;
        bool anyHandStrengthTextAvailable = !String.IsNullOrEmpty(handStrenghtText.text);
        // The prompt opens only if a meter is active or there is hand text to explain.
        if (handStrengthMeterPrompt && (singleBoardMeterEnabled || doubleBoardMeterEnabled || anyHandStrengthTextAvailable))
        {
            handStrengthMeterPrompt.Show();
        }
    }
    #endregion
}
