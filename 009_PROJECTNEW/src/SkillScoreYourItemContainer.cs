/*
 * Shows one preformatted stat string, replacing the previous text.
 */
using TMPro;
using UnityEngine;

public class SkillScoreYourItemContainer : MonoBehaviour
{
    [SerializeField] private TMP_Text _dataText;

    public void SetData(string data)
    {
        _dataText.text = data;
    }
}
