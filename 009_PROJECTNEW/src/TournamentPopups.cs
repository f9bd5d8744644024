/*
 * Scene singleton that puts tournament table popups and indicators behind one access point. It
 * forwards break, deal, players-left and final-table calls to serialized or scope-resolved
 * components, and shows the finished popup after clearing the table. It also runs the bubble and
 * shield icons. Shield state is kept in isBubbleProtected, and both icon methods rewrite the
 * shared tooltip key from it, so the tooltip matches the current protection whichever icon changed
 * last.
 */
using _PROJECT_NEW.Scripts.Composition;
using _PROJECT_NEW.Scripts.UnityUtils;
using NorneVel.TableEvents.Enums;
using TournamentComponents;
using TournamentComponents.Bubble;
using UnityEngine;
using Utils;

public class TournamentPopups : GenericMonoSingleton<TournamentPopups>
    {
        [SerializeField] private Transform FinishedPopup;
        [SerializeField] private BreakTimerPopup breakTimerPopup;
        [SerializeField] private PlayersLeftAnim playersLeftAnim;
        [SerializeField] private GameObject bubbleIcon;
        [SerializeField] private ToolTipListener bubbleIconToolTipListener;
        [SerializeField] private GameObject bubbleShieldIcon;
        private bool isBubbleProtected = false;

        /// <summary>
        /// Resolved from TableScope on every access, not stored.
        /// </summary>
        private TournamentBreakLeaderboard BreakLeaderboard =>
            TableScope.Require<TournamentBreakLeaderboard>();

        private FTLottieComponent FinalTableLottie => TableScope.Require<FTLottieComponent>();

        public void ToggleFinishedPopup(bool isActive)
        {
            if (isActive)
            {
                // Only showing the popup clears the table, marked as closed by room closure;
                // hiding leaves the table alone.
                EventResponseHandler eventResponseHandler =
                    Scoped.Get<EventResponseHandler>();
                eventResponseHandler.ClearTable(TableClosedType.RoomClosed);
            }

            FinishedPopup.gameObject.SetActive(isActive);
        }

        public bool isFinishedActive()
        {
            // Uses activeInHierarchy, so the result is also false when the popup is active but a
            // parent is not.
            return FinishedPopup.gameObject.activeInHierarchy;
        }

        public void ShowTournamentBreakPopup(int timeInSeconds)
        {
            breakTimerPopup.ShowTournametBreakPopup(timeInSeconds);
        }

        public void ShowTournamentBreakSummaryPopup()
        {
            BreakLeaderboard.ShowSummaryBreakPopup();
        }

        public void ShowFTBreakPopup(int timeInSeconds)
        {
            breakTimerPopup.ShowFTBreakPopup(timeInSeconds);
        }
        public void ShowDealInProgressPopup(int timeInSeconds)
        {
            breakTimerPopup.ShowDealBreakPopup(timeInSeconds);
        }
        
        public void ShowPlayersLeftAnim(int remainingPlayersCount)
        {
            playersLeftAnim.ShowAnim(remainingPlayersCount);
        }
        public void HidePlayersLeftAnim()
        {
            playersLeftAnim.HideAnim();
        }

        public void HideBreakPopup()
        {
            breakTimerPopup.HidePopup();
        }
        
        public void ShowBubbleIcon(bool isEnable) 
        {
            if (bubbleIcon == null)
            {
                return;
            }
            
            // The final table and both bubble stages force the icon off whatever the caller
            // passed.
            if (TableDataManager.IsTournamentFinalTable ||
                TableDataManager.TourneyThemeProperties?.CurrentStage == TournamentStages.BUBBLE ||
                TableDataManager.TourneyThemeProperties?.CurrentStage == TournamentStages.ON_THE_BUBBLE)
            {
                isEnable = false;
            }
            bubbleIcon.SetActive(isEnable);
            if (isEnable)
            {
                SetBubbleIconToolTip();
            }
            
        }
        public void HideFTLottieAnimation()
        {
            FinalTableLottie.gameObject.SetActive(false);
        }
        public void ShowBubbleShieldIcon(bool isProtected)
        {
            if (bubbleShieldIcon == null)
            {
                return;
            }
            
            // Only a change in protection updates the shield and tooltip. Since the flag starts
            // false, a first call with false does nothing and leaves the shield in its scene
            // state.
            if(isBubbleProtected != isProtected)
            {
                isBubbleProtected = isProtected;
                bubbleShieldIcon.SetActive(isBubbleProtected);
                SetBubbleIconToolTip();
            }  
        }
        
        private void SetBubbleIconToolTip()
        {
            if (bubbleIconToolTipListener == null)
            {
                return;
            }
            
            // The plain bubble tooltip is the default; protection switches it to the shield
            // tooltip.
            AppStringKey appStringKey = AppStringKey.BubbleProtectionConfig_BubbleIconToolTip;
            
            if(isBubbleProtected)
            {
                appStringKey = AppStringKey.BubbleProtectionConfig_BubbleShieldToolTip;
            }
            bubbleIconToolTipListener.SetLocalizedKey(appStringKey);
        }
    }
