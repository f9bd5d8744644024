/*
 * One entry in the chat's user list. SetData shows a name and avatar and remembers the name, and a
 * click asks ChatPanelComponent to start a message tagged to that user.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ChatUserComponent : MonoBehaviour
{
    [SerializeField] private Image avatarImage;

    [SerializeField] private TextMeshProUGUI userNameText;
    
    [SerializeField] private ChatPanelComponent chatPanelComponent;

    public string userName;

    public void SetData(int avatarID, string userName)
    {
        userNameText.text = userName;
        this.userName = userName;
        PlayerAvatarStore.GetAvatar(avatarID, (sprite) =>
        {
            // A null sprite keeps the current avatar.
            if (!sprite)
            {
                return;
            }

            avatarImage.sprite = sprite;
        });
    }

    public void OnUserClick()
    {
        chatPanelComponent.TagToUser(userName);
    }

    public void ToggleUser(bool isActive)
    {
        gameObject.SetActive(isActive);
    }
}
