/*
 * Drives a slide-in drawer with two tabs: per-player game results and table specifications.
 * ShowWithCachedOrLoader opens it with a loader, and Show(bean) later fills the results, hides the
 * loader and decides the empty state. Result rows come from an ObjectPool whose items are children
 * of the layout group, so an active child means a row in use. Specification and splash data arrive
 * through TableSpecificationState events and are passed to TableSpecificationComponent. Open and
 * close are DOTween fade-and-slide animations, and the GameObject is deactivated only when the
 * fade-out finishes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using _PROJECT_NEW.Prefabs.Components;
using _PROJECT_NEW.Scripts.BridgeUtils;
using _PROJECT_NEW.Scripts.Composition;
using ElveFen.Overlays;
using DG.Tweening;
using NorneVel;
using NorneVel.TableEvents.Model;
using SyteNia;
using UnityEngine;
using UnityEngine.Pool;
using UnityEngine.UI;
using Utils;

public class GameResultsPanelComponent : MonoBehaviour, ICloseableOverlay
{
    /// <summary>
    /// Anchored X position the main holder slides to when hidden; 0 is the shown position.
    /// </summary>
    const float hideXPosition = 360;

    [Header("Toggles")]
    [SerializeField]
    GameObject gameResultsHolder;
    [SerializeField]
    GameObject tableSpecificationHolder;
    [SerializeField]
    GameObject gameResultsActiveToggle;
    [SerializeField]
    GameObject gameResultsInactiveToggle;
    [SerializeField]
    GameObject tableSpecificationActiveToggle;
    [SerializeField]
    GameObject tableSpecificationInactiveToggle;
    [SerializeField]
    GameObject newFeatureIndicatorIcon; //Red Dot icon near Table Specification button - visible if any unrevealed cash ft is available
    [SerializeField]
    LoaderManager loader;

    [Header("Game Results Panel")]
    [SerializeField]
    RectTransform mainHolderRectTransform;
    [SerializeField]
    GameObject winnersList;
    [SerializeField]
    TMPro.TMP_Text GameResultsPlayerCountText;
    [SerializeField]
    GameObject playerDataItemPrefab;
    [SerializeField]
    LayoutGroup playerDataLayoutGroup;


    [Header("Table Specifications")]
    [SerializeField]
    TMPro.TMP_Text winningsTransferLimit;
    [SerializeField]
    TMPro.TMP_Text antiBankingLimit;
    [SerializeField]
    TMPro.TMP_Text splashSpecificationSharedPercentage;
    [SerializeField]
    TableSpecificationComponent tableSpecificationComponent;
    public TableSpecificationComponent TableSpecificationComponent => tableSpecificationComponent;

    [Header("Spectators Panel")]
    [SerializeField]
    GameObject spectatorDataItemPrefab;
    [SerializeField]
    GridLayoutGroup spectatorDataLayoutGroup;
    [SerializeField]
    TMPro.TextMeshProUGUI bombPotFrequency;
    [SerializeField]
    TMPro.TextMeshProUGUI bombPotAnte;

    [Header("Empty State")]
    [SerializeField]
    GameObject emptyStatePanel;
    [SerializeField]
    GameObject emptyStateIcon;
    [SerializeField]
    LottiePlayer_Animation.LoopingLottiePlayer emptyStateLottiePlayer;
    [SerializeField]
    TextAsset emptyStateLottieFile;

    /// <summary>
    /// Pool of result rows: default capacity 8, at most 10000 kept, with collection checks on, so
    /// releasing a row that is already pooled throws.
    /// </summary>
    ObjectPool<GameObject> playerDataItemPool;
    CanvasGroup canvasGroup;
    [SerializeField]
    ToggleGroup toggleGroup;
    /// <summary>
    /// Table-scoped state, or null when none is registered; in that case no specification handlers
    /// are attached.
    /// </summary>
    TableSpecificationState specificationState;

    public void Initialize()
    {
        // Awake calls this; FillPlayerData also builds the pool lazily if it is still null.
        playerDataItemPool = new ObjectPool<GameObject>(CreateDataObject, GetDataObject, ReleaseDataObject, DestroyDataObj, true, 8, 10000);
    }
    void Awake()
    {
        AppLevelEvents.OnTableCenterActivity += OnTableCenterActivity;
        Initialize();
        canvasGroup = GetComponent<CanvasGroup>();
        LanguageModule.OnLanguageUpdated += tableSpecificationComponent.SetSpecificationHighlightedFeatures;

        // Looks the state up once, so the OnDestroy unsubscription matches the same instance.
        specificationState = TableScope.GetOrNull<TableSpecificationState>();
        if (specificationState == null)
        {
            return;
        }

        specificationState.SpecificationChanged += ApplySpecification;
        specificationState.SplashChanged += ApplySplash;

        // Applies the current values right away, so data set before this panel woke up is still
        // shown.
        ApplySpecification();
        ApplySplash();
    }

    void OnDestroy()
    {
        AppLevelEvents.OnTableCenterActivity -= OnTableCenterActivity;
        AppLevelEvents.OnNewCashFeatureIntroductionFinish -= OnAllNewCashFeaturesRevealed;
        LanguageModule.OnLanguageUpdated -= tableSpecificationComponent.SetSpecificationHighlightedFeatures;

        if (specificationState == null)
        {
            return;
        }
        specificationState.SpecificationChanged -= ApplySpecification;
        specificationState.SplashChanged -= ApplySplash;
    }

    void ApplySpecification()
    {
        // A null specification or splash leaves the last shown values in place.
        if (specificationState.Specification == null)
        {
            return;
        }
        SetTableSpecificationData(specificationState.Specification);
        tableSpecificationComponent.SetSpecificationHighlightedFeatures();
    }

    void ApplySplash()
    {
        if (specificationState.Splash == null)
        {
            return;
        }
        tableSpecificationComponent.SetSplashSpecificationData(specificationState.Splash);
    }

    void OnTableCenterActivity()
    {
        Hide();
    }

    public void SetAntiBankingLimit(string limit)
    {
        // Example: "1" gives "1 min" and "5" gives "5 mins"; any other string just gets " mins"
        // appended.
        antiBankingLimit.text = limit == "1" ? "1 min" : limit + " mins";
    }

    public void SetWinningsTransferLimit(string limit)
    {
        winningsTransferLimit.text = limit;
    }

    public void SetSplashWinningInfoData(string sharedSplashValue)
    {
        splashSpecificationSharedPercentage.SetText(sharedSplashValue);
    }

    public void SetTableSpecificationData(TableSpecification tableSpecification)
    {
        tableSpecificationComponent.SetSpecificationData(tableSpecification);

        // Each specification update re-checks for unrevealed cash features and may turn the red
        // dot on.
        ShowRedDotNewFeatureInidicatorOnButton();
    }

    public void SetBombThePotInfoData(int? frequency, double? minAnte, double? maxAnte)
    {
        // Example: frequency 3 gives "Every 3 hands"; the ante range needs both bounds, so 1 and 2
        // give "1-2BB", and either one null gives "NA".
        bombPotFrequency.SetText(frequency != null ? $"Every {frequency} hands" : "NA");
        bombPotAnte.SetText(minAnte != null && maxAnte != null ? $"{minAnte}-{maxAnte}BB" : "NA");
    }

    public void OnGameResultsPanelClicked()
    {
        // The tap sound plays even when the tab is already open and nothing else changes.
        PlayButtonTapSound();
        if (gameResultsHolder.activeSelf)
        {
            return;
        }

        ToggleGameResults(true);
        ToggleTableSpecification(false);
    }

    public void OnTableSpecificationPanelClicked()
    {
        PlayButtonTapSound();
        if (tableSpecificationHolder.activeSelf)
        {
            return;
        }

        ToggleGameResults(false);

        // Hides the results loader, which ShowWithCachedOrLoader may have left on while results
        // were pending.
        if (loader)
        {
            loader.IsShowLoader(false);
        }

        ToggleTableSpecification(true);

        ShowNewFeatureIndicatorInTableSpecs();

        // Asks the bridge for fresh room properties each time this tab is opened.
        BridgeEventManager.SendGameRoomPropertiesRequest();

    }

    void ToggleTableSpecification(bool toggleValue)
    {
        tableSpecificationHolder.SetActive(toggleValue);
        tableSpecificationActiveToggle.SetActive(toggleValue);
        tableSpecificationInactiveToggle.SetActive(!toggleValue);
    }

    void ToggleGameResults(bool toggleValue)
    {
        gameResultsHolder.SetActive(toggleValue);
        gameResultsActiveToggle.SetActive(toggleValue);
        gameResultsInactiveToggle.SetActive(!toggleValue);

        // Re-running the empty state when the tab comes back restarts the Lottie, or falls back to
        // the icon.
        if (toggleValue && emptyStatePanel != null && emptyStatePanel.activeSelf)
        {
            SetEmptyStateActive(true);
        }
    }

    void ShowRedDotNewFeatureInidicatorOnButton()
    {
        // Subscribes only when a new feature exists; the handler removes itself once all are
        // revealed.
        if (TableEventHandler.GameState.IsAnyNewCashFeatureAvailable())
        {
            ToggleNewFeatureIndicatorIcon(true);
            AppLevelEvents.OnNewCashFeatureIntroductionFinish += OnAllNewCashFeaturesRevealed;
        }
    }

    void OnAllNewCashFeaturesRevealed()
    {
        // invoked on EV/RIT checking period - hide indicators only when all new cash features are revealed
        AppLevelEvents.OnNewCashFeatureIntroductionFinish -= OnAllNewCashFeaturesRevealed;
        ToggleNewFeatureIndicatorIcon(false);
    }

    void ToggleNewFeatureIndicatorIcon(bool state)
    {
        if (newFeatureIndicatorIcon)
        {
            newFeatureIndicatorIcon.SetActive(state);
        }
    }

    /// <summary>
    /// Used to detect when game results is shown with cached data or loader is shown
    /// </summary>
    public void ShowWithCachedOrLoader()
    {
        // An already open panel keeps its content, and no reset or loader is triggered.
        if (gameObject.activeSelf)
        {
            return;
        }

        // Clears old rows and texts before showing, so stale results never appear under the
        // loader.
        ResetPanel();
        gameObject.SetActive(true);
        if (loader)
        {
            loader.IsShowLoader(true); // Show loader for "GameResult" Data
        }
        gameResultsHolder.SetActive(false);
        // ToggleGameResults switches the holder back on and sets the tab toggles to the results
        // tab.
        ToggleGameResults(true);
        ToggleTableSpecification(false);

        Toggle(true);

        InputUtil.RaiseScrollGuard.UpdatePanelState(true);
    }

    public void Show(UserProfitLossBean bean)
    {
        if (loader)
        {
            loader.IsShowLoader(false);
        }

        // Sorts the bean's own list in place by descending profit: profits 50, -20, 10 become 50,
        // 10, -20. FillPlayerData then moves the logged-in user's row to the top.
        bean.userProfitList.Sort((x, y) => y.profit.CompareTo(x.profit));
        var items = bean.userProfitList;

        // Clears the earlier translation binding first, so the new player count replaces it.
        LanguageModule.ClearFromLanguageMap(GameResultsPlayerCountText);
        LanguageModule.Translate(GameResultsPlayerCountText, AppStringKey.GameResultDrawer_GameResultTab_ActivePlayersTitleNew, FontStyleKey.Meta, false, items.Count);
        
        FillPlayerData(items);

        gameObject.SetActive(true);

        // Started after SetActive(true), because coroutines cannot start on an inactive
        // GameObject.
        StartCoroutine(UpdateContentRect());

        ToggleGameResults(true);

        var isGameResultsPanelShowing = gameResultsHolder.activeSelf;
        // The holder has just been activated, so the empty state shows exactly when the list is
        // empty.
        SetEmptyStateActive(isGameResultsPanelShowing && (items == null || !(items.Count > 0)));

        ToggleTableSpecification(false);

        Toggle(true);
    }

    void ShowNewFeatureIndicatorInTableSpecs()
    {
        // The flag passed is true while the feature's "new" tag has not been revealed yet.
        AppLevelEvents.ShowRedDotIndicatorOnNewCashFeatureIntroduce?.Invoke(CashFeatureType.EV, !TableDataManager.IsEVNewTagRevealed());
        AppLevelEvents.ShowRedDotIndicatorOnNewCashFeatureIntroduce?.Invoke(CashFeatureType.RIT, !TableDataManager.IsRITNewTagRevealed());
    }

    IEnumerator UpdateContentRect()
    {
        //Magic numbers for which the layout group child spacing affects the bottom row visibility
        yield return new WaitForSeconds(0.01f);
        var rt = playerDataLayoutGroup.GetComponent<RectTransform>();
        rt.sizeDelta = new Vector2(rt.sizeDelta.x, rt.sizeDelta.y+1);
    }

    public void CloseOverlay()
    {
        Hide();
    }

    public void Hide(bool playButtonSound = false)
    {
        // Clears the tab toggles, so no tab looks selected while the panel is closed.
        toggleGroup.SetAllTogglesOff();

        if (playButtonSound)
        {
            PlayButtonTapSound();
        }

        Toggle(false);

        InputUtil.RaiseScrollGuard.UpdatePanelState(false);
    }

    void Toggle(bool toggleValue = true)
    {
        // Kills running tweens on both targets, so a reversal mid-animation starts from the
        // current alpha and position.
        var toggleDuration = toggleValue ? AnimConstants.DrawersInSpeed : AnimConstants.DrawersOutSpeed;
        canvasGroup.DOKill();
        mainHolderRectTransform.DOKill();
        canvasGroup.DOFade(toggleValue ? 1 : 0, toggleDuration).OnComplete(()=>
        {
            if (!toggleValue)
            {
                // Disable the empty state component and then set the appropriate
                // title/state since those don't update when the panel is being faded out
                SetEmptyStateActive(false);
                // Deactivation waits for the fade to finish; a Show during the fade-out kills
                // this tween first, so it is not switched off.
                gameObject.SetActive(false);
            }
        });

        // Slides in parallel with the fade and with the same duration.
        mainHolderRectTransform.DOAnchorPosX(toggleValue ? 0 : hideXPosition, toggleDuration).SetEase(Ease.InOutSine);
    }

    void FillPlayerData(List<UserProfitData> items)
    {
        // Returns every row in use to the pool before filling again.
        EmptyUserList();

        // An empty list only hides the winners list here; Show decides whether the empty state
        // appears.
        RefreshGameResultsEmptyState(items.Count);

        if (items.Count == 0) return;

        if (playerDataItemPool == null)
        {
            playerDataItemPool = new ObjectPool<GameObject>(CreateDataObject,
                GetDataObject, ReleaseDataObject,
                DestroyDataObj, true, 8, 10000);
        }

        GameResultsPlayerDataPrefab loggedInUserData = null;

        for (var i = 0; i < items.Count; i++)
        {
            var playerData = items[i];

            var dataObject = playerDataItemPool.Get();
            // Pooled rows keep their old child positions, so each row is moved to match the sorted
            // order.
            dataObject.transform.SetSiblingIndex(i);

            var playerName = playerData.userName;
            var gameResultsPlayerPrefab = dataObject.GetComponent<GameResultsPlayerDataPrefab>();

            // Every row first gets an underline; the row that ends up first has it removed below.
            gameResultsPlayerPrefab.SetData(playerName,
                (double)playerData.buyIn,
                (double)playerData.profit,
                (double)playerData.chipsOffloaded,
                (double)playerData.splashSharedAmount);

            gameResultsPlayerPrefab.ToggleUnderline(true);

            // Matched by user name; with duplicate names the last match is the one moved to the
            // top.
            if (playerName == TableDataManager.UserName)
            {
                loggedInUserData = gameResultsPlayerPrefab;
            }
        }

        if (loggedInUserData != null)
        {
            loggedInUserData.transform.SetAsFirstSibling();
        }

        // Remove underline in first element of the list
        if (playerDataLayoutGroup.transform.childCount > 0)
        {
            // After the reordering this child is a populated row: either the logged-in user or the
            // top earner.
            playerDataLayoutGroup.transform.GetChild(0).GetComponent<GameResultsPlayerDataPrefab>().ToggleUnderline(false);
        }
    }

    void EmptyUserList()
    {
        if (playerDataLayoutGroup == null)
        {
            return;
        }

        for (var i = 0; i < playerDataLayoutGroup.transform.childCount; i++)
        {
            var obj = playerDataLayoutGroup.transform.GetChild(i).gameObject;
            //Object will be active if used
            if (obj.activeSelf)
            {
                playerDataItemPool.Release(obj);
            }
        }
    }

    void ResetPanel()
    {
        EmptyUserList();

        GameResultsPlayerCountText.text = string.Empty;
        SetEmptyStateActive(false);
        winnersList.SetActive(false);
    }

    GameObject CreateDataObject()
    {
        // New rows are created directly under the layout group, so they take part in its layout.
        return Instantiate(playerDataItemPrefab, playerDataLayoutGroup.transform);
    }

    void DestroyDataObj(GameObject obj)
    {
        Destroy(obj);
    }

    void GetDataObject(GameObject obj)
    {
        obj.SetActive(true);
    }

    void ReleaseDataObject(GameObject obj)
    {
        obj.SetActive(false);
    }

    void PlayButtonTapSound()
    {
        Scoped.Get<SoundComponent>().PlayButtonTapSound();
    }

    void SetEmptyStateActive(bool isActive)
    {
        if (emptyStatePanel == null)
        {
            return;
        }

        emptyStatePanel.SetActive(isActive);

        // Play returning true means the animation started, so the static icon is hidden in favour
        // of it.
        if (isActive && emptyStateLottiePlayer != null && emptyStateLottiePlayer.Play(emptyStateLottieFile))
        {
            SetEmptyStateIconActive(false);
            return;
        }

        // Deactivating, or a failed play, stops any animation and shows the static icon as the
        // fallback.
        StopEmptyStateLottie();
        SetEmptyStateIconActive(true);
    }

    void StopEmptyStateLottie()
    {
        if (emptyStateLottiePlayer != null)
        {
            emptyStateLottiePlayer.Stop();
        }
    }

    void SetEmptyStateIconActive(bool isActive)
    {
        if (emptyStateIcon != null)
        {
            emptyStateIcon.SetActive(isActive);
        }
    }

    void RefreshGameResultsEmptyState(int count)
    {
        var hasData = count > 0;

        // The winners list is shown only when there is at least one row.
        winnersList.SetActive(hasData);

        // Game Results can populate data a few ms after the panel is displayed.
        // Hide the empty state as soon as we know there is data to avoid a
        // brief flash of the Lottie players for the winner panel.
        if (hasData)
        {
            SetEmptyStateActive(false);
        }
    }

    public delegate void ShowGameResultsDelegate(UserProfitLossBean reserveSeatBean);
}
