/*
 * Picks which of two child flags is visible for a seat and can hide or show the whole flag object.
 */
using UnityEngine;

public class DealFlagComponent : MonoBehaviour
{
    [SerializeField] private Transform dealFlagLeftAigned;
    [SerializeField] private Transform dealFlagRightAigned;

    /// <summary>
    /// Only the sign of xPos matters. Any value below zero shows the left-aligned flag, and zero or
    /// above shows the right-aligned one, so a seat at exactly x = 0 gets the right flag.
    /// </summary>
    public void SetupFlagPosition(float xPos)
    {
        // player toward_Left 
        if (xPos < 0)
        {
            dealFlagLeftAigned.gameObject.SetActive(true);
            dealFlagRightAigned.gameObject.SetActive(false);
        }
        // player toward_Right 
        else
        {
            dealFlagLeftAigned.gameObject.SetActive(false);
            dealFlagRightAigned.gameObject.SetActive(true);
        }
    }
    public void ToggleDealFlag(bool isActive)
    {
        gameObject.SetActive(isActive);
    }
}
