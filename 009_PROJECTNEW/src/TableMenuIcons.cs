/*
 * Refreshes the table menu's controls from the current table settings. The chip, overlay, titlebar
 * fallback and hand history components each reapply their table config, and the ?. call skips any
 * that TableScope.Require returns as null. Tourney tables hide the leave button panel, and the
 * standings icon follows the CGWC flag.
 */
using UnityEngine;

public class TableMenuIcons : MonoBehaviour
{
    [SerializeField] private GameObject CGWCStandingsIcon;

    public void UpdateIcons()
    {
        _PROJECT_NEW.Scripts.Composition.TableScope.Require<TableChipButtons>()?.ApplyTableConfig();
        _PROJECT_NEW.Scripts.Composition.TableScope.Require<TableOverlayButtons>()?.ApplyTableConfig();
        _PROJECT_NEW.Scripts.Composition.TableScope.Require<TitlebarFallbackMenu>()?.ApplyTableConfig();
        if (TableDataManager.IsTourney)
            _PROJECT_NEW.Scripts.Composition.TableScope.Require<TableSettingsController>()?.ToggleLeaveButtonPanel(false);
        _PROJECT_NEW.Scripts.Composition.TableScope.Require<HandHistoryMenu>()?.ApplyTableConfig();

        CGWCStandingsIcon.SetActive(TableDataManager.isCGWCEnabled);
    }
}
