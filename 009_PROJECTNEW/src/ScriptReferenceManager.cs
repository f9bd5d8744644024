/*
 * Holds scene-wide references to table UI components, assigned in the inspector and reached
 * through the singleton instance. Only the hover stat prompt is resolved in code. The serialized
 * instance is used if set; otherwise the provider builds or fetches one under the HUD stats view,
 * and the result is cached in the same field.
 */
using TournamentComponents;
using UnityEngine;
using UnityEngine.Serialization;

public class ScriptReferenceManager : GenericMonoSingleton<ScriptReferenceManager>
{
    public _PROJECT_NEW.Prefabs.Components.TableComponents.TourneyInfoComponent tourneyInfoComponent;
    /// <summary>
    /// Keeps references saved under the old field name when existing scenes and prefabs load.
    /// </summary>
    [FormerlySerializedAs("gameStatPromptOnHover")]
    [SerializeField]
    private GameStatPromptOnHover gameStatPromptOnHoverInstance;
    public GameStatPromptOnHoverProvider gameStatPromptOnHoverProvider;

    public GameStatPromptOnHover gameStatPromptOnHover
    {
        get
        {
            if (gameStatPromptOnHoverInstance != null)
                return gameStatPromptOnHoverInstance;

            if (gameStatPromptOnHoverProvider == null)
                return null;

            var hudView = _PROJECT_NEW.Scripts.Composition.TableScope.GetOrNull<HudStatsView>();
            // A missing HUD view passes a null parent. A null result is not cached, so the next
            // get asks the provider again.
            gameStatPromptOnHoverInstance = gameStatPromptOnHoverProvider.GetOrCreate(hudView?.transform);

            return gameStatPromptOnHoverInstance;
        }
    }
    public PlayersComponent playersComponent;
    public PlayerButtonsController playerButtonsController;

    public _PROJECT_NEW.Prefabs.Components.TableEventHandler.UI.NetworkLatencyMonitor networkLatencyMonitor;
    public TableComponentAnim tableComponentAnim;
    public LeaderBoardGamification LeaderBoardGamification;
    public _PROJECT_NEW.Components.EVCashout.EVCashoutComponent EVCashoutComponent;
    public InteractiveRITUI InteractiveRITUI;
    public _PROJECT_NEW.Prefabs.Components.TableComponents.PersonalisedTCompo personalisedTCompo;
    public SplashAnimationComponent SplashWinnerAnimation;
    public ResponsibleGamingManager ResponsibleGamingManager;
    public ITMAnimComponent ITMAnimComponent;
    public ITMLottieComponent ITMLottieComponent;
    public _PROJECT_NEW.Scripts.SpecialPlayerTag.SpecialPlayerTagManager SpecialPlayerTagManager;

    public Camera MainCamera;
    public Canvas Canvas_2400_1755;
    public Canvas Canvas_800_585;
}
