/*
 * UI item that shows one compared value side by side, with the player's value in one text field
 * and the opponent's in the other.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class SkillScoreCompareItemContainer : MonoBehaviour
{
    [SerializeField]
    private TMP_Text yourDataText;
    
    [SerializeField]
    private TMP_Text opponentDataText;

    /// <summary>
    /// Assigns the strings as given; no formatting or null handling.
    /// </summary>
    public void SetData(string youData, string opponentData)
    {
        yourDataText.text = youData;
        opponentDataText.text = opponentData;
    }
}
