/*
 * Colours a dropdown item's label white when its Toggle turns on and gray when it turns off. A
 * static field shared by every instance remembers the last selected item, so selecting another
 * item greys the earlier label.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class DropdownItemColor : MonoBehaviour
{
    Toggle toggle;
    [SerializeField] TMP_Text label;
    /// <summary>
    /// Shared across all instances and set only when a toggle turns on.
    /// </summary>
    static DropdownItemColor currentlySelected;

    void Awake()
    {
        toggle = GetComponent<Toggle>();
        toggle.onValueChanged.AddListener(OnToggleChanged);
    }

    void OnDestroy()
    {
        toggle.onValueChanged.RemoveListener(OnToggleChanged);
    }

    void OnToggleChanged(bool isOn)
    {

        if (isOn)
        {

            // Store the last selected (Text Color) --> currentlySelected

            if (currentlySelected)
            {

                // Set Unselected Color
                if (currentlySelected != this)
                    currentlySelected.SetUnselected();

            }

            // Updated before SetSelected so the next selection greys this label. When the previous
            // item is this same one, it is not greyed first.
            currentlySelected = this;

            // this DropdownItemComponent -> Set Selected Color
            SetSelected();

        }
        else
        {

            // this DropdownItemComponent -> Set Unselected Color
            SetUnselected();

        }
    }

    void SetSelected()
    {

        if (label)
            label.color = Color.white;

    }

    void SetUnselected()
    {

        if (label)
            label.color = Color.gray;

    }
}
