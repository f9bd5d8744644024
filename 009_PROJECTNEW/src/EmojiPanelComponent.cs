/*
 * Builds and runs the emoji picker. A coroutine creates category tabs and emoji buttons from the
 * server's emoji config, matched against EmojiDataSO and each category's EmojiVisualsSO, and
 * spreads the work over frames. Scroll view 0 belongs to the first category and holds recently
 * played emojis, restored from and saved to UserPrefs. Membership decides the lock badges for IDs
 * in lockedEmoji and for lockedEmojiCategories, while IsAICEnabled decides whether locked content
 * is spawned or shown at all. Clicking an emoji either shows a join popup or sends it, plays its
 * Lottie animation on the current player, records it as recent and closes the panel.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using _PROJECT_NEW.Components.Player_Component;
using _PROJECT_NEW.Scripts;
using _PROJECT_NEW.Scripts.Composition;
using _PROJECT_NEW.Scripts.LobbyUtils;
using _PROJECT_NEW.Scripts.LobbyUtils.Models;
using _PROJECT_NEW.Scripts.TableEventHandlers;
using _PROJECT_NEW.Scripts.UnityUtils;
using ElveFen.Overlays;
using DG.Tweening;
using LottiePlayer_Animation;
using UnityEngine;
using VGExtension;
using UnityEngine.UI;

public class EmojiPanelComponent : MonoBehaviour, ICloseableOverlay
{
    private const float JOINING_ICON_MAX_X = 158f;
    /// <summary>
    /// Emoji IDs that need membership; they get NonMember or Member badges and are not spawned
    /// while IsAICEnabled is false.
    /// </summary>
    private List<int> lockedEmoji = new List<int> {
        5001,
        5002,
        5003,
        5004,
        5005,
        0,
        2,
        7,
        9,
        10,
        12,
        13,
        14,
        16,
        17,
        20,
        38,
    };
    /// <summary>
    /// Categories hidden when IsAICEnabled is false and given the same badge state as locked
    /// emojis.
    /// </summary>
    private List<EmojiCategory> lockedEmojiCategories = new List<EmojiCategory> {
        EmojiCategory.Pepe,
        EmojiCategory.Fox
    };
    [SerializeField]
    private GameObject emojiPanelParent;
    [SerializeField]
    private Transform emojiPanelBG;
    [SerializeField]
    private EmojiDataSO emojisDataList;
    [SerializeField]
    private RectTransform joiningPanelIconTransform;

    [Header("Emojis Prefab")]
    [SerializeField]
    private EmojiPlayableButton listedEmojiPrefab;
    [SerializeField]
    private EmojiCategoryButton categoryEmojiPrefab;
    [SerializeField]
    private GameObject playableEmojiPrefab;

    [Header("ScrollView Refrences")]
    [SerializeField]
    private Transform emojisCategoryListScrollView;
    [SerializeField]
    private List<GameObject> emojisListScrollView; 
    [SerializeField]
    private List<GameObject> emojisListScrollViewParent;

    [Header("Lottie Parent Position")]
    private List<EmojiCategoryButton> spawnedEmojiCategoryList = new List<EmojiCategoryButton>();
    /// <summary>
    /// Recent emoji buttons in scroll view 0, keyed by emoji ID; the keys mirror the recents saved
    /// in UserPrefs.
    /// </summary>
    private Dictionary<int, EmojiPlayableButton> recentlyPlayedEmojisList = new Dictionary<int, EmojiPlayableButton>();
    /// <summary>
    /// Every spawned emoji button, recent copies included, so SetEmojiState can re-badge all of
    /// them.
    /// </summary>
    private List<EmojiPlayableButton> spawnedEmojiList = new List<EmojiPlayableButton>(); 
    private bool isEmojiPanelAlreadyInitialized = false; 
    /// <summary>
    /// Set when building finishes, so the first ShowPanel afterwards selects a default tab and
    /// places the joining icon.
    /// </summary>
    private bool isOpenedFor1stTime = false;
    /// <summary>
    /// Membership flag set by UnlockAICContent; it drives Member versus NonMember badges and the
    /// check on click.
    /// </summary>
    private bool isAICMember = false;
    Coroutine emojiPanelInitializingCoroutine = null;
    
    [Tooltip("Its Responsible to Change Emoji Category : If Its TRUE : Cahange On Click Else Its Change On ON-Hover")]
    [SerializeField]
    bool isAllowOnClick;
    private PlayersComponent Players => TableScope.Require<PlayersComponent>();
    /// <summary>
    /// Kept so OnDisable unsubscribes from the same instance OnEnable subscribed to.
    /// </summary>
    private PlayersComponent spotlightSource;


    public void Initialize() {

        // Both the finished flag and the running coroutine are checked, so repeated calls do not
        // start a second build.
        if(isEmojiPanelAlreadyInitialized || emojiPanelInitializingCoroutine != null) {
            return;
        }

        emojiPanelInitializingCoroutine = StartCoroutine(InitializeEmojiPanel());
    } 
    
    IEnumerator InitializeEmojiPanel()
    { 
        // These checks only log; building continues afterwards.
        if(emojisDataList == null || emojisDataList.EmojisListCategoryWise == null) {
            UnityLogger.Instance.Log("emojisDataList or its category list is null",false);
        }
        if(lockedEmoji == null){
            UnityLogger.Instance.Log("lockedEmoji is null or empty",false);
        }
        if (categoryEmojiPrefab == null || emojisCategoryListScrollView == null) {
            UnityLogger.Instance.Log("Emoji UI prefab or scrollview is missing.",false);
        }
        if (emojisListScrollViewParent == null || emojisListScrollView == null) {
            UnityLogger.Instance.Log("emojisListScrollViewParent or emojisListScrollView is null.",false);
        }
        recentlyPlayedEmojisList.Clear();
 
        // Category 0 comes from the first EmojiDataSO entry, not from the server list, and its
        // scroll view is the one that receives recent emojis.
        yield return StartCoroutine(SpawnCategoryButton(0, emojisDataList.EmojisListCategoryWise[0]));
        var emojiAssets = TableDataManager.AppStaticConfig?.EmojisConfig?.EmojiAssets;
        if (emojiAssets != null && emojiAssets.Count > 0)
        {
            // Counts only categories actually spawned, so scroll views are used in order: with
            // server categories A inactive, B and C, B gets index 1 and C gets index 2.
            int emojiCategoryIndex = 1;
            for (int i = 0; i < emojiAssets.Count; i++)
            {
                if (!emojiAssets[i].IsActive) continue;
                // A server category is skipped if its name does not parse to EmojiCategory or it
                // has no EmojiDataSO entry, no emoji list or no visuals asset.
                if (!Enum.TryParse<EmojiCategory>(emojiAssets[i].Category, out var serverCategory)) continue;
                if (!emojisDataList.TryGet(serverCategory, out var emojiStruct)) continue;
                if (emojiAssets[i].Emojis == null) continue;
                var soVisualsSO = emojiStruct.EmojiVisualsSO;
                if (soVisualsSO == null) continue;

                // Locked categories are left out when AIC is disabled and do not use up a scroll
                // view.
                if (lockedEmojiCategories.Contains(serverCategory)
                    && !TableDataManager.IsAICEnabled()) continue;

                // Stops at the first category with no matching scroll view and parent; later
                // categories are not spawned.
                if (emojiCategoryIndex >= emojisListScrollViewParent.Count
                    || emojiCategoryIndex >= emojisListScrollView.Count) {
                    UnityLogger.Instance.Log(
                        $"Server enabled more emoji categories ({emojiCategoryIndex + 1}) than the prefab provides scroll views for; skipping the rest.",
                        false);
                    break;
                }

                yield return StartCoroutine(SpawnCategoryButton(emojiCategoryIndex, emojiStruct));
                var visualsSO = emojiStruct.EmojiVisualsSO;

                foreach (var emojiId in emojiAssets[i].Emojis)
                {
                    if (!emojiId.IsActive) continue;
                    if (!visualsSO.TryGet(emojiId.Id, out var emojiVisual)) continue; 

                    // An emoji found in the saved recents gets a second button in scroll view 0,
                    // added to the lookup once per ID.
                    if (UserPrefs.CurrentUserPrefData?.RecentlyPlayedEmojisList != null
                        && UserPrefs.CurrentUserPrefData.RecentlyPlayedEmojisList.TryGetValue(emojiId.Id, out var link))
                    {
                        var recentEmoji = SpawnEmojiInList(emojiId.Id, emojiVisual.ThumbnailSprite, emojisListScrollView[0].transform, EmojiPlayableButton.BadgeState.None);
                        if (recentEmoji != null && !recentlyPlayedEmojisList.ContainsKey(emojiId.Id))
                        {
                            recentlyPlayedEmojisList.Add(recentEmoji.Id, recentEmoji);
                        }
                    }

                    SpawnEmojiInList(emojiId.Id, emojiVisual.ThumbnailSprite, emojisListScrollView[emojiCategoryIndex].transform, EmojiPlayableButton.BadgeState.None);
                    // Yielding one frame per emoji spreads instantiation across frames.
                    yield return null;
                }
                emojiCategoryIndex++;
            }
        }

        isEmojiPanelAlreadyInitialized = true;
        emojiPanelInitializingCoroutine = null;
        // Badges are applied after everything is spawned, because SetEmojiState walks the spawned
        // lists.
        SetLockedStates();
        isOpenedFor1stTime = true;
    }

    private void SetLockedStates() {
        StartCoroutine(SetLockedStatesCoroutine());
    }

    private IEnumerator SetLockedStatesCoroutine() {
        if (!isEmojiPanelAlreadyInitialized) {
            // Waiting lets UnlockAICContent be called before building ends; the badges are then
            // applied once it does.
            yield return new WaitUntil(() => isEmojiPanelAlreadyInitialized);
        }

        SetEmojiState((isAICMember) ? EmojiPlayableButton.BadgeState.Member : EmojiPlayableButton.BadgeState.NonMember);
    }

    /// <summary>
    /// Emojis outside lockedEmoji get None, and only categories in lockedEmojiCategories receive
    /// the state.
    /// </summary>
    private void SetEmojiState(EmojiPlayableButton.BadgeState state = EmojiPlayableButton.BadgeState.NonMember) {
        foreach (EmojiPlayableButton emoji in spawnedEmojiList)
        {
            bool isLocked = lockedEmoji.Contains(emoji.Id);
            emoji.SetLocked((isLocked) ? state : EmojiPlayableButton.BadgeState.None);
        }

        foreach (EmojiCategoryButton category in spawnedEmojiCategoryList)
        {
            if (lockedEmojiCategories.Contains(category.EmojiCategoryName))
            {
                category.SetLocked(state);
            }
        }
    }
    
    /// <summary>
    /// For example, ID 5001 gives Member when isUnlocked is true and NonMember otherwise, while an
    /// ID not in lockedEmoji gives None.
    /// </summary>
    private EmojiPlayableButton.BadgeState GetLockedState(int id, bool isUnlocked) {
        var badgeState = EmojiPlayableButton.BadgeState.None;
        if (lockedEmoji.Contains(id)) {
            badgeState = (isUnlocked)? EmojiPlayableButton.BadgeState.Member : EmojiPlayableButton.BadgeState.NonMember;
        }

        return badgeState;
    }

    private void OnEnable() {

        spotlightSource = Players;
        if (spotlightSource != null)
        {
            spotlightSource.OnSpotLightShow += HidePanel;
        }
        // Leaving the table, or activity at the table centre, closes the panel.
        AppLevelEvents.OnCurrentPlayerLeaveTable += HidePanel;
        AppLevelEvents.OnTableCenterActivity += OnTableCenterActivity;
    }

    void OnDisable() {

        if (spotlightSource != null)
        {
            spotlightSource.OnSpotLightShow -= HidePanel;
        }

        spotlightSource = null;
        AppLevelEvents.OnCurrentPlayerLeaveTable -= HidePanel;
        AppLevelEvents.OnTableCenterActivity -= OnTableCenterActivity;
    }

    void OnDestroy() {
    }

    private void OnTableCenterActivity()
    {
        HidePanel();
    }
    
    public void ShowEmojiAtPosition(PlayerComponent playerComponent, int emojiId) {
        PlayLottie(emojiId, playerComponent);
    }

    public void OnClickListedEmoji(EmojiPlayableButton selectedEmojiObject) {
        PlayButtonTapSound();
        // A non-member tapping a locked emoji gets a popup instead; its button either redirects to
        // the AIC dashboard and closes, or just closes, depending on IsShowJoinNowAIC.
        if (!isAICMember && lockedEmoji.Contains(selectedEmojiObject.Id)) {
            bool isRealMoneyUser = TableDataManager.IsShowJoinNowAIC();
            var label = isRealMoneyUser ? AppStringKey.Common_JoinNowLabel : AppStringKey.Common_OkayLabel;
            Action buttonAction = isRealMoneyUser
                ? () => { LobbyRedirectionManager.RedirectOnAICDashboard(); PopupManager.HidePopUp(); }
                : PopupManager.HidePopUp;

            PopupManager.ShowPopUp(PopupManager.ShowPopUpOnLockedEmojiThrowables("emoji", label, AppStringKey.ThreeBet_ExclusiveEmojis_Title, AppStringKey.ThreeBet_ExclusiveEmojis_DescriptionText), null, null, buttonAction);
            return;
        }

        // Sending and tracking happen before the player check, so they run even when there is no
        // current player.
        EmojiHandler.SendEmoji(selectedEmojiObject.Id);
        
        LobbyTrackEventManager.EmojiClicked(
            new EmojiClickedGAParams(
            emojiId:selectedEmojiObject.Id.ToString()
            )
        );

        // Without a current player, the emoji is not added to recents, no animation plays and the
        // panel stays open.
        if (Players.GetCurrentPlayerComponent() == null) {
            return;
        }

        AddToRecents(selectedEmojiObject);
      
        PlayLottie(selectedEmojiObject.Id, Players.GetCurrentPlayerComponent());

        HidePanel();
    }

    void AddToRecents(EmojiPlayableButton selectedEmojiObject) {

        // Only a new recent is spawned and saved; an existing one is just moved to the front
        // below.
        if (!recentlyPlayedEmojisList.TryGetValue(selectedEmojiObject.Id, out EmojiPlayableButton recentEmoji)) {
            if(!IsAICContentAllowed(selectedEmojiObject.Id))
            {
                return;
            }
            recentEmoji = SpawnEmojiInList(selectedEmojiObject.Id, selectedEmojiObject.ThumbnailSprite, emojisListScrollView[0].transform, GetLockedState(selectedEmojiObject.Id, isAICMember));

            if (recentEmoji == null) {
                return;
            }

            recentlyPlayedEmojisList.Add(selectedEmojiObject.Id, recentEmoji);
            // Only the key matters here: InitializeEmojiPanel checks saved recents by ID.
            UserPrefs.CurrentUserPrefData.RecentlyPlayedEmojisList[selectedEmojiObject.Id] = string.Empty;
            UserPrefs.SetUserPrefData(TableDataManager.UserName, UserPrefs.CurrentUserPrefData);
        }

        // The first sibling is the newest recent, so the oldest sits at the end of scroll view 0.
        recentEmoji.transform.SetAsFirstSibling();

        // Keeps at most 10 recents: on adding an 11th, Count is 11, and the child at index 10 (the
        // last one) is removed from the lists, from UserPrefs and from the scene.
        if (recentlyPlayedEmojisList.Count > 10) {
            EmojiPlayableButton emojiToDelete = emojisListScrollView[0].transform.GetChild(recentlyPlayedEmojisList.Count - 1).GetComponent<EmojiPlayableButton>();
            spawnedEmojiList.Remove(emojiToDelete);
            var emojiId = emojiToDelete.Id;
            recentlyPlayedEmojisList.Remove(emojiId);
            UserPrefs.CurrentUserPrefData.RecentlyPlayedEmojisList.Remove(emojiId);
            UserPrefs.SetUserPrefData(TableDataManager.UserName, UserPrefs.CurrentUserPrefData);
            Destroy(emojiToDelete.gameObject);
        }
    }

    void OnSelectEmojiCategory(EmojiCategoryButton spawnedCategoryEmoji) {

        // Prevents deselecting and reselecting the tab that is already active.
        if (spawnedCategoryEmoji.IsInActiveState) {
            return;
        }

        // Every tab is deselected first, including the one about to be selected, so exactly one
        // ends up active.
        for (int curCategory = 0; curCategory < spawnedEmojiCategoryList.Count; curCategory++) {
            spawnedEmojiCategoryList[curCategory].OnDeselect();
        }

        spawnedCategoryEmoji.OnSelect();
    }

    public void TogglePanel() {
        PlayButtonTapSound();
        if (emojiPanelParent.activeSelf) {
            HidePanel();
        } else {
            ShowPanel();
        }
    }

    private void ShowPanel() {
        emojiPanelParent.SetActive(true);

        if (isOpenedFor1stTime) {
            // Opens on the second tab when there is one, since the first holds recents; with only
            // one tab it opens that one.
            int categoryIndex = (spawnedEmojiCategoryList.Count > 1) ? 1 : 0;
            OnSelectEmojiCategory(spawnedEmojiCategoryList[categoryIndex]);
            joiningPanelIconTransform.anchoredPosition = new Vector2(-96.5f, joiningPanelIconTransform.anchoredPosition.y);
            isOpenedFor1stTime = false;
        }
    }
    /// <summary>
    /// Lets the overlay system close the panel the same way the events do.
    /// </summary>
    public void CloseOverlay() => HidePanel();
    
    internal void HidePanel() {
        emojiPanelParent.SetActive(false);
    }

    #region SpawnEmojiPlayables

    IEnumerator SpawnCategoryButton(int soIndex, EmojiStruct categoryData) {
        // Each tab is matched to the list parent at the same index, which it shows and hides.
        var categoryButton = Instantiate(categoryEmojiPrefab, emojisCategoryListScrollView);
        categoryButton.isAllowOnClick = isAllowOnClick;
        categoryButton.ImageComponent.sprite = categoryData.CategorySprite;
        // Selecting a tab also moves the joining icon under it.
        categoryButton.Initialize(emojisListScrollViewParent[soIndex], categoryData.EmojiCategory, (buttonComp) => {
            OnSelectEmojiCategory(buttonComp);
            SetJoiningiconPosition(buttonComp.transform as RectTransform);
        });

        spawnedEmojiCategoryList.Add(categoryButton);

        // Locked category tabs are visible only when AIC is enabled.
        if (lockedEmojiCategories.Contains(categoryData.EmojiCategory)) {
            categoryButton.gameObject.SetActive(TableDataManager.IsAICEnabled());
        }

        yield return null;
    }

    /// <summary>
    /// Returns null for locked IDs while AIC is disabled, so callers check for null.
    /// </summary>
    EmojiPlayableButton SpawnEmojiInList(int id, Sprite sprite, Transform parent, EmojiPlayableButton.BadgeState badgeState = EmojiPlayableButton.BadgeState.None) {
        if(!IsAICContentAllowed(id))
        {
            return null;
        }
        // The badge comes from lockedEmoji and the current membership flag.
        badgeState = GetLockedState(id, isAICMember);
        var spawnedEmojiImage = Instantiate(listedEmojiPrefab, parent);
        spawnedEmojiImage.EmojiImagePlaceholder.sprite = sprite;
        var button = spawnedEmojiImage.GetComponent<Button>();
        // The listener captures this button, so a click passes its own ID and sprite on to
        // OnClickListedEmoji.
        button.onClick.AddListener(() => {
            OnClickListedEmoji(spawnedEmojiImage);
        });
        spawnedEmojiImage.Initialize(id, sprite, badgeState);
        spawnedEmojiList.Add(spawnedEmojiImage);

        return spawnedEmojiImage;
    }

    private bool IsAICContentAllowed(int id)
    {
        // For example, with AIC disabled, ID 5001 is refused and an ID outside lockedEmoji is
        // allowed; with AIC enabled, every ID is allowed.
        return TableDataManager.IsAICEnabled() || !lockedEmoji.Contains(id);
    }
    #endregion

    void PlayLottie(int emojiId, PlayerComponent playerComponent) {
        Scoped.Get<LottieAnimationController>().PlayEmoji(emojiId, playerComponent.transform, playerComponent.infoUsername);

    }

    private void SetJoiningiconPosition(RectTransform uiElement)
    {
        var targetAnchorPosition = uiElement.GetPositionRelativeToGivenReference(emojiPanelBG);
        // Clamped to JOINING_ICON_MAX_X either side only under ElveFen; for example x = 200
        // becomes 158.
        float clampedXAnchorPosition =
            Extension.IsElveFen() ?
            Mathf.Clamp(targetAnchorPosition.x, -JOINING_ICON_MAX_X, JOINING_ICON_MAX_X):
            targetAnchorPosition.x;
        
        // With animations off, the icon jumps straight to the target x instead of tweening over
        // 0.1 seconds.
        if (Data.Instance.enableAnimations) {
            joiningPanelIconTransform.DOAnchorPosX(clampedXAnchorPosition, 0.1f);
        } else {
            joiningPanelIconTransform.anchoredPosition = new Vector2(clampedXAnchorPosition, joiningPanelIconTransform.anchoredPosition.y);
        }
    }
    
    public void UnlockAICContent(bool isUnlocked) {
        // Badges are refreshed at once, or once building ends if it is still running.
        isAICMember = isUnlocked;
        SetLockedStates();
    }

    private void PlayButtonTapSound() => Scoped.Get<SoundComponent>().PlayButtonTapSound();
}
