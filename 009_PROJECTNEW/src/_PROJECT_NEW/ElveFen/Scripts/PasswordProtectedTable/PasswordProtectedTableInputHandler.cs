/*
 * Takes a six-character alphanumeric code by typing into a hidden TMP_InputField and mirrors the
 * text into a row of slot texts, box images and cursor images. The value-change, select and
 * deselect listeners all redraw the slots through UpdateVisuals, and select also starts a
 * coroutine that blinks the cursor in the slot at the current text length every half second.
 * Reaching six characters fires onCodeComplete, while Validate puts the boxes into an error state
 * when the code is shorter. The error flag, the focus flag and the blink coroutine are shared by
 * all of these paths, and each value change or select clears the error again.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using SyteNia;

namespace _PROJECT_NEW.ElveFen.Scripts.PasswordProtectedTable
{
    public class PasswordProtectedTableInputHandler : MonoBehaviour
    {
        [Header("Hidden Input")]
        [SerializeField]
        private TMP_InputField hiddenInputField;

        /// <summary>
        /// The three arrays are indexed in parallel by slot, and UpdateVisuals walks charTexts
        /// while also indexing boxImages and the six-entry _charBuffer, so those two need at least
        /// as many entries as charTexts.
        /// </summary>
        [Header("Visual Boxes (0 → 5)")] [SerializeField]
        private TMP_Text[] charTexts;

        [SerializeField] private Image[] boxImages;
        [SerializeField] private Image[] cursorImages;

        [Header("Error Display")] [SerializeField]
        private GameObject errorContainer;

        [SerializeField] private TMP_Text errorMessageText;

        [Header("Colors")] [SerializeField] private Color defaultColor = new Color(0.1921569f, 0.1921569f, 0.1921569f);

        [SerializeField] private Color selectedColor = Color.white;

        [SerializeField] private Color errorColor = Color.red;

        [Header("Events")] public UnityEvent onCodeComplete;
        /// <summary>
        /// A single WaitForSeconds is reused for every blink step instead of a new one per yield.
        /// </summary>
        private readonly WaitForSeconds cursorWFS = new WaitForSeconds(0.5f);

        private const int CodeLength = 6;

        /// <summary>
        /// Set by ShowError and cleared by any value change or select; while it is set, every box
        /// is drawn in errorColor and the blink shows no cursor.
        /// </summary>
        private bool _isErrorState;
        private bool _isFocused;

        private Coroutine _cursorCoroutine;

        private readonly string[] _charBuffer = new string[CodeLength];

        private void Awake()
        {
            for (var i = 0; i < CodeLength; i++)
            {
                _charBuffer[i] = string.Empty;
            }

            SetupInput();
            // Reset runs after the listeners are attached, but it writes the text with
            // SetTextWithoutNotify, so OnValueChanged does not fire during Awake.
            Reset();
        }

        private void OnEnable()
        {
            // Focus is requested one frame later, each time the object is enabled, including after
            // SetVisible(true).
            StartCoroutine(FocusNextFrame());
        }

        private void OnDestroy()
        {
            StopCursorBlink();

            // RemoveAllListeners also drops the select and deselect lambdas from SetupInput, which
            // keep no reference to remove them one by one.
            hiddenInputField.onValueChanged.RemoveAllListeners();
            hiddenInputField.onSelect.RemoveAllListeners();
            hiddenInputField.onDeselect.RemoveAllListeners();
        }

        public void SetVisible(bool visible)
        {
            gameObject.SetActive(visible);
            // Hiding clears the code, the error and the cursor, so the next show starts empty.
            if (!visible) Reset();
        }

        [ContextMenu("Validate")]
        public bool Validate()
        {
            var code = GetCode();

            // A partial code such as "AB12" has length 4, which shows the required-code error and
            // returns false; characterLimit keeps the text from going past six.
            if (code.Length < CodeLength)
            {
                ShowError(AppStringKey.TransactionComponent_InvitecodeRequiredError);
                return false;
            }

            return true;
        }

        public string GetCode() => hiddenInputField.text;

        public void Reset()
        {
            StopCursorBlink();
            // Clearing without notify keeps OnValueChanged, and with it onCodeComplete, from
            // firing.
            hiddenInputField.SetTextWithoutNotify(string.Empty);
            ClearError();
            UpdateVisuals(string.Empty);
        }

        private void SetupInput()
        {
            // The limit and the content type are set in code so the field matches CodeLength
            // whatever the inspector holds.
            hiddenInputField.characterLimit = CodeLength;
            hiddenInputField.contentType = TMP_InputField.ContentType.Alphanumeric;

            hiddenInputField.onValueChanged.AddListener(OnValueChanged);

            hiddenInputField.onSelect.AddListener(_ =>
            {
                _isFocused = true;
                ClearError();
                UpdateVisuals(hiddenInputField.text);
                StartCursorBlink();
            });

            hiddenInputField.onDeselect.AddListener(_ =>
            {
                _isFocused = false;
                StopCursorBlink();
                UpdateVisuals(hiddenInputField.text);
            });
        }

        private void OnValueChanged(string value)
        {
            ClearError();
            UpdateVisuals(value);

            // Fires on every change that leaves exactly six characters, including an edit made
            // after the code was already complete.
            if (value.Length == CodeLength)
            {
                onCodeComplete?.Invoke();
            }
        }

        private void UpdateVisuals(string value)
        {
            // All cursors are hidden on each redraw, and the running blink coroutine turns the
            // current one on again at its next tick.
            foreach (var cursor in cursorImages)
            {
                cursor.enabled = false;
            }

            for (var i = 0; i < charTexts.Length; i++)
            {
                // For "AB", slots 0 and 1 show A and B, and slots 2 to 5 are empty.
                _charBuffer[i] = i < value.Length ? value[i].ToString() : string.Empty;

                charTexts[i].text = _charBuffer[i];

                // The error state wins over everything else; otherwise the slot at the text length
                // is white while the field has focus, and the other slots are white when filled
                // and defaultColor when empty. For "AB" with focus, slots 0 to 2 are white and
                // slots 3 to 5 are default.
                if (_isErrorState)
                {
                    boxImages[i].color = errorColor;
                }
                else if (i == value.Length)
                {
                    if (_isFocused)
                    {
                        boxImages[i].color = selectedColor;
                    }
                    else
                    {
                        // Without focus, the slot at the text length is always empty, so it falls
                        // back to defaultColor.
                        boxImages[i].color = string.IsNullOrEmpty(charTexts[i].text) ? defaultColor : selectedColor;
                    }
                }
                else
                {
                    boxImages[i].color = string.IsNullOrEmpty(charTexts[i].text) ? defaultColor : selectedColor;
                }
            }
        }

        private IEnumerator FocusNextFrame()
        {
            yield return null;
            FocusInput();
        }

        private void FocusInput()
        {
            hiddenInputField.Select();
            hiddenInputField.ActivateInputField();
        }

        public void ShowError(AppStringKey message)
        {
            _isErrorState = true;

            errorContainer.SetActive(true);
            // The message is translated through LanguageModule from the given key.
            LanguageModule.Translate(errorMessageText, message);

            StopCursorBlink();

            // All boxes turn red at once; later redraws keep them red until ClearError resets the
            // flag.
            foreach (var box in boxImages)
                box.color = errorColor;
        }

        private void ClearError()
        {
            _isErrorState = false;
            errorContainer.SetActive(false);
        }

        private void StartCursorBlink()
        {
            StopCursorBlink();

            // The cursor goes in the first empty slot, so with six characters the index is 6 and
            // no cursor is shown.
            var index = hiddenInputField.text.Length;

            if (index < cursorImages.Length)
                cursorImages[index].enabled = true;

            _cursorCoroutine = StartCoroutine(CursorBlink());
        }

        private void StopCursorBlink()
        {
            if (_cursorCoroutine != null)
            {
                StopCoroutine(_cursorCoroutine);
                _cursorCoroutine = null;
            }

            foreach (var cursor in cursorImages)
            {
                cursor.enabled = false;
            }
        }

        private IEnumerator CursorBlink()
        {
            var visible = false;

            // The loop runs until StopCursorBlink stops it. The first tick sets visible to false,
            // so the cursor turned on by StartCursorBlink goes off after 0.5 s and then toggles
            // every 0.5 s, following the text length as it changes.
            while (true)
            {
                yield return cursorWFS;

                var index = hiddenInputField.text.Length;

                for (var i = 0; i < cursorImages.Length; i++)
                {
                    cursorImages[i].enabled = false;
                }

                // In the error state every cursor stays hidden, even though the loop keeps
                // ticking.
                if (index < cursorImages.Length && !_isErrorState)
                {
                    cursorImages[index].enabled = visible;
                }

                visible = !visible;
            }
        }
    }
}
