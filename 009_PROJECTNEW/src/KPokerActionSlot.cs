using System;
using _PROJECT_NEW.Scripts.Composition;
using _PROJECT_NEW.Scripts.TableEventHandlers;
using _PROJECT_NEW.Scripts.UnityUtils;
using NorneVel.TableEvents.Model;
using SyteNia;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using VGExtension;
using static Utils.Conversions;

/// <summary>
/// One button in the K-Poker action panel: FOLD / CHECK / CALL / ALLIN / bet / POT.
///
/// Every visible element is derived from the <see cref="KPokerAction"/> that produced it:
///     label  ← fixed localisation key, or the percentage for bets (POT has its own key)
///     value  ← <c>amount</c>
///     enabled ← <c>enabled</c>
///
/// Clicking sends the <c>key</c> back verbatim. The client does not fold the amount in.
/// </summary>
public class KPokerActionSlot : MonoBehaviour
{
    [SerializeField] private Button button;
    [SerializeField] private TextMeshProUGUI label;

    [Tooltip("Amount text. Leave empty for label-only buttons such as Fold and Check.")]
    [SerializeField] private TextMeshProUGUI value;

    [Tooltip("Dims the whole button when the option is not selectable.")]
    [SerializeField] private CanvasGroup canvasGroup;

    private string _actionKey;
    private decimal _amount;
    private IKPokerActionSink _sink;
    private IKPokerFoldGuard _foldGuard;

    public bool IsShowing => button != null && button.gameObject.activeSelf;

    /// <summary>
    /// Listeners follow enable state, so a disabled slot cannot be clicked and adding twice is
    /// avoided.
    /// </summary>
    void OnEnable()
    {
        if (button != null)
        {
            button.onClick.AddListener(OnClicked);
        }
    }

    void OnDisable()
    {
        if (button != null)
        {
            button.onClick.RemoveListener(OnClicked);
        }
    }

    /// <summary>Binds a named button (Fold / Check / Call / All-In) whose label is a fixed localisation key.</summary>
    public void BindNamed(KPokerAction action, IKPokerActionSink sink, IKPokerFoldGuard foldGuard, AppStringKey labelKey)
    {
        if (!BindCommon(action, sink, foldGuard))
        {
            return;
        }

        if (label != null)
        {
            LanguageModule.ClearFromLanguageMap(label);
            label.Translate(labelKey);
        }

        Present(action);
    }

    /// <summary>
    /// Binds a bet row: a pre-defined bet (BET_1..3) or the pot button.
    /// The label is <c>AppStringKey.Common_PotWithoutParamLabel</c> for POT, otherwise the raw percentage number.
    /// </summary>
    public void BindBet(KPokerAction action, IKPokerActionSink sink)
    {
        if (!BindCommon(action, sink, null))
        {
            return;
        }

        if (label != null)
        {
            LanguageModule.ClearFromLanguageMap(label);

            if (KPokerBetKeys.IsPot(action.key))
            {
                label.Translate(AppStringKey.Common_PotWithoutParamLabel);
            }
            else
            {
                // The percentage text is not translated, so the font is set here instead of
                // through Translate.
                LanguageModule.SetTMP_FontAssetForLanguage(label, false);
                // Bet rows show the server percentage as a plain number, for example 50 becomes
                // "50%"; a missing percent shows "0%".
                label.text = $"{action.percent ?? 0}{"%"}";
            }
        }

        Present(action);
    }

    private bool BindCommon(KPokerAction action, IKPokerActionSink sink, IKPokerFoldGuard foldGuard)
    {
        // Without a button or an action the slot is hidden and unbound, so a stale key can never
        // be sent.
        if (button == null || action == null)
        {
            Clear();
            return false;
        }

        _actionKey = action.key;
        // A missing amount is shown and logged as zero.
        _amount = action.amount ?? 0m;
        _sink = sink;
        _foldGuard = foldGuard;
        return true;
    }

    private void Present(KPokerAction action)
    {
        if (value != null)
        {
            value.text = ((double)_amount).TaxonomyNoPrefix(CURRENCY.INTERNATIONAL, true, false, "25%", false);
        }

        // The server's enabled flag is the single source of truth, including for FOLD.
        // A disabled button stays on screen as a dimmed, non-interactable element.
        button.interactable = action.enabled;
        // Disabled options stay visible but dimmed to 40% opacity.
        SetAlpha(action.enabled ? 1f : 0.4f);
        button.gameObject.SetActive(true);
    }

    /// <summary>Hides the button and releases its bindings. Called when the panel clears.</summary>
    public void Clear()
    {
        _actionKey = null;
        _amount = 0m;
        _sink = null;
        _foldGuard = null;

        if (button != null)
        {
            // Leave it reusable for the next panel show.
            button.interactable = true;
            button.gameObject.SetActive(false);
        }

        SetAlpha(1f);

        if (label != null)
        {
            LanguageModule.ClearFromLanguageMap(label);
        }

        if (value != null)
        {
            value.text = string.Empty;
        }
    }

    /// <summary>
    /// Picks the click sound from the action key: fold, check, or bet for everything else.
    /// </summary>
    private static SoundType SoundFor(string key)
    {
        if (KPokerBetKeys.IsFold(key))
        {
            return SoundType.PlayerFoldSound;
        }

        if (KPokerBetKeys.IsCheck(key))
        {
            return SoundType.PlayerCheckSound;
        }

        return SoundType.PlayerBetSound;
    }

    private void SetAlpha(float alpha)
    {
        if (canvasGroup != null)
        {
            canvasGroup.alpha = alpha;
        }
    }

    private void OnClicked()
    {
        // Clicks on a cleared slot are ignored, before any sound plays.
        if (string.IsNullOrEmpty(_actionKey))
        {
            return;
        }

        Scoped.Get<SoundComponent>().PlayAudioClip(SoundFor(_actionKey), true, -1f, false);

        // Fold only asks for confirmation when a guard was bound and Check is open; bet rows are
        // bound with no guard.
        if (KPokerBetKeys.IsFold(_actionKey) && _foldGuard != null && _foldGuard.IsCheckAvailable)
        {
            _foldGuard.ConfirmFold(Send);
            return;
        }

        Send();
    }

    /// <summary>Sends the bound action directly, without the fold confirmation.</summary>
    public void SendFromConfirmation()
    {
        Send();
    }

    private void Send()
    {
        // Copied first so the logged and sent key are the same even if a callback clears the slot.
        var key = _actionKey;

        if (string.IsNullOrEmpty(key))
        {
            return;
        }

        // The key goes out verbatim. The client does not convert 'POT', and does not fold
        // the amount in.
        UserActionHandler.KPokerUserAction(key);
        UnityLogger.Instance.Log($"[User Action] K-Poker: {key} ({_amount})", false);
        // The sink is told only after the action went out, never for an empty key.
        _sink?.OnActionSent();
    }
}
