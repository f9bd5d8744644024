/*
 * Swaps this object's Image sprite between a selected and a non-selected sprite when ToggleSelect
 * is called.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonSpriteStateUI : MonoBehaviour
{

    [SerializeField] Sprite selectedStateSprite, nonSelectedStateSprite;
    private Image image;

    void Awake()
    {

        SetRef();

    }

    void SetRef()
    {

        image = GetComponent<Image>();

    }

    public void ToggleSelect(bool toggleValue)
    {

        // Fetches the Image here when ToggleSelect runs before Awake.
        if (image == null)
        {

            SetRef();

        }

        image.sprite = toggleValue ? selectedStateSprite : nonSelectedStateSprite;

    }

}
