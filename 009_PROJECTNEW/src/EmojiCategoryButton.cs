/*
 * A selectable category tab in the emoji panel that shows or hides its emoji list and dims or
 * tints its icon to mark selection and lock state. The panel passes a callback to Initialize.
 * Hovering, or clicking when isAllowOnClick is set, runs ShowSelectedEmojiCategory, which fires
 * that callback. The panel then calls OnDeselect on every tab and OnSelect on this one.
 * IsInActiveState is only changed by OnSelect and OnDeselect, so the pointer handlers use it to
 * leave the selected tab as it is.
 */
using System;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class EmojiCategoryButton : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerClickHandler
{
    [field: SerializeField]
    public bool IsInActiveState { get; private set; }
    [SerializeField]
    private GameObject activeState;
    [SerializeField]
    private Image emojiCategoryImage;
    [SerializeField]
    private RectTransform rectTransform;
    [SerializeField]
    private Image emojiImagePlaceholder;
    [SerializeField]
    private UnityEngine.Color lockedTint;
    [SerializeField]
    private UnityEngine.Color defaultTint;
    public GameObject LockedIcon;
    public GameObject UnlockedIcon;

    [field: SerializeField]
    public GameObject EmojisListParentObject { get; private set; }
    /// <summary>
    /// Set by Initialize and cleared in OnDestroy, so a destroyed button no longer holds the
    /// panel's callback.
    /// </summary>
    private Action<EmojiCategoryButton> onClick;
    private bool isLocked;
    public EmojiCategory EmojiCategoryName { get; private set; }
    public RectTransform RectTransform => rectTransform;
    public Image ImageComponent => emojiCategoryImage;

    [HideInInspector]
    public bool isAllowOnClick;
    /// <summary>
    /// Alpha of an unselected icon; hover raises it to alphaOnHover over alphaDuration seconds, and
    /// selection sets it to 1.
    /// </summary>
    private float targetAlpha = 0.4f;
    private float alphaOnHover = 0.7f;
    private float alphaDuration = 0.3f;
    
    private void OnDestroy() {
        onClick = null;
    }

    /// <summary>
    /// The category is stored after the shared overload runs, so EmojiCategoryName is available for
    /// the panel's lock checks.
    /// </summary>
    public void Initialize(GameObject parentObject, EmojiCategory category, Action<EmojiCategoryButton> onCLick) {
        Initialize(parentObject,onCLick);
        EmojiCategoryName = category;
    }
    public void Initialize(GameObject parentObject, Action<EmojiCategoryButton> onCLick) {
        EmojisListParentObject = parentObject;
        onClick = onCLick;
    }
    public void SetLocked(EmojiPlayableButton.BadgeState state)
    {
        // None sets neither flag, so both badges are hidden and the placeholder gets the default
        // tint.
        bool isLocked = state == EmojiPlayableButton.BadgeState.NonMember;
        bool isMember = state == EmojiPlayableButton.BadgeState.Member;
        this.isLocked = isLocked;

        if (emojiImagePlaceholder != null)
        {
            // A locked tab that is selected, and whose tint target is the category icon itself,
            // keeps the default tint; for example, NonMember while active gives defaultTint, while
            // inactive gives lockedTint.
            bool shouldLock = isLocked && !(IsTintingCategoryIcon && IsInActiveState);
            emojiImagePlaceholder.color = shouldLock ? lockedTint : defaultTint;
        }

        if (LockedIcon != null)
        {
            LockedIcon.SetActive(isLocked);
        }

        if (UnlockedIcon != null)
        {
            UnlockedIcon.SetActive(isMember);
        }
    }
    
    public void OnSelect() {
        // Returning here keeps a repeated selection from re-running the fade and the scale reset.
        if (IsInActiveState) return;
        activeState.SetActive(true);
        FadeEmojiCategoryIcon(false);
        EmojisListParentObject.SetActive(true);
        IsInActiveState = true;
        rectTransform.localScale = Vector3.one;
    }

    /// <summary>
    /// True only when the placeholder is the same Image as the category icon, so tinting and fading
    /// act on one image.
    /// </summary>
    private bool IsTintingCategoryIcon => emojiImagePlaceholder != null && emojiImagePlaceholder == emojiCategoryImage;
    private void FadeEmojiCategoryIcon(bool value)
    {
        // Only the RGB comes from the tint and the current alpha is kept, so SetAlpha below alone
        // decides it; true dims to lockedTint at 0.4, false restores defaultTint at 1.
        if (isLocked && IsTintingCategoryIcon)
        {
            var baseColor = value ? lockedTint : defaultTint;
            emojiCategoryImage.color = new UnityEngine.Color(
                baseColor.r,
                baseColor.g,
                baseColor.b,
                emojiCategoryImage.color.a
            );
        }

        if (value)
        {
            SetAlpha(targetAlpha);
        }
        else
        {
            SetAlpha(1);
        }
    }

    void SetAlpha(float alpha)
    {
        // Any running hover fade is stopped without completing, otherwise it would keep
        // overwriting the alpha set here.
        emojiCategoryImage.DOKill(false);
        var tempColor = emojiCategoryImage.color;
        emojiCategoryImage.color = new Color(tempColor.r,tempColor.g,tempColor.b,alpha);
    }
    
    public void OnDeselect(){
        FadeEmojiCategoryIcon(true);
        IsInActiveState = false;
        activeState.SetActive(false);
        EmojisListParentObject.SetActive(false);
        // Unselected tabs rest at 0.9 scale; OnSelect and hover bring them back to 1.
        rectTransform.localScale = new Vector3(0.9f,0.9f,0.9f);
    }

    public void OnPointerEnter(UnityEngine.EventSystems.PointerEventData eventData) {
        // In hover mode, entering previews and selects the tab; the fade below applies only in
        // click mode.
        if(!isAllowOnClick){
            ShowSelectedEmojiCategory();
            return;
        }

        if (!IsInActiveState) {
            emojiCategoryImage.DOFade(alphaOnHover, alphaDuration);
        }
    }

    public void OnPointerExit(UnityEngine.EventSystems.PointerEventData eventData) {
        if(!isAllowOnClick){
            // Leaving an unselected tab in hover mode undoes the preview; the selected tab keeps
            // its look.
            if (!IsInActiveState) {
                activeState.SetActive(false);
                FadeEmojiCategoryIcon(true);
                rectTransform.DOScale(0.9f,0.2f);
            }
            return;
        }
        
        if (!IsInActiveState) {
            emojiCategoryImage.DOFade(targetAlpha, alphaDuration);
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if(isAllowOnClick){
            ShowSelectedEmojiCategory();
        }
    }

    void ShowSelectedEmojiCategory(){
        // The callback lets the panel deselect the other tabs and call OnSelect, which is what
        // sets IsInActiveState.
        if (!IsInActiveState) {
            activeState.SetActive(true);
            FadeEmojiCategoryIcon(false);
            rectTransform.DOScale(1,0.2f);
            onClick?.Invoke(this);
        }
    }
}
