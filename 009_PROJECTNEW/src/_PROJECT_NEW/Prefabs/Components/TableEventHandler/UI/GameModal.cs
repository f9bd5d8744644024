/*
 * Routes table events to the modals, overlays and state stores that show them. Seat reservations,
 * top-ups and wait-list requests first pass a responsible-gaming check, then go to the transaction
 * modal's static callbacks. Results and chat go to overlays. Room properties become a table
 * specification with one entry per feature, each built by CreateFeatureSpecification. The
 * splash-the-pot entry is handled on its own: it is rebuilt whenever the app-level toggle event
 * fires, which this component listens to only while enabled, and it is stored through SetSplash.
 * The chip and auto-buy-out handlers write straight into GameState.
 */
using System;
using _PROJECT_NEW.Scripts.Composition;
using _PROJECT_NEW.Scripts.LobbyUtils;
using _PROJECT_NEW.Scripts.Models;
using _PROJECT_NEW.Scripts.TableEventHandlers;
using ElveFen.Overlays;
using NorneVel.TableEvents.Model;
using NorneVel.TableEvents.Enums;
using UnityEngine;
using static Utils.Conversions;
using VGExtension;

namespace _PROJECT_NEW.Prefabs.Components.TableEventHandler.UI
{
    /// <summary>
    /// Holds no table data of its own beyond the serialized players reference. Every handler reads
    /// TableDataManager, GameState or TableScope at call time, so results depend on whatever those
    /// hold when the event arrives.
    /// </summary>
    public class GameModal : GenericMonoSingleton<GameModal>
    {
        /// <summary>
        /// Used only by ShowChatMessage, to find the seat that should show a chat bubble.
        /// </summary>
        [SerializeField] private PlayersComponent playersComponent;

        /// <summary>
        /// Resolved through TableScope on every access rather than cached. It serves only as the
        /// legacy source when the GameResults overlay is opened or looked up.
        /// </summary>
        private GameResultsPanelComponent GameResultsPanel => TableScope.Require<GameResultsPanelComponent>();

        /// <summary>
        /// Values are forwarded unchanged to TitlebarFallbackMenu.ShowMenu. None and Lobby come
        /// after Options, so inserting a member earlier would shift their underlying integer
        /// values.
        /// </summary>
        public enum MenuType
        {
            Settings,
            Layout,
            Options,
            None,
            Lobby,
        }

        /// <summary>
        /// Compared case-insensitively in ShowChatMessage, so a sender of "you" or "YOU" also
        /// counts as the local player.
        /// </summary>
        private const string _you = "You";

        /// <summary>
        /// Paired with the unsubscribe in OnDisable, so a disabled modal never rebuilds the splash
        /// entry. Dropping the unsubscribe would add a second handler each time the object is
        /// re-enabled.
        /// </summary>
        private void OnEnable()
        {
            AppLevelEvents.OnToggleSplashThePotAction += ToggleSplashFeatureInTableSpecs;
        }

        private void OnDisable()
        {
            AppLevelEvents.OnToggleSplashThePotAction -= ToggleSplashFeatureInTableSpecs;
        }

        /// <summary>
        /// Only the danger button is wired, and it just hides the popup. The primary button is
        /// turned off through primaryButtonState false, so dismissing does nothing more.
        /// </summary>
        public void RestrictInvalidCGWCUser()
        {
            PopupManager.ShowPopUp(
                PopupManager.GetCGWCPopupData(),
                dangerButtonHandler: () => { PopupManager.HidePopUp(); },
                primaryButtonState: false);
        }

        public void ShowTableMenu(MenuType type)
        {
            // The ?. means a null from Require skips the call instead of throwing.
            TableScope.Require<TitlebarFallbackMenu>()?.ShowMenu(type);
        }

        public void ShowBuyInModal(ReserveSeatBean reserveSeatBean)
        {
            // The reservation's error code goes to the responsible-gaming check. A true result
            // ends the method before any seat is taken or modal shown.
            if (GenericMonoSingleton<ScriptReferenceManager>.Instance.ResponsibleGamingManager
                .CheckResponsibleGaming(reserveSeatBean.errorCode)) return;

            // In all-in-or-fold, a balance at or above the max buy-in seats the player at once
            // with the max buy-in, skipping the dialog. With a max of 100 and a balance of 150,
            // TakeSeat receives 100.
            if (TableDataManager.IsAllInFold() && reserveSeatBean.balance >= TableDataManager.MaxBuyIn)
            {
                // TakeSeat takes a decimal, so MaxBuyIn is cast. Because of the return below,
                // TransactionModalComponent never sees this reservation.
                TakeSeatHandler.TakeSeat(reserveSeatBean.seatId, (decimal)TableDataManager.MaxBuyIn);
                LobbyTrackEventManager.SeatSelected();
                return;
            }

            // Invoked without ?., so onShowBuyinModal must already have a listener when a
            // reservation reaches this line.
            TransactionModalComponent.onShowBuyinModal.Invoke(reserveSeatBean);
        }

        public void HandleTakeSeatResponse(TakeSeatBean takeSeatBean)
        {
            if (GenericMonoSingleton<ScriptReferenceManager>.Instance.ResponsibleGamingManager
                .CheckResponsibleGaming(takeSeatBean.errorCode)) return;
            // Unlike the buy-in path, a missing listener is tolerated here through ?.
            TransactionModalComponent.onHandleTakeSeatResponse?.Invoke(takeSeatBean);
        }

        public void ShowTopUpModal(TopUpLoadBean topUpLoadBean)
        {
            // A top-up has no server error code, so the check receives 0.
            if (GenericMonoSingleton<ScriptReferenceManager>.Instance.ResponsibleGamingManager
                .CheckResponsibleGaming(0)) return;

            // Tracked only after the check passes, so blocked top-up clicks are not recorded.
            LobbyTrackEventManager.TopUpIconClicked();
            TransactionModalComponent.onShowTopupModal.Invoke(topUpLoadBean);
        }

        public void ShowWaitListBuyInModal(UserBalanceBean userBalanceBean)
        {
            if (GenericMonoSingleton<ScriptReferenceManager>.Instance.ResponsibleGamingManager
                .CheckResponsibleGaming(0)) return;

            // Like the buy-in callback, onShowWaitlistModal is invoked without ?. and needs a
            // listener.
            TransactionModalComponent.onShowWaitlistModal.Invoke(userBalanceBean);
        }

        public void ShowProfitLossData(UserProfitLossBean userProfitLossBean)
        {
            // The data is applied in onReady, so Show runs only once a panel instance exists,
            // whether it comes from the overlay system or from the legacy GameResultsPanel.
            OverlayAccess.Open(
                UIOverlayName.GameResults,
                legacy: () => GameResultsPanel,
                onReady: panel => panel.Show(userProfitLossBean));
        }

        public void HideResultsPanel()
        {
            // A panel is hidden only if TryGet finds one; nothing is opened just to hide it.
            if (OverlayAccess.TryGet(UIOverlayName.GameResults, () => GameResultsPanel, out var panel))
                panel.Hide(false);
        }

        public void SetTableSpecification(RoomPropertiesBean roomProperties)
        {
            // A null payload returns early and leaves the previous specification in
            // TableSpecificationState untouched.
            if (roomProperties == null) return;

            // Both flags come from TableDataManager rather than roomProperties, so they reflect
            // its state at call time.
            var offloadChipsEnabled = TableDataManager.IsOffloadChipsEnabled();
            var dynamicRakeBattleCapEnabled = TableDataManager.IsDynamicRakeBattleCapEnabled();

            // Each property is one SpecsInfoData. Nullable flags default to false via ?? default,
            // but KPoker falls back to TableDataManager.IsKPoker. RIT counts as enabled for
            // RunItTwice, RunItTwicePlusOne or any non-null interactiveRitTime. For example,
            // antiBankingTime 30 gives an enabled entry with a "30 mins" row, while 0 gives a
            // disabled entry with an empty row. Offload shows the AOF or cash-game threshold, with
            // a double? cast giving both branches one type. A missing VPIP percentage or hand
            // count renders as "0%" and 0.
            var tableSpecification = new TableSpecification
            {
                AntiBanking = CreateFeatureSpecification(
                    AppStringKey.AppStaticConfig_AntibankingConfig_TableSpecInfo_FeatureName,
                    roomProperties.antiBankingTime > 0,
                    AppStringKey.AppStaticConfig_AntibankingConfig_TableSpecInfo_DescriptionText,
                    new SpecsTopPartLayout
                    {
                        Title = AppStringKey.AppStaticConfig_AntibankingConfig_TableSpecInfo_TimeText,
                        Description = roomProperties.antiBankingTime > 0
                            ? $"{roomProperties.antiBankingTime} mins"
                            : string.Empty
                    }),

                CGWC = CreateFeatureSpecification(
                    AppStringKey.AppStaticConfig_Cgwc_TableSpecInfo_FeatureName,
                    roomProperties.restrictedTableData?.isCgwc ?? default,
                    AppStringKey.AppStaticConfig_Cgwc_TableSpecInfo_DescriptionText),

                RIT = CreateFeatureSpecification(
                    AppStringKey.AppStaticConfig_RitMultipleTimes_TableSpecInfo_FeatureName,
                    roomProperties.runId == InteractiveRITOption.RunItTwice ||
                    roomProperties.interactiveRitTime != null ||
                    roomProperties.runId == InteractiveRITOption.RunItTwicePlusOne,
                    AppStringKey.AppStaticConfig_RitMultipleTimes_TableSpecInfo_InteractiveRITStartDescription,
                    new SpecsTopPartLayout
                    {
                        Title = AppStringKey.AppStaticConfig_RitMultipleTimes_TableSpecInfo_TableTypeText,
                        Description = TableDataManager.RitTableType()
                    },
                    new SpecsTopPartLayout
                    {
                        Title = AppStringKey.AppStaticConfig_EvcashoutConfig_TableSpecInfo_MinimumPotText,
                        Description = TableDataManager.IsInteractiveRIT()
                            ? $"{(float)TableDataManager.GetMinPotRitBB()}BB"
                            : string.Empty
                    },
                    new SpecsTopPartLayout
                    {
                        Title = AppStringKey.AppStaticConfig_EvcashoutConfig_TableSpecInfo_UpperThresholdText,
                        Description = TableDataManager.IsInteractiveRIT()
                            ? $"{(float)TableDataManager.GetUpperThresholdPotRITBB()}BB"
                            : string.Empty
                    }),

                Offload = CreateFeatureSpecification(
                    AppStringKey.AppStaticConfig_ChipsOffloadConfig_TableSpecInfo_FeatureName,
                    offloadChipsEnabled,
                    AppStringKey.AppStaticConfig_ChipsOffloadConfig_TableSpecInfo_DescriptionText,
                    new SpecsTopPartLayout
                    {
                        Title = AppStringKey.AppStaticConfig_ChipsOffloadConfig_TableSpecInfo_WinTransferLimits,
                        Description =
                            $"{(TableDataManager.IsAllInFold() ? (double?)TableDataManager.OffloadingChipsThresholdValueInBBAOF : TableDataManager.OffloadingChipsThresholdValueInBBCashGame)}BB"
                    }),

                MustShow = CreateFeatureSpecification(
                    AppStringKey.AppStaticConfig_MustShowConfig_TableSpecInfo_FeatureName,
                    roomProperties.isMustShowEnabled ?? default,
                    AppStringKey.AppStaticConfig_MustShowConfig_TableSpecInfo_DescriptionText),

                Ante = CreateFeatureSpecification(
                    AppStringKey.AppStaticConfig_AnteConfig_TableSpecInfo_FeatureName,
                    roomProperties.ante > 0,
                    AppStringKey.EmptyHolder,
                    new SpecsTopPartLayout
                    {
                        Title = AppStringKey.AppStaticConfig_AnteConfig_TableSpecInfo_AmountText,
                        Description = roomProperties.ante.Taxonomy(CURRENCY.INTERNATIONAL, false, false,
                            bbDisplayScale: "DEFAULT", true, false)
                    }),

                Straddle = CreateFeatureSpecification(
                    AppStringKey.AppStaticConfig_StraddleConfig_TableSpecInfo_FeatureName,
                    roomProperties.isStraddle,
                    AppStringKey.AppStaticConfig_StraddleConfig_TableSpecInfo_DescriptionText),

                BombPot = CreateFeatureSpecification(
                    AppStringKey.AppStaticConfig_BombPotConfig_TableSpecInfo_FeatureName,
                    roomProperties.isBombpot ?? default,
                    AppStringKey.AppStaticConfig_BombPotConfig_TableSpecInfo_DescriptionText,
                    new SpecsTopPartLayout
                    {
                        Title = AppStringKey.AppStaticConfig_BombPotConfig_TableSpecInfo_FrequencyText,
                        Description = roomProperties.handsInBombpot != null
                            ? $"Every {roomProperties.handsInBombpot} hands"
                            : string.Empty
                    },
                    new SpecsTopPartLayout
                    {
                        Title = AppStringKey.AppStaticConfig_BombPotConfig_TableSpecInfo_AnteText,
                        Description = roomProperties.minAnte != null && roomProperties.maxAnte != null
                            ? $"{roomProperties.minAnte}-{roomProperties.maxAnte}BB"
                            : string.Empty
                    }),

                EvCashout = CreateFeatureSpecification(
                    AppStringKey.AppStaticConfig_EvcashoutConfig_TableSpecInfo_FeatureName,
                    roomProperties.evChopAllowed,
                    AppStringKey.AppStaticConfig_EvcashoutConfig_TableSpecInfo_DescriptionText,
                    new SpecsTopPartLayout
                    {
                        Title = AppStringKey.AppStaticConfig_EvcashoutConfig_TableSpecInfo_MinimumPotText,
                        Description = roomProperties.evChopAllowed
                            ? $"{TableDataManager.GetMinPotEvChopBB()}BB"
                            : string.Empty
                    },
                    new SpecsTopPartLayout
                    {
                        Title = AppStringKey.AppStaticConfig_EvcashoutConfig_TableSpecInfo_UpperThresholdText,
                        Description = roomProperties.evChopAllowed
                            ? $"{TableDataManager.GetUpperThresholdPotEVChopBB()}BB"
                            : string.Empty
                    }),

                NoLimp = CreateFeatureSpecification(
                    AppStringKey.AppStaticConfig_NoLimpConfig_TableSpecInfo_FeatureName,
                    roomProperties.isNoLimp ?? default,
                    AppStringKey.AppStaticConfig_NoLimpConfig_TableSpecInfo_DescriptionText),

                KPoker = CreateFeatureSpecification(
                    AppStringKey.AppStaticConfig_KPokerConfig_TableSpecInfo_FeatureName,
                    roomProperties.isKPoker ?? TableDataManager.IsKPoker,
                    AppStringKey.AppStaticConfig_KPokerConfig_TableSpecInfo_DescriptionText),

                DynamicRakeBattleCap = CreateFeatureSpecification(
                    AppStringKey.TableSpecs_BattleCap_FeatureName,
                    dynamicRakeBattleCapEnabled,
                    AppStringKey.TableSpecs_BattleCap_DescriptionText),

                MinVPIP = CreateFeatureSpecification(
                    AppStringKey.AppStaticConfig_MinVPIPConfig_TableSpecInfo_FeatureName,
                    roomProperties != null &&
                    roomProperties.isSessionMinVPIPEnabledWithBanInterval is true,
                    AppStringKey.AppStaticConfig_MinVPIPConfig_TableSpecInfo_DescriptionText,
                    new SpecsTopPartLayout
                    {
                        Title = AppStringKey.AppStaticConfig_MinVPIPConfig_TableSpecInfo_SessionRuleTitle,
                        Description =
                            SpecsDescription.Localised(
                                AppStringKey.AppStaticConfig_MinVPIPConfig_TableSpecInfo_SessionDescriptionText,
                                string.Format("{0}%", roomProperties.sessionVPIPPercentage ?? 0),
                                roomProperties.sessionVPIPHandCountThreshold ?? 0)
                    },
                    new SpecsTopPartLayout
                    {
                        Title = AppStringKey.AppStaticConfig_MinVPIPConfig_TableSpecInfo_ConsequenceTitle,
                        Description = AppStringKey.AppStaticConfig_MinVPIPConfig_TableSpecInfo_ConsequenceDescriptionText
                    })
            };

            // CreateFeatureSpecification has no icon parameter, so the icon is set afterwards. If
            // the static config or its DynamicRakeConfig is null, the URL stays null.
            tableSpecification.DynamicRakeBattleCap.IconUrl = TableDataManager.AppStaticConfig?.DynamicRakeConfig?.TableSpecIconUrl;

            // The whole specification is replaced, and the new-feature red dot is then shown on
            // every call. Nothing compares the new specification with the previous one.
            TableScope.Require<TableSpecificationState>()?.SetSpecification(tableSpecification);
            GenericMonoSingleton<ScriptReferenceManager>.Instance.tableComponentAnim
                .ShowRedDotNewFeatureInidicator();
        }

        private void ToggleSplashFeatureInTableSpecs(bool state)
        {
            // On a CGWC table the requested state is forced to false, so splash-the-pot shows as
            // off whatever the event says.
            if (TableDataManager.isCGWCEnabled)
            {
                state = false;
            }

            // The effective state, after the CGWC override, is written back before the entry is
            // built, so TableDataManager and the spec panel agree.
            TableDataManager.IsSplashThePotEnabled = state;

            // When on, the shared-bonus row reads, for example, "5 %" for a percentage of 5; when
            // off, it is empty.
            var specsInfo = CreateFeatureSpecification(
                AppStringKey.AppStaticConfig_SplashThePotConfig_TableSpecInfo_FeatureName,
                state,
                AppStringKey.AppStaticConfig_SplashThePotConfig_TableSpecInfo_DescriptionText,
                new SpecsTopPartLayout
                {
                    Title = AppStringKey.AppStaticConfig_SplashThePotConfig_TableSpecInfo_SharedSplashText,
                    Description = state ? $"{TableDataManager.SplashSharedBonusPercentage} %" : string.Empty
                }
            );
            // SetTableSpecification never builds a splash entry; this call is the only place it is
            // stored.
            TableScope.Require<TableSpecificationState>()?.SetSplash(specsInfo);
        }

        /// <summary>
        /// Copies the rows into a new list, so the entry never holds the params array itself. With
        /// no rows the list is empty, never null.
        /// </summary>
        private SpecsInfoData CreateFeatureSpecification(AppStringKey featureName,
            bool enabled,
            AppStringKey bottomPartDescription,
            params SpecsTopPartLayout[] topParts)
        {
            var topPartLayouts = new System.Collections.Generic.List<SpecsTopPartLayout>();

            // topParts is null only when a caller passes null explicitly for the params argument.
            if (topParts != null && topParts.Length > 0)
            {
                topPartLayouts.AddRange(topParts);
            }

            return new SpecsInfoData
            {
                IsFeatureEnabled = enabled,
                TopPartLayout = topPartLayouts,
                BottomPartDescription = bottomPartDescription,
                FeatureName = featureName
            };
        }

        public void ShowChatMessage(ChatBean chatBean)
        {
            // Chat settings are read on every message, keyed by the local user name, so a change
            // applies from the next message on.
            var chatSettings = UserPrefs.GetChatSettings(TableDataManager.UserName);

            // A message is the player's own if the sender is "You" in any letter case, or exactly
            // matches the local user name with case-sensitive comparison.
            var isSelfMessage = string.Equals(chatBean.userName, _you, StringComparison.OrdinalIgnoreCase) ||
                                string.Equals(chatBean.userName, TableDataManager.UserName, StringComparison.Ordinal);

            // Muting drops only other players' messages; the player's own still reach the panel
            // and may show a bubble.
            if (chatSettings.muteAllChats && !isSelfMessage) return;

            // The chat panel gets every message that passes the mute check, whatever the bubble
            // settings say.
            OverlayAccess.Use<ChatPanelComponent>(
                UIOverlayName.ChatPanel,
                panel => panel.WriteMessageToPanel(chatBean));

            // A bubble needs both the message's chatBubble flag and the user's hideChatBubbles
            // setting to be off.
            if (chatBean.chatBubble && !chatSettings.hideChatBubbles)
            {
                // A "You" sender is mapped to the real user name, because seats are looked up by
                // name.
                var playerName = isSelfMessage ? TableDataManager.UserName : chatBean.userName;
                var player = playersComponent.GetPlayerByName(playerName);
                // If no seat matches the name, no bubble is shown.
                player?.chatBubbleComponent.ShowChatBubble(chatBean.message);
            }
        }


        public void HandleEnabledAutoBuyOut(OffloadChipsBean offloadChipsBean)
        {
            // The offload event and the remove-chips event both set the same auto-buy-out flag
            // from their payload.
            GameState.IsAutoBuyoutEnabled = offloadChipsBean.autoBuyoutEnabled;
        }

        public void UpdateTopUpArrow(TransactionWinningBean transactionWinningBean)
        {
            // If the payload or TableChipButtons is missing, nothing changes, not even GameState.
            var chips = TableScope.Require<TableChipButtons>();
            if (transactionWinningBean == null || chips == null)
                return;
            GameState.OffloadChips = transactionWinningBean.currentChips;
            chips.ApplyTransactionWinnings(transactionWinningBean);

            // The threshold flag only ever moves to true here. Once set, a later payload with
            // isTransactionWinnings false leaves it true.
            if (!GameState.IsBalanceExceededOffloadThreshold)
                GameState.IsBalanceExceededOffloadThreshold = transactionWinningBean.isTransactionWinnings;
        }

        public void HandleRemoveChips(RemoveChipsBean removeChipsBean)
        {
            GameState.IsAutoBuyoutEnabled = removeChipsBean.autoBuyoutEnabled;
        }

        public void PlayTopUpSuccessAnimation()
        {
            TableScope.Require<TableChipButtons>()?.PlayTopUpSuccessAnimation();
        }
    }
}
