/*
 * Collects application-wide event hooks as static delegates, so table, tournament and lobby code
 * can signal each other without holding references to one another: a publisher invokes a hook and
 * every handler attached with += runs. No logic lives here; the members are global state shared by
 * the whole app domain. Because the hooks are static, a handler that is never removed with -=
 * keeps its target object reachable, so listeners pair attach and detach, as TableThemeListener
 * does in Awake and OnDestroy.
 */
using System;
using System.Collections.Generic;
using NorneVel.TableEvents.Model;
using NorneVel.TableEvents.Utils;
using NorneVel.TableEvents.Enums;
using NorneVel.TourneyLobbyEvents.Model;
using UnityEngine;

/// <summary>
/// Every hook starts out null until a first handler is attached, and invoking a null delegate
/// throws, so publishers must check for null before invoking.
/// </summary>
public static class AppLevelEvents
{
    public static Action OnTableCenterActivity;
    public static Action OnTableReset;
    public static Action OnTableSceneReloading;
    public static Action<Sprite> OnChangeTotalPotIcon;
    public static Action OnCurrentPlayerLeaveTable;
    public static Action<bool> OnToggleSplashThePotAction;
    public static Action<bool> OnToggleSplashHistoryAction;
    public static Action<string> OnSplashHistoryDataResponseRecvAction;
    public static Action<bool> OnSplashPotIllusionAnimAction;
    public static Action OnSplashPotAmountUIAnimAction;
    public static Action OnSplashAnimStart;
    public static Action OnSplashAnimEnd;
    public static Action<BombThePotBean> OnBombThePotInit;
    public static Action<string> OnCardHighlight;
    public static Action<List<Card>> OnSuperHoldemCardHighlight;
    
    public static Action OnStackChange;
    /// <summary>
    /// Some hooks are fields and some are auto-properties; both accept += and -=, and a plain =
    /// assignment from any code replaces every handler already attached.
    /// </summary>
    public static Action<SkillScoreBulkDataImplementation> SkillScoreBulkDataLoadedCallback { get; set; }
    public static Action<PlayerBountyInfoBean> OnBountyWin { get; set; }
    public static Action<EliminationDetails> OnBountyLoss { get; set; }
    public static Action<UserTurnBean> OnUserTurn { get; set; }
    public static Action OnHideActionButtonPanel { get; set; }
    public static Action<JoinWaitListBean> OnWaitListStatus { get; set; }
    public static Action<MessageBean> OnTableMessage { get; set; }
    public static Action<RoomPropertiesBean> OnRoomProperties { get; set; }
    public static Action<ReserveSeatBean> OnReserveSeat { get; set; }

    public static Action<MysteryBountyDistributionBean> OnMysteryBountyDistribution { get; set; }
    public static Action<TournamentMessageBean> OnSpecialBountyAlert { get; set; }
    public static Action<DynamicLobbyDataBean> OnMysteryBountyLobbyData { get; set; }
   
    public static Action<MysteryBountyDistributionBean> MysteryBountyStarted { get; set; }
    public static Action<BountyWinnerBean> MysteryBountyElimination { get; set; }
    public static Action<TournamentMessageBean> MysteryBountyReconnectionNotification { get; set; }
    public static Action<TournamentBreakBean> TournamentBreak { get; set; }
    public static Action<bool, HoleCardsBean> HoleCardsDealt { get; set; }
    public static Action<DynamicRakeConfigType> OnReceivedDynamicRakeConfigType { get; set; }
    public static Action<PopupHandlerType> ShowPopupType;
    public static Action<SqueezeOfferBean> OnRiverSqueezeOffer { get; set; }
    public static Action<SqueezeRevealBean> OnRiverSqueezeReveal { get; set; }
    public static Action<CashFeatureType, bool> ShowRedDotIndicatorOnNewCashFeatureIntroduce;
    public static Action OnNewCashFeatureIntroductionFinish;
}
