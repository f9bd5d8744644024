/*
 * Controls the red dot and the "new" tags of the EV or RIT specification row, selected by
 * featureType. While the component is enabled and the feature is still unrevealed, it follows red
 * dot events for its type. The first expand hides the red dot, shows the new tags, marks the
 * feature as displayed in the user's Firestore settings and sends those settings to
 * LobbyActionManager. Collapsing after that hides the tags. When no new cash feature remains, the
 * introduction-finish event is raised.
 */
using System.Collections.Generic;
using _PROJECT_NEW.Prefabs.Components;
using _PROJECT_NEW.Scripts;
using _PROJECT_NEW.Scripts.LobbyUtils;
using _PROJECT_NEW.Scripts.State;
using UnityEngine;

public class TableSpecsNewFeatureDisplay : MonoBehaviour
{
    [SerializeField] private GameObject redDotIcon;
    [SerializeField] private List<GameObject> newFeatureTagList;
    [SerializeField] private CashFeatureType featureType;

    private void OnEnable()
    {
        CheckRedDotIndicatorVisibilityCondition();
    }

    private void CheckRedDotIndicatorVisibilityCondition()
    {
        // Subscribes only when the feature's new tag applies and has not been revealed yet.
        // OnDisable removes the handler in every case, and removing a handler that was never added
        // has no effect.
        if (TableDataManager.ShowNewTagOnEVChopIsApplicable() &&
            featureType == CashFeatureType.EV &&
            !TableDataManager.IsEVNewTagRevealed())
        {
            AppLevelEvents.ShowRedDotIndicatorOnNewCashFeatureIntroduce += OnRedDotIndicatorValid;
        }
        else if (TableDataManager.ShowNewTagOnRITIsApplicable() &&
                 featureType == CashFeatureType.RIT &&
                 !TableDataManager.IsRITNewTagRevealed())
        {
            AppLevelEvents.ShowRedDotIndicatorOnNewCashFeatureIntroduce += OnRedDotIndicatorValid;
        }
    }

    /// <summary>
    /// Acts only for an unrevealed EV or RIT feature whose new tag applies, so other rows and later
    /// expands do nothing. featureType lets at most one branch match.
    /// </summary>
    public void OnExpandFeatureDescription()
    {
        if (TableDataManager.ShowNewTagOnEVChopIsApplicable() &&
            featureType == CashFeatureType.EV &&
            !TableDataManager.IsEVNewTagRevealed())
        {
            NewFeatureIndicators(false, true);
            // The settings object is created on demand, so the flag can be stored even when no
            // settings have been loaded.
            if (TableDataManager.UserFireStoreSetting == null)
                TableDataManager.UserFireStoreSetting = new UserFireStoreSetting();

            TableDataManager.UserFireStoreSetting.isEVChopNewFeatureDisplayed = true;
            LobbyActionManager.UpdateUserFirestoreSettings(
                new TableFirestoreSettingsParams(TableDataManager.UserFireStoreSetting));
            CheckIfAnyNewFeatureAvailable();
        }
        else if (TableDataManager.ShowNewTagOnRITIsApplicable() &&
                 featureType == CashFeatureType.RIT &&
                 !TableDataManager.IsRITNewTagRevealed())
        {
            NewFeatureIndicators(false, true);
            if (TableDataManager.UserFireStoreSetting == null)
                TableDataManager.UserFireStoreSetting = new UserFireStoreSetting();

            TableDataManager.UserFireStoreSetting.isRITNewFeatureDisplayed = true;
            LobbyActionManager.UpdateUserFirestoreSettings(
                new TableFirestoreSettingsParams(TableDataManager.UserFireStoreSetting));
            CheckIfAnyNewFeatureAvailable();
        }
    }

    public void OnCollapseFeatureDescription()
    {
        // Collapse clears both indicators only once the tag counts as revealed, so collapsing
        // before the first expand leaves the tags alone.
        if (TableDataManager.ShowNewTagOnEVChopIsApplicable() &&
            featureType == CashFeatureType.EV &&
            TableDataManager.IsEVNewTagRevealed())
        {
            NewFeatureIndicators(false, false);
        }
        else if (TableDataManager.ShowNewTagOnRITIsApplicable() &&
                 featureType == CashFeatureType.RIT &&
                 TableDataManager.IsRITNewTagRevealed())
        {
            NewFeatureIndicators(false, false);
        }
    }

    private void CheckIfAnyNewFeatureAvailable()
    {
        if (!TableEventHandler.GameState.IsAnyNewCashFeatureAvailable())
        {
            AppLevelEvents.OnNewCashFeatureIntroductionFinish?.Invoke();
        }
    }

    /// <summary>
    /// Sets the red dot and every new-feature tag together. Callers pass (false, true) on the first
    /// expand and (false, false) on collapse.
    /// </summary>
    private void NewFeatureIndicators(bool redDot, bool newTag)
    {
        redDotIcon.SetActive(redDot);
        int listSize = newFeatureTagList.Count;
        for (int i = 0; i < listSize; i++)
        {
            newFeatureTagList[i].SetActive(newTag);
        }
    }

    private void OnRedDotIndicatorValid(CashFeatureType type, bool value)
    {
        // Events carry a feature type and only the matching row reacts, so an RIT event leaves the
        // EV row's dot unchanged.
        if (featureType == type)
        {
            redDotIcon.SetActive(value);
        }
    }

    private void OnDisable()
    {
        AppLevelEvents.ShowRedDotIndicatorOnNewCashFeatureIntroduce -= OnRedDotIndicatorValid;
    }
}
