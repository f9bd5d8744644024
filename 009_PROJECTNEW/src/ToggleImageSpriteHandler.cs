/*
 * Mirrors a Toggle's on/off state in an Image by choosing between two sprites. The sprite is
 * refreshed on every value change and again on enable and disable.
 */
using UnityEngine;
using UnityEngine.UI;

public class ToggleImageSpriteHandler : MonoBehaviour
{
    [SerializeField]
    private Sprite activeSprite;

    [SerializeField]
    private Sprite inActiveSprite;

    [SerializeField]
    private Image image;
    
    [SerializeField]
    private Toggle toggle;

    private void Awake()
    {
        toggle.onValueChanged.AddListener(OnValueChanged);
    }

    /// <summary>
    /// Syncs the sprite from the current state, since nothing calls OnValueChanged until the toggle
    /// changes.
    /// </summary>
    private void OnEnable()
    {
        OnValueChanged(toggle.isOn);
    }

    private void OnDisable()
    {
        OnValueChanged(toggle.isOn);
    }

    private void OnDestroy()
    {
        // This removes every listener on the toggle, including any that other components added.
        toggle.onValueChanged.RemoveAllListeners();
    }
    
    private void OnValueChanged(bool toggleValue)
    {
        image.sprite = toggleValue ? activeSprite : inActiveSprite;
    }

    public void UpdateSprite()
    {
        image.sprite = toggle.isOn ? activeSprite : inActiveSprite;
    }
}
