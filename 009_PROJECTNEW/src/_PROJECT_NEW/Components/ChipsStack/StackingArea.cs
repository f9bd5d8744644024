/*
 * Lays out chip sprites in a fixed set of stack containers for a given amount. UpdateStacks keeps
 * the amount and big blind and asks ChipStackHelper to split them into stacks. For each container
 * it then either empties it into ChipPool or refills it with pooled chips, whose sprites come from
 * the current chip theme. The denomination-to-sprite table is built lazily for the theme and
 * cleared when the theme changes, so UpdateCurrentStack and OnEnable can redraw the last amount
 * with new art.
 */
using _PROJECT_NEW.Scripts.UnityUtils;
using System;
using System.Collections.Generic;
using Stacking;
using UnityEngine;
using UnityEngine.UI;
using VGExtension;

namespace _PROJECT_NEW.Components.ChipsStack
{
    public class StackingArea : MonoBehaviour
    {
        public Transform[] stacksTransforms;
        [SerializeField]
        private CanvasGroup canvasGroup;
        [SerializeField]
        private RectTransform rectTransform;
        [SerializeField]
        private ChipSpriteMapping chipSpriteData;
        public CanvasGroup StackCanvasGroup => canvasGroup;

        /// <summary>
        /// Holds the theme the sprite table was last built for; it is -1 until the first table is
        /// built.
        /// </summary>
        private int currentStackId = -1;

        // Dictionary to hold the mapping of denominations to sprites
        private Dictionary<double, Sprite> denominationToSpriteMap;
        /// <summary>
        /// Last arguments to the public UpdateStacks, kept so that theme changes can redraw the
        /// same amount.
        /// </summary>
        private double lastPotAmount;
        private float lastBigBlind;

        public void UpdateCurrentStack()
        {
			denominationToSpriteMap = null;
			UpdateStacks(lastPotAmount, lastBigBlind);
        }

        private void OnEnable()
        {
            // Skips the redraw when the sprite table already matches the active chip theme;
            // otherwise the table is dropped so the next lookup rebuilds it.
            if (currentStackId == ThemeComponent.CurrnetChipsTheme)
            {
                return;
            }
            denominationToSpriteMap = null;
            UpdateStacks(lastPotAmount,lastBigBlind);
        }

		private Dictionary<double, Sprite> DenominationToSpriteMap
        {
            get
            {
                if (denominationToSpriteMap == null)
                {
                    InitializeSpriteDictionary();
                }
                return denominationToSpriteMap;
            }
        }

        private void InitializeSpriteDictionary()
        {
            currentStackId = ThemeComponent.CurrnetChipsTheme;
            denominationToSpriteMap = new Dictionary<double, Sprite>();

            ChipSpriteMapping.DenominationSprite[] sprites;
            // Themes 2 to 5 pick their own sprite sets; any other value falls back to the classic
            // set.
            switch (currentStackId)
            {
                case 2:
                    sprites = chipSpriteData.denominationSpritesEdge;
                    break;
                case 3:
                    sprites = chipSpriteData.denominationSpritesPrime;
                    break;
                case 4:
                    sprites = chipSpriteData.denominationSpritesGalaxy;
                    break;
                case 5:
                    sprites = chipSpriteData.denominationSpritesUltra;
                    break;
                default:
                    sprites = chipSpriteData.denominationSpritesClassic;
                    break;
            }
            foreach (var denominationSprite in sprites)
            {
                // Indexer assignment means a repeated denomination keeps the last sprite instead
                // of throwing.
                denominationToSpriteMap[denominationSprite.Denomination] = denominationSprite.ChipSprite;
            }
        }


        public void UpdateStacks(double amount, float bigBlind)
        {
            lastPotAmount = amount;
            lastBigBlind = bigBlind;
            ChipGroup chipGroup = ChipStackHelper.GetStacks(amount, bigBlind);
            UpdateStacks(chipGroup);
        }

        private void UpdateStacks(ChipGroup chipGroup)
        {
            // Only as many stacks as both the group and the scene provide are touched; extra
            // containers keep whatever they showed before.
            for (int i = 0, stackCount = Math.Min(chipGroup.MaxStack, stacksTransforms.Length); i < stackCount; i++)
            {
                ChipStack stack = chipGroup.ChipStackList[i];
                Transform stackTransform = stacksTransforms[i];

                // Empty stacks give their chips back to the pool and are hidden.
                if (stack.ChipsList.Count == 0)
                {
                    DisableStack(stackTransform);
                    continue;
                }

                stackTransform.gameObject.SetActive(true);

                UpdateStackWithChips(stackTransform, stack);
            }
        }

        private void DisableStack(Transform stackTransform)
        {
            foreach (Transform chipTransform in stackTransform)
            {
                ChipPool.Instance.ReturnChip(chipTransform.gameObject);
            }
            stackTransform.gameObject.SetActive(false);
        }

        private void UpdateStackWithChips(Transform stackTransform, ChipStack chipStack)
        {
            int existingChips = 0;
            // The index never advances: ReturnChip reparents the child under the pool, which
            // shrinks childCount, so this loop ends once the stack is empty.
            while (existingChips < stackTransform.childCount)
            {
                GameObject chipObject = stackTransform.GetChild(existingChips).gameObject;
                ChipPool.Instance.ReturnChip(chipObject); // Deactivate and return to pool
            }

            existingChips = 0; // Reset index after clearing

            foreach (Stacking.Chip stackChip in chipStack.ChipsList)
            {
                for (int i = 0; i < stackChip.Count; i++)
                {
                    GameObject chipObject;

                    if (existingChips < stackTransform.childCount)
                    {
                        chipObject = stackTransform.GetChild(existingChips).gameObject; // Reuse existing chip
                    }
                    else
                    {
                        chipObject = ChipPool.Instance.GetChip(); // Get a new chip from the pool
                        chipObject.transform.SetParent(stackTransform, false);
                    }

                    // A chip without the Chip component stops the whole stack fill, leaving the
                    // chips placed so far.
                    Chip chipComponent = chipObject.GetComponent<Chip>();
                    
                    if (chipComponent == null)
                    {
                        UnityLogger.Instance.Warn("Chip component is missing on the chip object!");
                        return;
                    }

                    Sprite chipSprite = GetChipSprite(stackChip.Denominator);
                    chipComponent.SetChipImage(chipSprite); // Update sprite based on denominator
                    chipObject.transform.localScale = Vector3.one; // Ensure correct scale
                    chipObject.SetActive(true); // Make sure it's visible

                    existingChips++; // Move to next index
                }
            }

            if (rectTransform == null)
            {
                rectTransform = base.transform.AsRectTransform();
            }

            // Marks the area's layout dirty so Unity repositions the changed chips on its next
            // layout pass.
            LayoutRebuilder.MarkLayoutForRebuild(rectTransform);
        }


        public Sprite GetChipSprite(double denominator)
        {
            foreach (var pair in DenominationToSpriteMap)
            {
                // Sprite keys are in big blinds, so each key is scaled by the table's big blind
                // and matched exactly; with a big blind of 100, key 0.5 matches a denominator of
                // 50.
                if (pair.Key * TableDataManager.GameBigBlind == denominator)
                {
                    return pair.Value;
                }
            }

            // An unmatched denominator falls back to the sprite for the first entry of
            // DENOMINATIONS_PER_BB.
            return DenominationToSpriteMap[Constants.DENOMINATIONS_PER_BB[0]];
        }

        public Sprite GetRedChipSprite()
        {
            // Looks up the 1.0 key directly, so it throws if the current theme's set has no such
            // entry.
            return DenominationToSpriteMap[1.0];
        }
    }

}
