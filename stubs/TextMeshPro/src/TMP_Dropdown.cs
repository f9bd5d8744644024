// Stand-in for the TextMeshPro package's dropdown (TMPro.TMP_Dropdown): keeps its options and value, shows the chosen
// option in its caption, builds and destroys its list on Show and Hide, and fires its event when the value changes.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_Dropdown : Selectable
    {
        public class DropdownItem : MonoBehaviour
        {
            [SerializeField] private TMP_Text m_Text;
            [SerializeField] private Toggle m_Toggle;

            public TMP_Text text
            {
                get => m_Text;
                set => m_Text = value;
            }

            public Toggle toggle
            {
                get => m_Toggle;
                set => m_Toggle = value;
            }
        }

        [Serializable]
        public class OptionData
        {
            [SerializeField] private string m_Text;
            [SerializeField] private Sprite m_Image;

            public OptionData(string text, Sprite image)
            {
                m_Text = text;
                m_Image = image;
            }

            internal string text => m_Text;
            internal Sprite image => m_Image;
        }

        [Serializable]
        public class DropdownEvent : UnityEvent<int>
        {
        }

        [SerializeField] private RectTransform m_Template;
        [SerializeField] private TMP_Text m_CaptionText;
        [SerializeField] private int m_Value;
        [SerializeField] private List<OptionData> m_Options = new List<OptionData>();
        [SerializeField] private DropdownEvent m_OnValueChanged = new DropdownEvent();

        private GameObject m_Dropdown;

        public List<OptionData> options
        {
            get => m_Options;
            set
            {
                m_Options = value;
                RefreshShownValue();
            }
        }

        public DropdownEvent onValueChanged
        {
            get => m_OnValueChanged;
            set => m_OnValueChanged = value;
        }

        public TMP_Text captionText
        {
            get => m_CaptionText;
            set
            {
                m_CaptionText = value;
                RefreshShownValue();
            }
        }

        public bool IsExpanded => m_Dropdown != null;

        public int value
        {
            get => m_Value;
            set => Set(value, true);
        }

        public void SetValueWithoutNotify(int input)
        {
            Set(input, false);
        }

        private void Set(int input, bool sendCallback)
        {
            var clamped = m_Options.Count == 0 ? 0 : Mathf.Clamp(input, 0, m_Options.Count - 1);
            if (clamped == m_Value)
            {
                return;
            }

            m_Value = clamped;
            RefreshShownValue();
            if (sendCallback)
            {
                m_OnValueChanged.Invoke(m_Value);
            }
        }

        /// <summary>Shows the chosen option's text in the caption, or nothing when there is no such option.</summary>
        public void RefreshShownValue()
        {
            if (m_CaptionText != null)
            {
                m_CaptionText.text = m_Value >= 0 && m_Value < m_Options.Count ? m_Options[m_Value].text : string.Empty;
            }
        }

        /// <summary>
        /// Builds the list from the template, one item per option, the chosen one toggled on; choosing an item
        /// sets the value and hides the list.
        /// </summary>
        public void Show()
        {
            if (!IsActive() || !IsInteractable() || m_Dropdown != null)
            {
                return;
            }

            // With no template this stub builds a bare object and shows it; TMP instead logs an
            // error and shows nothing when the template is missing or invalid, and it adds a
            // blocker and its own canvas around the list.
            m_Dropdown = CreateDropdownList(m_Template != null ? m_Template.gameObject : null);
            m_Dropdown.name = "Dropdown List";
            m_Dropdown.transform.SetParent(transform, false);
            m_Dropdown.SetActive(true);

            var itemTemplate = m_Dropdown.transform.GetComponentInChildren<DropdownItem>(true);
            var parent = itemTemplate != null ? itemTemplate.transform.parent : m_Dropdown.transform;
            itemTemplate?.gameObject.SetActive(true);
            for (var i = 0; i < m_Options.Count; i++)
            {
                var item = CreateItem(itemTemplate);
                item.gameObject.SetActive(true);
                item.transform.SetParent(parent, false);
                if (item.text != null)
                {
                    item.text.text = m_Options[i].text;
                }

                if (item.toggle != null)
                {
                    var index = i;
                    item.toggle.SetIsOnWithoutNotify(i == m_Value);
                    item.toggle.onValueChanged.AddListener(on => OnSelectItem(index));
                }
            }

            itemTemplate?.gameObject.SetActive(false);
        }

        public void Hide()
        {
            if (m_Dropdown == null)
            {
                return;
            }

            // The list is destroyed at once, so IsExpanded turns false here straight away; TMP
            // fades the list out and destroys it only after the fade.
            DestroyDropdownList(m_Dropdown);
            m_Dropdown = null;
        }

        protected virtual GameObject CreateDropdownList(GameObject template)
        {
            return template != null ? Instantiate(template) : new GameObject("Dropdown List");
        }

        protected virtual DropdownItem CreateItem(DropdownItem itemTemplate)
        {
            return itemTemplate != null ? Instantiate(itemTemplate) : new GameObject("Item").AddComponent<DropdownItem>();
        }

        protected virtual void DestroyDropdownList(GameObject dropdownList)
        {
            Destroy(dropdownList);
        }

        private void OnSelectItem(int index)
        {
            value = index;
            Hide();
        }
    }
}
