/*
 * Listens for bomb-pot hand init and popup requests, and keeps at most one spawned child view: the
 * intro animation (new or legacy prefab) or the rules info popup. On a bomb-pot hand it stores the
 * bean, sets the pot icon and global flags, and shows the intro if there is a hand id and the main
 * board is not open. Otherwise it shows the rules popup while the user's show count is below the
 * configured limit. Spawning a view destroys the previous one first, and child views reach this
 * component through GetComponentInParent to read the bean and close themselves.
 */
using NorneVel.TableEvents.Model;
using UnityEngine;

public class BombThePotComponent : MonoBehaviour
{
    [SerializeField]
    private Sprite bombThePotIcon;

    [Space]
    [SerializeField]
    private GameObject bombThePotAnimPrefabObject;
    [SerializeField]
    private GameObject bombThePotAnimLegacyPrefabObject;

    [SerializeField]
    private GameObject bombThePotInfoPopup;

    /// <summary>
    /// Set by any show of the popup, this flag blocks later automatic shows for this component's
    /// lifetime. A forced show from ShowPopupType ignores it.
    /// </summary>
    private bool isAlreadyShownInfoPopup;
    /// <summary>
    /// The only reference to the spawned view; each new view replaces it.
    /// </summary>
    private GameObject currentView;
    public BombThePotBean bombThePotBean {  get; private set; }

    private void Awake()
    {
        // Subscribed here and removed in OnDestroy so the static events keep no reference to a
        // destroyed instance.
        AppLevelEvents.OnBombThePotInit += OnBombThePotInit;
        AppLevelEvents.ShowPopupType += ShowBombPotInfoPopup;
    }

    private void OnDestroy()
    {
        AppLevelEvents.OnBombThePotInit -= OnBombThePotInit;
        AppLevelEvents.ShowPopupType -= ShowBombPotInfoPopup;
    }

    private void OnBombThePotInit(BombThePotBean bombThePotBean)
    {
        // For hands that are not bomb pots, this method leaves the bean and global flags
        // unchanged.
        if (!bombThePotBean.isBombpotHand)
        {
            return;
        }

        this.bombThePotBean = bombThePotBean;

        // Set icon for main pot
        AppLevelEvents.OnChangeTotalPotIcon?.Invoke(bombThePotIcon);

        // Set global flags used across game
        TableDataManager.isBombpotHand = bombThePotBean.isBombpotHand;
        TableDataManager.IsBombPotInducesDoubleBoardHand = bombThePotBean.bombpotInducesDoubleBoard;

        // With a null gameHandId the intro is not attempted, and the popup check runs instead.
        var isIntroShown = bombThePotBean.gameHandId != null && ShowBombThePotAnim();

        if (!isIntroShown &&
            TableDataManager.AppStaticConfig != null &&
            TableDataManager.AppStaticConfig.BombThePotConfig != null &&
            UserPrefs.CurrentUserPrefData != null &&
            UserPrefs.CurrentUserPrefData.currentBombThePotInfoPopupShowCount <
            TableDataManager.AppStaticConfig.BombThePotConfig.rulesModalMaxOpenCount)
        {
            // ShowView destroys the current view, so the popup is only shown automatically when the
            // intro did not take the view.
            ShowInfoPopup();
        }
    }

    /// <summary>
    /// Returns true (play the Lottie) when the feature config is missing or off. When the feature
    /// is on, the result is false only on a fixed bomb-pot table whose settings set
    /// bombPotAnimation to false; a null setting counts as true.
    /// </summary>
    public bool ShouldPlayBombThePotLottie()
    {
        var setting = TableDataManager.AppStaticConfig?.BombPotAnimationConfig?.IsFeatureEnabled;

        if (setting == null || setting == false)
        {
            return true;
        }

        var showAnimation = TableSettingsComponent.CurrentTableSettings?.game?.bombPotAnimation;

        return !TableDataManager.IsFixedBombPotTable() || (showAnimation == null || showAnimation.Value == true);
    }

    private bool ShowBombThePotAnim()
    {
        var scriptReferenceManagerInstance = GenericMonoSingleton<ScriptReferenceManager>.Instance;
        if (scriptReferenceManagerInstance != null &&
            scriptReferenceManagerInstance.playersComponent != null)
        {
            // With the main board already open, the intro is skipped and the caller falls through
            // to the popup check.
            if (scriptReferenceManagerInstance.playersComponent.mainBoardOpenCards.IsBoardOpen)
            {
                return false;
            }
        }

        var useNewAnimation = TableDataManager.AppStaticConfig?.BombThePotConfig?.useNewAnimation ?? false;
        // Uses the same flag the animation component reads, so the prefab matches the animation
        // path it runs.
        ShowView(useNewAnimation ? bombThePotAnimPrefabObject : bombThePotAnimLegacyPrefabObject);
        return true;
    }

    private void ShowInfoPopup(bool forceShow = false)
    {
        if (isAlreadyShownInfoPopup && !forceShow)
        {
            return;
        }

        isAlreadyShownInfoPopup = true;

        ShowView(bombThePotInfoPopup);
    }

    public void DestroyCurrentView()
    {
        if (currentView == null)
        {
            return;
        }

        // Unity defers Destroy to the end of the frame, so the old view can still exist while the
        // new one is instantiated. currentView is not cleared here, but it compares equal to null
        // once destroyed.
        Destroy(currentView);
    }

    private void ShowView(GameObject prefabObject)
    {
        DestroyCurrentView();

        // The view is parented to this transform so its components find this one with
        // GetComponentInParent.
        currentView = Instantiate(prefabObject, transform);
    }
    public void CloseCurrentView()
    {
        DestroyCurrentView();
    }
    private void ShowBombPotInfoPopup(PopupHandlerType popupType)
    {
        if (popupType == PopupHandlerType.BombThePotInfo)
        {
            ShowInfoPopup(true);
        }
    }
}
