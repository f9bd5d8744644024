/*
 * Shows a configurable empty-state or error popup and tears it down again. ShowEmptyStatePopup
 * first applies a PopupConfig to the texts, images, Lottie-or-sprite visual, the two action
 * buttons and the two close buttons, then activates the popup and raises the scroll guard. Every
 * click path it wires ends in Hide, which deactivates the popup, clears button listeners, stops
 * the Lottie and releases the scroll guard. ErrorPopUpData turns a serialized preset list into
 * lookups keyed by error code, so callers can fetch a PopupConfig and its optional Lottie asset
 * for a given code.
 */
using System;
using _PROJECT_NEW.Scripts.UnityUtils;
using LottiePlayer_Animation;
using SyteNia;
using TMPro;
using UnityEngine;
using UnityEngine.UI;


    public class EmptyStateErrorPopup : MonoBehaviour
    {
        [Header("------Pop Up Obj Ref------")]
        [SerializeField] private GameObject popUpObj;
        [SerializeField] private GameObject closeLayerObj;

        [Header("------Close Buttons Ref------")]
        [SerializeField] private Button backgroundCloseLayer;
        [SerializeField] private Button closeButton;

        [Header("------Images Ref------")]
        [SerializeField] private Image titleImage;
        [SerializeField] private Image emptyStateImage;

        [Header("------Empty State Lottie Ref------")]
        [SerializeField] private LoopingLottiePlayer emptyStateLottiePlayer;

        [Header("------Texts Ref------")]
        [SerializeField] private TextMeshProUGUI titleText;
        [SerializeField] private TextMeshProUGUI descriptionTitleText;
        [SerializeField] private TextMeshProUGUI descriptionText;

        [Header("------Action Button Ref------")]
        [SerializeField] private Button actionButton1;
        [SerializeField] private Image actionButtonImage;
        [SerializeField] private TextMeshProUGUI actionButtonText;

        [SerializeField] private Button secondaryActionButton;
        [SerializeField] private Image secondaryActionButtonImage;
        [SerializeField] private TextMeshProUGUI secondaryActionButtonText;
        /// <summary>
        /// These HTML colour strings are the fallback used by GetParseColor whenever a button
        /// config's colour is empty or does not parse.
        /// </summary>
        [Header("Default Color HTML String For Action Button")]
        public string defaultImageColor;
        public string defaultTextColor;
        [Header("Pop Up Data Presets")]
        public ErrorPopUpData errorPopUpData;

        /// <summary>
        /// The subscription lives from Awake to OnDestroy rather than OnEnable/OnDisable, so it
        /// stays hooked while the component is disabled.
        /// </summary>
        private void Awake()
        {
            AppLevelEvents.OnTableCenterActivity += Hide; 
        }
        private void OnDestroy()
        {
            AppLevelEvents.OnTableCenterActivity -= Hide; 
        }

        private void Show()
        {
            closeLayerObj.SetActive(true);
            popUpObj.SetActive(true);
            // Raised here and lowered in Hide, so each Show is balanced by a Hide.
            InputUtil.RaiseScrollGuard.UpdatePanelState(true);
        }

        public void ShowEmptyStatePopup(PopupConfig config, TextAsset lottieFile = null)
        {
            // Content is applied before the objects are activated, so the popup never appears with
            // the previous config's texts or buttons.
            ApplyConfig(config, lottieFile);
            Show();
        }
        public void Hide()
        {
            closeLayerObj.SetActive(false);
            popUpObj.SetActive(false);
            // ApplyConfig rebuilds the listeners on every show, so clearing them here only drops
            // the callbacks of the last config.
            ClearAllButtonListeners();
            StopEmptyStateLottie();
            InputUtil.RaiseScrollGuard.UpdatePanelState(false);
        }

        private void ApplyConfig(PopupConfig config, TextAsset lottieFile)
        {
            // Text Update
            SetText(titleText                 , config.titleTextKey, config.titleParam);
            SetText(descriptionTitleText      , config.descriptionTitleTextKey, config.descriptionTitleParam);
            SetText(descriptionText           , config.descriptionTextKey, config.descriptionTextParam);

            // Image
            SetImage(titleImage, config.titleImage);

            // Empty State Lottie: prefer a Lottie animation, fall back to the static image,
            // and keep the fallback image when the Lottie file is missing or invalid.
            SetEmptyStateVisual(config.emptyStateImage, lottieFile);

            // Action button
            SetupActionButton(actionButton1, actionButtonText, actionButtonImage, config.actionButton1);

            // Secondary Action Button
            if (!config.showSecondaryButton)
            {
                // This writes into the caller's config object; since PopupConfig is a class, a
                // config taken from ErrorPopUpData's dictionary keeps the null on later shows.
                config.secondaryActionButton = null;
            }
            
            SetupActionButton(secondaryActionButton, secondaryActionButtonText, secondaryActionButtonImage, config.secondaryActionButton);

            // Close action
            SetButtonAction(backgroundCloseLayer, config.onBackgroundClick ??  Hide);
            SetButtonAction(closeButton, config.onCloseButtonClick ??  Hide);
           
        }

        /// <summary>
        /// A null config only hides the button and returns without touching its listeners.
        /// </summary>
        private void SetupActionButton(Button button, TextMeshProUGUI buttonText, Image buttonImage, ActionButtonConfig config)
        {
            if (config == null)
            {
                button.gameObject.SetActive(false);
                return;
            }
            button.gameObject.SetActive(true);
            LanguageModule.ClearFromLanguageMap(buttonText);
            buttonText.Translate(config.buttonTextKey);
            buttonImage.color = GetParseColor(config.buttonImageColorHtml, defaultImageColor);
            buttonText.color = GetParseColor(config.textColorHtml, defaultTextColor);
            
            // Clearing first keeps repeated shows from stacking listeners on the same button.
            button.onClick.RemoveAllListeners();
            if (config.onClickAction == null)
            {
                button.onClick.AddListener(Hide);
            }
            else
            {
                // The supplied action runs before Hide, so it still sees the popup as open.
                button.onClick.AddListener(() =>
                {
                    config.onClickAction();
                    Hide();
                });
            }
        }

        private void SetButtonAction(Button button, Action action)
        {
            // A missing button is skipped, so either close control may be left unassigned.
            if (button == null) return;
            button.onClick.RemoveAllListeners();
            button.onClick.AddListener(() =>
            {
                action?.Invoke();
                Hide();
            });
        }

        /// <summary>
        /// The translation is looked up without parameters only to decide visibility: a key whose
        /// translated value is empty or null hides the text object, otherwise it is translated with
        /// param.
        /// </summary>
        private void SetText(TextMeshProUGUI text, AppStringKey appStringKey,object[] param = null)
        {
            bool hasText = !string.IsNullOrEmpty(LanguageModule.GetTranslatedValue(appStringKey));
            // Check if string is null or empty
            text.gameObject.SetActive(hasText);
            if (hasText)
            {
                text.Translate(appStringKey,0,false,param);
            }
        }

        private void SetImage(Image image, Sprite sprite)
        {
            // A null sprite hides the image but leaves its previous sprite assigned.
            image.gameObject.SetActive(sprite!=null);
            if (sprite!=null)
            {
                image.sprite = sprite;
            }
        }

        private void SetEmptyStateVisual(Sprite sprite, TextAsset lottieFile)
        {
            // When the player is present and Play reports success the static image is hidden.
            // Otherwise the player is stopped and the sprite is shown, or hidden if it is null.
            if (emptyStateLottiePlayer != null && emptyStateLottiePlayer.Play(lottieFile))
            {
                SetImage(emptyStateImage, null);
                return;
            }

            StopEmptyStateLottie();
            SetImage(emptyStateImage, sprite);
        }

        private void StopEmptyStateLottie()
        {
            if (emptyStateLottiePlayer != null)
            {
                emptyStateLottiePlayer.Stop();
            }
        }
        /// <summary>
        /// Example: "#FF0000" parses and returns red, while an empty or unparseable string falls
        /// through to parsing defaultColor.
        /// </summary>
        private Color GetParseColor(string updateColor, string defaultColor)
        {
            if (!string.IsNullOrEmpty(updateColor) && ColorUtility.TryParseHtmlString(updateColor, out var color))
            {
                return color;
            }
            ColorUtility.TryParseHtmlString(defaultColor, out var defColor);
            return defColor;
        }

        private void ClearAllButtonListeners()
        {
            if (backgroundCloseLayer != null) backgroundCloseLayer.onClick.RemoveAllListeners();
            if (closeButton         != null) closeButton.onClick.RemoveAllListeners();
            if (actionButton1 != null) actionButton1.onClick.RemoveAllListeners();
        }
    }

    /// <summary>
    /// Both dictionaries are built in Start, so before Start runs errorPopupConfigDict holds
    /// nothing usable and GetEmptyStateLottie returns null.
    /// </summary>
    public class ErrorPopUpData : MonoBehaviour
    {
        public System.Collections.Generic.List<ErrorPreset> errorPresetList;
        public System.Collections.Generic.Dictionary<int, PopupConfig> errorPopupConfigDict;
        private System.Collections.Generic.Dictionary<int, TextAsset> errorLottieDict;

        void Start()
        {
            errorPopupConfigDict = new System.Collections.Generic.Dictionary<int, PopupConfig>();
            errorLottieDict = new System.Collections.Generic.Dictionary<int, TextAsset>();
            foreach (ErrorPreset preset in errorPresetList)
            {
                // A repeated errorCode overwrites the earlier entry, so the last preset in the
                // list wins.
                errorPopupConfigDict[preset.errorCode] = preset.popupConfig;
                // Presets without a Lottie get no entry, so their lookup returns null and the
                // popup shows its static image.
                if (preset.emptyStateLottie != null)
                {
                    errorLottieDict[preset.errorCode] = preset.emptyStateLottie;
                }
            }
        }

        public TextAsset GetEmptyStateLottie(int errorCode)
        {
            if (errorLottieDict == null) return null;
            return errorLottieDict.TryGetValue(errorCode, out var lottieFile) ? lottieFile : null;
        }
    }
    [Serializable]
    public class ErrorPreset
    {
        public int errorCode;
        // Empty State presentation asset for this error. Optional — when assigned it's
        // played through the popup's LoopingLottiePlayer (the static emptyStateImage stays
        // the fallback when this is missing/invalid).
        public TextAsset emptyStateLottie;
        public PopupConfig popupConfig; 
    }

    /// <summary>
    /// The hidden text keys, their parameter arrays and the Action callbacks are not shown in the
    /// inspector, so code fills them before calling ShowEmptyStatePopup.
    /// </summary>
    [Serializable]
    public class PopupConfig
    {
        [HideInInspector] public AppStringKey titleTextKey;
        [HideInInspector] public object[] titleParam;
        
        [HideInInspector]  public AppStringKey descriptionTitleTextKey;
        [HideInInspector] public object[] descriptionTitleParam;
        
        [HideInInspector] public AppStringKey descriptionTextKey;
        [HideInInspector] public object[] descriptionTextParam;

        public Sprite titleImage;
        public Sprite emptyStateImage;

        public ActionButtonConfig actionButton1;
        /// <summary>
        /// When false, ApplyConfig nulls secondaryActionButton, which hides that button.
        /// </summary>
        public bool showSecondaryButton;
        public ActionButtonConfig secondaryActionButton;

        public Action onBackgroundClick;
        public Action onCloseButtonClick;
    }

    [Serializable]
    public class ActionButtonConfig
    {
        public string buttonText; 
        [HideInInspector] public AppStringKey buttonTextKey;
        public Action onClickAction;
        /// <summary>
        /// Empty or unparseable colour strings fall back to the popup's default colours.
        /// </summary>
        public string buttonImageColorHtml;
        public string textColorHtml;
    }
