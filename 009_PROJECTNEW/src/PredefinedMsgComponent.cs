/*
 * Builds the predefined chat phrase buttons and controls their two views: a button strip
 * (msgButtonsContainer) and a vertical panel (panelContainer) that scales open and shut. Each
 * phrase from the app config gets one button in each view, labelled with its translation.
 * ToggleButtonPanel is the shared gate the other chat panels call. It shows the strip only when
 * asked to and when neither the reply quote, the user-names list nor the other-options panel is
 * open. Clicking a phrase sends its label through ChatPanelComponent.
 */
using System.Linq;
using DG.Tweening;
using NorneVel.TableEvents.Model;
using _PROJECT_NEW.Scripts.UnityUtils;
using SyteNia;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class PredefinedMsgComponent : MonoBehaviour
{
    [SerializeField] private GameObject msgButtonPrefab;

    [SerializeField] private GameObject verticalMsgButtonPrefab;

    [SerializeField] private Transform msgButtonsContainer;

    [SerializeField] private Transform panelContainer;
    [SerializeField] private Transform panel;
    [SerializeField] private ChatPanelComponent chat;
    [SerializeField] private UserNamesComponent users;
    [SerializeField] private OtherOptionsComponent options;

    private string[] allMessages;
    
    #region MonoBehaviour Methods

    private void Start()
    {
        // The null-conditional chain yields null when any config level is missing; in that case no
        // buttons are built and only a log line is written.
        allMessages = TableDataManager.AppStaticConfig?.ChatConfig?.ChatPhrases?.ToArray();
        if (allMessages != null)
        {
            AddAllMsgPanel(allMessages);
        }
        else
        {
            UnityLogger.Instance.Log("allMessages is null");
        }

        if (msgButtonsContainer != null)
        {
            // When the strip has one child or fewer, the component is scaled to zero, hiding it
            // visually while leaving it active.
            transform.localScale = (msgButtonsContainer.childCount > 1) ? Vector3.one : Vector3.zero;
        }
        else
        {
            UnityLogger.Instance.Log("msgButtonsContainer is null");
        }

    }

    #endregion


    #region Public Methods

    public void SetMessages(string[] msgs)
    {
        allMessages = msgs;
        AddAllMsgPanel(allMessages);
        ShowPanel();
    }

    public void ShowPanel()
    {
        // Opens only when panelContainer has more than two children and the panel is not already
        // open; the 0.1 s tween scales Y back up from the 0 that HidePanel leaves.
        if (panelContainer.childCount > 2 && !panel.gameObject.activeInHierarchy)
        {
            panel.gameObject.SetActive(true);
            panel.GetComponent<RectTransform>().DOScaleY(1,0.1f).SetEase(Ease.InOutSine);
        }
    }

    private void AddAllMsgPanel(string[] msgs)
    {
        if (msgs == null) return;
        
        AppStringKey key = default;
        for (int i = 0; i < msgs.Length; i++)
        {
            GameObject chatContentObject =
                Instantiate(msgButtonPrefab, msgButtonsContainer);

            TextMeshProUGUI textMeshPro = chatContentObject.GetComponentInChildren<TextMeshProUGUI>();

            // Each phrase is mapped to a static key and then to an AppStringKey; a null static key
            // becomes the empty string before the lookup.
            LanguageModule.TryGetAppStringKey(Utils.StringUtility.GetAppStaticKey(msgs[i]) ?? "",
                out key);
            textMeshPro.Translate(key, FontStyleKey.Medium);

            chatContentObject.SetActive(true);

            GameObject verticalMsgButton =
                Instantiate(verticalMsgButtonPrefab, panelContainer);
            verticalMsgButton.GetComponentInChildren<TextMeshProUGUI>().Translate(key, FontStyleKey.Medium);
            verticalMsgButton.SetActive(true);
        }
    }
    
    public void ToggleButtonPanel(bool isActive)
    {
        gameObject.SetActive(isActive && !chat.IsCopiedPanelActive() && !users.IsActive() && !options.IsActive());
        if (isActive)
        {
            // Input refocus is requested whenever isActive is true, even when the gate keeps the
            // strip hidden.
            chat.BringChatInputInFocus();
        }
    }

    public void OnPredefinedMsgClick(TextMeshProUGUI text)
    {
        // Sends the button's displayed, translated text rather than the config phrase.
        chat.writePredefinedMsgs(text.text);
        HidePanel();
        ToggleButtonPanel(true);
    }

    public void OnCancelClick()
    {
        HidePanel();
    }

    public void HidePanel()
    {
        // Deactivation waits until the 0.1 s scale-down has finished.
        panel.GetComponent<RectTransform>().DOScaleY(0,0.1f).SetEase(Ease.InOutSine).OnComplete(() =>
        {
            panel.gameObject.SetActive(false);
        });
    }

    #endregion
}
