/*
 * Shows a player's outs state. ShowOutsStatus first resets to a neutral view, then either shows
 * the dead icon and plays its sound, or keeps the user name visible.
 */
using UnityEngine;
using _PROJECT_NEW.Scripts.Composition;
using VGExtension;
using TMPro;

public class CardsOuts : MonoBehaviour
{
    [SerializeField] private GameObject outsStatusDeadIcon;
    [SerializeField] private GameObject outsValueHolder;
    [SerializeField] private TextMeshProUGUI outsValueText;
    [SerializeField] private GameObject userNameText;

	#region Public Methods

	public void ShowOutsStatus(int winCount,int tieCount)
    {
        ClearCardsOutsStatusInUI();
        userNameText.SetActive(false);

        // The player is dead only when both counts are zero. One tie and no wins still counts as
        // live.
        if (winCount == 0 && tieCount == 0)
        {
            outsStatusDeadIcon.SetActive(true);
            Scoped.Get<SoundComponent>().PlayAudioClip(SoundType.CardOutsDead);
            outsValueHolder.SetActive(false);
        }
        else
        {
            userNameText.SetActive(true);
        }
    }

    public void ClearCardsOutsStatusInUI()
    {
        outsStatusDeadIcon.SetActive(false);
        outsValueHolder.SetActive(false);
        userNameText.SetActive(true);
    }

    #endregion
}
