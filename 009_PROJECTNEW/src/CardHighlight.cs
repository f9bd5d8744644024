/*
 * Dims, restores and pulses a card image in response to AppLevelEvents.OnCardHighlight, which
 * carries a single card ID. On each event, every enabled card that has an ID is tinted gray and
 * its border highlight is turned off. The card whose ID matches is set back to white and scaled up
 * and back once with DOTween. The isCardHighlighted flag makes a lit card ignore later events
 * until DisableHighlight or ResetHighlight clears it.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class CardHighlight : MonoBehaviour
{
    [SerializeField] private Image targetImage;

    [SerializeField] private CardBorderHighlight cardBorderHighlight;

    private string idValue;
    public string MyID => idValue;

    private bool isCardHighlighted;
    private Tween scaleTween;
    /// <summary>
    /// Half-intensity gray multiplies the sprite's colors, dimming every card that does not match.
    /// </summary>
    private readonly Color tintColor = new Color(0.5f, 0.5f, 0.5f, 1f);


    public void SetCardID(string idValue)
    {
        ResetScaleTween();
        this.idValue = idValue;
        targetImage.color = Color.white;
    }

    private void OnEnable()
    {
        SubscribeCardHighlight();
    }

    private void OnDisable()
    {
        UnSubscribeCardHighlight();
    }

    private void SubscribeCardHighlight()
    {
        AppLevelEvents.OnCardHighlight += CardHighlightToggle;
    }

    private void UnSubscribeCardHighlight()
    {
        AppLevelEvents.OnCardHighlight -= CardHighlightToggle;
    }


    private void CardHighlightToggle(string cardHighlightId)
    {
        // Cards with no ID, such as after ResetHighlight, are left untouched by every event.
        if (isCardHighlighted || string.IsNullOrEmpty(idValue))
        {
            return;
        }

        DisableHighlight();

        if (cardHighlightId.Equals(idValue))
        {
            isCardHighlighted = true;
            ShowHighlight();
        }
    }


    private void ShowHighlight()
    {
        if (!targetImage)
        {
            return;
        }

        ResetScaleTween();
        targetImage.color = Color.white;
        float animationDuration =  Data.Instance.enableAnimations
            ? 0.2f
            : 0;
        // A yoyo with two loops grows the image to 1.2 and shrinks it back, taking 0.2 s each way
        // and 0.4 s in all. With animations off the duration is 0, so the image ends back at its
        // starting scale at once.
        scaleTween = targetImage.transform
            .DOScale(1.2f, animationDuration)
            .SetLoops(2, LoopType.Yoyo);
    }

    public void DisableHighlight()
    {
        if (targetImage != null)
        {
            ResetScaleTween();
            targetImage.color = tintColor;
            targetImage.transform.localScale = Vector3.one;
        }

        isCardHighlighted = false;
        cardBorderHighlight?.DisableHighlight();
    }

    public void ResetHighlight()
    {
        ResetScaleTween();
        isCardHighlighted = false;
        idValue = null;
        targetImage.color = Color.white;
        targetImage.transform.localScale = Vector3.one;
    }
    
    private void ResetScaleTween()
    {
        if(scaleTween != null && scaleTween.IsActive())
        {
            scaleTween.Kill();
            scaleTween = null;
        }
    }
}
