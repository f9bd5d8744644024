/*
 * Drives the EV cashout prompt at a table. UpdateEvCashOutUi shows or hides the panel from an
 * EvChopBean, filling the pot and payout texts and starting a countdown that closes the panel when
 * it runs out. Accept and reject each send the choice to EvCashOutHandler, hide the timer and
 * panel, and log a tracking event. The bean on screen is kept so that ConvertStacks can reformat
 * both amounts when AppLevelEvents.OnStackChange fires, an event it listens to only while enabled.
 */
using System;
using _PROJECT_NEW.Scripts;
using _PROJECT_NEW.Scripts.LobbyUtils;
using _PROJECT_NEW.Scripts.TableEventHandlers;
using NorneVel.TableEvents.Model;
using SyteNia;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Utils;
using VGExtension;
using Composition = _PROJECT_NEW.Scripts.Composition;
using Object = UnityEngine.Object;

namespace _PROJECT_NEW.Components.EVCashout
{
    public class EVCashoutComponent : MonoBehaviour
    {
        /// <summary>
        /// Scale argument passed to Taxonomy when formatting amounts.
        /// </summary>
        private const string bbDisplayScale = "20%";

        [SerializeField] private Button acceptButton;
        [SerializeField] private Button rejectButton;
        [SerializeField] private TMP_Text potValueText;
        [SerializeField] private TMP_Text acceptButtonValueText;
        [SerializeField] private GameObject evCashoutPanel;
        [SerializeField] private Sprite evChopSprite;
        [SerializeField] private ActionWaitTimer timerComponent;

        /// <summary>
        /// Set only when a bean with showOption true is shown, and cleared only when a bean hides
        /// the prompt; button clicks and timer expiry leave it in place.
        /// </summary>
        private EvChopBean currentEVChopBean;

        private void Awake()
        {
            // Listeners are added in Awake and removed in OnDestroy, so they persist through
            // disable and enable.
            acceptButton.onClick.AddListener(OnAcceptButtonClick);
            rejectButton.onClick.AddListener(OnRejectButtonClick);
        }

        private void OnEnable()
        {
            AppLevelEvents.OnStackChange += ConvertStacks;
        }

        private void OnDisable()
        {
            AppLevelEvents.OnStackChange -= ConvertStacks;
        }

        /// <summary>
        /// Reformats the held bean's amounts whenever the stack display changes; when no bean is
        /// held, nothing happens.
        /// </summary>
        private void ConvertStacks()
        {
            if (currentEVChopBean != null)
            {
                SetPotValueText(((double)currentEVChopBean.potAmount).Taxonomy(Conversions.CURRENCY.INTERNATIONAL, true, false, bbDisplayScale, true) ?? "");
                SetAcceptButtonValueText("(" + ((double)currentEVChopBean.payOut).Taxonomy(Conversions.CURRENCY.INTERNATIONAL, true, false, "30%", true) + ")");
            }
        }

        private void OnDestroy()
        {
            acceptButton.onClick.RemoveListener(OnAcceptButtonClick);
            rejectButton.onClick.RemoveListener(OnRejectButtonClick);
        }

        private void SetPotValueText(string value)
        {
            potValueText.text = value;
        }

        private void SetAcceptButtonValueText(string value)
        {
            acceptButtonValueText.text = value;
        }

        private void OnRejectButtonClick()
        {
            EvCashOutHandler.RegisterAction(false);
            timerComponent.HideTimer();
            ToggleEVCashoutPanel(false);
            SendGAEvent(false);
        }

        private void OnAcceptButtonClick()
        {
            EvCashOutHandler.RegisterAction(true);
            timerComponent.HideTimer();
            ToggleEVCashoutPanel(false);
            SendGAEvent(true);
        }

        private void SendGAEvent(bool isEVAccepted)
        {
            // bool.ToString gives "True" or "False", which is the value sent in the tracking
            // params.
            LobbyTrackEventManager.EVCashoutActionSelected(new EVChopGAParams(isEVAccepted.ToString()));
        }

        private void ToggleEVCashoutPanel(bool value)
        {
            evCashoutPanel.SetActive(value);
        }

        public void UpdateEvCashOutUi(EvChopBean evChopBean)
        {
            // A null bean leaves the panel and the held bean as they were.
            if (evChopBean == null)
            {
                return;
            }
            if (evChopBean.showOption)
            {
                SetPotValueText(((double)evChopBean.potAmount).Taxonomy(Conversions.CURRENCY.INTERNATIONAL, true, false, bbDisplayScale, true) ?? "");
                SetAcceptButtonValueText("(" + ((double)evChopBean.payOut).Taxonomy(Conversions.CURRENCY.INTERNATIONAL, true, false, bbDisplayScale, true) + ")");

                ToggleEVCashoutPanel(true);
                currentEVChopBean = evChopBean;
                // When the timer runs out the panel is only hidden; no decision is sent to
                // EvCashOutHandler in that case.
                timerComponent.ShowTimer(evChopBean.displayTime, () => { ToggleEVCashoutPanel(false); });
            }
            else
            {
                ToggleEVCashoutPanel(false);
                currentEVChopBean = null;
            }
        }

        public void HideEVChopOnPlayer(Player_Component.PlayerComponent player)
        {
            player.HideEvChopDecisionInUI();
        }

        public void ShowEVChopOnPlayer(Player_Component.PlayerComponent playerComponent, bool value)
        {
            playerComponent.ShowEvChopDecisionInUI(value);
        }

        public void ShowToastMessageForEVDecision(MessageBean messageBean)
        {
            // The toast appears only when flagged. It shows the translated table message with the
            // bean's data as its second text and the EV chop sprite.
            if (messageBean.isShowMessage)
            {
                var tagLine = LanguageModule.GetTranslatedValue(AppStringKey.AppStaticConfig_EvcashoutConfig_TableMessage);
                Composition.Scoped.Get<InfoToastComponent>().SetToastInfoTextWithTimer(tagLine,
                    messageBean.data,
                    evChopSprite); 
            }
        }
    }
}
