using UnityEngine;

/// <summary>
/// Badge on the chat button that marks spectator chat which arrived while the chat window was
/// not being viewed. Opening the window clears it.
/// </summary>
public class ChatUnreadIndicator : MonoBehaviour
{
    [SerializeField] private GameObject unreadBadge;

    private bool _isChatWindowViewing;

    private void Awake()
    {
        unreadBadge.SetActive(false);
    }

    public void OnSpectatorChatReceived()
    {
        if (_isChatWindowViewing)
            return;

        unreadBadge.SetActive(true);
    }

    public void SetChatWindowViewing(bool isViewing)
    {
        _isChatWindowViewing = isViewing;
        if (isViewing)
            unreadBadge.SetActive(false);
    }
}
