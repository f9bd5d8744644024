/*
 * Binds one rebuy ticket to a toggle in a shared group. When the toggle turns on, it reports the
 * ticket id to the TournamentRebuyComponent found among its parents. The info button opens a
 * description tooltip that HideTicketDescription closes.
 */
using NorneVel.TableEvents.Model;
using TournamentComponents;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class TicketData : MonoBehaviour
    {
        [SerializeField] private Toggle toggle;
        [SerializeField] private TextMeshProUGUI ticketNameText;
        [SerializeField] private TextMeshProUGUI ticketDescriptionText;
        [SerializeField] private Transform descriptionToolTip;
        [SerializeField] private Button infoButton;

        private long id;
        
        private TournamentRebuyComponent tournamentRebuyComponent;

        public void InitializeData(ReBuyTimerBean.Ticket ticket, ToggleGroup toggleGroup, bool isTicketSelected)
        {
            id = ticket.id;
            ticketNameText.text = ticket.ticketName;
            ticketDescriptionText.text = ticket.ticketDescription;
            toggle.group = toggleGroup;
            // Setting isOn raises onValueChanged only if the value changes and Awake has already
            // attached the listener; then a preselected ticket reports its id at once.
            toggle.isOn = isTicketSelected;
            
            gameObject.SetActive(true);
        }

        private void Awake()
        {
            // Listeners are added once here and removed in OnDestroy, so repeated InitializeData
            // calls do not stack handlers.
            toggle.onValueChanged.AddListener(OnTicketClick);
            infoButton.onClick.AddListener(ShowTicketDescription);
            
            tournamentRebuyComponent = GetComponentInParent<TournamentRebuyComponent>();
        }

        private void OnDestroy()
        {
            toggle.onValueChanged.RemoveListener(OnTicketClick);
            infoButton.onClick.RemoveListener(ShowTicketDescription);
        }

        private void OnTicketClick(bool isSelected)
        {
            // Deselection is ignored. The group turning another ticket on reports that ticket's id
            // instead.
            if (isSelected)
            {
                tournamentRebuyComponent.SetSelectedTicketId(id);
            }
        }

        public void ShowTicketDescription()
        {
            descriptionToolTip.gameObject.SetActive(true);
        }

        public void HideTicketDescription()
        {
            descriptionToolTip.gameObject.SetActive(false);
        }
    }
