/*
 * Runs one info popup. Awake finds the parent GenericInfoPopupListener, fades the CanvasGroup in
 * and calls BindContent so subclasses can fill in content. While the popup is enabled, the raise
 * scroll guard's panel state is set on. Okay saves the type's shown count at its maximum and then
 * asks the listener to destroy the view, while Close destroys the view and leaves the count alone.
 */
using _PROJECT_NEW.Scripts.UnityUtils;
using TMPro;
using UnityEngine;
using _PROJECT_NEW.Scripts.Composition;
using SyteNia;
using DG.Tweening;

namespace _PROJECT_NEW.Scripts.UI_Components
{
    public class GenericInfoPopup : MonoBehaviour
    {
        /// <summary>
        /// Set per prefab; it picks both which user-pref counter PermanentlyDismiss writes and
        /// which listener entry DestroyView removes.
        /// </summary>
        [SerializeField] private PopupHandlerType popupType;
        private GenericInfoPopupListener genericInfoPopupListener;
        private CanvasGroup canvasGroup;

        private void Awake()
        {
            // The listener instantiates popups under its own transform, so this lookup finds it;
            // elsewhere it is null and the ?. calls below do nothing.
            genericInfoPopupListener = GetComponentInParent<GenericInfoPopupListener>();
            canvasGroup = GetComponent<CanvasGroup>();
            Anim();
            BindContent();
        }

        /// <summary>
        /// Subclass hook, called from Awake after the fade starts; the base version sets nothing.
        /// </summary>
        protected virtual void BindContent()
        {
        }

        private void OnEnable()
        {
            InputUtil.RaiseScrollGuard.UpdatePanelState(true);
        }

        private void OnDisable()
        {
            InputUtil.RaiseScrollGuard.UpdatePanelState(false);
        }

        private void Anim()
        {
            if (canvasGroup == null) return;
            canvasGroup.DOFade(1, AnimConstants.easeInSpeed).SetEase(Ease.Linear);
        }

        public void OnOkayClicked()
        {
            PlayButtonTapSound();
            PermanentlyDismiss();
            genericInfoPopupListener?.DestroyView(popupType);
        }

        public void OnCloseClick()
        {
            PlayButtonTapSound();
            genericInfoPopupListener?.DestroyView(popupType);
        }

        /// <summary>
        /// Writes the max, falling back to 2, so a ShowCountLimiter that reads the same max and
        /// stops once count &gt;= max won't show it again; e.g. max 3 and count 1 becomes 3. Types
        /// without a case save nothing.
        /// </summary>
        private void PermanentlyDismiss()
        {
            var userPrefData = UserPrefs.CurrentUserPrefData;
            if (UserPrefs.CurrentUserPrefData == null) return;

            var didWrite = false;
            switch (popupType)
            {
                case PopupHandlerType.OffloadChipsInfo:
                    userPrefData.offloadChipsInfoPopupCount =
                        TableDataManager.AppStaticConfig?.ChipsOffloadConfig?.ChipsInfoMaxCounter ?? 2;
                    didWrite = true;
                    break;
                case PopupHandlerType.KPokerInfo:
                    userPrefData.kPokerInfoPopupCount =
                        TableDataManager.AppStaticConfig?.KPokerConfig?.InfoPopupMaxCounter ?? 2;
                    didWrite = true;
                    break;
                case PopupHandlerType.FastTrackInfo:
                    userPrefData.fastTrackInfoPopupCount =
                        TableDataManager.AppStaticConfig?.FastTrackConfig?.InfoPopupMaxCounter ?? 2;
                    didWrite = true;
                    break;
                case PopupHandlerType.MinVPIP:
                    userPrefData.minVpipInfoPopupCount =
                        TableDataManager.AppStaticConfig?.MinVpipConfig?.InfoPopupMaxCounter ?? 2;
                    didWrite = true;
                    break;
            }

            if (didWrite)
            {
                UserPrefs.SetUserPrefData(TableDataManager.UserName, userPrefData);
            }
        }

        private void PlayButtonTapSound()
        {
            Scoped.Get<SoundComponent>().PlayButtonTapSound();
        }
    }
}
