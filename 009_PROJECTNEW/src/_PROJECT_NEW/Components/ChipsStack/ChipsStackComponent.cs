/*
 * Shows a pot or bounty amount as text and as chip stacks. UpdateStacks stores the amount, writes
 * its formatted text, raises OnAmountChange and has StackingArea rebuild the chips for the table's
 * big blind. While enabled, a global stack-change event re-formats the stored amount. A chip theme
 * change redraws the stacks with new sprites.
 */
using _PROJECT_NEW.Scripts.UnityUtils;
using Stacking;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using Utils;
using VGExtension;

namespace _PROJECT_NEW.Components.ChipsStack
{
    public class ChipsStackComponent : MonoBehaviour
    {
        public TextMeshProUGUI amount;
        [SerializeField]
        private RectTransform bountyAmountHolder;
        public GameObject chipPrefab;

        public GameObject stackAmount;
        public StackingArea stackingArea;
        private const string bbDisplaySizeFactor = "20%";

        private double refAmount = 0;
        [SerializeField]
        private UnityEvent OnAmountChange;

        /// <summary>
        /// Only stores the amount; the label keeps its text until the next stack-change event or
        /// UpdateStacks.
        /// </summary>
        public void SetRefAmount(double _amount)
        {
            refAmount = _amount;
        }

        private void OnEnable()
        {
            AppLevelEvents.OnStackChange += ConvertStacks;
            ThemeComponent.OnChipsThemeUpdate += ChipThemeChanged;
        }

        void ChipThemeChanged()
        {
            stackingArea.UpdateCurrentStack();
        }

        private void OnDisable()
        {
            AppLevelEvents.OnStackChange -= ConvertStacks;
            ThemeComponent.OnChipsThemeUpdate -= ChipThemeChanged;
        }

        private void ConvertStacks()
        {
            // Formats refAmount, not the label's current text, so a string set through SetAmount
            // is replaced here.
            amount.text = refAmount.Taxonomy(Utils.Conversions.CURRENCY.INTERNATIONAL, forceBB: true, bbDisplayScale: bbDisplaySizeFactor);
            TriggerOnAmountChange();
        }

        public void HideHolder()
        {
            bountyAmountHolder.gameObject.SetActive(false);
        }

        public void ShowHolder()
        {
            bountyAmountHolder.gameObject.SetActive(true);
        }

        public void SetPosition(float x, float y)
        {
            bountyAmountHolder.anchoredPosition = new Vector2(x, y);
        }

        /// <summary>
        /// Text set here leaves refAmount unchanged, so the next stack-change event writes the
        /// stored amount back over it.
        /// </summary>
        public void SetAmount(string _amount)
        {
            amount.text = _amount;
            TriggerOnAmountChange();
        }

        public void UpdateStacks(double potAmount)
        {
            refAmount = potAmount;
            amount.text = refAmount.Taxonomy(Utils.Conversions.CURRENCY.INTERNATIONAL,forceBB:true,bbDisplayScale: bbDisplaySizeFactor);
            TriggerOnAmountChange();

            stackingArea.UpdateStacks(potAmount, TableDataManager.GameBigBlind);
            bountyAmountHolder.gameObject.SetActive(true);
        }
        private void TriggerOnAmountChange()
        {
            OnAmountChange?.Invoke();
        }
    }
}
