/*
 * Fills a spectator list entry with a name, an avatar fetched from PlayerAvatarStore and a status
 * badge. Only the SIT_OUT and WAITING statuses show a badge.
 */
using NorneVel;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class SpectatorPrefab : MonoBehaviour
{
    [SerializeField]
    RawImage avatar;
    [SerializeField]
    TMP_Text nameText;
    int infoAvatarNumber;
    [SerializeField]
    GameObject waitListed;
    [SerializeField]
    GameObject spectator;
    public void SetData(string name, int avatarNumber, int status)
    {
        SetName(name);
        SetAvatar(avatarNumber);
        SetStatus(status);
    }

    public void SetStatus(int status)
    {
        // Both badges are cleared first, so any other status ends with neither shown.
        waitListed.SetActive(false);
        spectator.SetActive(false);

        switch ((UserStatus)status)
        {
            case UserStatus.SIT_OUT:
                spectator.SetActive(true);
                break;
            case UserStatus.WAITING:
                waitListed.SetActive(true);
                break;
        }
    }



    public void SetName(string name)
    {
        nameText.text = name;
    }

    public void SetAvatar(int avatarNumber)
    {
        infoAvatarNumber = avatarNumber;
        // Avatar number 0 is replaced by the default avatar.
        if (infoAvatarNumber == 0)
        {
            infoAvatarNumber = AppConstants.DEFAULT_AVATAR;
        }
        PlayerAvatarStore.GetAvatar(infoAvatarNumber, s =>
        {
            // A null result leaves the current texture unchanged.
            if (!s)
            {
                return;
            }
            avatar.texture = s.texture;
        });
    }
}
