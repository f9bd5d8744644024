/*
 * Swaps an Image between the sprite it starts with and a big-ante sprite. The starting sprite is
 * recorded once, in Awake or on the first update. UpdateAnteIcon then shows the big-ante sprite
 * when TableDataManager reports a big ante and one is assigned, and otherwise restores the
 * recorded sprite.
 */
using UnityEngine;
using UnityEngine.UI;

public class AnteSpecIconHandler : MonoBehaviour
{
    [SerializeField]
    Image anteIcon;
    [SerializeField]
    Sprite bigAnteSprite;

    Sprite _regularAnteSprite;
    bool _regularAnteIconCaptured;

    void Awake()
    {
        CaptureRegularAnteIcon();
    }

    void CaptureRegularAnteIcon()
    {
        if (_regularAnteIconCaptured || anteIcon == null)
        {
            return;
        }

        _regularAnteSprite = anteIcon.sprite;
        _regularAnteIconCaptured = true;
    }

    public void UpdateAnteIcon()
    {
        // Unity's overloaded == makes a destroyed component compare equal to null, so a call that
        // arrives after destruction stops here.
        if (this == null)
        {
            return;
        }

        CaptureRegularAnteIcon();

        if (anteIcon == null)
        {
            return;
        }

        var spriteToUse = TableDataManager.IsBigAnte() && bigAnteSprite != null
            ? bigAnteSprite
            : _regularAnteSprite;
        // Skipping an unchanged sprite avoids needless assignment, and a null choice leaves the
        // icon as it is.
        if (spriteToUse == null || anteIcon.sprite == spriteToUse)
        {
            return;
        }

        anteIcon.sprite = spriteToUse;
    }
}
