using _PROJECT_NEW.Prefabs.Components.TableEventHandler.UI;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// Splash-the-pot history panel. It fades in when created, and on close fades out before the host
/// component destroys it.
/// </summary>
public class SplashThePotHistoryView : MonoBehaviour
{
    [SerializeField] private CanvasGroup canvasGroup;

    private void Awake()
    {
        canvasGroup.alpha = 0f;
        canvasGroup.DOFade(1f, AnimConstants.easeInSpeed).SetEase(Ease.Linear);
    }

    private void OnDestroy()
    {
        canvasGroup.DOKill();
    }

    public void OutAnim()
    {
        canvasGroup.DOKill();
        canvasGroup.DOFade(0f, AnimConstants.easeInSpeed).SetEase(Ease.Linear)
            .OnComplete(() => GetComponentInParent<SplashThePotComponent>().DestroyCurrentView());
    }
}
