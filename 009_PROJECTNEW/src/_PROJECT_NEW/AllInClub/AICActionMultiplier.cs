using _PROJECT_NEW.Scripts.LobbyUtils;
using _PROJECT_NEW.Scripts.LobbyUtils.Models;
using _PROJECT_NEW.Scripts.UnityUtils;
using DTT.Utils.Extensions;
using Newtonsoft.Json;
using NorneVel.TableEvents.Enums;
using SyteNia;
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using _PROJECT_NEW.Scripts.State;

namespace _PROJECT_NEW.AllInClub
{
    /// <summary>
    /// Table-side club panel for one game. It shows the selected week's rakeback, target progress,
    /// override rule and per-target rows, and keeps the Week dropdown in step with the cached
    /// payload.
    /// </summary>
    public class AICActionMultiplier : MonoBehaviour
    {
        [SerializeField] List<GameObject> Components;
        [SerializeField] GameObject StatsResetInfo;

        [Space(10f)] 
        [Header("Rake Back Stats")]
        [SerializeField] TextMeshProUGUI RakeBack_Title;
        [SerializeField] Toggle RakeBack_Toggle;
        [SerializeField] TextMeshProUGUI RakeBack_Value;

        [Space(10f)] 
        [Header("Target Progress")]
        [SerializeField] TextMeshProUGUI TargetProgress_CurrentProgressValue;
        [SerializeField] GameObject TargetProgress_Override;
        
        [Space(10f)] 
        [Header("Targets")]
        [SerializeField] List<TargetsRef> TargetsList;

        [Space(10f)] 
        [Header("Week Dropdown")]
        [SerializeField] LocalizedDropdownBinder WeekDropdown;

        [Space(10f)]
        [SerializeField] Color TargetCompletedColor;
        [SerializeField] Color TargetUnCompletedColor;
        [SerializeField] Color DefaultColor;

        [TextArea]
        [SerializeField] string JsonData;

        // Week dropdown option indexes — the Current/Previous options are always added in the same order.
        private const int CurrentWeekOptionIndex = 0;
        private const int PreviousWeekOptionIndex = 1;

        // Cached w1/w2 payload so the Week dropdown can re-render the selected period in place
        // without a fresh server round-trip.
        private ActionMultiplierResponse _cachedData;

        // Snapshot of the localized Week options (keys/fonts preserved) so the option-1 lock can be
        // re-applied on every data refresh.
        private List<LocalizedDropdownBinder.LocalizedOption> _weekDropdownLocalizedOptions;
        private bool _weekDropdownListenerAdded;

        [SerializeField] GameObject overrideRuleHighlightedBorder;
        [SerializeField] TextMeshProUGUI overrideRuleValueLabel;

        public string TEST_actionMultiplyerJsonData;

        void DummyResponse()
        {
            var result =JsonConvert.DeserializeObject<ActionMultiplierResponse>(JsonData??"");
            UpdateData(result);
        }
        public void FetchActionStatsDetails()
        {
            // Reset the dropdown to Current Week and lock the Previous Week option until the fresh
            // actionStats arrive.
            WeekDropdown.value = CurrentWeekOptionIndex;
            WeekDropdown.SetOptionInteractable(PreviousWeekOptionIndex, false);
            LobbyApiRequestManager.FetchActionStatsDetails(new ActionMultiplierParams(GetTableNameKey()));
        }

        public void UpdateData(ActionMultiplierResponse actionMultiplierData)
        {
            // Cache w1/w2 and populate the Week dropdown.
            _cachedData = actionMultiplierData;

            // w2 (PreviousWeekData) is optional.
            bool showPreviousWeek = actionMultiplierData?.PreviousWeekData?.GameTypes != null &&
                                    actionMultiplierData.PreviousWeekData.GameTypes.Count > 0;

            // Stop selection events and rewire the option list idempotently.
            if (_weekDropdownListenerAdded)
            {
                WeekDropdown.onValueChanged.RemoveListener(OnWeekDropdownChanged);
                _weekDropdownListenerAdded = false;
            }

            WeekDropdown.value = CurrentWeekOptionIndex;

            // Snapshot localized options once; both the Current (0) and Previous (1) options are required.
            _weekDropdownLocalizedOptions ??= new List<LocalizedDropdownBinder.LocalizedOption>(WeekDropdown.GetLocalizedOptions());
            // With fewer than two options, the listener stays detached and the week switch does
            // nothing. Current week is still rendered below.
            if (_weekDropdownLocalizedOptions.Count > 1)
            {
                WeekDropdown.SetOptions(
                    new List<LocalizedDropdownBinder.LocalizedOption>(_weekDropdownLocalizedOptions),
                    true);

                // Always visible; Previous Week stays locked until w2 exists.
                WeekDropdown.SetOptionInteractable(PreviousWeekOptionIndex, showPreviousWeek);

                WeekDropdown.onValueChanged.AddListener(OnWeekDropdownChanged);
                _weekDropdownListenerAdded = true;
            }
            else
            {
                UnityLogger.Instance.Error(
                    $"weekDropdownLocalizedOptions holds {_weekDropdownLocalizedOptions.Count} option(s), expected Current Week and Previous Week", true);
            }

            // Keep the dropdown enabled so Current Week always stays selectable.
            WeekDropdown.interactable = true;
            StatsResetInfo.SetActive(true);

            // Current week is always rendered here, matching the value forced to option 0 above.
            DisplayWeekData(actionMultiplierData?.CurrentWeekData?.GameTypes);
        }

        /// <summary>Invoked when the user picks a period:0 = Current Week (w1), 1 = Previous Week (w2).</summary>
        private void OnWeekDropdownChanged(int index)
        {
            // Any index other than 0 is treated as the previous week.
            var gameTypes = index == CurrentWeekOptionIndex
                ? _cachedData?.CurrentWeekData?.GameTypes
                : _cachedData?.PreviousWeekData?.GameTypes;

            DisplayWeekData(gameTypes);
        }

        /// <summary>
        /// Renders the currently-selected table's entry from the given period's gameTypes array
        /// into both sections. The entry is matched by the active game's name key (GetTableNameKey), e.g. "nlh".
        /// </summary>
        private void DisplayWeekData(List<GameTypes> gameTypes)
        {
            // An empty or missing period leaves the previous render on screen rather than clearing
            // it.
            if (gameTypes == null || gameTypes.Count == 0)
            {
                return;
            }

            string tableKey = GetTableNameKey();
            // The match ignores case, so "NLH" from the server still matches "nlh". When
            // GetTableNameKey returns "" for an unlisted game, no entry matches and the view keeps
            // its previous values.
            var selectedGame = gameTypes.FirstOrDefault(gt => string.Equals(gt.Game, tableKey, StringComparison.OrdinalIgnoreCase));

            if (selectedGame == null)
            {
                return;
            }

            SetRakeBackData(selectedGame.ProjectedRakebackPercentage, selectedGame.TargetsMet, selectedGame.IsOverride);
            SetTargetProgressData(selectedGame.TargetsMet, selectedGame.TotalTargets, selectedGame.IsOverride);
            SetOverrideRuleData(selectedGame.IsOverride, selectedGame.OverrideThresholdLabel);

            var selectedTargets = selectedGame.Targets;
            if (selectedTargets == null)
            {
                return;
            }

            // Only as many rows as the server sends are written. Extra TargetsList rows keep
            // whatever an earlier week put in them, and surplus server targets are logged and
            // dropped.
            for (var i = 0; i < selectedTargets.Count; i++)
            {
                if (TargetsList.Count > i)
                {
                    SetTarget(TargetsList[i], selectedTargets[i]);
                }
                else
                {
                    UnityLogger.Instance.Error("TargetsListObject is smaller than targets received from server", true);
                }
            }
        }
        
        void SetRakeBackData(float rakeBackPercentage, object targetsMet, bool isOverRide)
        {
            // Override alone marks rakeback as applied. Otherwise at least one met target is
            // needed, so a targetsMet of "0" or an unparseable value shows normal rakeback.
            bool isRakeBackApplied = isOverRide ? isOverRide : ToTargetsMetInt(targetsMet) > 0;
            
            LanguageModule.Translate(RakeBack_Title, isRakeBackApplied ? AppStringKey.ThreeBet_ActionMultiplier_Rewards : AppStringKey.ThreeBet_ActionMultiplier_Projected);
            RakeBack_Toggle.isOn = isRakeBackApplied;
            RakeBack_Value.text = $"{rakeBackPercentage}%";
            RakeBack_Value.color = isRakeBackApplied ? TargetCompletedColor : TargetUnCompletedColor;
        }

        void SetTargetProgressData(object targetsMet, int totalTargets, bool isOverride)
        {
            TargetProgress_Override.SetActive(isOverride);
            TargetProgress_CurrentProgressValue.gameObject.SetActive(!isOverride);
            if (!isOverride)
            {
                // targetsMet may already be a number, or a numeric string. Fall back to 0 on anything unparseable.
                int targetMetInt = ToTargetsMetInt(targetsMet);
                // The positional order must match the placeholders of TargetProgressValue: open
                // color, size, value, closing color, total. Example: 2 met of 3 renders 2 in the
                // completed color and 3 in the default color.
                object[] args = new object[]
                {
                    targetMetInt > 0 ? TargetCompletedColor.ToHexString() : DefaultColor.ToHexString(), //<color=$clr_type>
                    14, //size
                    targetMetInt, //value
                    DefaultColor.ToHexString(), //</color>
                    totalTargets, //total
                };
                LanguageModule.Translate(TargetProgress_CurrentProgressValue, AppStringKey.ThreeBet_ActionMultiplier_Targets, FontStyleKey.FS6MidBig, false,  args);
            }
        }


        void SetOverrideRuleData(bool isOverride, string overrideValue)
        {
            overrideRuleHighlightedBorder.SetActive(isOverride);
            // The label is written even when the border is hidden, so it can hold a value from a
            // non-override entry.
            overrideRuleValueLabel.text = $"VPIP {overrideValue}%";
        }

        /// <summary>
        /// Converts a targetsMet value to an int.
        /// Accepts real numbers and numeric strings.
        /// Tries strict invariant parsing first, then the current culture, then falls back to 0 when the
        /// payload is missing or unparseable.
        /// </summary>
        private static int ToTargetsMetInt(object targetsMet)
        {
            // long and double are truncated by the casts. For example 2.9 becomes 2, and a long
            // beyond int range wraps.
            switch (targetsMet)
            {
                case null:
                    return 0;
                case int i:
                    return i;
                case long l:
                    return (int)l;
                case double d:
                    return (int)d;
            }

            if (targetsMet is string s)
            {
                // Invariant culture is tried first. Current culture is only a second chance, and a
                // failed parse leaves result at 0.
                if (!int.TryParse(s, System.Globalization.NumberStyles.Integer | System.Globalization.NumberStyles.AllowLeadingSign | System.Globalization.NumberStyles.AllowTrailingWhite, System.Globalization.CultureInfo.InvariantCulture, out int result))
                {
                    int.TryParse(s, System.Globalization.NumberStyles.Integer | System.Globalization.NumberStyles.AllowLeadingSign | System.Globalization.NumberStyles.AllowTrailingWhite, System.Globalization.CultureInfo.CurrentCulture, out result);
                }
                return result;
            }

            return 0;
        }
        

        void SetTarget(TargetsRef targetsRef, Target target)
        {
            targetsRef.AIC_Target_Toggle.isOn = target.IsMet;
            targetsRef.AIC_Target_Value.text = $"{target.Label} {target.ThresholdLabel}";
            targetsRef.AIC_Target_CurrentValue.text = target.CurrentValue + "%";
            targetsRef.AIC_Target_CurrentValue.color = target.IsMet? TargetCompletedColor:TargetUnCompletedColor;
        }
        
        /// <summary>
        /// Returns the table's name key as used by the backend structures (e.g. gameTypes[].name):
        /// nlh, plo, short_deck.
        /// </summary>
        public static string GetTableNameKey()
        {
            // FIVEPLUS_DRAW shares the "nlh" key, and all PLO variants share "plo".
            switch (TableDataManager.GetGameId())
            {
                case GameId.HoldEm:
                    return "nlh";
                case GameId.Plo4:
                case GameId.Plo5:
                case GameId.Plo6:
                    return "plo";
                case GameId.TexasSixPlus:
                    return "short_deck";
                case GameId.POKER_GAME_TYPE_FIVEPLUS_DRAW:
                    return "nlh";

                default:
                    return "";
            }
        }
        
      
        
        [Serializable]
        struct TargetsRef
        {
            public Toggle AIC_Target_Toggle;
            public TextMeshProUGUI AIC_Target_Value;
            public TextMeshProUGUI AIC_Target_CurrentValue;
        }
    }
}
