/*
 * Drives the table screen's icon visuals: a staggered pop-in of the top and bottom icon rows, the
 * splash-the-pot icon (shake, fade, swap from the unsplashed to the splashed object), the
 * leaderboard and personalised-target icons, and a red-dot new-feature indicator. It reacts to
 * static events from TableDataManager, AppLevelEvents and SeatInfo, subscribing in Awake and
 * unsubscribing in OnDestroy. The splash flow relies on OnSplashAnimStart running before
 * OnSplashAnimEnd: the first fades the holder out and locks the history button, the second swaps
 * the objects, pops the holder back in and unlocks the button. The new-feature handler is attached
 * only while the indicator is shown.
 */
using DG.Tweening;
using _PROJECT_NEW.Scripts.LobbyUtils;
using _PROJECT_NEW.Scripts.Composition;
using UnityEngine;
using UnityEngine.UI;
using _PROJECT_NEW.Prefabs.Components.TableEventHandler;
using _PROJECT_NEW.Prefabs.Components.TableEventHandler.UI;

public class TableComponentAnim : MonoBehaviour
{
    [SerializeField] private RectTransform[] topIcons;
    [SerializeField] private RectTransform[] bottomIcons;
    [SerializeField] private Transform panelHolder;
    [SerializeField] private Transform iconsPanel;
    [SerializeField] private GameObject leaderBoardIconObject;
    [SerializeField] private GameObject personalisedTartgetIconObject;

    [Space]
    [SerializeField] private RectTransform splashIconHolderRectTrasnform;
    [SerializeField] private RectTransform splashBoxIconRectTrasnform;
    [SerializeField] private GameObject splashObject;
    [SerializeField] private GameObject splashedObject;
    [SerializeField] private Button splashHistoryButton;
    [SerializeField] private GameObject newFeatureIndicatorIcon;

    public Transform PanelHolder => panelHolder;
    
    
    private void Awake()
    {
        TableDataManager.OnTableInit += OnTableInit;
        
        AppLevelEvents.OnTableReset += OnTableReset;
        AppLevelEvents.OnSplashAnimStart += OnSplashAnimStart;
        AppLevelEvents.OnSplashAnimEnd += OnSplashAnimEnd;
        AppLevelEvents.OnToggleSplashThePotAction += OnToggleSplashThePotAction;
        AppLevelEvents.OnSplashPotIllusionAnimAction += OnSplashIllusion;

        SeatInfo.onUserSeated += OnUserSeatedTogglePTIcon;
        
        // Starting state, also restored by OnTableReset: unsplashed icon visible, splashed icon
        // hidden.
        ToggleSplashIconObject(true);
        ToggleSplashedIconObject(false);
    }

    private void OnDestroy()
    {
        TableDataManager.OnTableInit -= OnTableInit;
        
        AppLevelEvents.OnTableReset -= OnTableReset;
        AppLevelEvents.OnSplashAnimStart -= OnSplashAnimStart;
        AppLevelEvents.OnSplashAnimEnd -= OnSplashAnimEnd;
        AppLevelEvents.OnToggleSplashThePotAction -= OnToggleSplashThePotAction;
        AppLevelEvents.OnSplashPotIllusionAnimAction -= OnSplashIllusion;

        SeatInfo.onUserSeated -= OnUserSeatedTogglePTIcon;
        // Removed here as well because ShowRedDotNewFeatureInidicator may have attached it without
        // the finish event ever firing; removing a handler that is not attached does nothing.
        AppLevelEvents.OnNewCashFeatureIntroductionFinish -= OnAllNewCashFeaturesRevealed;

    }

    private void OnTableInit()
    {
        bool isLeaderboardEnabled = TableDataManager.IsLeaderboardEnabled();
        leaderBoardIconObject.SetActive(isLeaderboardEnabled);
    }

    private void Start()
    {
        Anim();
    }
    
    private void OnTableReset()
    {
        ToggleSplashIconObject(true);
        ToggleSplashedIconObject(false);
    }
    
    private void OnSplashAnimStart()
    {
        splashHistoryButton.interactable = false;
        HideSplashIcon();
    }

    private void OnSplashAnimEnd()
    {
        ToggleSplashIconObject(false);
        ToggleSplashedIconObject(true);
        ShowSplashIcon();
        
        splashHistoryButton.interactable = true;
    }

    private void OnToggleSplashThePotAction(bool toggleValue)
    {
        // With the CGWC flag set, the request is ignored and the splash holder keeps whatever
        // active state it had.
        if (TableDataManager.isCGWCEnabled)
            return;
        
        ToggleSplashIcon(toggleValue);
    }

    private void ToggleSplashIconObject(bool value)
    {
        splashObject.SetActive(value);
    }
    
    private void ToggleSplashedIconObject(bool value)
    {
        splashedObject.SetActive(value);
    }
    
    /// <summary>
    /// When isOnlyIllusion is false the history button stays locked after the shake, leaving it to
    /// OnSplashAnimEnd to unlock it.
    /// </summary>
    private void OnSplashIllusion(bool isOnlyIllusion)
    {
        splashHistoryButton.interactable = false;
        // Tilt to -5 degrees in 0.2s, then 10 yoyo loops of 0.15s toward +5 degrees (1.5s), then
        // 0.15s back to zero, about 1.85s in all.
        splashBoxIconRectTrasnform.DORotate(new Vector3(0f, 0f, -5), 0.2f).SetEase(Ease.Linear).OnComplete(() =>
        {
            splashBoxIconRectTrasnform.DORotate(new Vector3(0f, 0f, 5), 0.15f).SetEase(Ease.Linear).SetLoops(10, LoopType.Yoyo).OnComplete(() =>
            {
                splashBoxIconRectTrasnform.DORotate(Vector3.zero, 0.15f).SetEase(Ease.Linear);
                if (isOnlyIllusion)
                {
                    // Unlocked as soon as the final return tween starts, not when it completes.
                    splashHistoryButton.interactable = true;
                }
            });
        });
    }

    private void ToggleSplashIcon(bool toggleValue)
    {
        splashIconHolderRectTrasnform.gameObject.SetActive(toggleValue);
    }
    
    private void HideSplashIcon()
    {
        // Needs a CanvasGroup on the holder; only alpha goes to 0, the holder stays active.
        splashIconHolderRectTrasnform.GetComponent<CanvasGroup>().DOFade(0, 0.2f);
    }
    
    private void ShowSplashIcon()
    {
        // Scale zero plus alpha forced back to 1 undoes the earlier fade, so the icon grows in
        // over 0.2s instead of appearing at full size.
        splashIconHolderRectTrasnform.localScale = Vector3.zero;
        splashIconHolderRectTrasnform.GetComponent<CanvasGroup>().alpha = 1;
        splashIconHolderRectTrasnform.DOScale(1, 0.2f);
    }

    private void Anim()
    {
        // All icons start together but each lasts 0.05s longer than the one before (0.25s, 0.30s,
        // 0.35s...), so they settle one after another; they tween from whatever scale they hold
        // when Start runs.
        float tweenTime = 0.25f;
        if (topIcons != null)
        {
            for (int i = 0; i < topIcons.Length; i++)
            {
                topIcons[i].DOScale(Vector3.one, tweenTime).SetEase(Ease.InOutSine);
                tweenTime += 0.05f;
            }
        }

        // Reset so the bottom row gets the same timings as the top row.
        tweenTime = 0.25f;
        if (bottomIcons != null)
        {

            for (int i = 0; i < bottomIcons.Length; i++)
            {
                bottomIcons[i].DOScale(Vector3.one, tweenTime).SetEase(Ease.InOutSine);
                tweenTime += 0.05f;
            }
        }
    }
    
    public void OnClickSplashHistoryIcon()
    {
        PlayButtonTapSound();
        AppLevelEvents.OnToggleSplashHistoryAction?.Invoke(true);
    }

    public void QuitApplicationClick()
    {
        PlayButtonTapSound();
        Application.Quit();
    }
    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public void ToggleIcons(bool isActive)
    {
        iconsPanel.gameObject.SetActive(isActive);

    }

    /// <summary>
    /// Does nothing in practice games. Otherwise the icon shows only if the table does not hide
    /// personalised targets, target details exist, and isVisible is true, or, when isVisible is
    /// null, the current player is seated.
    /// </summary>
    public void TogglePTIcon(bool? isVisible = null)
    {
        if (TableDataManager.IsPracticeGame())
            return;

        bool visibility = !TableDataManager.ShouldHidePersonalizedTargetOnTable() &&
                          TableDataManager.PersonalizedTargetDetails != null &&
                          (isVisible ?? GameState.CurrentPlayerSeated);

        personalisedTartgetIconObject.SetActive(visibility);
    }

    private void OnUserSeatedTogglePTIcon(bool isUserSeated)
    {
        TogglePTIcon(isUserSeated);
    }

    public void ShowRedDotNewFeatureInidicator()
    {
        // The handler is attached only when the indicator is actually turned on.
        if (GameState.IsAnyNewCashFeatureAvailable())
        {
            ToggleNewFeatureIndicatorIcon(true);
            AppLevelEvents.OnNewCashFeatureIntroductionFinish += OnAllNewCashFeaturesRevealed;
        }
    }

    private void OnAllNewCashFeaturesRevealed()
    {
        // Detaches itself first so later finish events no longer reach this component.
        AppLevelEvents.OnNewCashFeatureIntroductionFinish -= OnAllNewCashFeaturesRevealed;
        ToggleNewFeatureIndicatorIcon(false);
    }

    private void ToggleNewFeatureIndicatorIcon(bool state)
    {
        newFeatureIndicatorIcon.SetActive(state);
    }

    private void PlayButtonTapSound()
    {
        // SoundComponent is looked up through Scoped on every tap.
        Scoped.Get<SoundComponent>().PlayButtonTapSound();
    }

}
