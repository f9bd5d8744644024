/*
 * Sets up the dependency container for a table scene and gives static access to whichever table
 * scope is active. On Awake the scope publishes itself as Current. Configure then registers three
 * kinds of entries: components found in the scene hierarchy, singletons such as chip and card
 * pools, and transient factories. The factories read fields from ScriptReferenceManager or ask
 * TableOverlays for overlays created on demand. The static helpers resolve through Current and
 * treat a destroyed Unity object the same as a missing one. TableScoped<T> keeps one resolved
 * instance per type, tied to the scope that produced it, and drops it once no scope is current.
 */
using System;
using System.Linq;
using _PROJECT_NEW.AllInClub;
using _PROJECT_NEW.Components.EVCashout;
using _PROJECT_NEW.Components.Leaderboard;
using _PROJECT_NEW.Components.NetworkLatency;
using _PROJECT_NEW.Prefabs.Components.TableComponents;
using _PROJECT_NEW.Prefabs.Components.TableEventHandler;
using _PROJECT_NEW.Prefabs.Components.TableEventHandler.UI;
using _PROJECT_NEW.Scripts.SpecialPlayerTag;
using _PROJECT_NEW.Scripts.UnityUtils;
using ElveFen.Contracts;
using ElveFen.DependencyInjection;
using ElveFen.Overlays;
using UnityEngine;

namespace _PROJECT_NEW.Scripts.Composition
{
    public class TableScope : DIScope
    {
        /// <summary>
        /// Set in Awake and cleared in OnDestroy only if it still points at the scope being
        /// destroyed. When a second scope wakes it takes over Current, and the older scope's later
        /// destruction leaves the newer one in place.
        /// </summary>
        public static TableScope Current
        {
            get;
            private set;
        }

        public static bool TryGet<T>(out T instance) where T : class
        {
            instance = null;
            // Fails in three cases: there is no active scope, the type is not registered, or the
            // resolved object is a Unity object that has been destroyed. Unity's overloaded ==
            // reports destroyed objects as null even though the C# reference is still set.
            if (Current == null || !Current.TryResolve<T>(out var value) || value is UnityEngine.Object unityObj && unityObj == null)
            {
                return false;
            }

            instance = value;
            // Also returns false when resolution succeeded but produced a plain null reference.
            return instance != null;
        }

        /// <summary>
        /// Does not throw on failure: it logs the missing type's name, raises a generic error and
        /// returns null, so callers still need a null check.
        /// </summary>
        public static T Require<T>() where T : class
        {
            if (TryGet<T>(out var instance))
            {
                return instance;
            }

            UnityLogger.Instance.Log("TableScope could not resolve " + typeof(T).Name, true);
            UnityLogger.Instance.Error("Table dependency not resolved", false);
            return null;
        }

        /// <summary>
        /// Drops the success flag, so a missing dependency, an unregistered type and a destroyed
        /// Unity object all come back as null.
        /// </summary>
        public static T GetOrNull<T>() where T : class
        {
            TryGet<T>(out var instance);
            return instance;
        }

        protected override void Awake()
        {
            base.Awake();
            // Current is assigned only after base.Awake has finished.
            Current = this;
            OverlaySpawnerHost.For(this);
        }

        /// <summary>
        /// The factory lambdas below run only when they are invoked. That is why
        /// RegisterSceneReferences can refer to ScriptReferenceManager even though it is registered
        /// later in RegisterTableSingletons, as long as nothing resolves before Configure is done.
        /// </summary>
        protected override void Configure(IDIRegistrar registrar)
        {
            registrar.RegisterComponentInHierarchy<Data>();
            registrar.RegisterComponentInHierarchy<Game>();
            registrar.Register<GameChipsPool>(DILifetime.Singleton);
            registrar.Register<TournamentComponents.ITMAnimChipsPool>(DILifetime.Singleton);
            registrar.Register<DecoyCardPool>(DILifetime.Singleton);
            // Callers asking for ITableData receive the StaticTableData singleton.
            registrar.Register<ITableData, StaticTableData>(DILifetime.Singleton);
            registrar.Register<TableOverlays>(DILifetime.Singleton);
            registrar.Register<TableSpecificationState>(DILifetime.Singleton);
            RegisterSceneReferences(registrar);
            RegisterOverlays(registrar);
            RegisterTableSingletons(registrar);

            OverlaySpawnerHost host = OverlaySpawnerHost.For(this);
            RegisterOverlaySpawner(registrar, host);
        }

        private static void RegisterOverlaySpawner(IDIRegistrar registrar, OverlaySpawnerHost host)
        {
            // The catalog is loaded once per Configure call. Both factories below capture it, so
            // the spawner and the coordinator work from the same catalog object.
            OverlayCatalog catalog = OverlayCatalog.LoadOrEmpty(UnityLogger.Instance, () => Resources.Load<OverlayCatalog>("OverlayCatalog"));
            // The spawner is built on first resolve, not here, and is handed to host.Attach.
            // FindAnchor and host.NextFrame are passed as delegates, so anchor lookup and frame
            // waiting happen when the spawner calls them.
            registrar.RegisterFactory(_ => host.Attach(new OverlaySpawner(ResourceLoader.CurrentProvider, catalog, FindAnchor, host.NextFrame, UnityLogger.Instance)), DILifetime.Singleton);
            // The coordinator resolves OverlaySpawner, which is a singleton, so it gets the same
            // spawner that was attached to the host. Its callback raises OnTableCenterActivity,
            // and the null-conditional call means nothing happens when no handler is subscribed.
            registrar.RegisterFactory(resolver => new UIOverlayCoordinator(resolver.Resolve<OverlaySpawner>(), catalog, delegate
            {
                AppLevelEvents.OnTableCenterActivity?.Invoke();
            }), DILifetime.Singleton);
        }

        private static Transform FindAnchor(string anchorId)
        {
            // Searches every OverlayAnchor in the loaded scenes, including inactive ones, on each
            // call, and compares AnchorId by ordinal string equality. With SortMode.None, if two
            // anchors share an id, which one is returned is not defined.
            OverlayAnchor overlayAnchor = UnityEngine.Object.FindObjectsByType<OverlayAnchor>(FindObjectsInactive.Include, FindObjectsSortMode.None).FirstOrDefault((OverlayAnchor anchor) => anchor.AnchorId == anchorId);
            // Returns null when no anchor matches.
            return overlayAnchor?.transform;
        }

        /// <summary>
        /// Each component registered here is looked up in the scope's hierarchy, not constructed.
        /// It ends with the table menu components.
        /// </summary>
        private static void RegisterTableSingletons(IDIRegistrar registrar)
        {
            registrar.RegisterComponentInHierarchy<EventResponseHandler>();
            registrar.RegisterComponentInHierarchy<TournamentPopups>();
            registrar.RegisterComponentInHierarchy<TournamentComponents.TournamentInfoComponent>();
            registrar.RegisterComponentInHierarchy<AICController>();
            registrar.RegisterComponentInHierarchy<Chips>();
            registrar.RegisterComponentInHierarchy<Emoji>();
            registrar.RegisterComponentInHierarchy<TournamentEvents>();
            registrar.RegisterComponentInHierarchy<HoleCards>();
            registrar.RegisterComponentInHierarchy<BoardCards>();
            registrar.RegisterComponentInHierarchy<GameModal>();
            registrar.RegisterComponentInHierarchy<PlayerSeatingControl>();
            registrar.RegisterComponentInHierarchy<Messages>();
            registrar.RegisterComponentInHierarchy<UserAction>();
            registrar.RegisterComponentInHierarchy<Winner>();
            registrar.RegisterComponentInHierarchy<SeatInfo>();
            registrar.RegisterComponentInHierarchy<InfoToastComponent>();
            registrar.RegisterComponentInHierarchy<ScriptReferenceManager>();
            RegisterTableMenu(registrar);
        }

        private static void RegisterTableMenu(IDIRegistrar registrar)
        {
            registrar.RegisterComponentInHierarchy<PlayerTurnTimerClockUI>();
            registrar.RegisterComponentInHierarchy<TableSettingsController>();
            registrar.RegisterComponentInHierarchy<TableLayoutsController>();
            registrar.RegisterComponentInHierarchy<CgwcPanelAnchor>();
            registrar.RegisterComponentInHierarchy<TableMenuShortcuts>();
            registrar.RegisterComponentInHierarchy<TitlebarFallbackMenu>();
            registrar.RegisterComponentInHierarchy<TableOverlayButtons>();
            registrar.RegisterComponentInHierarchy<TableChipButtons>();
            registrar.RegisterComponentInHierarchy<HandHistoryMenu>();
            registrar.RegisterComponentInHierarchy<ChatUnreadIndicator>();
            registrar.RegisterComponentInHierarchy<TableMenuIcons>();
        }

        /// <summary>
        /// Combines components already in the hierarchy with overlays created on demand. The
        /// on-demand ones are transient, so every resolve calls TableOverlays.Get&lt;T&gt; again
        /// instead of keeping a reference inside the container.
        /// </summary>
        private static void RegisterOverlays(IDIRegistrar registrar)
        {
            RegisterOnDemand<TableClosedPopupComponent>(registrar);
            registrar.RegisterComponentInHierarchy<GameTableRulesComponent>();
            registrar.RegisterComponentInHierarchy<EmojiPanelComponent>();
            registrar.RegisterComponentInHierarchy<ThrowablePopupComponent>();
            RegisterOnDemand<WinnerModalComponent>(registrar);
            RegisterOnDemand<GameResultsPanelComponent>(registrar);
            RegisterOnDemand<RITComponent>(registrar);
            registrar.RegisterComponentInHierarchy<HandStrengthMeterPrompt>();
            registrar.RegisterComponentInHierarchy<EmptyStateErrorPopup>();
            registrar.RegisterComponentInHierarchy<LoaderComponent>();
            registrar.RegisterComponentInHierarchy<TournamentComponents.DetailedInfoComponent>();
            RegisterOnDemand<TournamentComponents.TournamentCountDown>(registrar);
            registrar.RegisterComponentInHierarchy<TournamentComponents.TournamentDealComponent>();
            RegisterOnDemand<TournamentComponents.TournamentRebuyComponent>(registrar);
            registrar.RegisterComponentInHierarchy<TournamentComponents.TournamentGenericPopup>();
            registrar.RegisterComponentInHierarchy<HudStatsView>();
            RegisterOnDemand<GenericModalComponent>(registrar);
            registrar.RegisterComponentInHierarchy<LeaderboardPanelComponent>();
            registrar.RegisterComponentInHierarchy<OffloadChipsComponent>();
            registrar.RegisterComponentInHierarchy<TournamentComponents.MysteryBountyLottieComponent>();
            RegisterOnDemand<TournamentBreakLeaderboard>(registrar);
            registrar.RegisterComponentInHierarchy<TournamentComponents.FTLottieComponent>();
            registrar.RegisterComponentInHierarchy<TournamentComponents.LottieSkipButton>();
            registrar.RegisterComponentInHierarchy<NetworkLatencyModal>();
            registrar.RegisterComponentInHierarchy<NetworkLatencyComponent>();
        }

        /// <summary>
        /// Each entry exposes one ScriptReferenceManager field under that field's declared type.
        /// Because these are transient, every resolve reads the field again, so if a field is
        /// reassigned at runtime the next resolve sees the new value. A field left unassigned
        /// resolves to null or to a destroyed object, which TryGet reports as missing.
        /// </summary>
        private static void RegisterSceneReferences(IDIRegistrar registrar)
        {
            registrar.RegisterFactory(resolver => resolver.Resolve<ScriptReferenceManager>().tourneyInfoComponent, DILifetime.Transient);
            registrar.RegisterFactory(resolver => resolver.Resolve<ScriptReferenceManager>().gameStatPromptOnHover, DILifetime.Transient);
            registrar.RegisterFactory(resolver => resolver.Resolve<ScriptReferenceManager>().gameStatPromptOnHoverProvider, DILifetime.Transient);
            registrar.RegisterFactory(resolver => resolver.Resolve<ScriptReferenceManager>().playersComponent, DILifetime.Transient);
            registrar.RegisterFactory(resolver => resolver.Resolve<ScriptReferenceManager>().playerButtonsController, DILifetime.Transient);
            registrar.RegisterFactory(resolver => resolver.Resolve<ScriptReferenceManager>().networkLatencyMonitor, DILifetime.Transient);
            registrar.RegisterFactory(resolver => resolver.Resolve<ScriptReferenceManager>().tableComponentAnim, DILifetime.Transient);
            registrar.RegisterFactory(resolver => resolver.Resolve<ScriptReferenceManager>().LeaderBoardGamification, DILifetime.Transient);
            registrar.RegisterFactory(resolver => resolver.Resolve<ScriptReferenceManager>().EVCashoutComponent, DILifetime.Transient);
            registrar.RegisterFactory(resolver => resolver.Resolve<ScriptReferenceManager>().InteractiveRITUI, DILifetime.Transient);
            registrar.RegisterFactory(resolver => resolver.Resolve<ScriptReferenceManager>().personalisedTCompo, DILifetime.Transient);
            registrar.RegisterFactory(resolver => resolver.Resolve<ScriptReferenceManager>().SplashWinnerAnimation, DILifetime.Transient);
            registrar.RegisterFactory(resolver => resolver.Resolve<ScriptReferenceManager>().ResponsibleGamingManager, DILifetime.Transient);
            registrar.RegisterFactory(resolver => resolver.Resolve<ScriptReferenceManager>().ITMAnimComponent, DILifetime.Transient);
            registrar.RegisterFactory(resolver => resolver.Resolve<ScriptReferenceManager>().ITMLottieComponent, DILifetime.Transient);
            registrar.RegisterFactory(resolver => resolver.Resolve<ScriptReferenceManager>().SpecialPlayerTagManager, DILifetime.Transient);
            registrar.RegisterFactory(resolver => resolver.Resolve<ScriptReferenceManager>().MainCamera, DILifetime.Transient);
        }

        /// <summary>
        /// T must be a Component, because TableOverlays.Get&lt;T&gt; hands back scene overlays.
        /// </summary>
        private static void RegisterOnDemand<T>(IDIRegistrar registrar) where T : Component
        {
            registrar.RegisterFactory(resolver => resolver.Resolve<TableOverlays>().Get<T>(), DILifetime.Transient);
        }

        protected override void OnDestroy()
        {
            // Guards against a newer scope having already replaced Current, so only the active
            // scope clears the static reference.
            if (Current == this)
            {
                Current = null;
            }

            // base.OnDestroy runs after Current is cleared, so during the base teardown the static
            // helpers already report that no scope is active.
            base.OnDestroy();
        }
    }

    /// <summary>
    /// Caches a TableScope-owned dependency while preserving resolution from the current table scope.
    /// </summary>
    public static class TableScoped<T> where T : class
    {
        /// <summary>
        /// Static fields of a generic class exist once per closed type, so every T has its own
        /// cache and owner.
        /// </summary>
        private static T cached;
        /// <summary>
        /// Records the scope the cached instance came from. A cached value is reused only while
        /// this same scope is still Current.
        /// </summary>
        private static TableScope owner;

        public static bool TryGet(out T instance)
        {
            TableScope current = TableScope.Current;
            if (current == null)
            {
                // With no active scope the cache is dropped, so an object from a destroyed table
                // is not kept alive or handed out.
                cached = null;
                owner = null;
                instance = null;
                return false;
            }

            // A cache hit needs three things: the owner matches Current, the cached reference is
            // set, and, for Unity objects, the object has not been destroyed. For example, after
            // caching from scope A, a new scope B becomes Current, owner != B, and the value is
            // resolved again from B.
            if (owner == current && cached != null && (!(cached is UnityEngine.Object unityObj) || unityObj != null))
            {
                instance = cached;
                return true;
            }

            // On a miss or a stale entry the value is resolved through TableScope. Only a
            // successful result replaces the cache and the owner. On failure the old pair stays,
            // and the check above keeps rejecting it.
            if (TableScope.TryGet(out instance))
            {
                cached = instance;
                owner = current;
                return true;
            }

            return false;
        }
    }
}
