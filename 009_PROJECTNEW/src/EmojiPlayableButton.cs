/*
 * One emoji tile in the panel: Initialize stores its ID and thumbnail and applies a badge, and
 * hovering scales it between 0.9 and 1.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class EmojiPlayableButton : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    public int Id { get; private set; }
    public Sprite ThumbnailSprite { get; private set; }
    [SerializeField]
    private Image emojiImagePlaceholder;
    [SerializeField]
    private UnityEngine.Color lockedTint;
    [SerializeField]
    private UnityEngine.Color defaultTint;
    public GameObject LockedIcon;
    public GameObject UnlockedIcon;

    public Image EmojiImagePlaceholder => emojiImagePlaceholder;
    public void SetLocked(BadgeState state)
    {
        switch (state)
        {
            // None and Member both use the default tint; only NonMember dims the image and shows
            // the lock icon, while Member shows the unlocked icon.
            case BadgeState.None:
                emojiImagePlaceholder.color = defaultTint;
                LockedIcon.SetActive(false);
                UnlockedIcon.SetActive(false);
                break;
            case BadgeState.NonMember:
                emojiImagePlaceholder.color = lockedTint;
                LockedIcon.SetActive(true);
                UnlockedIcon.SetActive(false);
                break;
            case BadgeState.Member:
                emojiImagePlaceholder.color = defaultTint;
                LockedIcon.SetActive(false);
                UnlockedIcon.SetActive(true);
                break;
        }
    }
    
    public void Initialize(int id, Sprite sprite, BadgeState badgeState = BadgeState.None)
    {
        Id = id;
        ThumbnailSprite = sprite;
        // The panel can change the badge later through SetLocked, for example when membership
        // changes.
        SetLocked(badgeState);
    }

    public void OnPointerEnter(UnityEngine.EventSystems.PointerEventData eventData)
    {
        transform.DOScale(1, 0.15f);
    }

    public void OnPointerExit(UnityEngine.EventSystems.PointerEventData eventData)
    {
        transform.DOScale(0.9f, 0.15f);
    }
    /// <summary>
    /// Compared only by name in this code; the panel picks Member or NonMember for locked IDs and
    /// None for the rest.
    /// </summary>
    public enum BadgeState
    {
        None = 0,
        NonMember = 1,
        Member = -1,
    }
}
