/*
 * Fades in an info popup when it is created, and raises the scroll guard's panel state while the
 * popup is enabled, lowering it when disabled. Closing plays the tap sound, writes the configured
 * max counter into the user's saved noLimpInfoPopupCount and persists it under the table's user
 * name. It then has the parent NoLimpKnowMoreListener destroy the current view.
 */
using _PROJECT_NEW.Prefabs.Components.NoLimp;
using DG.Tweening;
using UnityEngine;

public class NoLimpInfoPopup : MonoBehaviour
{
    #region Private fields
    private NoLimpKnowMoreListener _noLimpKnowMoreListener;
    private CanvasGroup canvasGroup;
    #endregion

    #region UnityAPI methods
    void Awake()
    {
        _noLimpKnowMoreListener = GetComponentInParent<NoLimpKnowMoreListener>();
        canvasGroup = GetComponent<CanvasGroup>();
        Anim();
    }

    void OnEnable()
    {
        InputUtil.RaiseScrollGuard.UpdatePanelState(true);
    }

    void OnDisable()
    {
        InputUtil.RaiseScrollGuard.UpdatePanelState(false);
    }
    #endregion

    #region UI hook methods
    private void Anim()
    {
        canvasGroup.DOFade(1f, AnimConstants.easeInSpeed).SetEase(Ease.Linear);
    }

    public void OnCloseClick()
    {
        PlayButtonTapSound();
        PermanentlyDismiss();
        _noLimpKnowMoreListener.DestroyCurrentView();
    }

    #endregion

    #region Common methods
    void PermanentlyDismiss()
    {
        if (UserPrefs.CurrentUserPrefData == null)
            return;

        // Uses 2 when the static config or its NoLimp section is missing, so the saved count is
        // always set to a number.
        UserPrefs.CurrentUserPrefData.noLimpInfoPopupCount = TableDataManager.AppStaticConfig?.NoLimpConfig?.NoLimpInfoPopupMaxCounter ?? 2;
        UserPrefs.SetUserPrefData(TableDataManager.UserName, UserPrefs.CurrentUserPrefData);
    }

    void PlayButtonTapSound()
    {
        _PROJECT_NEW.Scripts.Composition.Scoped.Get<SoundComponent>().PlayButtonTapSound();
    }
    #endregion
}
