/*
 * Wires the drag component to the card views and sprites for a squeeze reveal. UpdateCardSprite
 * stores the card values, records where the first card back sits in the hierarchy and assigns
 * front and back sprites; the theme callbacks reapply them. SetCardHideCallBack clears the old
 * drag handlers and subscribes fresh ones. Drag start reparents the first card back under the drag
 * parent, crossing the threshold shifts the first core logic's pivot and falling back returns it,
 * and card up calls the hide callback. ResetState restores the recorded parent and index, so it
 * relies on UpdateCardSprite having run first.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CardSqueeze
{
    public class UICardSqueeze2DConfig : CardSqueezeConfigComp
    {
        [SerializeField] private UICardSqueeze2DCoreLogic[] cardPeekSetupHandlers;

        [Space] [SerializeField] protected Image[] frontCardImages;
        [SerializeField] protected Image[] backCardImages;
        [Space] [SerializeField] private GameObject holder;
        [SerializeField] private GameObject firstCardBackHolder;
        [SerializeField] private GameObject dragCardPranet;
        private int startSiblingIndexofFirstCard;
        private Transform startParentofFirstCard;
        private string[] currentCardValues;
        
        protected override void OnCardBackThemeUpdated()
        {
            for (var i = 0; i < backCardImages.Length; i++) 
                backCardImages[i].sprite = CardSqueezeComp.GetCardBackSprite?.Invoke();
        }
        protected override void OnCardFrontThemeUpdated()
        {
            if (currentCardValues == null)
                return;
            // Bounded by both arrays, so a shorter value list leaves the remaining front sprites
            // as they were.
            for (var i = 0; i < frontCardImages.Length && i < currentCardValues.Length; i++) 
                frontCardImages[i].sprite = CardSqueezeComp.GetCardFrontSprite?.Invoke(currentCardValues[i]);
        }

        public override void UpdateCardSprite(string[] cardValues)
        {
            currentCardValues = cardValues;
            startSiblingIndexofFirstCard = firstCardBackHolder.transform.GetSiblingIndex();
            startParentofFirstCard = firstCardBackHolder.transform.parent;
            // Only frontCardImages bounds this loop, so cardValues and backCardImages must be at
            // least as long.
            for (var i = 0; i < frontCardImages.Length; i++)
            {
                frontCardImages[i].sprite = CardSqueezeComp.GetCardFrontSprite?.Invoke(cardValues[i]);
                backCardImages[i].sprite = CardSqueezeComp.GetCardBackSprite?.Invoke();
            }
        }
        
        public override void SetCardHideCallBack(System.Action onHideCallback)
        {
            base.SetCardHideCallBack(onHideCallback);
            // Clearing first keeps repeated calls from stacking duplicate handlers on the same
            // events.
            cardDragComp.ResetComp();
            cardDragComp.onCardUp += onHideCallback;
            cardDragComp.onDragStart += () =>
            {
                firstCardBackHolder.transform.SetParent(dragCardPranet.transform);
                // As first sibling it is drawn behind the drag parent's other children.
                firstCardBackHolder.transform.SetAsFirstSibling();
            };
            cardDragComp.onInBetweenDragReach += () =>
            {
                cardPeekSetupHandlers[0].PivotToInBetweenShift();
            };
            cardDragComp.onOutsideBetweenDragReach += () =>
            {
                cardPeekSetupHandlers[0].PivotBackToStart();
            };
            holder.SetActive(true);
        }

        public override void ResetState()
        {
            if (holder == null)
                return;
            if (cardDragComp != null) 
                cardDragComp.ResetComp();
            firstCardBackHolder.transform.SetParent(startParentofFirstCard);
            firstCardBackHolder.transform.SetSiblingIndex(startSiblingIndexofFirstCard);
            for (int i = 0; i < cardPeekSetupHandlers.Length; i++) 
                cardPeekSetupHandlers[i].ResetCard();
            holder.SetActive(false);
        }

        public override void UnBlock()
        {
            for (int i = 0; i < cardPeekSetupHandlers.Length; i++)
                cardPeekSetupHandlers[i].UnBlock();
        }
        public override void ToggleIsInFocus(bool focusValue, bool reSetToFalse=false)
        {
            base.ToggleIsInFocus(focusValue, reSetToFalse);
            for (int i = 0; i < cardPeekSetupHandlers.Length; i++)
                cardPeekSetupHandlers[i].ToggleIsInFocus(focusValue);
            // With reSetToFalse the given value is applied first, so the handlers still run
            // SetPositions when it is true, and then a second pass clears focus; that pass gives
            // false for reSetToFalse, so the recursion stops.
            if (reSetToFalse)
            {
                ToggleIsInFocus(false,false);
            }
        }
    }
}
