// Stand-in for the TextMeshPro package's input field (TMPro.TMP_InputField): keeps its text, caret and focus, and fires
// its events when the text changes, on focus, on leaving focus and on submit.
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_InputField : Selectable
    {
        public enum ContentType
        {
            Standard,
            Alphanumeric
        }

        public delegate char OnValidateInput(string text, int charIndex, char addedChar);

        [Serializable]
        public class OnChangeEvent : UnityEvent<string>
        {
        }

        [Serializable]
        public class SubmitEvent : UnityEvent<string>
        {
        }

        [Serializable]
        public class SelectionEvent : UnityEvent<string>
        {
        }

        [SerializeField] private string m_Text = string.Empty;
        [SerializeField] private ContentType m_ContentType;
        [SerializeField] private int m_CharacterLimit;
        [SerializeField] private OnChangeEvent m_OnValueChanged = new OnChangeEvent();
        /// <summary>
        /// No method here invokes this event; TMP fires it when Return or Enter ends the edit.
        /// </summary>
        [SerializeField] private SubmitEvent m_OnSubmit = new SubmitEvent();
        [SerializeField] private SelectionEvent m_OnSelect = new SelectionEvent();
        [SerializeField] private SelectionEvent m_OnDeselect = new SelectionEvent();

        private int m_CaretPosition;

        public string text
        {
            get => m_Text;
            set => SetText(value, true);
        }

        public ContentType contentType
        {
            get => m_ContentType;
            set => m_ContentType = value;
        }

        /// <summary>Zero means no limit; a lower limit cuts the text.</summary>
        public int characterLimit
        {
            get => m_CharacterLimit;
            set
            {
                m_CharacterLimit = Math.Max(0, value);
                SetText(m_Text, true);
            }
        }

        public int caretPosition
        {
            get => m_CaretPosition;
            set => m_CaretPosition = Mathf.Clamp(value, 0, m_Text.Length);
        }

        public bool isFocused { get; private set; }

        public OnChangeEvent onValueChanged
        {
            get => m_OnValueChanged;
            set => m_OnValueChanged = value;
        }

        public SubmitEvent onSubmit
        {
            get => m_OnSubmit;
            set => m_OnSubmit = value;
        }

        public SelectionEvent onSelect
        {
            get => m_OnSelect;
            set => m_OnSelect = value;
        }

        public SelectionEvent onDeselect
        {
            get => m_OnDeselect;
            set => m_OnDeselect = value;
        }

        public OnValidateInput onValidateInput { get; set; }

        public void SetTextWithoutNotify(string input)
        {
            SetText(input, false);
        }

        private void SetText(string value, bool sendCallback)
        {
            value ??= string.Empty;
            if (m_CharacterLimit > 0 && value.Length > m_CharacterLimit)
            {
                value = value.Substring(0, m_CharacterLimit);
            }

            if (value == m_Text)
            {
                return;
            }

            m_Text = value;
            m_CaretPosition = Mathf.Clamp(m_CaretPosition, 0, m_Text.Length);
            if (sendCallback)
            {
                m_OnValueChanged.Invoke(m_Text);
            }
        }

        /// <summary>
        /// Types the characters at the caret. Each goes through the validator, or the content type's rule
        /// when none is set; a character turned into '\0' is dropped, and typing stops at the limit.
        /// </summary>
        protected virtual void Append(string input)
        {
            if (string.IsNullOrEmpty(input))
            {
                return;
            }

            var text = m_Text;
            var caret = Mathf.Clamp(m_CaretPosition, 0, text.Length);
            foreach (var c in input)
            {
                if (m_CharacterLimit > 0 && text.Length >= m_CharacterLimit)
                {
                    break;
                }

                var accepted = onValidateInput != null ? onValidateInput(text, caret, c) : Validate(c);
                if (accepted == '\0')
                {
                    continue;
                }

                text = text.Insert(caret, accepted.ToString());
                caret++;
            }

            m_CaretPosition = caret;
            SetText(text, true);
        }

        private char Validate(char c)
        {
            // char.IsLetterOrDigit also lets non-ASCII letters and digits through; TMP's
            // alphanumeric rule keeps only A to Z, a to z and 0 to 9.
            return m_ContentType == ContentType.Alphanumeric && !char.IsLetterOrDigit(c) ? '\0' : c;
        }

        /// <summary>Called each frame while selected to read typed keys; no keyboard feeds the stand-in.</summary>
        public virtual void OnUpdateSelected(BaseEventData eventData)
        {
        }

        public void ActivateInputField()
        {
            if (isFocused)
            {
                return;
            }

            // Focus and onSelect happen at once here; TMP's ActivateInputField only marks the
            // field to be activated on its next update, and does nothing when there is no text
            // component or font or the field is inactive or not interactable.
            isFocused = true;
            m_CaretPosition = m_Text.Length;
            m_OnSelect.Invoke(m_Text);
        }

        public void DeactivateInputField(bool clearSelection = false)
        {
            if (!isFocused)
            {
                return;
            }

            isFocused = false;
            m_OnDeselect.Invoke(m_Text);
        }
    }
}
