/*
 * Presents a set of offered poker actions on fixed button slots. Show stores the list and renders
 * it. Render sorts bet options into the top row and binds fold, check, call and all-in to their
 * own slots. Hide and OnActionSent clear every slot and deactivate the panel. While active, the
 * panel re-renders from the stored list on each stack change. Fold goes through a KPokerFoldGuard
 * that can ask whether check is showing and send check through the check slot.
 */
using System.Collections.Generic;
using NorneVel.TableEvents.Model;
using UnityEngine;
using _PROJECT_NEW.Scripts.UnityUtils;

public class KPokerActionPanel : MonoBehaviour, IKPokerActionSink
{
    [Tooltip("Top row, filled left to right with the bet options sorted by ascending percent.")]
    [SerializeField] private KPokerActionSlot[] betSlots;
    [SerializeField] private KPokerActionSlot foldSlot;
    [SerializeField] private KPokerActionSlot checkSlot;
    [SerializeField] private KPokerActionSlot callSlot;
    [SerializeField] private KPokerActionSlot allInSlot;

    [Tooltip("Button art for the fold confirmation, which offers Fold and Check side by side.")]
    [SerializeField] private Sprite foldButtonSprite;
    [SerializeField] private Sprite checkButtonSprite;

    private readonly List<KPokerAction> _betActions = new List<KPokerAction>();
    private List<KPokerAction> _actions;
    /// <summary>
    /// Built once in Awake with callbacks into this panel; only the fold slot receives it.
    /// </summary>
    private KPokerFoldGuard _foldGuard;

    private void Awake()
    {
        _foldGuard = new KPokerFoldGuard(IsCheckShowing, SendCheck, foldButtonSprite, checkButtonSprite);
        // Starts hidden; Show is what activates it.
        gameObject.SetActive(false);
    }

    private void OnEnable()
    {
        // Subscribed only while enabled, so a hidden panel ignores stack changes.
        AppLevelEvents.OnStackChange += ConvertStacks;
    }

    private void OnDisable()
    {
        AppLevelEvents.OnStackChange -= ConvertStacks;
    }

    /// <summary>
    /// Shows the panel and presents the given offered actions.
    /// </summary>
    public void Show(List<KPokerAction> actions)
    {
        // The list reference is kept and read again on every stack change, so changes the caller
        // makes to it appear on the next render.
        _actions = actions;
        Render();
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        _actions = null;
        // Any pending fold confirmation is cancelled before the slots are cleared.
        _foldGuard?.Cancel();

        if (betSlots != null)
        {
            foreach (var slot in betSlots)
            {
                if (slot != null) slot.Clear();
            }
        }
        ClearSlot(foldSlot);
        ClearSlot(checkSlot);
        ClearSlot(callSlot);
        ClearSlot(allInSlot);

        gameObject.SetActive(false);
    }

    public void OnActionSent()
    {
        Hide();
    }

    private void ConvertStacks()
    {
        if (_actions == null) return;
        Render();
    }

    private void Render()
    {
        if (_actions == null) return;

        _betActions.Clear();
        KPokerAction foldAction = null;
        KPokerAction checkAction = null;
        KPokerAction callAction = null;
        KPokerAction allInAction = null;

        // Flag tokens and anything unrecognized are not actions in this panel and are dropped.
        foreach (var action in _actions)
        {
            if (action == null) continue;

            // The tests run in this order, so a key matched by more than one test goes to the
            // first one. If two actions fall in the same named category, the later one in the list
            // wins; bets are all kept.
            if (KPokerBetKeys.IsBet(action.key))
            {
                _betActions.Add(action);
            }
            else if (KPokerBetKeys.IsFold(action.key))
            {
                foldAction = action;
            }
            else if (KPokerBetKeys.IsCheck(action.key))
            {
                checkAction = action;
            }
            else if (KPokerBetKeys.IsCall(action.key))
            {
                callAction = action;
            }
            else if (KPokerBetKeys.IsAllIn(action.key))
            {
                allInAction = action;
            }
        }

        // Missing percents sort as 0, so percents 100, 33 and none become none, 33, 100. List.Sort
        // is not stable, so equal percents may come out in any order.
        _betActions.Sort((left, right) => (left.percent ?? 0).CompareTo(right.percent ?? 0));

        int betSlotCount = betSlots?.Length ?? 0;
        for (int i = 0; i < betSlotCount; i++)
        {
            var slot = betSlots[i];
            if (slot == null) continue;

            // Surplus slots are cleared and surplus bets are dropped; for example, percents 50,
            // 100 and 33 with two slots show 33 and 50 and drop 100.
            if (i < _betActions.Count)
            {
                slot.BindBet(_betActions[i], this);
            }
            else
            {
                slot.Clear();
            }
        }

        // A missing action leaves its slot empty rather than substituting another action, so
        // the layout is stable and the player cannot be shown an action they do not hold.
        Bind(foldSlot, foldAction, _foldGuard, AppStringKey.Common_FoldLabel);
        Bind(checkSlot, checkAction, null, AppStringKey.Common_CheckLabel);
        Bind(callSlot, callAction, null, AppStringKey.Common_CallLabel);
        Bind(allInSlot, allInAction, null, AppStringKey.Common_AllInLabel);

        // More bet options than slots would mean some options are unreachable; surface it
        // rather than dropping silently.
        if (_betActions.Count > betSlotCount)
        {
            UnityLogger.Instance.Log($"[K-Poker] {_betActions.Count} bet options received but only {betSlotCount} bet slots exist; extras dropped.");
        }
    }

    private void Bind(KPokerActionSlot slot, KPokerAction action, IKPokerFoldGuard foldGuard, AppStringKey labelKey)
    {
        if (slot == null) return;

        if (action == null)
        {
            slot.Clear();
            return;
        }

        slot.BindNamed(action, this, foldGuard, labelKey);
    }

    private static void ClearSlot(KPokerActionSlot slot)
    {
        if (slot != null) slot.Clear();
    }

    private bool IsCheckShowing()
    {
        // Passed to the fold guard so it can tell whether check is currently offered.
        return checkSlot != null && checkSlot.IsShowing;
    }

    private void SendCheck()
    {
        // Lets the fold guard send check through the check slot's confirmation path.
        if (checkSlot != null) checkSlot.SendFromConfirmation();
    }
}
