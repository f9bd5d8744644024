/*
 * Shows one reusable tournament notice at a time with a header, message, optional secondary line,
 * an icon or Lottie, and for blind changes an info tooltip. Both ShowPopup overloads record the
 * type and duration, then ConfigurePopup cancels earlier coroutines and fades, loads the type's
 * Lottie with its icon as fallback, sets header, position and fade style, and schedules an
 * auto-hide when the duration is positive. The message is written a frame later by SetMessage,
 * wrapped when long. The key-based overload also reformats the message on language changes until
 * the popup is hidden or reshown with plain text.
 */
using Assets._PROJECT_NEW.Prefabs.Overlays.Prompts.Prefabs.ToolTip;
using Assets._PROJECT_NEW.Scripts.LobbyUtils;
using Assets._PROJECT_NEW.Scripts.LobbyUtils.Params;
using _PROJECT_NEW.Scripts.LobbyUtils;
using _PROJECT_NEW.Scripts.UnityUtils;
using _PROJECT_NEW.Scripts.Composition;
using ElveFen.Localisation;
using SyteNia;
using DG.Tweening;
using Sirenix.OdinInspector;
using SkiaSharp.Unity;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using _PROJECT_NEW.Scripts;

namespace TournamentComponents
{
	public class TournamentGenericPopup : SerializedMonoBehaviour
	{
		[SerializeField]
		private Transform popup;
        [SerializeField]
        private Image iconImage;
		[SerializeField]
		private Transform iconParent;
        [SerializeField]
        private Dictionary<TournamentPopupType,Sprite> icons = new Dictionary<TournamentPopupType, Sprite>();
        [SerializeField]
        private Transform lottieParent;
        [SerializeField]
        private GameObject lottiePrefab;
        [SerializeField]
        private Dictionary<TournamentPopupType, string> lottiePaths = new Dictionary<TournamentPopupType, string>();
        [SerializeField]
        private TextMeshProUGUI headerText;
        [SerializeField]
        private TextMeshProUGUI messageText;
        [SerializeField]
        private TextMeshProUGUI secondaryMessageText;
        [SerializeField]
		private Image infoIconImage;
        [SerializeField]
        private CanvasGroup canvasGroup;
        [SerializeField]
        private ToolTipWithButtonListener toolTipWithButtonListener;
        /// <summary>
        /// Type of the last shown popup; HidePopup, HideHandForHand and GetCurrentPopupType read
        /// it, and hiding does not reset it.
        /// </summary>
        private TournamentPopupType _popUpType;
        /// <summary>
        /// Zero or less marks a persistent popup with no auto-hide, which HideAllPersistentPopups
        /// closes.
        /// </summary>
        private float _hideDuration;
        /// <summary>
        /// Messages longer than this get line breaks, each inserted at the first space once a line
        /// reaches this many characters.
        /// </summary>
        private int maxChar = 53;
        private Vector3 bottomPopupPos = new Vector3(0, -70);
        /// <summary>
        /// Set by PositionAndAnimSetup; true only for hand-for-hand types, which fade in.
        /// </summary>
        private bool isFadeAnim;
        private SkottiePlayerV2 skottiePlayer;

        private static TournamentGenericPopup instance;
        public static TournamentGenericPopup Instance
        {
            get
            {
                if (instance == null)
                {
                    TournamentGenericPopup existingPopup;
                    if (TableScope.TryGet(out existingPopup))
                    {
                        return instance = existingPopup;
                    }
		            instance = FindObjectOfType<TournamentGenericPopup>();
		            if (instance == null){
			            instance = new GameObject(typeof(TournamentGenericPopup).Name).AddComponent<TournamentGenericPopup>();
		            }
                }
                return instance;
            }
        }

        /// <summary>
        /// True while the shown message came from a translation key; it decides whether hiding or a
        /// plain-text show must unsubscribe from language updates.
        /// </summary>
        private bool useLocalizaton = false;

		public void ShowPopup(TournamentPopupType popupType, AppStringKey message, string secondaryMessage = "", float seconds = 3f, bool hasInfoIcon = false, params object[] args)
		{
            // Nothing happens on an inactive object, since StartCoroutine needs an active one.
            if (!gameObject.activeInHierarchy) return;
            useLocalizaton = true;
			_popUpType = popupType;
			_hideDuration = seconds;			
			Sprite icon;
			// A type with no sprite yields null here, which later hides the icon parent.
			icons.TryGetValue(popupType,out icon);
			ConfigurePopup(icon, secondaryMessage, seconds, hasInfoIcon);
            ShowInfoPopUpOnHover(popupType);
            messageText.ClearFromLanguageMap();
            LanguageModule.Translate(messageText, message, args:args);
            // The translated text is read now and re-applied, wrapped, at end of frame.
            StartCoroutine(SetMessage(messageText.text));
            if (useLocalizaton)
            {
                // Removing before adding keeps a single subscription across repeated shows.
                LanguageModule.OnLanguageUpdated -= OnLanguageUpdated;
                LanguageModule.OnLanguageUpdated += OnLanguageUpdated;
            }
        }
        private void OnLanguageUpdated()
        {
            // Re-wraps the text after a language change; the active check matters because
            // StartCoroutine fails on an inactive object.
            if (messageText == null || !isActiveAndEnabled) return;
            StartCoroutine(SetMessage(messageText.text));
        }

        private void OnDestroy()
        {
            LanguageModule.OnLanguageUpdated -= OnLanguageUpdated;
        }
        public void ShowPopup(TournamentPopupType popupType, string message, string secondaryMessage = "", float seconds = 3f, bool hasInfoIcon = false)
		{
            if (!gameObject.activeInHierarchy) return;
            // Drops the subscription left by a key-based show so language changes no longer
            // rewrite this plain message.
            if (useLocalizaton)
            {
                LanguageModule.OnLanguageUpdated -= OnLanguageUpdated;
            }
            useLocalizaton = false;
            _popUpType = popupType;
			_hideDuration = seconds;
			Sprite icon;
			icons.TryGetValue(popupType,out icon);
			ConfigurePopup(icon, secondaryMessage, seconds, hasInfoIcon);
            StartCoroutine(SetMessage(message));
            ShowInfoPopUpOnHover(popupType);
        }

        private void ShowInfoPopUpOnHover(TournamentPopupType popupType)
        {
            // The tooltip is set up only for blind rollback and blind forward, and only if
            // hasInfoIcon turned the info icon on in ConfigurePopup; both types get the same
            // rollback title, text and redirect.
            if ((popupType == TournamentPopupType.BlindRollBack || popupType == TournamentPopupType.BlindForward) && infoIconImage.gameObject.activeInHierarchy)
            {
                if (toolTipWithButtonListener == null)
                {
                    toolTipWithButtonListener = infoIconImage.transform.GetComponent<ToolTipWithButtonListener>();
                }
                
                toolTipWithButtonListener.SetToolTypePlace(ToolTipType.BOTTOM_LEFT);
                string BlindRollbackToolTipMessage = Utils.StringUtility.ConvertToMultilineText(
                    LanguageModule.GetTranslatedValue(AppStringKey.TournamentConstant_BlindRollbackDescription), 40);

                // Colour #FFFFFF00 is fully transparent, so these tiny zero lines only add
                // vertical spacing under the title and description.
                toolTipWithButtonListener.SetMessageText(string.Format(
                        "<size=14><color=#FFFFFF>{0}</color></size>\n<size=3><color=#FFFFFF00>0</color></size>", LanguageModule.GetTranslatedValue(AppStringKey.TournamentConstant_BlindRollbackInfoIconTitle))
                         + "\n"
                         + string.Format("<size=12><color=#7A7C7D>{0}</color></size>\n<size=16><color=#FFFFFF00>0</color></size>", BlindRollbackToolTipMessage));

                toolTipWithButtonListener.SetButtonText(
                        string.Format("{0}\n<size=8><color=#FFFFFF00>0</color></size>", LanguageModule.GetTranslatedValue(AppStringKey.TournamentConstant_BlindRollbackInfoIconButtonText))
                );
                toolTipWithButtonListener.SetPositionOffset(true, new Vector2(-15, 27), Vector2.zero);
                
                toolTipWithButtonListener.SetButtonOnClickAction(() =>
                {
                    LobbyRedirectionManager.RedirectOnBlindRollbackScreen(new BlindRollbackRedirectParams());
                });
            }
        }

        private void ConfigurePopup(Sprite icon, string secondaryMessage, float duration, bool hasInfoIcon)
		{
            // Cancels a pending auto-hide or message write from the previous show and kills any
            // running fade on the canvas group, so a quick reshow is not closed or faded by the
            // old one.
            StopAllCoroutines();
            if (canvasGroup != null) 
                DOTween.Kill(canvasGroup);
            else
                UnityLogger.Instance.Log($"Class: {GetType().Name} CanvasGroup is either destroyed or null");

            string lottiePath;
            lottiePaths.TryGetValue(_popUpType, out lottiePath);
            // When the text arrives, any earlier Lottie is destroyed first; a loaded animation
            // then replaces the icon, and when no text comes back or lottieParent is missing the
            // icon is shown instead.
            ResourceLoader.LoadText(lottiePath, (lottieText) => {
                ResetLottie();
                if (lottieText != null && lottieParent != null)
                {
                    var lottieObj = Instantiate(lottiePrefab, lottieParent);
                    skottiePlayer = lottieObj.GetComponent<SkottiePlayerV2>();
                    skottiePlayer.SetLottieFile(lottieText);
                    skottiePlayer.LoadAnimation(lottieText.text);
                    iconParent.gameObject.SetActive(false);
                    lottieParent.gameObject.SetActive(true);
                    skottiePlayer.gameObject.SetActive(true);
                    skottiePlayer.PlayAnimation();
                    return;
                }
                lottieParent.gameObject.SetActive(false);
                if (iconImage != null) iconImage.sprite = icon;
    			else UnityLogger.Instance.Log($"Class: {GetType().Name} IconImage is either destroyed or null");
    			// The icon parent shows only when the type has a sprite.
    			if (iconParent != null) iconParent.gameObject.SetActive(icon != null);
    			else UnityLogger.Instance.Log($"Class: {GetType().Name} iconParent is either destroyed or null");
            }, true);

            // Header, fonts and position are set right away, while the icon or Lottie may appear
            // only when the load callback runs.
            var header = GetHeaderForPopupType(_popUpType);
            LanguageModule.SetTMP_FontAssetForLanguage(headerText);
            LanguageModule.SetTMP_FontAssetForLanguage(messageText);
            LanguageModule.SetTMP_FontAssetForLanguage(secondaryMessageText);

            PositionAndAnimSetup(_popUpType);
            headerText.ClearFromLanguageMap();
            LanguageModule.Translate(headerText, header);
            // The header row is hidden when the key is EmptyHolder, for example hand-for-hand on a
            // multi-day qualifier table.
            headerText.transform.parent.gameObject.SetActive(header != AppStringKey.EmptyHolder);

			if(infoIconImage != null) infoIconImage.gameObject.SetActive(hasInfoIcon);
			else UnityLogger.Instance.Log($"Class: {GetType().Name} infoIconImage is null");

			if (secondaryMessageText != null)
			{
				secondaryMessageText.text = secondaryMessage ?? string.Empty;
				// Null and empty both clear and hide the secondary line.
				secondaryMessageText.gameObject.SetActive(!string.IsNullOrEmpty(secondaryMessage));
			}
			else UnityLogger.Instance.Log($"Class: {GetType().Name} secondaryMessageText is either destroyed or null");
			
			if(popup != null) popup.gameObject.SetActive(true);
			else UnityLogger.Instance.Log($"Class: {GetType().Name} popup is either destroyed or null");

			// Relies on PositionAndAnimSetup above: hand-for-hand fades in over 0.5 s, other types
			// appear at full alpha at once.
			if (isFadeAnim)
            {
                canvasGroup.alpha = 0;
    			canvasGroup.DOFade(1, 0.5f).SetEase(Ease.InOutSine).OnComplete(() => { });
    		}
            else
            {
                canvasGroup.alpha = 1;
            }
			// With the default 3 the popup hides after 3 s; 0 or less leaves it up until hidden
			// explicitly.
			if (duration > 0)
			{			
				StartCoroutine(HidePopupAfterDelay(duration));
			}			
		}

        private IEnumerator SetMessage(string message)
        {
            // The text passed in was captured when the coroutine started; only the write waits
            // until end of frame.
            yield return new WaitForEndOfFrame();
            if (messageText != null)
            {
                messageText.text = FormatMessage(message);
                LanguageModule.SetTMP_FontAssetForLanguage(messageText);
            }
            else
                UnityLogger.Instance.Log($"Class: {GetType().Name} messageText is null");
        }

        private AppStringKey GetHeaderForPopupType(TournamentPopupType popupType)
		{
            switch (popupType)
            {
                case TournamentPopupType.BlindsUp:
                        return AppStringKey.TournamentConstant_BlindsUpPopupHeader;
                case TournamentPopupType.HandForHand:
                        // Multi-day qualifier tables get hand-for-hand without a header.
                        if (TableDataManager.IsMultiDayQualifierTable())
                                return AppStringKey.EmptyHolder;
                        else
                                return AppStringKey.TournamentConstant_HandForHandHeader;
                                case TournamentPopupType.HandForHandFinalTable:
                        return AppStringKey.TournamentConstant_HandForHandFinalTableHeader;
                case TournamentPopupType.TournamentCancelled:
                        return AppStringKey.TournamentConstant_TournamentCancelledHeader;
                case TournamentPopupType.TournamentPaused:
                        return AppStringKey.TournamentConstant_TournamentPausedHeader;
                case TournamentPopupType.TableShifted:
                        return AppStringKey.TournamentConstant_TableShiftedHeader;
                case TournamentPopupType.BlindRollBack:
                        return AppStringKey.TournamentConstant_BlindRollbackHeader;
                case TournamentPopupType.BlindForward:
                        return AppStringKey.TournamentConstant_BlindForwardHeader;
                default:
                    return AppStringKey.EmptyHolder;
            }
            
        }

        private void PositionAndAnimSetup(TournamentPopupType popupType)
        {
			switch (popupType)
            {
                case TournamentPopupType.HandForHand:
                case TournamentPopupType.HandForHandFinalTable:
                    // Hand-for-hand popups sit 70 units lower, at (0, -70).
                    popup.localPosition = bottomPopupPos;
				    isFadeAnim = true;
				    break;
                default:
                    popup.localPosition = Vector3.zero;
				    isFadeAnim = false;
				    break;
            }
        }

        private string FormatMessage(string message)
        {
            
            // Short messages pass through; a 40-character message, for example, is unchanged.
            if (message.Length > maxChar)
            {
                message = AddLineBreaks(message);
            }
            return message;
        }
        /// <summary>
        /// Folds a second count into 1 to 60 with 0 kept: 120 gives 60, 75 gives 15, 61 gives 1, 0
        /// gives 0.
        /// </summary>
        private int FormatDuration(int seconds)
        {
            if (seconds % 60 == 0 && seconds != 0) return 60;

            return seconds % 60;
        }
        /// <summary>
        /// Walks the text once, appending a newline right after the first space reached once the
        /// current line holds maxChar or more characters; the space stays at the line end and an
        /// unbroken word is never split. With 53, a space at character 55 ends the first line
        /// there.
        /// </summary>
        public string AddLineBreaks(string input)
        {
            StringBuilder output = new StringBuilder();
            int charCount = 0;

            for (int i = 0; i < input.Length; i++)
            {
                output.Append(input[i]);
                charCount++;

                // Check if the current character count exceeds the maximum per line
                // and if it happens at a space (avoid breaking words)
                if (charCount >= maxChar && input[i] == ' ')
                {
                    output.Append("\n");
                    charCount = 0; // Reset the counter
                }
            }
            return output.ToString();
        }
        public void HidePopup(TournamentPopupType popupType = TournamentPopupType.Default)
		{
            // Default hides whatever is shown; a specific type hides only if it is current, so
            // HidePopup(BlindsUp) while TableShifted shows does nothing.
            if (popupType != TournamentPopupType.Default && _popUpType != popupType) return;
            UnityLogger.Instance.Log($"TournamentGenericPopup.HidePopup: PopupType: {popupType}");
            popup.gameObject.SetActive(false);
			ResetLottie();
			if(toolTipWithButtonListener != null) toolTipWithButtonListener.HideToolTip();
            if (useLocalizaton)
            {
                LanguageModule.OnLanguageUpdated -= OnLanguageUpdated;
            }

            // Clears both texts; the message stays empty until the next show's SetMessage runs at
            // end of frame.
            messageText.text = string.Empty;
            secondaryMessageText.text = string.Empty;
		}

        public void HideAllPersistentPopups()
        {
            // Only deactivates the popup; unlike HidePopup it leaves the Lottie, tooltip, texts
            // and language subscription as they are.
            if (_hideDuration <= 0) popup.gameObject.SetActive(false);
        }
        
        IEnumerator HidePopupAfterDelay(float delay)
		{
			yield return new WaitForSeconds(delay);
            // Hides with the Default type, which always passes the type check in HidePopup; a
            // newer show cancels this coroutine through StopAllCoroutines.
            HidePopup();			
		}

        public TournamentPopupType GetCurrentPopupType()
        {
            return _popUpType;
        }

        public void ResetLottie()
        { 
            if (skottiePlayer != null)
            {
                Destroy(skottiePlayer.gameObject);
                skottiePlayer = null;   
            }
        }

        public void HideHandForHand()
        {
            // Closes only a hand-for-hand popup, by deactivating it without clearing texts or
            // Lottie.
            if (_popUpType == TournamentPopupType.HandForHand || _popUpType == TournamentPopupType.HandForHandFinalTable)
            {
                if (popup.gameObject.activeSelf)
                {
                    popup.gameObject.SetActive(false);
                }
            }
        }

        public void SetPopupTypeDefault()
        {
            // After this, typed HidePopup calls no longer match; only a Default hide closes the
            // popup.
            _popUpType = TournamentPopupType.Default;
        }
    }
}
