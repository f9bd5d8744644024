using UnityEngine;

namespace _PROJECT_NEW.Components.Player_Component
{
    /// <summary>
    /// Badge on a seat showing whether that player took the EV cashout (early all-in payout) or
    /// declined it.
    /// </summary>
    public class PlayerEVCashout : MonoBehaviour
    {
        [SerializeField] private GameObject acceptedBadge;
        [SerializeField] private GameObject declinedBadge;

        public void ShowEVCashoutOnPlayer(bool optedForEVChop)
        {
            gameObject.SetActive(true);
            acceptedBadge.SetActive(optedForEVChop);
            declinedBadge.SetActive(!optedForEVChop);
        }

        public void HideEVChopDecision()
        {
            acceptedBadge.SetActive(false);
            declinedBadge.SetActive(false);
        }
    }
}
