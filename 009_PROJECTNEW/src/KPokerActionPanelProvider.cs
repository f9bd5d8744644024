using _PROJECT_NEW.Scripts.UnityUtils;
using NorneVel.TableEvents.Model;
using UnityEngine;

/// <summary>
/// Lazily creates the K-Poker action panel and toggles it in sync with the turn.
///
/// It listens to <see cref="AppLevelEvents.OnUserTurn"/> and
/// <see cref="AppLevelEvents.OnHideActionButtonPanel"/>, so visibility follows the server's
/// turn messages.
///
/// The panel is instantiated from a prefab the first time it is needed, parented under
/// <c>panelParent</c> or this transform.
/// </summary>
public class KPokerActionPanelProvider : MonoBehaviour
{
    [Tooltip("CP-kPokerActionsPanel")]
    [SerializeField] private GameObject panelPrefab;

    [Tooltip("Container the panel is parented under. Defaults to this transform when unassigned.")]
    [SerializeField] private Transform panelParent;

    private KPokerActionPanel _panel;

    /// <summary>
    /// Subscribing in OnEnable and unsubscribing in OnDisable keeps a disabled provider from
    /// reacting to turn events.
    /// </summary>
    void OnEnable()
    {
        AppLevelEvents.OnUserTurn += OnUserTurn;
        AppLevelEvents.OnHideActionButtonPanel += Hide;
    }

    void OnDisable()
    {
        AppLevelEvents.OnUserTurn -= OnUserTurn;
        AppLevelEvents.OnHideActionButtonPanel -= Hide;
    }

    private void OnUserTurn(UserTurnBean userTurnBean)
    {
        // A turn without K-Poker actions leaves the panel in whatever state it was; only
        // OnHideActionButtonPanel closes it.
        if (userTurnBean == null || !userTurnBean.IsKPokerActionPresent())
        {
            return;
        }

        var panel = GetOrCreatePanel();

        if (panel == null)
        {
            UnityLogger.Instance.Error(
                "[K-Poker] KPokerActionPanelProvider failed to create the action panel; the action panel cannot be shown.", true);
            return;
        }

        panel.Show(userTurnBean.kpokerActions);
    }

    /// <summary>Manual close, also subscribed to <see cref="AppLevelEvents.OnHideActionButtonPanel"/>.</summary>
    public void Hide()
    {
        if (_panel != null)
        {
            _panel.Hide();
        }
    }

    /// <summary>
    /// Creates at most one panel per provider; a failed creation is retried on the next turn
    /// because _panel stays null.
    /// </summary>
    private KPokerActionPanel GetOrCreatePanel()
    {
        if (_panel != null)
        {
            return _panel;
        }

        if (panelPrefab == null)
        {
            UnityLogger.Instance.Log(
                "[K-Poker] panelPrefab is unassigned on KPokerActionPanelProvider; the action panel cannot be shown.", true);
            return null;
        }

        // Parenting with worldPositionStays false keeps the prefab's local layout instead of its
        // world position.
        var parent = panelParent == null ? transform : panelParent;
        var instance = Instantiate(panelPrefab, parent, false);
        _panel = instance.GetComponent<KPokerActionPanel>();

        // The instance is kept in the scene even without the component, so each later turn
        // instantiates another copy.
        if (_panel == null)
        {
            UnityLogger.Instance.Log(
                "[K-Poker] panelPrefab has no KPokerActionPanel component; the action panel cannot be shown.", true);
        }

        return _panel;
    }
}
