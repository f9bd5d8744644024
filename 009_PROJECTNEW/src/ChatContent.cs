/*
 * One chat row that shows a ChatBean's sender, text, local time and avatar, plus an optional
 * quoted reply. Entering the row with the pointer shows a hover button, and clicking that button
 * opens a small copy/reply panel. Copy puts the message text on the clipboard; Reply hands the
 * sender and text to ChatPanelComponent as the reply target for the next send. Listeners are added
 * in OnEnable and removed in OnDisable, so re-enabling the row does not register them twice.
 */
using NorneVel.TableEvents.Model;
using SyteNia;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ChatContent : MonoBehaviour
{

    [SerializeField] private Image userAvatarImage;

    [SerializeField] private TextMeshProUGUI userNameText;

    [SerializeField] private TextMeshProUGUI userChatText;

    [SerializeField] private TextMeshProUGUI userChatTime;
    
    [SerializeField] private Button hoverButton;

    [SerializeField] private GameObject copyReplyPanel;

    [SerializeField] private ChatPanelComponent chatPanelComponent;
    [SerializeField] private Button copyButton;
    [SerializeField] private Button replyButton;
    [SerializeField] private Transform copiedChat;
    

    private void OnEnable()
    {
        copyButton.onClick.AddListener(OnCopyButtonClick);
        replyButton.onClick.AddListener(OnReplyButtonClick);

        hoverButton.onClick.AddListener(onHoverButtonClick);
    }

    private void OnDisable()
    {
        copyButton.onClick.RemoveListener(OnCopyButtonClick);
        replyButton.onClick.RemoveListener(OnReplyButtonClick);

        hoverButton.onClick.RemoveListener(onHoverButtonClick);
    }

    private void OnCopyButtonClick()
    {
        PlayButtonTapSound();
        
        CopyTextToClipboard(userChatText.text);
        copyReplyPanel.SetActive(false);
    }
    
    private void OnReplyButtonClick()
    {
        PlayButtonTapSound();
        
        // Sets the reply context that OnMessageEnter and writePredefinedMsgs later copy into
        // replyToUsername and replyToMessage.
        chatPanelComponent.showCopiedTextPanel(userNameText.text, userChatText.text);
        copyReplyPanel.SetActive(false);
    }

    public void PointerEntered()
    {
        copyReplyPanel.SetActive(false);
        hoverButton.gameObject.SetActive(true);
    }

    public void PointerExited()
    {
        hoverButton.gameObject.SetActive(false);
        copyReplyPanel.SetActive(false);
    }

    public void CopyTextToClipboard(string text)
    {
        // Uses the IMGUI TextEditor as a clipboard helper: SelectAll followed by Copy writes its
        // whole text to the system clipboard.
        var textEditor = new TextEditor { text = text };
        textEditor.SelectAll();
        textEditor.Copy();
    }

    public void onHoverButtonClick()
    {
        PlayButtonTapSound();
        
        copyReplyPanel.SetActive(true);
    }

    public void HideCopyReplyPanel()
    {
        copyReplyPanel.SetActive(false);
        hoverButton.gameObject.SetActive(false);
    }
    
    public void SetMessage(ChatBean chatBean)
    {
        userNameText.text = chatBean.userName;
        // The language-specific font asset is applied before the message text is assigned.
        userChatText.SetTMP_FontAssetForLanguage();
        userChatText.text = chatBean.message;
        userChatTime.text = GameUtils.ConvertTimestampToLocalTime(chatBean.initTimeStamp);
        
        PlayerAvatarStore.GetAvatar(chatBean.avatarNumber, (sprite) =>
        {
            // A null sprite leaves whatever avatar the prefab already shows.
            if (!sprite)
            {
                return;
            }

            userAvatarImage.sprite = sprite;
        });
    }

    public void SetCopiedMessage(string userName, string chatText)
    {
        // Expects copiedChat to hold a TextMeshProUGUI on child 0 for the user name and on child 1
        // for the message.
        copiedChat.GetChild(0).GetComponent<TextMeshProUGUI>().text = userName;
        copiedChat.GetChild(1).GetComponent<TextMeshProUGUI>().text = chatText;
        copiedChat.gameObject.SetActive(true);
    }

    private void PlayButtonTapSound()
    {
    }
}
