using _PROJECT_NEW.Components;
using _PROJECT_NEW.Components.Player_Component;
using _PROJECT_NEW.Scripts;
using _PROJECT_NEW.Scripts.Composition;
using _PROJECT_NEW.Scripts.LobbyUtils;
using _PROJECT_NEW.Scripts.LobbyUtils.Models;
using _PROJECT_NEW.Scripts.State.AppStaticConfig;
using _PROJECT_NEW.Scripts.TableEventHandlers;
using _PROJECT_NEW.Scripts.UnityUtils;
using ElveFen.Overlays;
using DG.Tweening;
using GameUtilities;
using InputUtil;
using SyteNia;
using System.Collections;
using System.Collections.Generic;
using LottiePlayer_Animation;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using VGExtension;

/// <summary>
/// Table popup for picking a throwable to send at another seat. It renders either one flat list or
/// category tabs over per-category grids, and it is closed by spotlight, leave-table and
/// TableCenter events.
/// </summary>
public class ThrowablePopupComponent : MonoBehaviour, ICloseableOverlay
{
    [SerializeField] private GameObject throwableToPlay;
    [SerializeField] private GameObject throwablePanel;
    [SerializeField] private GameObject upperleft;
    [SerializeField] private GameObject upperright;
    [SerializeField] private GameObject lowerleft;
    [SerializeField] private GameObject lowerright;
    [SerializeField] private GameObject centerup;
    [SerializeField] private GameObject centerdown;
    [SerializeField] private RectTransform throwablePanelRectTransform;
    [SerializeField] private Transform lottieAnimationHolder;
    [SerializeField] private ThrowableDataSO throwableDataSO;
    [SerializeField] private Transform throwablesListScrollView;
    [SerializeField] private EmojiPlayableButton listedThrowablePrefab;
    [SerializeField] private RectTransform arrowPointer;
    private Canvas rootCanvas;
    public string toSeatUser = "";
    private List<EmojiPlayableButton> spawnedThrowableList = new();
    private bool isThrowablesinitialized;

    [Header("Resizable View")]
    [SerializeField] private GridLayoutGroup gridLayout;
    [SerializeField] private int maxVisibleRows = 3;
    [SerializeField] private float panelOffsetTowardsTarget;

    private const float BASE_PANEL_HEIGHT = 204f;
    private const float BASE_SHIFT_Y = 33f;
    private const float BASE_SHIFT_X = 23f;
    private const float BASE_TOP_SHIFT = 40f;

    private const float CATEGORY_SHIFT_X = 10f;
    private const float CATEGORY_TOP_SHIFT = 26f;

    // Offsets the triangle tip (center of its base) past the panel edge so the composition's transparent fringe
    // doesn't quietly apply a gap between the panel stroke and the arrow.
    private const float ARROW_TIP_TO_PANEL_EDGE = 10.65f;

    WaitForEndOfFrame _waitForEndOfFrame = new();

    [Header("Categories")]
    [SerializeField] private GameObject categoryTabBar;
    [SerializeField] private Transform categoryTabsParent;
    [SerializeField] private EmojiCategoryButton categoryButtonPrefab;
    [SerializeField] private List<GameObject> throwableGridParents = new();
    [SerializeField] private List<GridLayoutGroup> throwableGrids = new();
    [SerializeField] private float categoryTabBarHeight;
    [SerializeField] private RectTransform gridsBackground;
    [SerializeField] private RectTransform joiningPanelIcon;
    [SerializeField] private GameObject spectatorOverlay;
    [SerializeField] private TMP_Text spectatorOverlayText;

    private const int MAX_RECENT_THROWABLES = 10;
    private const float JOINING_ICON_MAX_X = 158f;
    private const float JOINING_ICON_GAP = 10f;
    private const float PANEL_EDGE_MARGIN = 8f;
    private const float TOP_TIP_CORNER_INSET = 50f;
    private const float ARROW_EDGE_INSET = 35f;

    private PlayersComponent Players => TableScope.Require<PlayersComponent>();

    private bool isCategoryView;
    private EmojiCategoryButton selectedCategoryTab;
    private readonly HashSet<int> activeThrowableIds = new();
    private bool areSavedRecentsLoaded;
    private bool isOpenedForFirstTime = true;
    private readonly List<EmojiCategoryButton> spawnedCategoryList = new();
    private readonly Dictionary<EmojiCategoryButton, ThrowableCategory> categoryOfTab = new();
    private readonly Dictionary<int, EmojiPlayableButton> recentThrowables = new();
    private bool? isAICMember;
    private List<int> lockedThrowable = new() { 4001, 4002, 4003, 4004 };
    private List<ThrowableCategory> lockedThrowableCategories = new()
    {
        ThrowableCategory.WaterGun
    };

    private PlayersComponent spotlightSource;
    private SkiaSharp.Unity.SkottiePlayerV2 throwableAnimation;
    private Dictionary<int, GameObject> runningThowableObjDict = new();
    private int runCount;

    private void Start()
    {
        // Initialization runs only once. Initialize sets this flag at its end, so a Start after
        // that point does not build the lists again.
        if (isThrowablesinitialized)
        {
            return;
        }
        // The lists come from ThrowablesConfig, so building waits until the static config has
        // loaded.
        AppStaticConfigDependentAction.ExecuteWhenLoaded(InitializeThrowablePopup);
    }

    /// <summary>
    /// Returns the current <see cref="ThrowablesConfig"/> per the unified AppStaticConfig source.
    /// </summary>
    private ThrowablesConfig GetThrowablesConfig()
    {
        return TableDataManager.AppStaticConfig?.ThrowablesConfig;
    }

    private void InitializeThrowablePopup() => StartCoroutine(Initialize());

    private Canvas RootCanvas
    {
        get
        {
            if (rootCanvas == null)
            {
                Canvas canvas = GetComponentInParent<Canvas>(true);
                if (canvas != null) rootCanvas = canvas.rootCanvas;
            }

            return rootCanvas;
        }
    }

    private void OnEnable()
    {
        // The source is cached so OnDisable unsubscribes from the same instance it subscribed to,
        // even if the scoped lookup would now return another one.
        spotlightSource = Players;
        if (spotlightSource != null)
        {
            spotlightSource.OnSpotLightShow += HidePanel;
        }

        AppLevelEvents.OnCurrentPlayerLeaveTable += HidePanel;
        // Close the panel whenever the TableCenter activity changes.
        AppLevelEvents.OnTableCenterActivity += OnTableCenterActivity;
    }

    private void OnDisable()
    {
        if (spotlightSource != null)
        {
            spotlightSource.OnSpotLightShow -= HidePanel;
        }

        spotlightSource = null;
        AppLevelEvents.OnCurrentPlayerLeaveTable -= HidePanel;
        AppLevelEvents.OnTableCenterActivity -= OnTableCenterActivity;
    }

    /// <summary>
    /// Closes the panel when <see cref="AppLevelEvents.OnTableCenterActivity"/> fires (e.g. TableCenter is set inactive while still visible).
    /// </summary>
    private void OnTableCenterActivity()
    {
        HidePanel();
    }

    IEnumerator Initialize()
    {
        // Every throwable in the chosen view is spawned here. The panel is then sized, and
        // isThrowablesinitialized is set last, which releases SetLockedStatesCoroutine.
        ThrowablesConfig throwablesConfig = GetThrowablesConfig();
        var categories = throwablesConfig?.ThrowableAssetsV2;
        // Category-wise enablement kicks in only when the V2 payload has data AND every UI anchor
        // the category path relies on is wired in the prefab. Otherwise we quietly fall back to
        // the flat-list rendering.
        bool wantsCategoryView = categories is { Count: > 0 } &&
                                 categoryTabBar != null &&
                                 gridsBackground != null &&
                                 throwableGrids is { Count: > 1 } &&
                                 throwableGridParents is { Count: > 1 };

        if (wantsCategoryView)
        {
            // This coroutine decides isCategoryView. The flat-list branch below depends on its
            // result, so it must finish first.
            yield return StartCoroutine(InitializeCategories(throwablesConfig.ThrowableAssetsV2,
                                                             throwablesConfig.ThrowableAssets));
        }

        // Load the flat list when category view didn't build (no categories, missing prefab anchors,
        // or the AIC gate emptied out every category).
        if (!isCategoryView)
        {
            var flatAssets = throwablesConfig?.ThrowableAssets;
            // With no flat list this exits before the panel is resized or the initialized flag is
            // set.
            if (flatAssets is null) yield break;

            foreach (ThrowableAssetInfo throwableAssetInfo in flatAssets)
            {
                if (!(throwableAssetInfo.IsActive &&
                      throwableDataSO.TryGet(throwableAssetInfo.Id, out ThrowableStruct throwableStruct)))
                {
                    continue;
                }

                // Locked AIC throwables stay hidden unless AIC is enabled.
                if (lockedThrowable.Contains(throwableAssetInfo.Id) && !TableDataManager.IsAICEnabled())
                {
                    continue;
                }

                SpawnThrowable(throwableAssetInfo.Id, throwableStruct.ThrowableSprite, throwablesListScrollView);
                // Spawning one item per frame spreads the instantiation cost over several frames.
                yield return null;
            }
        }

        // This must run after all items exist, because it counts grid children.
        ResizeThrowablePanel();
        if (isCategoryView)
        {
            // Grid 0 is the Recents grid. It copies its layout from the first server category grid
            // so both tabs look the same.
            MatchGridLayout(throwableGrids[0], throwableGrids[1]);
        }

        isThrowablesinitialized = true;
    }

    private static void MatchGridLayout(GridLayoutGroup grid, GridLayoutGroup reference)
    {
        grid.cellSize = reference.cellSize;
        grid.spacing = reference.spacing;
        grid.padding = new RectOffset(reference.padding.left, reference.padding.right,
                                      reference.padding.top, reference.padding.bottom);
        grid.constraint = reference.constraint;
        grid.constraintCount = reference.constraintCount;
        grid.childAlignment = reference.childAlignment;
    }

    /// <summary>
    /// Builds the category tab bar plus one grid per active category, with the server payload
    /// driving everything past the always-present first-in-list <see cref="ThrowableCategory.Recents"/>
    /// entry. Categories the server returned as inactive are dropped entirely - no tab, no rows.
    /// Locked categories are only shown when AIC is enabled.
    /// </summary>
    private IEnumerator InitializeCategories(List<ThrowableCategoryConfig> categories,
                                             List<ThrowableAssetInfo> flatAssets)
    {
        // Throwables disabled in the flat list stay hidden in every category as well.
        HashSet<int> disabledInFlatList = new HashSet<int>();
        // A throwable inactive in the flat list is hidden in every category, even if the category
        // entry marks it active.
        if (flatAssets is not null)
        {
            foreach (var asset in flatAssets)
            {
                if (asset != null && !asset.IsActive)
                {
                    disabledInFlatList.Add(asset.Id);
                }
            }
        }

        // Recents is the only category that must always render - its button is the first in the row.
        // Every other tab is built dynamically from the server payload below (capped at the prefab grid count).
        if (!throwableDataSO.TryGetCategory(ThrowableCategory.Recents, out ThrowableCategoryStruct recentsCategory))
        {
            yield break;
        }

        // Recents always takes grid index 0. Server categories fill index 1 and up.
        SpawnCategoryButton(0, ThrowableCategory.Recents, recentsCategory.CategorySprite);

        int gridIndex = 1;
        foreach (ThrowableCategoryConfig categoryInfo in categories)
        {
            // Categories are skipped if null, inactive, missing a throwables list, unknown to the
            // enum, a duplicate Recents, or without local sprite data. Skipped entries do not use
            // a grid index.
            if (categoryInfo == null ||
                !categoryInfo.IsActive ||
                categoryInfo.Throwables is null ||
                !System.Enum.TryParse(categoryInfo.Category, out ThrowableCategory category) ||
                category == ThrowableCategory.Recents ||
                !throwableDataSO.TryGetCategory(category, out ThrowableCategoryStruct categoryData))
            {
                continue;
            }

            // Locked categories stay hidden when AIC is not enabled
            if (lockedThrowableCategories.Contains(category) && !TableDataManager.IsAICEnabled())
            {
                continue;
            }

            // Each category needs both a grid and a grid parent at the same index. The smaller of
            // the two lists sets the limit.
            if (gridIndex >= throwableGrids.Count || gridIndex >= throwableGridParents.Count)
            {
                // Server enabled more non-Recents categories than the prefab provides grids for -
                // just skip the extras rather than throwing.
                UnityLogger.Instance.Log(
                    $"Server enabled more throwable categories ({gridIndex}) than the prefab provides grids for; skipping the rest.");
                break;
            }

            SpawnCategoryButton(gridIndex, category, categoryData.CategorySprite);

            foreach (ThrowableAssetInfo throwableAssetInfo in categoryInfo.Throwables)
            {
                if (!(throwableAssetInfo is { IsActive: true } &&
                      !disabledInFlatList.Contains(throwableAssetInfo.Id) &&
                      throwableDataSO.TryGet(throwableAssetInfo.Id, out ThrowableStruct throwableStruct)))
                {
                    continue;
                }

                if (!IsAICContentAllowed(throwableAssetInfo.Id))
                {
                    continue;
                }

                // Items spawn into the grid whose index matches the tab, so the tab shows the
                // right parent.
                SpawnThrowable(throwableAssetInfo.Id, throwableStruct.ThrowableSprite,
                               throwableGrids[gridIndex].transform);
                // Only categorized rows are eligible for the Recents list.
                activeThrowableIds.Add(throwableAssetInfo.Id);
                yield return null;
            }

            // This only advances when a category produced a tab. After the loop, gridIndex - 1 is
            // the number of server tabs shown.
            gridIndex++;
        }

        // If Recents ended up being the only enabled category, the tab bar would be a single,
        // pointless tab - fall back to the flat list.
        if (gridIndex == 1)
        {
            foreach (var tab in spawnedCategoryList)
            {
                Destroy(tab.gameObject);
            }

            spawnedCategoryList.Clear();
            categoryOfTab.Clear();
            yield break;
        }

        isCategoryView = true;
        categoryTabBar.SetActive(true);
        if (joiningPanelIcon != null)
        {
            joiningPanelIcon.gameObject.SetActive(true);
        }
        // This has to run before ResizeThrowablePanel, which adds categoryTabBarHeight on top of
        // the grid height.
        PlaceTabBarAtBottom();
        foreach (var tab in spawnedCategoryList)
        {
            // Start with every tab deselected.
            tab.OnDeselect();
        }
    }

    void LoadSavedRecents()
    {
        // Saved recents load once per component, and only after user prefs exist. Later changes
        // are tracked in memory by AddToRecents.
        if (areSavedRecentsLoaded || UserPrefs.CurrentUserPrefData == null)
        {
            return;
        }

        areSavedRecentsLoaded = true;

        var savedRecents = UserPrefs.CurrentUserPrefData.RecentlyPlayedThrowablesList;
        if (savedRecents == null)
        {
            return;
        }

        // Order by the saved stamp instead of the dictionary's enumeration order.
        List<KeyValuePair<int, string>> ordered = new List<KeyValuePair<int, string>>(savedRecents);
        // Stamps are tick strings. Unparseable stamps become 0 and sort last. For example, stamps
        // 300, "x" and 500 order as 500, 300, "x".
        ordered.Sort((a, b) => GetRecentStamp(b.Value).CompareTo(GetRecentStamp(a.Value))); // newest first

        foreach (var recent in ordered)
        {
            // The list stops at MAX_RECENT_THROWABLES (10), taking the newest first, so older
            // saved entries beyond 10 are not shown.
            if (recentThrowables.Count >= MAX_RECENT_THROWABLES)
            {
                break;
            }

            // Ids not in activeThrowableIds are skipped. activeThrowableIds is filled only in the
            // category view, so in the flat view nothing is restored.
            if (!activeThrowableIds.Contains(recent.Key) || recentThrowables.ContainsKey(recent.Key))
            {
                continue;
            }

            if (!throwableDataSO.TryGet(recent.Key, out ThrowableStruct throwableStruct))
            {
                continue;
            }

            // Entries are appended in newest-first order, so the newest is the first child of grid
            // 0. This matches AddToRecents, which moves new entries to the front.
            recentThrowables.Add(recent.Key,
                                 SpawnThrowable(recent.Key, throwableStruct.ThrowableSprite, throwableGrids[0].transform));
        }
    }

    /// <summary>
    /// Spawns a category tab button that points its panel at <c>throwableGridParents[gridIndex]</c>. The
    /// tab <see cref="Button"/> onClick is wired to <see cref="OnSelectCategory"/>.
    /// </summary>
    private void SpawnCategoryButton(int gridIndex, ThrowableCategory category, Sprite sprite)
    {
        EmojiCategoryButton tab = Instantiate(categoryButtonPrefab, categoryTabsParent);
        tab.isAllowOnClick = true;
        tab.ImageComponent.sprite = sprite;
        // The tab controls the panel at the same index as its grid. Index 0 is Recents.
        tab.Initialize(throwableGridParents[gridIndex], OnSelectCategory);

        spawnedCategoryList.Add(tab);
        categoryOfTab[tab] = category;

        // Locked categories show the member badge only once AIC membership has been confirmed.
        if (lockedThrowableCategories.Contains(category))
        {
            // A null isAICMember counts as non-member until UnlockAICContent reports otherwise.
            tab.SetLocked(isAICMember == true ? EmojiPlayableButton.BadgeState.Member : EmojiPlayableButton.BadgeState.NonMember);
        }
    }

    private void OnSelectCategory(EmojiCategoryButton selectedTab)
    {
        // Re-selecting an already-open tab does nothing.
        if (selectedTab.IsInActiveState) return;

        // Only one tab is selected at a time. All tabs are cleared before the chosen one is
        // selected.
        foreach (var tab in spawnedCategoryList)
        {
            tab.OnDeselect();
        }
        selectedTab.OnSelect();
        selectedCategoryTab = selectedTab;
        // The icon follows the selected tab. The position is clamped so it stays within the panel.
        SetJoiningIconPosition(animate: true);
    }

    /// <summary>
    /// Moves the tab bar to the bottom edge and shrinks every grid by its height, so the panel height
    /// ResizeThrowablePanel ends up using already includes the tabs.
    /// </summary>
    private void PlaceTabBarAtBottom()
    {
        RectTransform tabBarRect = categoryTabBar.transform.AsRectTransform();
        // These anchors stretch the bar across the bottom edge, and the bottom pivot puts y=0 on
        // the panel's lower edge.
        tabBarRect.anchorMin = Vector2.zero;
        tabBarRect.anchorMax = Vector2.right;
        tabBarRect.pivot = new Vector2(0.5f, 0f);
        tabBarRect.anchoredPosition = new Vector2(tabBarRect.anchoredPosition.x, 0f);

        // The background is raised by the bar height. Grids parented to it inherit that inset,
        // which is why they are skipped below.
        LeaveRoomForTabBar(gridsBackground);
        foreach (GameObject gridParent in throwableGridParents)
        {
            // Grids inside the background are already inset through it - insetting them again
            // would double-shrink them.
            if (gridParent.transform.parent == gridsBackground)
            {
                continue;
            }

            LeaveRoomForTabBar(gridParent.transform.AsRectTransform());
        }

        // The joining icon anchors at the bottom center and sits just on top of the tab bar.
        if (joiningPanelIcon != null)
        {
            joiningPanelIcon.anchorMin = joiningPanelIcon.anchorMax = new Vector2(0.5f, 0f);
            joiningPanelIcon.anchoredPosition = new Vector2(joiningPanelIcon.anchoredPosition.x,
                                                            categoryTabBarHeight - 5f);
            joiningPanelIcon.localScale = Vector3.one;
        }
    }

    private void LeaveRoomForTabBar(RectTransform rect)
    {
        // Only the vertical offsets change. The bottom is raised by the bar height and the top is
        // pinned flush, while the horizontal offsets stay as they are.
        rect.offsetMin = new Vector2(rect.offsetMin.x, categoryTabBarHeight);
        rect.offsetMax = new Vector2(rect.offsetMax.x, 0f);
    }

    private void SetJoiningIconPosition(bool animate = false)
    {
        // The tab position can only be measured while the panel is active. Without a selected tab
        // there is nothing to follow.
        if (joiningPanelIcon == null || selectedCategoryTab == null || !throwablePanel.activeInHierarchy)
        {
            return;
        }

        // The tab row layout is rebuilt first so the selected tab's position is current, even
        // right after tabs were spawned or enabled.
        LayoutRebuilder.ForceRebuildLayoutImmediate(categoryTabsParent.AsRectTransform());

        Vector2 posInTabsParent = selectedCategoryTab.RectTransform.GetPositionRelativeToGivenReference(throwablePanelRectTransform);
        // The target x is clamped to ±158 (JOINING_ICON_MAX_X), so a tab near the edge still
        // leaves the icon inside the panel.
        float targetX = Mathf.Clamp(posInTabsParent.x, -JOINING_ICON_MAX_X, JOINING_ICON_MAX_X);

        // A running move tween is stopped before a new one starts or a direct position is set, so
        // the two cannot fight.
        joiningPanelIcon.DOKill();
        if (animate && Data.Instance.enableAnimations)
        {
            // SetLink ties the tween to the icon's lifetime, so it dies if the icon is destroyed
            // mid-move.
            joiningPanelIcon.DOAnchorPosX(targetX, 0.1f).SetLink(joiningPanelIcon.gameObject);
        }
        else
        {
            joiningPanelIcon.anchoredPosition = new Vector2(targetX, joiningPanelIcon.anchoredPosition.y);
        }
    }

    private EmojiPlayableButton SpawnThrowable(int id, Sprite sprite, Transform parent)
    {
        EmojiPlayableButton spawnedEmojiImage = Instantiate(listedThrowablePrefab, parent);
        spawnedEmojiImage.EmojiImagePlaceholder.sprite = sprite;

        // The handler captures this instance, so a click reports the button that was pressed,
        // including Recents copies.
        spawnedEmojiImage.GetComponent<Button>().onClick.AddListener(() => { OnThrowableItemButtonClicked(spawnedEmojiImage); });

        // The badge is set from the membership known right now. SetThrowableState updates it later
        // if membership changes.
        spawnedEmojiImage.Initialize(id, sprite, GetLockedState(id, isAICMember == true));
        // Recents copies are tracked here too, so badge updates reach them. The eviction step
        // removes them again.
        spawnedThrowableList.Add(spawnedEmojiImage);

        return spawnedEmojiImage;
    }

    /// <summary>
    /// Mirrors a freshly played throwable into the Recents category: a new instance lands at
    /// the front of the first grid and the list is capped at <see cref="MAX_RECENT_THROWABLES"/>. Re-playing
    /// an item already there updates its stamp without spawning a duplicate.
    /// </summary>
    private void AddToRecents(EmojiPlayableButton selectedThrowable)
    {
        // Recents exist only in the category view. In the flat view nothing is recorded or saved.
        if (!isCategoryView)
        {
            return;
        }
        UserPrefs.UserPrefData userPrefData = UserPrefs.CurrentUserPrefData;
        if (!recentThrowables.TryGetValue(selectedThrowable.Id, out EmojiPlayableButton entry))
        {
            // Gated AIC content never enters the Recents list.
            if (!IsAICContentAllowed(selectedThrowable.Id))
            {
                return;
            }

            entry = SpawnThrowable(selectedThrowable.Id, selectedThrowable.ThumbnailSprite, throwableGrids[0].transform);
            recentThrowables.Add(selectedThrowable.Id, entry);
        }
        // The played item goes to the front, so the last child of grid 0 is always the least
        // recently played.
        entry.transform.SetAsFirstSibling();

        if (userPrefData != null)
        {
            userPrefData.RecentlyPlayedThrowablesList ??= new Dictionary<int, string>();
            // The stamp is UTC ticks as a string. GetRecentStamp parses it back when sorting.
            userPrefData.RecentlyPlayedThrowablesList[selectedThrowable.Id] =
                System.DateTime.UtcNow.Ticks.ToString();
        }

        // The list is trimmed from the back of the grid until it holds at most 10 entries. If the
        // last child is not a tracked entry, the loop stops instead of spinning.
        while (recentThrowables.Count > MAX_RECENT_THROWABLES)
        {
            Transform gridTransform = throwableGrids[0].transform;
            EmojiPlayableButton evicted = gridTransform.GetChild(gridTransform.childCount - 1)
                                                       .GetComponent<EmojiPlayableButton>();
            if (evicted == null || !recentThrowables.Remove(evicted.Id))
            {
                break;
            }

            // Drop the evicted instance from the spawned list too.
            spawnedThrowableList.Remove(evicted);
            if (userPrefData != null)
            {
                userPrefData.RecentlyPlayedThrowablesList.Remove(evicted.Id);
            }

            // Detach first so the grid drops the slot immediately instead of at the end of the frame.
            evicted.transform.SetParent(null);
            Destroy(evicted.gameObject);
        }

        if (userPrefData != null)
        {
            // Prefs are saved under the current user's name after every play, including eviction
            // changes.
            UserPrefs.SetUserPrefData(TableDataManager.UserName, userPrefData);
        }
    }

    /// <summary>
    /// Sortable tick stamp of a recents entry. Values that can't be parsed drop to 0,
    /// which sorts them behind everything.
    /// </summary>
    private static long GetRecentStamp(string value)
    {
        return long.TryParse(value, out long ticks) ? ticks : 0;
    }

    private bool IsAICContentAllowed(int id)
    {
        // Locked ids pass only when AIC is enabled. Ids that are not locked always pass.
        return TableDataManager.IsAICEnabled() || !lockedThrowable.Contains(id);
    }

    private void ResizeThrowablePanel()
    {
        // Canvases are flushed first so child counts and layout values are current before sizing.
        Canvas.ForceUpdateCanvases();

        int itemCount = throwablesListScrollView.childCount;
        if (isCategoryView)
        {
            // The Recents grid can fill up while other grids barely have anything to show - size the
            // panel to the fullest tab.
            itemCount = Mathf.Max(itemCount, MAX_RECENT_THROWABLES);
            foreach (GridLayoutGroup grid in throwableGrids)
            {
                if (grid != null)
                {
                    itemCount = Mathf.Max(itemCount, grid.transform.childCount);
                }
            }
        }
        // With no items the panel keeps its current height.
        if (itemCount == 0) return;

        int columns = gridLayout.constraintCount;
        // The row count uses gridLayout's column count for every grid. For example, 11 items in 5
        // columns gives ceil(2.2) = 3 rows, then it is capped at maxVisibleRows.
        int rowsNeeded = Mathf.CeilToInt(itemCount / (float)columns);
        int visibleRows = Mathf.Min(rowsNeeded, maxVisibleRows);

        float rowPitch = gridLayout.cellSize.y + gridLayout.spacing.y;
        // Height is rows times (cell + spacing), minus one trailing spacing, plus vertical padding
        // and the tab bar. For example, 2 rows of 60-unit cells with spacing 8 gives 2*68 - 8 =
        // 128 before padding.
        float alignerHeight = visibleRows * rowPitch - gridLayout.spacing.y
                            + gridLayout.padding.top + gridLayout.padding.bottom
                            + (isCategoryView ? categoryTabBarHeight : 0f);

        Vector2 size = throwablePanelRectTransform.sizeDelta;
        size.y = alignerHeight;
        throwablePanelRectTransform.sizeDelta = size;
    }

    private EmojiPlayableButton.BadgeState GetLockedState(int id, bool isAICMember)
    {
        EmojiPlayableButton.BadgeState state = EmojiPlayableButton.BadgeState.None;

        if (lockedThrowable.Contains(id))
        {
            state = isAICMember ? EmojiPlayableButton.BadgeState.Member : EmojiPlayableButton.BadgeState.NonMember;
        }

        return state;
    }

    public void ShowPanel()
    {
        throwablePanel.SetActive(true);
        if (isCategoryView)
        {
            LoadSavedRecents();

            // Only auto-select the first tab on the first appearance, not on every reopen.
            if (isOpenedForFirstTime)
            {
                isOpenedForFirstTime = false;
                // "Recents" (spawned first) is empty when nothing's been played yet, so fall back to the second tab.
                int initialTabIndex = recentThrowables.Count > 0 || spawnedCategoryList.Count < 2 ? 0 : 1;
                OnSelectCategory(spawnedCategoryList[initialTabIndex]);
            }
        }
        // This runs after the panel is activated, because SetJoiningIconPosition returns early
        // while it is inactive.
        SetJoiningIconPosition(animate: false);

        bool isSeated = _PROJECT_NEW.Prefabs.Components.TableEventHandler.GameState.CurrentPlayerSeated;
        if (spectatorOverlay != null)
        {
            // Spectators see the panel with an overlay over it. The click handler also refuses to
            // send for them.
            spectatorOverlay.SetActive(!isSeated);
            if (!isSeated && spectatorOverlayText != null)
            {
                LanguageModule.Translate(spectatorOverlayText, AppStringKey.Throwables_OnlyActivePlayers);
            }
        }

        // This tells the scroll guard the panel is open. HidePanel clears it again.
        RaiseScrollGuard.UpdatePanelState(true);
    }

    public void CloseOverlay()
    {
        HidePanel();
    }

    public void HidePanel()
    {
        throwablePanel.SetActive(false);
        RaiseScrollGuard.UpdatePanelState(false);
    }

    void OnThrowableItemButtonClicked(EmojiPlayableButton emojiPlayable)
    {
        // Only seated players can throw.
        if (!_PROJECT_NEW.Prefabs.Components.TableEventHandler.GameState.CurrentPlayerSeated)
        {
            return;
        }

        // Membership still unknown (null) is treated as non-member, so locked items show the
        // upsell popup instead of sending.
        if (!(isAICMember == true) && lockedThrowable.Contains(emojiPlayable.Id))
        {
            AppStringKey secondaryButtonTextKey = TableDataManager.IsShowJoinNowAIC()
                                                      ? AppStringKey.Common_JoinNowLabel
                                                      : AppStringKey.Common_OkayLabel;
            System.Action secondaryAction = TableDataManager.IsShowJoinNowAIC()
                                                ? () =>
                                                  {
                                                      LobbyRedirectionManager.RedirectOnAICDashboard();
                                                      PopupManager.HidePopUp();
                                                  }
                                                : PopupManager.HidePopUp;
            PopupManager.ShowPopUp(PopupManager.ShowPopUpOnLockedEmojiThrowables("throwable",
                                                                                 secondaryButtonTextKey,
                                                                                 AppStringKey.ThreeBet_ExclusiveThrowables_Title,
                                                                                 AppStringKey.ThreeBet_ExclusiveThrowables_DescriptionText),
                                   null, null, secondaryAction, null, false, true, true, true, true, false, null, null, true);

            return;
        }

        // The panel closes before sending. If either player is missing it stays closed and nothing
        // is sent.
        HidePanel();

        PlayerComponent sendingPlayer = Players.GetPlayerByName(TableDataManager.UserName);
        PlayerComponent receivingPlayer = Players.GetPlayerByName(toSeatUser);
        if (sendingPlayer == null || receivingPlayer == null)
        {
            return;
        }

        LobbyTrackEventManager.ThrowableClicked(new ThrowableClickedGAParams(emojiPlayable.Id.ToString(), TableDataManager.Id));
        // Seat numbers are sent one higher than the local seat indexes.
        ThrowableHandler.SendThrowable(Players.currentPlayerSeatNumber + 1, receivingPlayer.SeatNumber + 1, emojiPlayable.Id);
        // The throw is played locally right away, not through the network round trip.
        ShowThrowableLocal(receivingPlayer, sendingPlayer, emojiPlayable.Id);
        // Recents is updated last, after the throw was actually sent.
        AddToRecents(emojiPlayable);
    }

    public void PlayClickedThrowable(Transform throwableBtnTransform, PlayerComponent toPlayer)
    {
        // Spectators only get the panel when the spectator overlay is available.
        if (!_PROJECT_NEW.Prefabs.Components.TableEventHandler.GameState.CurrentPlayerSeated && spectatorOverlay == null)
        {
            return;
        }

        // A second tap while the panel is open closes it instead of moving it.
        if (throwablePanel.activeSelf)
        {
            HidePanel();
            return;
        }

        // Positions are taken relative to the root canvas so the panel, arrow and target share one
        // coordinate space.
        Vector2 emojiImageLocation = throwableBtnTransform.GetComponent<RectTransform>().GetPositionRelativeToGivenReference(RootCanvas.transform);

        PlacePanelAtCorrectPosition(emojiImageLocation, toPlayer);
    }

    public void ShowThrowableLocal(PlayerComponent toPlayer, PlayerComponent fromPlayer, int throwableBeanEmojiId)
    {
        Scoped.Get<LottieAnimationController>()
              .PlayThrowable(throwableBeanEmojiId, toPlayer.transform.AsRectTransform(), fromPlayer.transform.AsRectTransform(),
                             toPlayer.infoUsername);
    }

    /// <summary>
    /// Removes the running throwable object shown for the given user.
    /// </summary>
    /// <param name="userId"></param>
    private void RemoveActiveThrowable(int userId)
    {
        if (runningThowableObjDict == null)
        {
            return;
        }

        if (runningThowableObjDict.TryGetValue(userId, out var throwableObj))
        {
            if (throwableObj != null)
            {
                Destroy(throwableObj);
            }

            runningThowableObjDict.Remove(userId);
        }
    }

    void PlacePanelAtCorrectPosition(Vector2 elementGlobalPosition, PlayerComponent toPlayer)
    {
        // The base spot puts the panel beside the element, shifted half its size toward the canvas
        // center.
        Vector2 positionToPlace = ComputeCorrectPositionToPlace(elementGlobalPosition, RootCanvas.GetComponent<RectTransform>().sizeDelta,
                                                                throwablePanelRectTransform.sizeDelta);
        // The shift is scaled by panel height, so it grows for panels taller than the 204-unit
        // base.
        Vector2 positionToShift = ShiftPanelBasedOnPlayerPosition(elementGlobalPosition, toPlayer);

        Vector2 finalPosition = new Vector2(positionToPlace.x + positionToShift.x, positionToPlace.y + positionToShift.y);
        // Adjust positions based on user's position on the table
        PlayerComponent.TablePosition tablePosition = toPlayer.GetComponent<PlayerComponent>().PositionOnTable;
        if (tablePosition == PlayerComponent.TablePosition.Top)
        {
            // Mathf.Sign gives ±1, so the panel moves panelOffsetTowardsTarget toward the element
            // along y. A zero difference counts as positive.
            finalPosition.y += Mathf.Sign(elementGlobalPosition.y - finalPosition.y) * panelOffsetTowardsTarget;
            if (isCategoryView)
            {
                // Center the panel horizontally on the target seat.
                finalPosition.x = toPlayer.transform.AsRectTransform().GetPositionRelativeToGivenReference(RootCanvas.transform).x;
            }
        }
        else
        {
            finalPosition.x += Mathf.Sign(elementGlobalPosition.x - finalPosition.x) * panelOffsetTowardsTarget;
        }

        if (isCategoryView)
        {
            // Make room for the tab bar below the grids, or lift the panel for the lower seats.
            if (elementGlobalPosition.y < finalPosition.y)
            {
                // When the element is below the panel, the panel drops by the bar height so the
                // arrow side near the grids stays aligned.
                finalPosition.y -= categoryTabBarHeight;
            }
            else if (tablePosition != PlayerComponent.TablePosition.Top)
            {
                // The 70 units are subtracted from the background height when lifting the panel
                // for side and bottom seats.
                finalPosition.y += gridsBackground.rect.height - 70f;
            }

            // Keep the panel vertically inside the canvas.
            float maxHalfPanelY = (RootCanvas.GetComponent<RectTransform>().sizeDelta.y - throwablePanelRectTransform.sizeDelta.y) / 2f - PANEL_EDGE_MARGIN;
            finalPosition.y = Mathf.Clamp(finalPosition.y, -maxHalfPanelY, maxHalfPanelY);
        }

        throwablePanelRectTransform.anchoredPosition = finalPosition;
        // The arrow's rotation and scale are reset so the placement methods below start from a
        // neutral arrow each time.
        arrowPointer.rotation = Quaternion.identity;
        arrowPointer.localScale = Vector3.one;

        if (tablePosition == PlayerComponent.TablePosition.Top)
        {
            PlaceTriangleArrowForTopPlayer(throwablePanelRectTransform.sizeDelta,
                                           new Vector2(finalPosition.x, elementGlobalPosition.y));
        }
        else
        {
            PlaceTriangleArrowForOthers(throwablePanelRectTransform.sizeDelta, elementGlobalPosition);
        }

        // The panel is shown only after it has been sized and placed, so it never appears at a
        // stale spot.
        ShowPanel();
    }

    Vector2 ComputeCorrectPositionToPlace(Vector2 localPosition, Vector2 canvasSize, Vector2 imageSize)
    {
        Vector2 positionToPlace = Vector2.zero;
        // If the panel would spill past the right half of the canvas, it opens to the element's
        // left. Otherwise it opens to the right.
        if (localPosition.x + imageSize.x > canvasSize.x / 2)
        {
            positionToPlace.x = localPosition.x - imageSize.x / 2f;
        }
        else
        {
            positionToPlace.x = localPosition.x + imageSize.x / 2f;
        }

        bool hasQuadrantAtDown = localPosition.y < 0f;
        // Elements below the canvas center get the panel above them, and elements above get it
        // below.
        positionToPlace.y = (hasQuadrantAtDown) ? localPosition.y + imageSize.y / 2f : localPosition.y - imageSize.y / 2f;

        return positionToPlace;
    }

    Vector2 ShiftPanelBasedOnPlayerPosition(Vector2 localPosition, PlayerComponent toPlayer)
    {
        // Shifts are tuned for a 204-unit panel. For example, a 306-unit panel gives a scale of
        // 1.5, so shiftY becomes 49.5.
        float heightScale = throwablePanelRectTransform.sizeDelta.y / BASE_PANEL_HEIGHT;
        float shiftY = BASE_SHIFT_Y * heightScale;
        float shiftX = (isCategoryView ? CATEGORY_SHIFT_X : BASE_SHIFT_X) * heightScale;
        float topShift = (isCategoryView ? CATEGORY_TOP_SHIFT : BASE_TOP_SHIFT) * heightScale;

        Vector2 positionToShift = Vector2.zero;

        if (toPlayer.PositionOnTable == PlayerComponent.TablePosition.Top)
        {
            // Top seats shift the panel left and down by the same amount, whatever the element's
            // side.
            return new Vector2(-topShift, -topShift);
        }

        positionToShift.y = localPosition.y < 0f ? -shiftY : shiftY;
        // The x shift points toward the canvas center. Elements on the left move right, and
        // elements on the right move left.
        positionToShift.x = localPosition.x < 0f ? shiftX : -shiftX;

        return positionToShift;
    }

    void PlaceTriangleArrowForTopPlayer(Vector2 panelSize, Vector2 elementGlobalPosition)
    {
        bool isElveFen = Extension.IsElveFen();
        // The extra tip offset applies only under ElveFen, whose arrow art needs it to touch the
        // panel edge.
        float arrowTipOffset = isElveFen ? ARROW_TIP_TO_PANEL_EDGE : 0f;
        Vector2 panelPosition = throwablePanelRectTransform.GetPositionRelativeToGivenReference(RootCanvas.transform);
        float panelLeft = panelPosition.x - panelSize.x / 2f;
        float panelRight = panelPosition.x + panelSize.x / 2f;
        // Keep the arrow's tip within the panel's wider corners
        float arrowX = Mathf.Clamp(elementGlobalPosition.x, panelLeft + TOP_TIP_CORNER_INSET, panelRight - TOP_TIP_CORNER_INSET);
        arrowPointer.anchoredPosition = new Vector2(arrowX, panelPosition.y + panelSize.y / 2f + arrowTipOffset);
        // ElveFen's arrow art is drawn facing the other way, so it turns 270 degrees instead of
        // 90.
        arrowPointer.rotation = Quaternion.Euler(0f, 0f, isElveFen ? 270 : 90);
    }

    void PlaceTriangleArrowForOthers(Vector2 panelSize, Vector2 elementGlobalPosition)
    {
        bool isElveFen = Extension.IsElveFen();
        float arrowTipOffset = isElveFen ? ARROW_TIP_TO_PANEL_EDGE : 0f;
        Vector2 panelPosition = throwablePanelRectTransform.GetPositionRelativeToGivenReference(RootCanvas.transform);
        if (isCategoryView)
        {
            // Aim from the grids background instead of the outer panel, which also contains the tab bar
            panelSize = gridsBackground.rect.size;
            panelPosition = gridsBackground.GetPositionRelativeToGivenReference(RootCanvas.transform);
        }
        // Aim at the vertically-closer side of the panel
        bool pointsAtPanelBottom = isCategoryView || panelPosition.y > elementGlobalPosition.y;
        // Keep the arrow base off the panel's corners
        float handleY = pointsAtPanelBottom
                            ? panelPosition.y - panelSize.y / 2f + ARROW_EDGE_INSET
                            : panelPosition.y + panelSize.y / 2f - ARROW_EDGE_INSET;

        // The panel's center x decides the edge. When it equals the element's x, neither branch
        // runs and the arrow keeps the reset rotation and scale.
        if (panelPosition.x > elementGlobalPosition.x)
        {
            arrowPointer.anchoredPosition = new Vector2(panelPosition.x - panelSize.x / 2f - arrowTipOffset, handleY);
            PointArrowFromLeftEdge(isElveFen);
        }
        else if (panelPosition.x < elementGlobalPosition.x)
        {
            arrowPointer.anchoredPosition = new Vector2(panelPosition.x + panelSize.x / 2f + arrowTipOffset, handleY);
            PointArrowFromRightEdge(isElveFen);
        }
    }

    /// <summary>
    /// Orients the arrow when it sits on the panel's left edge.
    /// </summary>
    void PointArrowFromLeftEdge(bool isElveFen)
    {
        if (!isElveFen)
        {
            // The default art faces one way. Flipping x points it back from the left edge.
            arrowPointer.localScale = new Vector3(-1, 1, 1);
        }
    }

    /// <summary>
    /// Orients the arrow when it sits on the panel's right edge.
    /// </summary>
    void PointArrowFromRightEdge(bool isElveFen)
    {
        if (isElveFen)
        {
            // ElveFen art is turned instead of flipped for the right edge.
            arrowPointer.rotation = Quaternion.Euler(0f, 0f, 180);
        }
    }

    void SetLockedStates()
    {
        StartCoroutine(SetLockedStatesCoroutine());
    }

    /// <summary>
    /// Applies the lock state to every locked throwable and locked category tab; all others are set to
    /// <see cref="EmojiPlayableButton.BadgeState.None"/>.
    /// <see cref="EmojiPlayableButton.BadgeState.NonMember"/> is the default until the AIC membership has been confirmed.
    /// </summary>
    void SetThrowableState(EmojiPlayableButton.BadgeState state = EmojiPlayableButton.BadgeState.NonMember)
    {
        foreach (EmojiPlayableButton button in spawnedThrowableList)
        {
            bool isLocked = lockedThrowable.Contains(button.Id);
            button.SetLocked(isLocked ? state : EmojiPlayableButton.BadgeState.None);
        }

        foreach (EmojiCategoryButton tab in spawnedCategoryList)
        {
            // Only locked tabs are touched. Every spawned tab has a category entry, because both
            // are added together in SpawnCategoryButton.
            if (lockedThrowableCategories.Contains(categoryOfTab[tab]))
            {
                tab.SetLocked(state);
            }
        }
    }

    IEnumerator SetLockedStatesCoroutine()
    {
        if (!isThrowablesinitialized)
        {
            // Waiting here lets UnlockAICContent arrive before the lists exist. Badges are applied
            // once Initialize finishes.
            yield return new WaitUntil(() => isThrowablesinitialized);
        }

        // Membership is read after the wait, so the latest UnlockAICContent value wins.
        SetThrowableState(isAICMember == true ? EmojiPlayableButton.BadgeState.Member : EmojiPlayableButton.BadgeState.NonMember);
    }

    /// <summary>
    /// Intent is to call this once the user account memberships state has been loaded. The lack of this callback
    /// will lead to the panel setting all AIC specific items to a locked state.
    /// </summary>
    public void UnlockAICContent(bool isUnlocked)
    {
        // Storing the result first means items spawned later, such as new Recents, also get the
        // right badge.
        isAICMember = isUnlocked;
        SetLockedStates();
    }
}
