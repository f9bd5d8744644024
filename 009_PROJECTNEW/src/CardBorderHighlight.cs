/*
 * Shows or hides a border object around one card when a list of cards is broadcast on
 * AppLevelEvents.OnSuperHoldemCardHighlight. The component listens only while enabled, and
 * SetCardID must give it an ID before any broadcast can match. Each broadcast card is formatted
 * with Cards.GetFormattedCard and compared to that ID.
 */
using System.Collections.Generic;
using NorneVel.TableEvents.Utils;
using UnityEngine;

public class CardBorderHighlight : MonoBehaviour
{
    [SerializeField] private GameObject cardBorderHighlight;

    private string idValue;
    public string MyID => idValue;

    private bool isCardHighlighted;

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
        AppLevelEvents.OnSuperHoldemCardHighlight += CardHighlightToggle;
    }

    private void UnSubscribeCardHighlight()
    {
        AppLevelEvents.OnSuperHoldemCardHighlight -= CardHighlightToggle;
    }

    public void SetCardID(string idValue)
    {
        this.idValue = idValue;
        DisableHighlight();
    }

    /// <summary>
    /// The border is cleared before each comparison and the loop stops at the first match, so a
    /// card in the list ends lit and any other card ends unlit. A null list, or no ID, returns at
    /// once, and an empty list leaves the current state unchanged.
    /// </summary>
    public void CardHighlightToggle(List<Card> cardHighlightIds)
    {
        if (string.IsNullOrEmpty(idValue) || cardHighlightIds == null)
        {
            return;
        }

        for (int i = 0; i < cardHighlightIds.Count; i++)
        {
            DisableHighlight();
            string currentFormattedCard = Cards.GetFormattedCard(cardHighlightIds[i]);
            if (idValue.Equals(currentFormattedCard))
            {
                ShowHighlight();
                return;
            }
        }
    }

    private void ShowHighlight()
    {
        isCardHighlighted = true;
        cardBorderHighlight.SetActive(true);
    }


    public void DisableHighlight()
    {
        isCardHighlighted = false;
        cardBorderHighlight.SetActive(false);
    }

    public void ResetHighlight()
    {
        idValue = null;
        DisableHighlight();
    }
}
